/*
 * Wraps an AdvancedComboBoxWithButtons in a labelled control and exposes it as a meta component
 * whose configuration is stored as metadata. The State value decides what every configuration
 * setter does. In Runtime it ignores the value, in Exploiter it caches the value in memory, and in
 * Debug it also writes the value through MetaDataCreator. A new element is seeded by
 * InitPropertyValuesToDefault, linked to a referenced window through the RefWindowId setter (which
 * builds columns and ElementData), and removed by Destroy. Most other members forward to the
 * embedded combo box, whose selection changes are re-raised as SelectedRowChanged.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using nsCommon;
using nsCommon.MDI.Threads;
using nsComponents;
using nsConstants;
using nsEnums;
using nsInterfaces;
using nsMetaObjects;
using DevExpress.XtraGrid.Columns;

// Vlastny meta objekt, ktory predstavuje AdvancedComboBox

namespace nsMetaComponents
{
    [ToolboxBitmapAttribute(typeof(DevExpress.XtraGrid.GridControl), "SearchLookUpEdit")]
    public class MetaAdvancedComboBoxWithLabel :
        ControlWithLabel<AdvancedComboBoxWithButtons>, IMetaComponent, IMetaAnalysable, IAccessRights, IData,
        IMetaComponentRef, ILson, IColumnCollection, INewRecordInsertable, IPopupControl, IMultipleComponent
    {
        #region Events

        /// <summary>
        /// Raised for every SelectedValueChanged of the embedded combo box and on demand from
        /// RaiseSelectedRowChanged; the sender is always this wrapper, not the inner control.
        /// </summary>
        public event EventHandler SelectedRowChanged;

        #endregion

        #region Private variables

        // vlastne premenne
        private int _idRefWindow = -1;
        /// <summary>
        /// Stays -1 until ElementId is assigned in Exploiter or Debug state; in Debug, ElementId
        /// throws while it is still -1.
        /// </summary>
        private int _idElement = -1;
        /// <summary>
        /// Foreign key of the master key; -1 until MasterKeyFk is set.
        /// </summary>
        private int _idMasterKey = -1;
        private string _dataProperty;
        /// <summary>
        /// Text produced by CreateColumnSQLPipe when a referenced window is connected.
        /// </summary>
        private string _elementData;
        private string _displayData;
        private string _refTabDale;
        private string _dataDefault;
        /// <summary>
        /// Parent form, only assignable in Exploiter or Debug state; Destroy and
        /// ConnectWithRefElement cast it to IMetaCreatorForm.
        /// </summary>
        private Control _wndParent;
        private MetaComponentState _state;

        /// <summary>
        /// Same instance as the inherited Control, cached so the forwarding members below need no
        /// base lookup.
        /// </summary>
        private AdvancedComboBoxWithButtons _advComboBox;

        /// <summary>
        /// Null means no z-order was set; ZIndex writes null to metadata as an empty string.
        /// </summary>
        protected int? _zIndex;

        #endregion

        #region Construction n destruction

        public MetaAdvancedComboBoxWithLabel()
        {
            // Runtime is the starting state, so the design-time setters do nothing until State is
            // changed.
            _state = MetaComponentState.Runtime;
            _idRefWindow = -1;
            _idElement = -1;
            // The label base class creates the embedded combo box; this wrapper only keeps a
            // reference to it.
            _advComboBox = Control;

            // The handler is attached through the main GUI thread helper, so the subscription is
            // made on the UI thread even when the wrapper is constructed elsewhere.
            MDIx.MainGuiThreadSafeExecution((() =>
            { 
                _advComboBox.ComboBox.SelectedValueChanged += AdvancedComboBox_SelectedValueChanged; 
            }));
        }
        #endregion

        #region Public methods and properties

        [MetaProperty(true)]
        [Browsable(false)]
        public MetaComponentState State
        {
            get { return _state; }
            set { _state = value; }
        }

        [MetaProperty(true)]
        [Browsable(true)]
        [DefaultValue(null)]
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string ElementData
        {
            get { return _elementData; }
            set
            {
                // A null or empty value returns before the state switch, so the previously stored
                // text stays in place in every state.
                if (string.IsNullOrEmpty(value))
                    return;

                // In Runtime state the value is ignored entirely. Exploiter keeps it only in memory,
                // and Debug also writes it to metadata. The other string properties below follow
                // the same rule.
                switch (State)
                {
                    case MetaComponentState.Exploiter:
                        _elementData = value;
                        break;
                    case MetaComponentState.Debug:
                        MetaDataCreator.SetMetaProperty(_idElement, "ElementData", value, true);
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
            // Defaults to "SelectedValue" through InitPropertyValuesToDefault.
            get { return _dataProperty; }
            set
            {
                switch (State)
                {
                    case MetaComponentState.Exploiter:
                        _dataProperty = value;
                        break;
                    case MetaComponentState.Debug:
                        MetaDataCreator.SetMetaProperty(_idElement, "DataProperty", value, true);
                        _dataProperty = value;
                        break;
                }
            }
        }

        [MetaProperty(true)]
        [Browsable(true)]
        [ReadOnly(true)]
        public string DisplayData
        {
            get { return _displayData; }
            set
            {
                switch (State)
                {
                    case MetaComponentState.Exploiter:
                        _displayData = value;
                        break;
                    case MetaComponentState.Debug:
                        // Unlike DataProperty and RefTabDale, this setter reads ElementId, so in
                        // Debug it throws while the element id is still -1.
                        MetaDataCreator.SetMetaProperty(ElementId, "DisplayData", value, true);
                        _displayData = value;
                        break;
                }
            }
        }

        [MetaProperty(true)]
        [Browsable(true)]
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string DataDefault
        {
            get { return _dataDefault; }
            set
            {
                switch (State)
                {
                    case MetaComponentState.Exploiter:
                        _dataDefault = value;
                        break;
                    case MetaComponentState.Debug:
                        // The id comes from ElementId here as well, with the same Debug
                        // precondition as DisplayData.
                        MetaDataCreator.SetMetaProperty(ElementId, "DataDefault", value, true);
                        _dataDefault = value;
                        break;
                }
            }
        }

        [MetaProperty(true)]
        [Browsable(true)]
        [ReadOnly(true)]
        public string RefTabDale
        {
            get { return _refTabDale; }
            set
            {
                switch (State)
                {
                    case MetaComponentState.Exploiter:
                        _refTabDale = value;
                        break;
                    case MetaComponentState.Debug:
                        MetaDataCreator.SetMetaProperty(_idElement, "RefTabDale", value, true);
                        _refTabDale = value;
                        break;
                }
            }
        }

        [MetaProperty(true)]
        [Browsable(true)]
        [ReadOnly(true)]
        public string ElementType
        {
            // Derived from the runtime type on every read, so it has no setter and nothing to
            // persist apart from the explicit write in InitPropertyValuesToDefault.
            get { return ObjectType.GetFrom(this).Encoded; }
        }

        [MetaProperty(true)]
        [Browsable(true)]
        [ReadOnly(true)]
        public int ElementId
        {
            get
            {
                // The id depends on the state. Debug uses the assigned field and throws while it
                // is still -1. Exploiter reads from Tag and returns -1 when Tag is null. Runtime
                // requires Tag and throws without it. Any other state throws.
                if (State == MetaComponentState.Debug)
                {
                    if (_idElement == -1)
                        throw new Exception("Neplatne id elementu!\n\n");
                    return _idElement;
                }
                else if (State == MetaComponentState.Exploiter)
                {
                    return Tag == null ? -1 : ((MetaElement)Tag).ElementId;
                }
                else if (State == MetaComponentState.Runtime) // runtime
                {
                    if (Tag == null)
                        throw new Exception("Komponent v stave Runtime nema nastaveny MetaElement (Tag).\n\n");
                    return ((MetaElement)Tag).ElementId;
                }
                else
                    throw new Exception("Chyba citani vlastnosti ElementId. Komponanta je v neznamom stave!\n\n");
            }
            // Runtime state ignores the assignment, because that state reads the id from Tag.
            set
            {
                if (State == MetaComponentState.Exploiter || State == MetaComponentState.Debug)
                    _idElement = value;
            }
        }

        /// <summary>
        /// Seeds metadata for a freshly created element. State is forced to Debug so that each
        /// property setter below writes to metadata, and the original state is restored at the end.
        /// The order matters: ParentWnd must be set before the parent is used, and ElementId must
        /// be set before DataProperty, DisplayData, RefTabDale and DataDefault, whose Debug setters
        /// need the id. Any failure is rethrown with only the inner message appended.
        /// </summary>
        public void InitPropertyValuesToDefault(int idElement, Control wndParent)
        {
            try
            {
                MetaComponentState orgState = this.State;
                 this.State = MetaComponentState.Debug;

                // The parent must implement IMetaCreatorForm; the next lines also cast it to
                // IMetaComponent to read its ElementId.
                if (!(wndParent is IMetaCreatorForm))
                    throw new Exception("Chyba, rodicom meta komponentu nie je IMetaCreatorForm!\n\n");

                ParentWnd = wndParent;

                MetaDataCreator.SetMetaProperty(idElement, "ElementType", ElementType, true);
                // Registers the element under the parent element's id, then tells the parent form
                // (with true) that this component now takes part in its data table requirements.
                MetaDataCreator.AddMeleElements(idElement, ((IMetaComponent)wndParent).ElementId);
                ((IMetaCreatorForm)ParentWnd).HandleDataTableRequirements(this, true);

                // nastav ID elementu
                ElementId = idElement;

                DataProperty = @"SelectedValue";
                DisplayData = @"All";
                RefTabDale = @"dale";
                // Default value -1 is stored as the string "-1", matching the -1 used elsewhere
                // for an unset id.
                DataDefault = ((int)-1).ToString();

                Caption = this.Name;
                // Caption is written with false as the last argument, while the other properties
                // pass true.
                MetaDataCreator.SetMetaProperty(idElement, "Caption", Caption, false);

                this.State = orgState;
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri inicializacii meta vlastnosti na prevolenu hodnotu (MetaAdvancedComboBox).\n\n" + ex.Message);
            }
        }

        /// <summary>
        /// Reverses InitPropertyValuesToDefault and ConnectWithRefElement. It first drops the link
        /// to the referenced window when one exists (RefWindowId is not -1), then removes the
        /// element's metadata, and finally notifies the parent form with false. ParentWnd must be
        /// an IMetaCreatorForm and ElementId must resolve in the current state.
        /// </summary>
        public void Destroy()
        {
            try
            {
                if (this.RefWindowId != -1)
                {
                    MetaComponentServices.RemoveConnectionOfGridToRefWnd(ElementId, RefWindowId);
                }

                MetaDataCreator.RemoveMetaElement(ElementId);
                ((IMetaCreatorForm)ParentWnd).HandleDataTableRequirements(this, false);
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri vymazavani komponentu (MetaComboBox).\n\n" + ex.Message);
            }
        }

        [MetaProperty(true)]
        [Browsable(true)]
        [TypeConverter(typeof(RefWindowIdConverter))]
        public int RefWindowId
        {
            get
            {
                // Lazy read: while no id is cached and Tag is a MetaElement with at least one
                // property, the id is taken from RefElementFk and cached. For example, a cached -1
                // with a Tag whose RefElementFk is 42 returns 42, and later reads return the
                // cached 42 without touching Tag.
                if (_idRefWindow == -1 && Tag != null && ((MetaElement) Tag).AllProperties.Count > 0)
                {
                    _idRefWindow = ((MetaElement) Tag).RefElementFk;
                    return _idRefWindow;
                }
                return _idRefWindow;
            }
            set
            {
                switch (State)
                {
                    // In Exploiter state the id is only cached. No columns or metadata links are
                    // produced, which suits loading stored values into a new instance.
                    case MetaComponentState.Exploiter:
                        _idRefWindow = value;
                        break;
                    // In Debug, the id is stored only after ConnectWithRefElement has validated
                    // the target and built its columns; Runtime ignores the assignment.
                    case MetaComponentState.Debug:
                        ConnectWithRefElement(value);
                        break;
                }
            }
        } // RefWindowId


        [MetaProperty(true)]
        [Browsable(false)]
        public bool HasData
        {
            // Always false for this component, whatever data the combo box holds.
            get { return false; }
        }

        [Browsable(false)]
        public Control ParentWnd
        {
            get { return _wndParent; }
            // The parent can only be set at design time (Exploiter or Debug). In Runtime state the
            // assignment is ignored.
            set
            {
                switch (State)
                {
                    case MetaComponentState.Exploiter:
                    case MetaComponentState.Debug:
                        _wndParent = value;
                        break;
                }
            }
        }

        [MetaProperty(true)]
        [Browsable(true)]
        [ReadOnly(true)]
        public int MasterKeyFk
        {
            get { return _idMasterKey; }
            set
            {
                // Metadata is written only in Debug, but the field is updated in every state,
                // including Runtime.
                if (State == MetaComponentState.Debug)
                    MetaDataCreator.SetMetaProperty(ElementId, "MasterKeyFk", value.ToString(), true);
                _idMasterKey = value;
            }
        }
        /// <summary>
        /// Meta-element, ktory je aktualne zanalyzovany. Pouziva sa
        /// pri datovej analyze.
        /// </summary>
        [MetaProperty(true)]
        [Browsable(true)]
        [ReadOnly(true)]
        public IMetaElement AnalyzedMetaElement
        {
            get
            {
                // While a debugger is attached this always returns null, so data analysis sees no
                // element under a debugger.
                if (Debugger.IsAttached)
                    return null;
                return Tag as MetaElement;
            }
        }
        [Browsable(false)]
        public DataRow SelectedRow
        {
            get { return ComboBox.SelectedRow; }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Links this element to a referenced window element. If the target is not a window, has no
        /// table, or the parent is not an IMetaCreatorForm, it shows an error box and returns with
        /// nothing changed. Otherwise it removes any existing link, creates columns from the
        /// target, stores the SQL pipe as ElementData, and registers the element in the parent's
        /// master key group.
        /// </summary>
        private void ConnectWithRefElement(int idRefElm)
        {
            try
            {
                MetaElement refElm = MetaElement.Create(idRefElm, true);
                if (!refElm.IsWindow || !refElm.HasTable || !(ParentWnd is IMetaCreatorForm))
                    MDIx.ShowMessageBox("Chyba! Zvoleny elmRefWnd ID=" + refElm + " nie je okno alebo neobsahuje data!", "Chyba", MessageBoxButtons.OK , MessageBoxIcon.Error);
                else
                {
                    // A previous link exists; its columns and grid connection are removed before
                    // the new ones are built.
                    if (_idRefWindow != -1)
                    {
                        ElementData = "";
                        MetaComponentServices.RemoveConnectionOfGridToRefWnd(ElementId, _idRefWindow);
                    }

                    // vytvorime stlpce podla refElm
                    MetaComponentServices.CreateColumnsForElmAccordingRefWnd(ElementId, refElm);
                    // In Debug this goes through the ElementData setter and is therefore also
                    // written to metadata.
                    ElementData = MetaComponentServices.CreateColumnSQLPipe(refElm);

                    // k rodicovskemu oknu pridame MasterKeyFk, aby sa pri zmene pozicie prepocitala hodnota FK
                    //  akcia UpdateStatus v IMetaCreatorForm sa postara aby sa zachovala konzistentnost
                    MetaDataCreator.AddElementToGroupKey(ElementId, ((IMetaCreatorForm)ParentWnd).MasterKeyFk, ((IMetaComponent) ParentWnd).ElementData, refElm.MasterKeyFk, refElm.Table);

                    // The id is cached last, so a throw in any earlier step leaves the old id in
                    // place and reports both ids in the wrapped exception.
                    _idRefWindow = idRefElm;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri prepajaní elementu (ID=" + ElementId + ") na referencovaný element (ID=" + idRefElm + ").\n\n" + ex.Message);
            }
        } // ConnectWithRefElement

        #endregion

        #region Meta component methods and properties

        /// <summary>
        /// Hides the base member so it can carry its own designer attributes; values pass straight
        /// through to the base control.
        /// </summary>
        [Browsable(true)]
        public int Width
        {
            get { return base.Width; }
            set { base.Width = value; }
        }

        [Browsable(true)]
        public int Height
        {
            get { return base.Height; }
            set { base.Height = value; }
        }

        /// <summary>
        /// Works as a designer trigger. Reading always returns false, and setting true rebuilds the
        /// connection between the element in Tag and the element of RefWindowId. Setting true
        /// requires Tag to hold a MetaElement.
        /// </summary>
        [DefaultValue(false)]
        public bool ReloadColumns
        {
            get { return false; }
            set
            {
                if (value)
                    MetaComponentServices.ReloadConnectionWithRefWnd(((MetaElement)Tag), MetaElement.Create(RefWindowId, true));
            }
        }

        [MetaProperty(true)]
        [Browsable(true)]
        [DefaultValue(null)]
        public int? ZIndex
        {
            get { return _zIndex; }
            set
            {
                // Uses _idElement directly, so no ElementId state check runs; null is stored as an
                // empty string.
                if (State == MetaComponentState.Debug)
                    MetaDataCreator.SetMetaProperty(_idElement, "ZIndex", value.HasValue ? value.Value.ToString() : "", true);
                _zIndex = value;
            }
        }

        /// <summary>
        /// Hidden from the property grid; it hides the base Size only to change its browsability.
        /// </summary>
        [Browsable(false)]
        public Size Size
        {
            get { return base.Size; }
            set  { base.Size = value; }
        }

        [Browsable(false)]
        public string Text
        {
            get { return base.Text; }
            set { base.Text = value; }
        }
      
        #endregion

        #region Specific Methods & Properties

        public AdvancedComboBoxWithButtons ComboBox
        {
            get { return _advComboBox; }
        }

        public void Reload()
        {
            ComboBox.Reload();
        }

        /// <summary>
        /// Reloads the data and then selects the record with the given key value, as handled by the
        /// embedded control.
        /// </summary>
        public void Reload(object recordKeyValueToSelect)
        {
            ComboBox.Reload(recordKeyValueToSelect);
        }

        public void ShowPopup()
        {
            ComboBox.ShowPopup();
        }

        public virtual void BeginUpdate()
        {
            ComboBox.BeginUpdate();
        }

        public virtual void EndUpdate()
        {
            ComboBox.EndUpdate();
        }

        /// <summary>
        /// Forwards the inner event with its original arguments and this wrapper as the sender.
        /// </summary>
        protected virtual void AdvancedComboBox_SelectedValueChanged(object sender, System.EventArgs e)
        {
            if (SelectedRowChanged != null)
                SelectedRowChanged(this, e);
        }

        /// <summary>
        /// Unlike the forwarded event, this passes null event args, so handlers must not rely on e.
        /// </summary>
        public void RaiseSelectedRowChanged()
        {
            if (SelectedRowChanged != null)
                SelectedRowChanged(this, null);
        }

        /// <summary>
        /// Delegates to the combo box, whose own logic decides what happens when the data has more
        /// than one row.
        /// </summary>
        public void SelectTheOnlyOneRow()
        {
            ComboBox.SelectTheOnlyOneRow();
        }

        [DefaultValue(null)]
        public BindingSource DataSource
        {
            get { return _advComboBox.DataSource; }
            set { _advComboBox.DataSource = value; }
        }

        [DefaultValue("")]
        public string DisplayMember
        {
            get { return _advComboBox.DisplayMember; }
            set { _advComboBox.DisplayMember = value; }
        }

        /// <summary>
        /// Property ValueMember of embedded control - must be accessible from external code!
        /// </summary>
        public string ValueMember
        {
            get { return _advComboBox.ValueMember; }
            set { _advComboBox.ValueMember = value; }
        }

        [DefaultValue(null)]
        public object SelectedValue
        {
            get { return _advComboBox.SelectedValue; }
            set { _advComboBox.SelectedValue = value; }
        }

        public int? SelectedValueInt
        {
            get
            {
                // A string value is parsed with Convert.ToInt32, so "15" yields 15. Any other
                // value is unboxed as int?, which works only for a boxed int or null.
                if (_advComboBox.SelectedValue is string)
                    return Convert.ToInt32(_advComboBox.SelectedValue);
                return (int?)_advComboBox.SelectedValue;
            }
            set { _advComboBox.SelectedValue = value; }
        }

        /// <summary>
        /// The DevExpress grid column collection of the popup; ConnectWithRefElement creates
        /// columns into it through MetaComponentServices.
        /// </summary>
        public DevExpress.XtraGrid.Columns.GridColumnCollection Columns
        {
            get { return _advComboBox.Columns; }
        }

        /// <summary>
        /// The combo box's own column collection, exposed beside the DevExpress one.
        /// </summary>
        public AdvancedComboBoxColumnCollection AdvancedColumns
        {
            get { return _advComboBox.AdvancedColumns; }
        }

        /// <summary>
        /// Property DataSourceTable of embedded control - must be accessible from external code!
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DataTable DataSourceTable
        {
            // Hidden from designer serialization, so the table is supplied only in code and is not
            // stored with the form.
            get { return _advComboBox.DataSourceTable; }
            set { _advComboBox.DataSourceTable = value; }
        }


        [DefaultValue(true)]
        public bool AutoCalculateColumnBestFitOnReload
        {
            get { return _advComboBox.AutoCalculateColumnBestFitOnReload; }
            set { _advComboBox.AutoCalculateColumnBestFitOnReload = value; }
        }

        [DefaultValue(AdvancedControlComponentVisibility.None)]
        public AdvancedControlComponentVisibility AutoFilterRowVisibility
        {
            get { return _advComboBox.AutoFilterRowVisibility; }
            set { _advComboBox.AutoFilterRowVisibility = value; }
        }

        [DefaultValue("")]
        public string RowStyleConditions
        {
            get { return _advComboBox.RowStyleConditions; }
            set { _advComboBox.RowStyleConditions = value; }
        }

        /// <summary>
        /// Default 0 here and in PopUpHeight; how 0 is interpreted is left to the embedded combo
        /// box.
        /// </summary>
        [DefaultValue(0)]
        public int PopUpWidth
        {
            get { return ComboBox.PopUpWidth; }
            set { ComboBox.PopUpWidth = value; }
        }

        [DefaultValue(0)]
        public int PopUpHeight
        {
            get { return ComboBox.PopUpHeight; }
            set { ComboBox.PopUpHeight = value; }
        }

        /// <summary>
        /// Forwards the flag that opens the popup automatically when the window shows a new record.
        /// </summary>
        [DefaultValue(false)]
        [Browsable(true)]
        [Description("Príznak, či sa má automaticky zobraziť vyskakovacie okno pri zobrazení nového záznamu v okne")]
        public bool AutoPopupOnNewRecord
        {
            get { return ComboBox.AutoPopupOnNewRecord; }
            set { ComboBox.AutoPopupOnNewRecord = value; }
        }

        /// <summary>
        /// Forwards a DevExpress filter expression that is applied when the popup opens.
        /// </summary>
        [DefaultValue("")]
        [Browsable(true)]
        [Description("DevExpress výraz filtra aktivovaného pri zobrazení popup okna")]
        public string FilterExpressionOnPopup
        {
            get { return ComboBox.FilterExpressionOnPopup; }
            set { ComboBox.FilterExpressionOnPopup = value; }
        }

        /// <summary>
        /// The enabled and visible flags of the edit and new buttons below are independent forwards
        /// to the combo box.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(true)]
        [Description("Príznak, či je tlačidlo editácie aktívne")]
        public bool ButtonEditEnabled
        {
            get { return ComboBox.ButtonEditEnabled; }
            set { ComboBox.ButtonEditEnabled = value; }
        }

        [Browsable(true)]
        [DefaultValue(true)]
        [Description("Príznak, či je tlačidlo nového záznamu aktívne")]
        public bool ButtonNewEnabled
        {
            get { return ComboBox.ButtonNewEnabled; }
            set { ComboBox.ButtonNewEnabled = value; }
        }

        [Browsable(true)]
        [DefaultValue(true)]
        [Description("Príznak, či je tlačidlo editácie viditeľné")]
        public bool ButtonEditVisible
        {
            get { return ComboBox.ButtonEditVisible; }
            set { ComboBox.ButtonEditVisible = value; }
        }

        [Browsable(true)]
        [DefaultValue(true)]
        [Description("Príznak, či je tlačidlo nového záznamu viditeľné")]
        public bool ButtonNewVisible
        {
            get { return ComboBox.ButtonNewVisible; }
            set { ComboBox.ButtonNewVisible = value; }
        }

        /// <summary>
        /// Forwards the key name that identifies the displayed data.
        /// </summary>
        [Browsable(true)]
        [DefaultValue("")]
        [Description("Názov kľúča identifikujúceho zobrazované dáta")]
        public string Key
        {
            get { return ComboBox.Key; }
            set { ComboBox.Key = value; }
        }

        /// <summary>
        /// Key value of the record most recently created through the new-record button, kept by the
        /// combo box.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(null)]
        public object LastNewRecordKeyValue
        {
            get { return ComboBox.LastNewRecordKeyValue; }
            set { ComboBox.LastNewRecordKeyValue = value; }
        }

        /// <summary>
        /// Plain stored flag; nothing in this class acts on it.
        /// </summary>
        [Browsable(true)]
        [Description("Príznak, či sa má vyvolať udalosť zmeny označeného záznamu po ukončení zobrazovania dát okna")]
        [DefaultValue(false)]
        public bool RaiseSelectedRowChangedOnShowFormCompleted
        { set;  get; }

        /// <summary>
        /// Forwards whether a record created through the add button is opened right after it is
        /// created.
        /// </summary>
        [Browsable(true)]
        [Description("Príznak, či sa má otvoriť nový záznam po jeho vytvorení cez tlačidlo Pridať")]
        [DefaultValue(true)]
        public bool OpenNewRecord
        {
            set { ComboBox.OpenNewRecord = value; }
            get { return ComboBox.OpenNewRecord; }
        }

        /// <summary>
        /// Plain stored SQL filter text; the designer shows it as read-only.
        /// </summary>
        [Browsable(true)]
        [Description("SQL výraz aktuálneho filtra aplikovaného cez LSON")]
        [DefaultValue("")]
        [ReadOnly(true)]
        public string LsonDataFilter
        { set; get; }

        /// <summary>
        /// Read-only override that reports the embedded control's value, so the wrapper never
        /// tracks this state itself.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(false)]
        public override bool? DataDefined
        {
            get { return _advComboBox.DataDefined; }
        }

        #endregion

        #region IMetaComponent Members

            /// <summary>
            /// Explicit write-only interface setter that forwards to the AccessRights member.
            /// </summary>
            nsEnums.ElementAccessType IMetaComponent.AccessRights
            {
                set { AccessRights = value; }
            }

        #endregion
    }
}
