/*
 * A numeric spinner that doubles as a metadata-backed form element, and how it acts depends on its
 * State of construction, design or run. In design state, the setters for DataProperty, DataDefault
 * and ZIndex write each change through MetaDataCreator.SetMetaProperty, keyed by the element id.
 * In construction state they only store the field, and in run state DataProperty, DataDefault,
 * ElementId and ParentWnd ignore assignments. InitPropertyValuesToDefault switches to design state
 * for a while to register the element and seed its defaults. Messages reaching the inner text box
 * are passed on to ComponentServices.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.Reflection;
using nsConstants;
using nsCommon;
using nsCommon.WinMsg;
using nsComponents;
using nsInterfaces;
using nsMetaEditors;
using nsMetaObjects;
using nsEnums;
using nsCommon.MDI.Threads;

namespace nsMetaComponents
{
    [ToolboxBitmap(typeof(NumericUpDown))]
    public class MetaNumericUpDown : NumericUpDown, ICustomComponent, IAccessRights, IData, IMetaComponent, IMetaAnalysable
    {
        /// <summary>
        /// The value -1 means no id has been assigned yet; the ElementId getter throws in design
        /// state while it still holds -1.
        /// </summary>
        protected int _idElement = -1;
        protected string _dataProperty;
        protected string _elementData;
        protected string _dataDefault;

        protected MetaComponentState _state;
        protected String _alias = string.Empty;

        protected Control _wndParent;
        /// <summary>
        /// Only the interceptor for the last TextBox child found in the constructor is kept here.
        /// </summary>
        protected MessageInterceptor _msgInterceptor;
        protected int? _zIndex;

        public MetaNumericUpDown()
        {
            // The control starts in run state, so setting Alias just below only stores the value
            // and skips the design-state column handling.
            this._state = MetaComponentState.esRun;
            this._idElement = -1;
            this.Alias = string.Empty;
            // This -999..999 range matches the DefaultValue attributes on the Minimum and Maximum
            // re-declarations, so the designer treats it as unchanged.
            this.Minimum = -999;
            this.Maximum = 999;

            // The edit box of a NumericUpDown is one of its child controls, and each TextBox child
            // gets an interceptor created through MDIx.MainGuiThreadSafeExecution.
            foreach (Control controlLoop in this.Controls)
            {
                if (controlLoop is TextBox)
                {
                    MDIx.MainGuiThreadSafeExecution(new MethodInvoker(() =>
                        {
                            this._msgInterceptor = new MessageInterceptor(controlLoop);
                            this._msgInterceptor.MessageReceived += new MessageInterceptor.MessageReceivedHandler(GuiElementMessageInterceptor_MessageReceived);
                        }));
                }
            }
        }

        private void GuiElementMessageInterceptor_MessageReceived(MessageInterceptor sender, Control spiedControl, ref Message message)
        {
            ComponentServices.GuiElementMessageInterceptor_MessageReceived(this, sender, spiedControl, ref message);
        }
        #region Part of IMetaComponent

        [MetaProperty(true)]
        [Browsable(false)]
        public MetaComponentState State
        {
            get { return this._state; }
            set { this._state = value; }
        }

        [MetaProperty(true)]
        [Browsable(true)]
        [Editor(typeof(MultilineStringEditor), typeof(UITypeEditor))]
        public string ElementData
        {
            get { return this._elementData; }
            set
            {
                // The inner conditional maps an empty Alias to null, so the test is just "design
                // state and Alias null or empty". In that case the value is turned into element
                // data for an INTEGER column. With an Alias such as "x", or outside design state,
                // the value is stored as given.
                if (this.State == MetaComponentState.esDesign && string.IsNullOrEmpty((String.IsNullOrEmpty(this.Alias)) ? null : this.Alias))
                {
                    this._elementData = MetaComponentServices.GetElementDataForDataComponent(this, value, "INTEGER");

                }
                else
                {
                    this._elementData = value;
                }
            }
        }

        [MetaProperty(true)]
        [Browsable(false)]
        [ReadOnly(true)]
        public String DataProperty
        {
            set
            {
                switch (this.State)
                {
                    case MetaComponentState.esConstruction:
                        this._dataProperty = value;
                        break;

                    case MetaComponentState.esDesign:
                        MetaDataCreator.SetMetaProperty(this._idElement, "DataProperty", value);
                        this._dataProperty = value;
                        break;
                }

            }
            get { return this._dataProperty; }
        }

        [MetaProperty(true)]
        [Browsable(false)]
        public String DisplayData
        {
            // DisplayData discards assignments and always reads as null.
            set
            {/*do nothing*/ }
            get { return null; }
        }

        [MetaProperty(true)]
        [Browsable(true)]
        [Editor(typeof(MultilineStringEditor), typeof(UITypeEditor))]
        public String DataDefault
        {
            set
            {
                switch (this.State)
                {
                    case MetaComponentState.esConstruction:
                        this._dataDefault = value;
                        break;

                    case MetaComponentState.esDesign:
                        // The default is parsed as a decimal and assigned to Value before any
                        // metadata is written. Text that is not a number, or a value outside
                        // Minimum..Maximum, throws here and leaves the metadata and the field
                        // unchanged. For example, "0" sets Value to 0.
                        this.Value = decimal.Parse(value);

                        MetaDataCreator.SetMetaProperty(this._idElement, "DataDefault", value);
                        this._dataDefault = value;
                        break;
                }
            }
            get { return this._dataDefault; }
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
        public String ElementType
        {
            get { return ObjectType.GetFrom(this).Encoded; }
        }

        [MetaProperty(true)]
        [Browsable(true)]
        [ReadOnly(true)]
        public Int32 ElementId
        {
            set
            {
                switch (this.State)
                {
                    case MetaComponentState.esConstruction:
                    case MetaComponentState.esDesign:
                        this._idElement = value;
                        break;
                }
            }
            get
            {
                // In design state the backing field is returned. Construction and run states read
                // the id from the MetaElement stored in Tag, and a missing Tag gives -1 during
                // construction but throws at run time.
                switch (this.State)
                {
                    case MetaComponentState.esDesign:
                        if (this._idElement == -1)
                            throw new Exception("Neplatne id elementu!\n\n");
                        return this._idElement;

                    case MetaComponentState.esConstruction:
                        if (this.Tag == null)
                            return -1;
                        return ((MetaElement)this.Tag).ElementId;

                    case MetaComponentState.esRun:
                        if (this.Tag == null)
                            throw new Exception("Komponent v stave Runtime nema nastaveny MetaElement (Tag).\n\n");
                        return ((MetaElement)this.Tag).ElementId;

                    default:
                        throw new Exception("Chyba citani vlastnosti ElementId. Komponanta je v neznamom stave!\n\n");
                }
            }
        }

        [Browsable(false)]
        public Control ParentWnd
        {
            get { return this._wndParent; }
            set
            {
                switch (this.State)
                {
                    case MetaComponentState.esConstruction:
                    case MetaComponentState.esDesign:
                        this._wndParent = value;
                        break;
                }
            }
        }

        [MetaProperty(true)]
        [Browsable(false)]
        [ReadOnly(true)]
        public int MasterKeyFk { get; set; }

        #endregion

        #region Part of IMetaAnalysable

        [MetaProperty(true)]
        [Browsable(true)]
        [ReadOnly(true)]
        public IMetaElement AnalyzedMetaElement
        {
            get
            {
                // While a debugger is attached this returns null. A Tag that is not a MetaElement
                // also yields null because of the as cast.
                if (Debugger.IsAttached)
                {
                    return null;
                }
                return (this.Tag as MetaElement);
            }
        }

        #endregion

        [Browsable(true)]
        public String Alias
        {
            set
            {
                // In design state, setting a non-empty alias where none existed removes the column
                // named by ElementData from the data table. Clearing an existing alias instead
                // regenerates ElementData.
                if (this.State == MetaComponentState.esDesign)
                {
                    if (string.IsNullOrEmpty(this._alias))
                    {
                        if (!string.IsNullOrEmpty(value)) MetaDataCreator.RemoveColumnFromDataTable(this.ElementData);
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(value))
                        {
                            // The alias must be cleared before ElementData is re-assigned, because
                            // the ElementData setter only regenerates the value when Alias is
                            // empty.
                            this._alias = value;
                            this.ElementData = this.ElementData;
                        }
                    }
                }
                this._alias = value;
            }
            get { return this._alias; }
        }

        // Vlastnost formularoveho prvku
        [MetaProperty(true)]
        [Browsable(true)]
        [DefaultValue(null)]
        public int? ZIndex
        {
            set
            {
                if (this.State == MetaComponentState.esDesign)
                {
                    // A null ZIndex is stored in the metadata as an empty string.
                    MetaDataCreator.SetMetaProperty(this._idElement, "ZIndex", (value.HasValue) ? value.Value.ToString() : "");
                }

                _zIndex = value;
            }
            get { return _zIndex; }
        }

        public void InitPropertyValuesToDefault(Int32 idElement, Control wndParent)
        {
            try
            {
                // Design state is forced so that the setters below write metadata. The caller's
                // state is put back at the end only if no step throws.
                MetaComponentState originalState = this.State;
                this.State = MetaComponentState.esDesign;

                // The parent must implement IMetaCreatorForm, and it must also implement
                // IMetaComponent, because its ElementId is used as the parent id when the meta
                // element is added.
                if (!(wndParent is IMetaCreatorForm))
                {
                    throw new Exception("Chyba, rodicom meta komponentu nie je IMetaCreatorForm!\n\n");
                }
                this.ParentWnd = wndParent;

                // The id has to be set before the metadata writes below, since they are keyed on
                // _idElement.
                this.ElementId = idElement;
                MetaDataCreator.SetMetaProperty(idElement, "ElementType", this.ElementType);

                // Create meta element
                MetaDataCreator.AddMeleElements(idElement, (wndParent as IMetaComponent).ElementId);

                // Kontrola, ci sa nenachadza na formulari element, ktory vyzaduje pristup do databaze
                ((IMetaCreatorForm)this.ParentWnd).HandleDataTableRequirements(this, initialization: true);

                this.DataProperty = "Value";
                this.DataDefault = "0";
                // For example, the Name "My Spinner" becomes "myspinner". With no alias, the
                // ElementData setter then converts it into INTEGER element data.
                this.ElementData = Name.Replace(" ", "").ToLower();

                this.State = originalState;
            }
            catch (Exception ex)
            {
                // Only the message of the inner exception is kept; its type and stack trace are
                // not carried into the new exception.
                throw new Exception("Chyba pri inicializacii meta vlastnosti na prevolenu hodnotu (MetaNumericUpDown).\n\n" + ex.Message);
            }
        }

        public void Destroy()
        {
            try
            {
                MetaComponentServices.DestroyMetaComponentWithData(this);
            }
            catch (Exception ex)
            {
                // Failures are rethrown with this control's name prefixed to the original message.
                throw new Exception("Chyba pri vymazavani komponentu (MetaNumericUpDown).\n\n" + ex.Message);
            }
        }

        #region Part of IData

        [MetaProperty(true)]
        [Browsable(false)]
        public bool HasData
        {
            // The element always reports that it carries data.
            get { return true; }
        }
        #endregion

        #region Part of IAccessRights

        [Browsable(false)]
        public ElementAccessType AccessRights
        {
            set
            {
                // AccessRights can only be written; it hands the value to the IMetaForm returned
                // by Parent<IMetaForm>().
                this.Parent<IMetaForm>().ApplyAccessRights(this, value);
            }
        }
        #endregion

        #region IHierarchicallyInit overrides

        public virtual void ParentShowFormCompleted(object sender, EventArgs args)
        {
            // Must be overridden in descendants
        }

        [Browsable(false)]
        [DefaultValue(false)]
        public virtual bool DataInitialized { get; set; }

        [Browsable(true)]
        [DefaultValue(false)]
        [Description("Príznak, či má používateľ povinnosť zadať dáta v danej komponente")]
        public virtual bool DataRequired { get; set; }

        [Browsable(false)]
        [DefaultValue(false)]
        public virtual bool? DataDefined
        {
            get
            {
                // DataDefined always reads as null.
                return null;
            }
        }

        [Browsable(true)]
        [DefaultValue("")]
        [Description("Identifikácia GUI-elementu alebo správa, zobrazovaná pri nevalidných dátach položky")]
        public virtual string DataErrorMessage { get; set; }

        [DefaultValue(false)]
        [Browsable(false)]
        public bool HasDataValue
        {
            // The result is true when the displayed text is not null or empty according to
            // nsCommon.Common.IsNullOrEmpty.
            get { return !nsCommon.Common.IsNullOrEmpty(this.Text); }
        }
        #endregion


        //----METODY IZOLUJUCE POZADOVANE VLASTNOSTI NA BROWSABLE(FALSE)----
        [Browsable(false)]
        public override string Text
        {
            // Text is re-declared only to hide it from the property grid, and both accessors pass
            // straight to the base.
            get { return base.Text; }
            set { base.Text = value; }
        }

        [Browsable(false)]
        public new string Name
        {
            // Because these members use new rather than override, code holding a NumericUpDown or
            // Control reference bypasses them, though both paths reach the same base value.
            get { return base.Name; }
            set { base.Name = value; }
        }
        [Browsable(true)]
        public new int Width
        {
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

        [Browsable(true)]
        [DefaultValue(-999)]
        public new decimal Minimum
        {
            // The attribute default of -999 matches the value the constructor sets, and the same
            // holds for Maximum at 999.
            get { return base.Minimum; }
            set { base.Minimum = value; }
        }

        [Browsable(true)]
        [DefaultValue(999)]
        public new decimal Maximum
        {
            get { return base.Maximum; }
            set { base.Maximum = value; }
        }
    }
}
