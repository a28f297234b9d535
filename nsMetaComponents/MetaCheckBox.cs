/*
 * A WinForms check box that also carries form metadata and binds its checked state to one data
 * column. Its behaviour depends on State. In Designing, the setters for DataProperty, DataDefault
 * and ZIndex also write through MetaDataCreator.SetMetaProperty using the stored element id. In
 * Runtime, most setters ignore the value and the id comes from the MetaElement in Tag.
 * InitPropertyValuesToDefault is the design-time setup path: it switches to Designing, stores the
 * parent and id, registers the element, then assigns defaults that the other setters persist.
 * Alias, Text and ElementData are linked, so in design mode changing one can rewrite ElementData
 * or the data table.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using nsComponents;
using nsEnums;
using nsInterfaces;
using nsMetaObjects;
using nsCommon;
using System.ComponentModel.Design;
using System.Drawing.Design;

namespace nsMetaComponents
{
    [System.Drawing.ToolboxBitmap(typeof(CheckBox))]
    public class MetaCheckBox : AdvancedCheckBox, IMetaComponent, IMetaAnalysable, IAccessRights, IData
    {
        /// <summary>
        /// Name of the control property that carries the value; InitPropertyValuesToDefault sets it
        /// to "Checked".
        /// </summary>
        protected string _dataProperty;
        /// <summary>
        /// Column definition text. In design mode with no alias it holds the result of
        /// GetElementDataForDataComponent; otherwise it holds the raw assigned value.
        /// </summary>
        protected string _elementData;
        /// <summary>
        /// Default value as text; assigning it through DataDefault also sets Checked.
        /// </summary>
        protected string _dataDefault;
        protected MetaComponentState _state;
        protected Control _wndParent;
        /// <summary>
        /// -1 means no id has been assigned; the ElementId getter throws on it in Designing.
        /// </summary>
        protected int _idElement = -1;
        protected string _alias = string.Empty;
        /// <summary>
        /// null means no z-order is set; see ZIndex for how it is persisted.
        /// </summary>
        protected int? _zIndex = null;

        #region Constructor

        public MetaCheckBox()
            : base()
        {
            // New instances start in Runtime, so the ElementId and ParentWnd setters ignore values
            // until State changes, and the Alias assignment below only stores the empty string.
            _state = MetaComponentState.Runtime;
            _idElement = -1;
            AutoSize = true;
            Alias = string.Empty;
        }

        #endregion

        #region IMetaComponent Members

        [MetaProperty(true)]
        [Browsable(false)]
        public MetaComponentState State
        {
            get
            {
                return _state;
            }
            set
            {
                _state = value;
            }
        }

        [MetaProperty(true)]
        [Browsable(true)]
        [Editor(typeof(MultilineStringEditor), typeof(UITypeEditor))]
        public string  ElementData
	    {
		    get 
            {
                return _elementData;
            }
            set 
            {
                // In Designing with no alias, the value and the column type "VARCHAR(5)" go to
                // GetElementDataForDataComponent and its result is kept. With an alias, or in any
                // other state, the value is stored unchanged.
                switch (State)
                {
                    case MetaComponentState.Designing:
                        if (String.IsNullOrEmpty(Alias))
                        {
                            _elementData = MetaComponentServices.GetElementDataForDataComponent(this, value, "VARCHAR(5)");
                        }
                        else
                        {
                            _elementData = value;
                        }
                        break;
                    default:
                        _elementData = value;
                        break;
                }
		    }
	    }

        [MetaProperty(true)]
        [Browsable(false)]
        [ReadOnly(true)]
        public string DataProperty
        {
            get
            {
                return _dataProperty;
            }
            set
            {
                // Only Normal and Designing keep the value. Designing also persists it under
                // _idElement, so the id must be set first. Runtime drops the value.
                switch (State)
                {
                    case MetaComponentState.Normal:
                        _dataProperty = value;
                        break;
                    case MetaComponentState.Designing:
                        MetaDataCreator.SetMetaProperty( _idElement, "DataProperty", value, true );
                        _dataProperty = value;
                        break;
                    default:
                        break;
                }
            }
        }

        [MetaProperty(true)]
        [Browsable(false)]
        public string DisplayData 
        {
            set { }
            get { return null; }
        }

        [MetaProperty(true)]
        [Browsable(true)]
        [TypeConverter(typeof(DataDefaultBoolConverter))]
        public string DataDefault
        {
            get
            {
                return _dataDefault;
            }
            set
            {
                // In Runtime the new value is dropped, but the check below still runs on the
                // stored default, so Checked is reset from it. For example, a stored null and a
                // new "True" in Runtime leave the box unchecked.
                switch (State)
                {
                    case MetaComponentState.Normal:
                        _dataDefault = value;
                        break;
                    case MetaComponentState.Designing:
                        MetaDataCreator.SetMetaProperty(_idElement, "DataDefault", value, true);
                        _dataDefault = value;
                        break; 
                    default:
                        break;
                }
                // Matching ignores case, so "True", "TRUE" and "true" all check the box and any
                // other text, or none, unchecks it.
                if (string.Equals(_dataDefault, "true", StringComparison.OrdinalIgnoreCase))
                {
                    Checked = true;
                }
                else
                {
                    Checked = false;
                }
            }
        }

        [MetaProperty(true)]
        [Browsable(false)]
        public string RefTabDale
        {
            // The check box keeps nothing here: reads give null and writes are discarded.
            get
            {
                return null;
            }
            set
            {
            }
        }

        [MetaProperty(true)]
        [Browsable(true)]
        [ReadOnly(true)]
        public string ElementType
        {
            get
            {
                // Computed on every read by ObjectType.GetFrom on this instance; nothing is
                // cached.
                ObjectType name = ObjectType.GetFrom(this);
                return name.Encoded;
            }
        }

        [MetaProperty(true)]
        [Browsable(true)]
        [ReadOnly(true)]
        public int ElementId
        {
            get 
            {
                // Each state reads the id from its own source. Designing uses the stored id and
                // throws while it is -1. Normal reads the MetaElement in Tag, or returns -1 when
                // Tag is null. Runtime requires Tag and throws without it. A Tag that is not a
                // MetaElement makes the cast throw InvalidCastException.
                switch (State)
                {
                    case MetaComponentState.Designing:
                        if (_idElement == -1)
                        {
                            throw new Exception("Neplatne id elementu!\n\n");
                        }
                        return _idElement;
                    case MetaComponentState.Normal:
                        if (this.Tag != null)
                        {
                            return ((MetaElement)Tag).ElementId;
                        }
                        else
                        {
                            return -1;
                        }
                    case MetaComponentState.Runtime:
                        if (this.Tag==null)
                        {
                            throw new Exception("Komponent v stave Runtime nema nastaveny MetaElement (Tag).\n\n");
                        }
                        return ((MetaElement)(this.Tag)).ElementId;
                    default:
                        throw new Exception("Chyba citani vlastnosti ElementId. Komponanta je v neznamom stave!\n\n");
                }
            }
            set 
            {
                // Only Normal and Designing keep the id. In Normal the getter still reads Tag, so
                // the stored id is returned only while State is Designing.
                switch (State)
                {
                    case MetaComponentState.Normal:
                        _idElement = value;
                        break;
                    case MetaComponentState.Designing:
                        _idElement = value;
                        break;
                    default:
                        break;
                }
            }
        }

        [MetaProperty(true)]
        [Browsable(false)]
        public bool HasData
        {
            get
            {
                // Always true, unlike the group box and label, which report no data.
                return true;
            }
        }

        [Browsable(false)]
        public Control ParentWnd
        {
            set
            {
                // Runtime ignores the assignment, so the parent can only be stored after State
                // leaves Runtime, as InitPropertyValuesToDefault does.
                switch (State)
                {
                    case MetaComponentState.Normal:
                        _wndParent = value;
                        break;
                    case MetaComponentState.Designing:
                        _wndParent = value;
                        break;
                    default:
                        break;
                }
            }
            get
            {
                return _wndParent;
            }
        }

        [MetaProperty(true)]
        [Browsable(false)]
        [ReadOnly(true)]
        public int MasterKeyFk { get; set; }

        [MetaProperty(true)]
        [Browsable(true)]
        [ReadOnly(true)]
        public IMetaElement AnalyzedMetaElement
        {
            get
            {
                // While a debugger is attached, null is returned. Otherwise Tag is returned when
                // it is a MetaElement, and null for any other Tag.
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    return null;
                }
                else
                {
                    return this.Tag as MetaElement;
                }
            }
        }

        [Browsable(true)]
        public string Alias 
        {
            get
            {
                return _alias;
            }
            // Only design mode touches the data table. Setting an alias while none is set, the current column is
            // removed. When an existing alias is cleared, it is cleared first so that the
            // ElementData re-assignment takes the no-alias path and rebuilds the column
            // definition.
            set
            {
                if (State == MetaComponentState.Designing)
                {
                    if (String.IsNullOrEmpty(_alias))
                    {
                        if (!String.IsNullOrEmpty(value)) MetaDataCreator.RemoveColumnFromDataTable(ElementData);
                    }
                    else if (String.IsNullOrEmpty(value))
                    {
                        _alias = value;
                        ElementData = ElementData;
                    }
                }
                _alias = value;
            }
        }
        
        [MetaProperty(true)]
        [Browsable(true)]
		[DefaultValue(null)]
        public int? ZIndex 
		{
            get 
			{
		        return _zIndex;
            }
		    set 
			{
                    // Design mode persists the value as text, with null written as an empty
                    // string; for example, 3 is stored as "3". Other states only keep the field.
                    if (State == MetaComponentState.Designing)
                    MetaDataCreator.SetMetaProperty(_idElement, "ZIndex", (value == null ? "" : value.Value.ToString()), true);
		        _zIndex = value;
            }
        }

		[Browsable(false)]
        public ElementAccessType AccessRights
        {
            set 
            {
                // Delegates to the IMetaForm that ControlExtensions.Parent returns for this
                // control, passing this control and the requested rights.
                ControlExtensions.Parent<IMetaForm>(this).ApplyAccessRights(this, value);
            }
        }
		#endregion
		
        #region InitPropertyValuesToDefault

        /// <summary>
        /// Sets up a newly placed check box in design mode. ElementId is stored before the
        /// DataProperty and DataDefault assignments because their Designing setters persist under
        /// _idElement. The parent's own ElementId is read to register this element under it, and
        /// HandleDataTableRequirements is called before the data defaults are set. The saved State
        /// is restored only when every step succeeds; if any step throws, the component stays in
        /// Designing.
        /// </summary>
        public void InitPropertyValuesToDefault(int idElement, Control wndParent)
        {
            try
            {
                // Save actual state
                MetaComponentState actualState = this.State;

                // Set state to Designing
                this.State = MetaComponentState.Designing;

                // Check parent type
                if ((wndParent is IMetaCreatorForm) == false)
                {
                    // A parent that is not an IMetaCreatorForm stops setup here, before anything
                    // is stored or registered.
                    throw new Exception("Chyba, rodicom meta komponentu nie je IMetaCreatorForm!\n\n");
                }

                // Set parent control
                this.ParentWnd = wndParent;

                // Set id element
                this.ElementId = idElement;

                // Set ElementType
                MetaDataCreator.SetMetaProperty(idElement, "ElementType", this.ElementType, true);

                // add to MetaElements
                MetaDataCreator.AddMeleElements(idElement, ((IMetaComponent)wndParent).ElementId);

                ((IMetaCreatorForm)this.ParentWnd).HandleDataTableRequirements(this, true);

                // Binds the value to the Checked property and, because State is Designing,
                // persists that name.
                this.DataProperty = "Checked";
                // Through the DataDefault setter this also persists "False" and unchecks the box.
                this.DataDefault = "False";

                // The column name is the control name with spaces removed and lower-cased; for
                // example, "Check Box1" gives "checkbox1". With no alias it then passes through
                // GetElementDataForDataComponent.
                ElementData = Name.Replace(" ", "").ToLower();

                // Return state to the actual value
                this.State = actualState;
            }
            catch (Exception ex)
            {
                // Only the inner message text is carried into the new exception; the caught
                // exception is not attached as InnerException.
                throw new Exception("Chyba pri inicializacii meta vlastnosti na prevolenu hodnotu (MetaCheckBox).\n\n" + ex.Message);
            }
        }

        #endregion

        /// <summary>
        /// Removes the component and its data through MetaComponentServices, passing false as the
        /// second argument. Any failure is rethrown with a component-specific message prefix.
        /// </summary>
        public void Destroy()
        {
            try
            {
                MetaComponentServices.DestroyMetaComponentWithData(this, false);
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri vymazavani komponentu (MetaCheckBox).\n\n" + ex.Message);
            }
        }

		/// <summary>
		/// Empty virtual method with an EventHandler-compatible signature; subclasses can override
		/// it.
		/// </summary>
		public virtual void ParentShowFormCompleted( object sender, EventArgs args )
		{}

        #region Hided Properties

        [Browsable(true)]
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                // In design mode the caption is also assigned to ElementData before the base text
                // changes. With no alias it therefore passes through
                // GetElementDataForDataComponent.
                if (State == MetaComponentState.Designing)
                {
                    ElementData = value;
                }
                base.Text = value;
            }
        }

        /// <summary>
        /// The properties below redeclare base members only to change their Browsable setting, and
        /// forward to the base. They are not overrides, so code holding the control as a CheckBox
        /// or Control reaches the base members directly.
        /// </summary>
        [Browsable(false)]
        public string Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                base.Name = value;
            }
        }

        /// <summary>
        /// DataDefault writes through this property, which only forwards to the base.
        /// </summary>
        [Browsable(false)]
        public bool Checked
        {
            get
            {
                return base.Checked;
            }
            set
            {
                base.Checked = value;
            }
        }

        [Browsable(true)]
        public int Width
        {
            get
            {
                return base.Width;
            }
            set
            {
                base.Width = value;
            }
        }

        [Browsable(true)]
        public int Height
        {
            get
            {
                return base.Height;
            }
            set
            {
                base.Height = value;
            }
        }

        [Browsable(false)]
        public System.Drawing.Size Size
        {
            get
            {
                return base.Size;
            }
            set
            {
                base.Size = value;
            }
        }

        /// <summary>
        /// Hidden with new so that the designer default of true matches the AutoSize = true set in
        /// the constructor.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(true)]
        public new bool AutoSize
        {
            get
            {
                return base.AutoSize;
            }
            set
            {
                base.AutoSize = value;
            }
        }

        #endregion
    }
}
