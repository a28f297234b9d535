/*
 * A DateTimePicker that works inside a metadata-driven form designer and behaves by State. In
 * DesignerObject state the DataProperty, DataDefault and ZIndex setters also write to the metadata
 * record keyed by _idElement. In Exploiter state they only store the value. In Runtime state
 * DataProperty, DataDefault, ElementId and ParentWnd ignore assignment, and the id is read from
 * the MetaElement in Tag. InitPropertyValuesToDefault links a new element to its parent form and
 * fills in defaults, and ElementData and Alias together decide whether the picker maps to its own
 * TIMESTAMP column. Destroy hands removal to a shared helper.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using nsCommon;
using nsComponents;
using nsEnums;
using nsInterfaces;
using nsMetaObjects;

namespace nsMetaComponents
{
    /// <summary>
    /// Date picker component that owns a data column; its ElementData is turned into a TIMESTAMP
    /// column definition while no Alias is set.
    /// </summary>
    [ToolboxBitmap(typeof(DateTimePicker))]
    public class MetaDateTimePicker 
        : DateTimePicker
        , ICustomComponent
        , IAccessRights
        , IData
        , IMetaComponent
        , IMetaAnalysable
    {
        #region fields and constructors
        protected string _dataProperty;
        protected string _elementData;
        protected string _dataDefault;
        /// <summary>
        /// Runtime is the starting state, so until State is changed the DataProperty, DataDefault,
        /// ElementId and ParentWnd setters discard what they are given.
        /// </summary>
        protected MetaComponentState _state = MetaComponentState.Runtime;
        /// <summary>
        /// -1 marks an unassigned id, and the ElementId getter throws on it in DesignerObject
        /// state.
        /// </summary>
        protected int _idElement = -1;
        /// <summary>
        /// An empty alias means the picker maps to a column of its own, which changes how
        /// ElementData is stored and what the Alias setter does.
        /// </summary>
        protected string _alias = string.Empty;
        protected Control _wndParent;

        public MetaDateTimePicker()
        {
            _idElement = -1;
            // State is still Runtime here, so the Alias setter only assigns the field and writes
            // no metadata.
            this.Alias = string.Empty;
        }
        #endregion


        #region IMetaComponent Members
        [MetaProperty(true)]
        [Browsable(false)]
        public MetaComponentState State
        {
            get { return _state; }
            set { _state = value; }
        }

        [MetaProperty(true)]
        [Browsable(true)]
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string ElementData
        {
            set
            { 
                // Only an unaliased component in DesignerObject goes through the column helper.
                // With an Alias, or in any other state, the text is stored as given.
                if (this.State == MetaComponentState.DesignerObject && String.IsNullOrEmpty(this.Alias))
                    _elementData = MetaComponentServices.GetElementDataForDataComponent(this, value, "TIMESTAMP");
                else
                    _elementData = value;
            }
            get
            {
                return _elementData;
            }
        }


        [MetaProperty(true)]
        [Browsable(true)]
        [ReadOnly(true)]
        public string DataProperty
        {
            set
            {
                // Runtime leaves the field unchanged. In DesignerObject the metadata write comes
                // first, so if it throws the field keeps its old value.
                switch (this.State)
                {
                    case MetaComponentState.Exploiter:
                        _dataProperty = value;
                        break;

                    case MetaComponentState.DesignerObject:
                        MetaDataCreator.SetMetaProperty(_idElement, "DataProperty", value, true);
                        _dataProperty = value;
                        break;
                }
            }
            get
            {
                return _dataProperty;
            }
        }


        /// <summary>
        /// The date picker has no display or reference data, so these setters do nothing and the
        /// getters return null.
        /// </summary>
        [MetaProperty(true)]
        [Browsable(false)]
        public string DisplayData
        {
            set { }
            get { return null; }
        }


        [MetaProperty(true)]
        [Browsable(true)]
        [ReadOnly(true)]
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string DataDefault
        {
            set
            {
                switch (this.State)
                {
                    case MetaComponentState.Exploiter:
                        _dataDefault = value;
                        break;

                    case MetaComponentState.DesignerObject:
                        // An empty default is saved to metadata as null, not as an empty string.
                        if (String.IsNullOrEmpty(value))
                            MetaDataCreator.SetMetaProperty(_idElement, "DataDefault", null, true);
                        else
                            MetaDataCreator.SetMetaProperty(_idElement, "DataDefault", value, true);

                        _dataDefault = value;
                        break;
                }
            }
            get
            {
                return _dataDefault;
            }
        }


        [MetaProperty(true)]
        [Browsable(false)]
        public string RefTabDale
        {
            set { }
            get { return null; }
        }


        [MetaProperty(true)]
        [Browsable(true)]
        [ReadOnly(true)]
        public string ElementType
        {
            get { return ObjectType.GetFrom(this).Encoded; }
        }

        
        [MetaProperty(true)]
        [Browsable(true)]
        [ReadOnly(true)]
        public int ElementId
        {
            // In Runtime an assignment is ignored, so the id can only come from the MetaElement
            // held in Tag.
            set
            {
                switch (this.State)
                {
                    case MetaComponentState.Exploiter:
                    case MetaComponentState.DesignerObject:
                        _idElement = value;
                        break;
                }
            }

            get
            {
                // DesignerObject reads the private id, and the other known states read the
                // MetaElement in Tag. The cast throws if Tag holds any other type.
                switch (this.State)
                {
                    case MetaComponentState.DesignerObject:
                        if (_idElement == -1)
                            throw new Exception("Neplatne id elementu!\n\n");
                        return _idElement;

                    // Unlike Runtime, Exploiter accepts a missing Tag and returns -1, so callers
                    // in that state must check for -1.
                    case MetaComponentState.Exploiter:
                        if (this.Tag != null)
                            return ((MetaElement)this.Tag).ElementId;
                        else
                            return -1;

                    case MetaComponentState.Runtime:
                        if (this.Tag != null)
                            return ((MetaElement)this.Tag).ElementId;
                        else
                            throw new Exception("Komponent v stave Runtime nema nastaveny MetaElement (Tag).\n\n");

                    default:
                        throw new Exception("Chyba citani vlastnosti ElementId. Komponanta je v neznamom stave!\n\n");
                }
            }
        }


        [MetaProperty(true)]
        [Browsable(false)]
        public bool HasData
        {
            // Always true, unlike MetaComboBox, which only references another window's data and
            // reports false.
            get { return true; }
        }


        [Browsable(false)]
        public Control ParentWnd
        {
            set
            {
                // Runtime ignores the assignment, so a parent is only recorded in the designer or
                // Exploiter states.
                switch (this.State)
                {
                    case MetaComponentState.DesignerObject:
                    case MetaComponentState.Exploiter:
                         _wndParent = value;
                        break;
                }
            }
            get
            {
                return _wndParent;
            }
        }


        [MetaProperty(true)]
        [Browsable(true)]
        [ReadOnly(true)]
        public IMetaElement AnalyzedMetaElement
        {
            get 
            {
                // Under an attached debugger this returns null, so analysis differs between debug
                // and normal runs.
                if (System.Diagnostics.Debugger.IsAttached)
                    return null;

                // The as-cast yields null rather than throwing when Tag holds no MetaElement.
                return this.Tag as MetaElement;
            }
        }


        [Browsable(true)]
        public string Alias
        {
            get
            {
                return _alias;
            }
            set
            {
                if (this.State == MetaComponentState.DesignerObject)
                {
                    // Setting an alias when there was none removes this component's column from
                    // the data table. Clearing an existing alias re-runs the ElementData setter
                    // with _alias already empty, so the TIMESTAMP column is built again.
                    if (String.IsNullOrEmpty(_alias))
                    {
                        if (!String.IsNullOrEmpty(value))
                            MetaDataCreator.RemoveColumnFromDataTable(this.ElementData);
                    }
                    else if (String.IsNullOrEmpty(value))
                    {
                        _alias = value;
                        this.ElementData = this.ElementData;
                    }
                }

                // Outside DesignerObject the alias is only stored, with no column added or
                // removed.
                _alias = value;
            }
        }


        protected Nullable<int> _zIndex;
        [MetaProperty(true)]
        [Browsable(true)]
        [DefaultValue(null)]
        public Nullable<int> ZIndex
        {
            get { return _zIndex; }
            set
            {
                // A cleared ZIndex is saved as an empty string, and the field is updated in every
                // state, including Runtime.
                if (this.State == MetaComponentState.DesignerObject)
                    MetaDataCreator.SetMetaProperty(_idElement, "ZIndex", (value.HasValue) ? value.Value.ToString() : "", true);

                _zIndex = value;
            }
        }
        #endregion


        #region IMetaUpdateable Members

        /// <exception cref="Exception">
        /// Chyba pri inicializacii meta vlastnosti na prevolenu hodnotu.
        /// </exception>
        public void InitPropertyValuesToDefault(int idElement, Control wndParent)
        {
            try
            {
                // The caller's state is put back only on success; an exception leaves the picker
                // in DesignerObject.
                MetaComponentState tmpState = this.State;
                // DesignerObject is needed so that the setters below write to metadata and
                // ElementId returns the private id set just before the defaults.
                this.State = MetaComponentState.DesignerObject;

                // The parent is checked before anything is written, so a wrong parent leaves no
                // partial metadata.
                if (wndParent as IMetaCreatorForm == null)
                    throw new Exception("Chyba, rodicom meta komponentu nie je IMetaCreatorForm!\n\n");

                this.ParentWnd = wndParent;

                //--Nastavenie vlastnosti v metaElement
                MetaDataCreator.SetMetaProperty(idElement, "ElementType", this.ElementType, true);

                //--Prepojenie elementu s jeho rodicom
                MetaDataCreator.AddMeleElements(idElement, ((IMetaComponent)wndParent).ElementId);

                //nastavenie content/key
                ((IMetaCreatorForm)this.ParentWnd).HandleDataTableRequirements(this, true);

                //priradenie instancie metaElementu
                this.ElementId = idElement;

                //Nastavenie defaultnych hodnot
                this.ElementData = this.Name.Replace(" ", "").ToLower();

                // The default binding is the picker's Value, and the default data value is the
                // literal text $sysdate, stored as given.
                this.DataProperty = "Value";
                this.DataDefault = "$sysdate";

                // The state is restored only after every default has been written.
                this.State = tmpState;
            }
            catch (Exception ex)
            {
                // The inner message is kept in the text, but the original exception object and its
                // stack trace are not.
                throw new Exception("Chyba pri inicializacii meta vlastnosti na prevolenu hodnotu (MetaDateTimePicker).\n\n" + ex.Message);
            }
        }
        #endregion


        #region 'Destruktor-vymazavanie zaznamu'

        /// <exception cref="Exception">Chyba pri vymazavani komponentu.</exception>
        public void Destroy()
        {
            try
            {
                // Column and element removal is left to the shared helper for components that own
                // data, and its failures are rewrapped with the component name.
                MetaComponentServices.DestroyMetaComponentWithData(this, false);
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri vymazavani komponentu (MetaDateTimePicker).\n\n" + ex.Message);
            }
        }
        #endregion


        #region 'Nastavenie povinnych datovych poloziek'
        /// <summary>
        /// Metoda sa vyvola po zobrazeni formularu.
        /// </summary>
        public virtual void ParentShowFormCompleted(object sender, EventArgs args)
        {
        }


        /// <summary>
        /// Príznak, či komponenta zobrazuje iniciálne dáta pri zobrazení formulára.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(false)]
        public virtual bool DataInitialized { get; set; }


        [Description("Príznak, či má používateľ povinnosť zadať dáta v danej komponente")]
        [Browsable(true)]
        [DefaultValue(false)]
        public virtual bool DataRequired { get; set; }


        [Browsable(false)]
        [DefaultValue(false)]
        public virtual Boolean? DataDefined
        {
            // Always null, so this component never reports on its own whether the user has entered
            // data.
            get { return null; }
        }


        [Description("Identifikácia GUI-elementu alebo správa, zobrazovaná pri nevalidných dátach položky")]
        [Browsable(true)]
        [DefaultValue("")]
        public virtual string DataErrorMessage { get; set; }
        #endregion


        #region dta-value storing helper properties and methods
       
        [DefaultValue(false)]
        [Browsable(false)]
        public bool HasDataValue
        {
            // With the checkbox shown, an unchecked picker means no value; without the checkbox, a
            // value is always present.
            get { return ShowCheckBox ? Checked : true; }
        }

        #endregion


        #region custom properties (for proper design support for derived controls)
        [Browsable(false)]
        public override string Text
        {
            // The override only forwards to the base; it exists so the designer can hide Text.
            set { base.Text = value; }
            get { return base.Text; }
        }

        [Browsable(true)]
        public new int Width
        {
            // These new members only forward to the base so that their designer attributes can
            // differ. Code that holds the object as a Control or DateTimePicker reaches the base
            // members directly.
            get { return base.Width; }
            set { base.Width = value; }
        }

        [Browsable(true)]
        public new int Height
        {
            get { return base.Height; }
            set { base.Height = value; }
        }


        [Browsable(false)]
        public new Size Size
        {
            get { return base.Size; }
            set { base.Size = value; }
        }
        #endregion


        #region IMetaComponent (2. cast) Members

        /// <summary>
        /// A plain auto-property: unlike MetaComboBox, assigning it here writes nothing to metadata
        /// in any state.
        /// </summary>
        [MetaProperty(true)]
        [Browsable(false)]
        [ReadOnly(true)]
        public int MasterKeyFk { get; set; }

        [Browsable(false)]
        public ElementAccessType AccessRights
        {
            // The parent IMetaForm applies the rights, so this must only be set once the picker
            // sits inside such a form.
            set { this.Parent<IMetaForm>().ApplyAccessRights(this, value); }
        }

        #endregion


        #region ICustomComponent Members

        [Browsable(false)]
        public bool IsDateInFuture
        {
            get
            {
                // Only the date parts are compared, so today counts as not in the future.
                if (this.Value.Date <= DateTime.Now.Date)
                    return false;
                else
                    return true;
            }
        }
        #endregion
    }
}
