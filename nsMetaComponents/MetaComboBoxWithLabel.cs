/*
 * Wraps a labelled ComboBoxWithButtons as a meta component. Its descriptive properties are written
 * through MetaDataCreator and kept in fields while State is Design, only kept in fields in
 * Redesign, and mostly ignored in Runtime, where identifiers are read from the MetaElement held in
 * Tag. InitPropertyValuesToDefault switches to Design for the time it writes the defaults. Setting
 * RefWindowId in Design runs RemoveConnectionWithRefWnd on any earlier link and then
 * ConnectWithRefWnd to bind the combo to another window's data. Destroy undoes that link and the
 * element. Selection changes of the inner combo box come back out as SelectedRowChanged.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;

using nsCommon;
using nsCommon.MDI;
using nsCommon.MDI.Threads;
using nsCommon.WinMsg;

using nsComponents;

using nsEnums;

using nsInterfaces;

using nsMetaEditors;

using nsMetaObjects;

namespace nsMetaComponents
{   
    [ToolboxBitmap(typeof(ComboBox))]
    public class MetaComboBoxWithLabel : ControlWithLabel<ComboBoxWithButtons>, IMetaComponent, IMetaAnalysable, IAccessRights, IData, IMetaComponentRef, ILson, INewRecordInsertable,IPopupControl, IMultipleComponent
    {
        #region Private

        #region Members

        /// <summary>
        /// -1 means no referenced window. The RefWindowId getter fills this field from Tag while it
        /// is still -1, and Destroy skips the disconnect step when it stays -1.
        /// </summary>
        private int _idRefWindow = -1;
        /// <summary>
        /// Stays -1 until ElementId is set in Design or Redesign. In Design the ElementId getter
        /// throws while it is -1, so any setter that reads ElementId needs it set first.
        /// </summary>
        private int _idElement = -1;
        private int _idMasterKey = -1;

        private string _dataProperty;
        private string _elementData;
        private string _displayData;
        private string _refTabDale;
        private string _dataDefault;

        private Control _wndParent;

        /// <summary>
        /// Drives every switch-based setter below. Design persists and stores, Redesign only
        /// stores, and Runtime or any other value drops the write.
        /// </summary>
        private MetaComponentState _state;

        private ComboBoxWithButtons _comboBox;

        /// <summary>
        /// Null means no z-order has been given. In Design it is persisted as an empty string.
        /// </summary>
        protected int? _zIndex = null;

        #endregion

        #endregion

        public event EventHandler SelectedRowChanged;

        public MetaComboBoxWithLabel()
        {
            // Starting in Runtime means meta property writes are ignored until a designer sets
            // State to Design or Redesign.
            _state = MetaComponentState.Runtime;

            _idRefWindow = -1;            
            _idElement = -1;
            // Control is the ComboBoxWithButtons made by the base ControlWithLabel. The field and
            // the ComboBox property both refer to that same instance.
            _comboBox = Control;

            // The style change and handler wiring run through MDIx.MainGuiThreadSafeExecution, so
            // they reach the control from the main GUI thread even when the component is built
            // elsewhere.
            MDIx.MainGuiThreadSafeExecution
            (
                delegate
                {
                    // DropDownList lets the user pick only existing list items, not type free
                    // text.
                    _comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                    _comboBox.KeyPress += _comboBox_KeyPress;

                    // Hooks the innermost WinForms ComboBox, so each change of its selected value
                    // re-raises as SelectedRowChanged on this component.
                    ComboBox.ComboBox.SelectedValueChanged += MetaComboBox_SelectedValueChanged;         
                }
            );
        }

        public void ShowPopup()
        {
            ComboBox.ShowPopup();
        }

        #region Gui Element catcher Delegates

        /// <summary>
        /// Passes the message by reference, so ComponentServices can change or consume it, with
        /// this component given as the owner.
        /// </summary>
        void GuiElementMessageInterceptor_MessageReceived(MessageInterceptor sender, Control spiedControl, ref Message message)
        {
            ComponentServices.GuiElementMessageInterceptor_MessageReceived(this, sender, spiedControl, ref message);
        }

        #endregion

        void _comboBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // With Ctrl held, Enter gives a line-feed character, which is part of
            // Environment.NewLine, so Ctrl+Enter is marked handled and the combo box ignores it.
            if ((System.Windows.Forms.Control.ModifierKeys & Keys.Control) == Keys.Control && Environment.NewLine.Contains(e.KeyChar))
            {
                e.Handled = true;
            }

            // The key is still forwarded to this control's own KeyPress handlers, with Handled
            // already set for Ctrl+Enter.
            OnKeyPress(e);
        }

        #region Public

        #region $ Meta properties $

        #region Meta states common properties

        #region State

        [MetaProperty]       
        [Browsable(false)]
        public MetaComponentState State
        {
            get
            {
                return _state;
            }
            set
            {
                // Only stores the value. Unlike the other meta properties, the state itself is
                // never written through MetaDataCreator.
                _state = value;
            }
        }

        #endregion

        #endregion

        #region Design state

        #region ElementData

        [MetaProperty]
        [Browsable(true)]
        [Editor(typeof(MultilineStringEditor), typeof(UITypeEditor))]
        public string ElementData
        {
            get { return _elementData; }
            set
            {
                // A null or empty value returns at once in every state, so neither the field nor
                // the stored meta property changes.
                if (string.IsNullOrEmpty(value))
                {
                    return;
                }
                
                switch (State)
                {
                    case MetaComponentState.Design:
                        // Persistence runs before the field is assigned. If SetMetaProperty
                        // throws, the field keeps its old value.
                        MetaDataCreator.SetMetaProperty(_idElement, "ElementData", value, true);
                        _elementData = value;
                        break;
                    case MetaComponentState.Redesign:
                        _elementData = value;
                        break;
                }
            }
        }

        #endregion

        #region DataProperty

        [MetaProperty]
        [Browsable(false)]
        [ReadOnly(true)]
        public string DataProperty
        {
            get { return _dataProperty; }
            set
            {                
                // Same pattern as ElementData except that null and empty values are accepted.
                // Runtime writes are dropped.
                switch (State)
                {
                    case MetaComponentState.Design:
                        MetaDataCreator.SetMetaProperty(_idElement, "DataProperty", value, true);
                        _dataProperty = value;
                        break;
                    case MetaComponentState.Redesign:
                        _dataProperty = value;
                        break;
                }
            }
        }

        #endregion

        #region DisplayData

        [MetaProperty]
        [Browsable(true)]
        [ReadOnly(true)]
        public string DisplayData
        {
            get { return _displayData; }
            set
            { 
                // Same Design/Redesign pattern. InitPropertyValuesToDefault sets "All" here.
                switch (State)
                {
                    case MetaComponentState.Design:
                        MetaDataCreator.SetMetaProperty(_idElement, "DisplayData", value, true);
                        _displayData = value;
                        break;
                    case MetaComponentState.Redesign:
                        _displayData = value;
                        break;
                }
            }
        }

        #endregion

        #region DataDefault

        [MetaProperty]
        [Browsable(true)]
        [Editor(typeof (MultilineStringEditor), typeof (UITypeEditor))]
        public string DataDefault
        {
            get { return _dataDefault; }
            set
            {
                switch (State)
                {
                    case MetaComponentState.Design:
                        // Unlike its siblings, this setter goes through the ElementId getter,
                        // which throws in Design while _idElement is still -1.
                        MetaDataCreator.SetMetaProperty(ElementId, "DataDefault", value, true);
                        _dataDefault = value;
                        break;
                    case MetaComponentState.Redesign:
                        _dataDefault = value;
                        break;
                }
            }
        }

        #endregion

        #region RefTabDale

        [MetaProperty]
        [Browsable(true)]
        [ReadOnly(true)]
        public string RefTabDale
        {
            get { return _refTabDale; }
            set
            {
                // Same Design/Redesign pattern. InitPropertyValuesToDefault sets "dale" here.
                switch (State)
                {
                    case MetaComponentState.Design:
                        MetaDataCreator.SetMetaProperty(_idElement, "RefTabDale", value, true);
                        _refTabDale = value;
                        break;
                    case MetaComponentState.Redesign:
                        _refTabDale = value;
                        break;
                }
            }
        }

        #endregion

        #endregion

        #region Runtime state

        #region ElementType

        [MetaProperty]
        [Browsable(true)]
        [ReadOnly(true)]
        public string ElementType
        {
            // Computed from the component's type through ObjectType each time it is read. There is
            // no setter, so it cannot be changed.
            get { return ObjectType.GetFrom(this).Encoded; }
        }

        #endregion

        #region ElementId

        [MetaProperty]
        [Browsable(true)]
        [ReadOnly(true)]
        public int ElementId
        {
            get
            {
                // Design returns the field and throws while it is -1. Redesign and Runtime read
                // ElementId from the MetaElement in Tag: Redesign falls back to -1 and Runtime
                // throws when Tag is null. A Tag of another type fails the cast.
                switch (State)
                {
                    case MetaComponentState.Design:

                        if (_idElement == -1)
                        {
                            throw new Exception("Neplatne id elementu!\n\n");
                        }

                        return _idElement;
                    case MetaComponentState.Redesign:

                        if (Tag != null)
                        {
                            return ((MetaElement)Tag).ElementId;
                        }

                        return -1;
                    case MetaComponentState.Runtime:

                        if (Tag != null)
                        {
                            return ((MetaElement) Tag).ElementId;
                        }

                        throw new Exception("Komponent v stave Runtime nema nastaveny MetaElement (Tag).\n\n");
                    default:
                        throw new Exception("Chyba citani vlastnosti ElementId. Komponanta je v neznamom stave!\n\n");
                }
            }
            set
            {
                // Only Design and Redesign keep the value. In Runtime the id comes solely from
                // Tag.
                switch (State)
                {
                    case MetaComponentState.Redesign:
                    case MetaComponentState.Design:
                        _idElement = value;
                        break;                    
                }
            }
        }

        #endregion

        #region HasData

        [MetaProperty]
        [Browsable(false)]
        public bool HasData
        {
            // Always false for this component.
            get { return false; }
        }

        #endregion

        #region ParentWnd

        [Browsable(false)]
        public Control ParentWnd
        {
            get { return _wndParent; }
            set
            {
                // Only Design and Redesign accept a parent. The casts to IMetaCreatorForm
                // elsewhere rely on the value given here.
                switch (State)
                {
                    case MetaComponentState.Redesign:
                    case MetaComponentState.Design:
                        _wndParent = value;
                        break;
                }
            }
        }

        #endregion

        #region AnalyzedMetaElement

        [MetaProperty]
        [Browsable(true)]
        [ReadOnly(true)]
        public IMetaElement AnalyzedMetaElement
        {
            get
            {
                if (Debugger.IsAttached)
                {
                    return null;
                }

                return Tag as MetaElement;
            }
        }

        #endregion

        #region Methods

        #region Common

        public void InitPropertyValuesToDefault(int idElement, Control wndParent)
        {
            // The order matters here. Switch to Design so the setters persist, check the parent,
            // link the element to the parent form's element, and set ElementId before DataDefault,
            // because that setter reads the ElementId getter.
            try
            {
                // The earlier state is restored only on the success path. If a step throws, State
                // is left as Design.
                var comState = State;
                State = MetaComponentState.Design;

                //Parent Window

                if (!(wndParent is IMetaCreatorForm))
                {
                    // Checked before anything is written, so a wrong parent leaves the stored meta
                    // data untouched.
                    throw new Exception("Chyba, rodicom meta komponentu nie je IMetaCreatorForm!\n\n");
                }

                ParentWnd = wndParent;

                // Uses idElement directly because ElementId has not been assigned yet at this
                // point.
                MetaDataCreator.SetMetaProperty(idElement, "ElementType", ElementType, true);

                //Set ref table, fk table and ref window

                MetaDataCreator.AddMeleElements(idElement, ((IMetaCreatorForm)ParentWnd).ElementId);
                ((IMetaCreatorForm)ParentWnd).HandleDataTableRequirements(this,true);
                
                //Set default values for props

                ElementId = idElement;

                //ElementData set when user fill RefWindowId value

                //Gui props

                DataProperty = "SelectedValue";
                DisplayData = "All";
                RefTabDale = "dale";
                // The default is the string "-1", the same value used as the not-set marker for
                // the ids.
                DataDefault = (-1).ToString();

                // The caption starts as the control's Name and is then persisted with the last
                // argument false, unlike the true passed by the property setters.
                Caption = this.Name;
                
                MetaDataCreator.SetMetaProperty(idElement, "Caption", Caption, false);

                State = comState;
            }
            catch (Exception exc)
            {
                // Only the message is kept. The inner exception's type and stack trace are not
                // attached.
                throw new Exception("Chyba pri inicializacii meta vlastnosti na prevolenu hodnotu (MetaComboBox).\n\n" + exc.Message);
            }            
        }

        /// <summary>
        /// Teardown runs in reverse of creation: drop the reference-window link if one exists,
        /// remove the meta element, and then let the parent form release the data table
        /// requirements. ParentWnd must be an IMetaCreatorForm, or the cast throws and is wrapped.
        /// </summary>
        public void Destroy()
        {
            try
            {
                //Remove connection with ref window
                if (RefWindowId != -1)
                {
                    RemoveConnectionWithRefWnd(RefWindowId);
                }

                //Remove meta element
                MetaDataCreator.RemoveMetaElement(ElementId);

                ((IMetaCreatorForm)ParentWnd).HandleDataTableRequirements(this, false);
            }
            catch (Exception exc)
            {
                throw new Exception("Chyba pri vymazavani komponentu (MetaComboBox).\n\n" + exc.Message);
            }
        }

        #endregion                

        #endregion

        #endregion

        #region Specific

        #region MasterKeyFk

        [MetaProperty]
        [Browsable(true)]
        [ReadOnly(true)]
        public int MasterKeyFk
        {
            get { return _idMasterKey; }
            set
            {
                // Persisted through ElementId in Design. Unlike the switch-based setters, the
                // field is assigned in every state, including Runtime.
                if (State == MetaComponentState.Design)
                {
                    MetaDataCreator.SetMetaProperty(ElementId, "MasterKeyFk", value.ToString(), true);
                }

                _idMasterKey = value;
            }
        }

        #endregion

        #region ZIndex
        [MetaProperty]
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
                if (State == MetaComponentState.Design)
                {
                    // A null value is stored as an empty string. For example, ZIndex 3 is stored
                    // as "3".
                    MetaDataCreator.SetMetaProperty(_idElement, "ZIndex", value.HasValue? value.Value.ToString():"" , true);
                }

                _zIndex = value;
            }
        }
        #endregion

        #region RefWindowId

        [MetaProperty]
        [Browsable(true)]
        [TypeConverter(typeof (RefWindowIdConverter))]
        public int RefWindowId
        {
            get
            {
                // Lazy fill: while the field is -1 and Tag holds a MetaElement with at least one
                // property, its RefElementFk is cached. If Tag gives 42, this read and every later
                // one return 42 without checking Tag again.
                if (_idRefWindow == -1 && Tag != null && 
                    ((MetaElement)Tag).AllProperties.Count > 0)
                {
                    _idRefWindow = ((MetaElement)Tag).RefElementFk;
                    return _idRefWindow;
                }

                return _idRefWindow;
            }
            set
            {
                switch (State)
                {
                    case MetaComponentState.Design:
                        // Loads the referenced element. It must be a window that has a table, and
                        // the parent must be an IMetaCreatorForm. Otherwise the user sees an error
                        // box and the existing link stays.
                        var refWnd = MetaElement.Create(value, true);

                        if (!refWnd.IsWindow || !refWnd.HasTable || !(ParentWnd is IMetaCreatorForm))
                        {
                            // The element itself is concatenated here, so the text shows its
                            // ToString result rather than the numeric id.
                            MDIx.ShowMessageBox("Chyba! Zvoleny elmRefWnd ID=" + refWnd + " nie je okno alebo neobsahuje data!",
                                                    "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }

                        // The old link is removed first, so only one reference window's element
                        // link and key group exist at a time.
                        if (_idRefWindow != -1)
                        {
                            RemoveConnectionWithRefWnd(_idRefWindow);
                        }

                        // The field takes the new id only after ConnectWithRefWnd returns without
                        // an exception.
                        ConnectWithRefWnd(refWnd);
                        _idRefWindow = value;

                        break;
                    case MetaComponentState.Redesign:
                        // Redesign stores the id without validating it or connecting anything.
                        _idRefWindow = value;
                        break;
                }  
            }
        }

        #endregion

        #region SelectedRowChanged implementation

        protected virtual void MetaComboBox_SelectedValueChanged(object sender, EventArgs e)
        {
            // Re-raises the inner combo's change with the original EventArgs, and the sender is
            // set to this component.
            if (SelectedRowChanged != null)
            {
                SelectedRowChanged(this, e);
            }
        }

        /// <summary>
        /// Raises the event manually with null EventArgs, so handlers must not rely on e being set.
        /// </summary>
        public void RaiseSelectedRowChanged()
        {            
            if (SelectedRowChanged != null)
            {                
                SelectedRowChanged(this, null);
            }
        }

        #endregion

        #region RaiseSelectedRowChangedOnShowFormCompleted

        /// <summary>
        /// Gets or sets a value indicating whether [raise selected row changed on show form completed].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [raise selected row changed on show form completed]; otherwise, <c>false</c>.
        /// </value>
        [Browsable(true)]
        [Description("Príznak, či sa má vyvolať udalosť zmeny označeného záznamu po ukončení zobrazovania dát okna")]
        [DefaultValue(false)]
        public bool RaiseSelectedRowChangedOnShowFormCompleted { get; set; }

        #endregion

        #region LsonDataFilter

        /// <summary>
        /// Gets or sets the lson data filter.
        /// </summary>
        /// <value>
        /// The lson data filter.
        /// </value>
        [Browsable(true)]
        [Description("SQL výraz aktuálneho filtra aplikovaného cez LSON")]
        [DefaultValue("")]
        [ReadOnly(true)]
        public string LsonDataFilter { get; set; }

        #endregion

        #region SelectedRow

        /// <summary>
        /// Gets the selected row.
        /// </summary>
        /// <value>
        /// The selected row.
        /// </value>
        [Browsable(false)]
        public DataRow SelectedRow
        {
            get
            {
                // The selected item is cast directly to DataRow. With nothing selected it yields
                // null.
                return (DataRow)ComboBox.SelectedItem;
            }
        }

        #endregion

        #region IMetaComponentRef.DataSource

        /// <summary>
        /// This is the interface's view of the data source. Reading it casts to BindingSource and
        /// fails for any other source type, while the public DataSource property accepts any
        /// object.
        /// </summary>
        BindingSource IMetaComponentRef.DataSource
        {
            get
            {
                return (BindingSource) ComboBox.DataSource;
            }
            set
            {
                ComboBox.DataSource = value;
            }
        }

        #endregion

        #endregion

        #endregion

        #region IMetaComponent

        #region Text

        [Browsable(false)]
        public override string Text
        {
            get
            {
                // Forwards to the base Text. Browsable(false) hides it from the property grid.
                return base.Text;
            }
            set
            {
                base.Text = value;
            }
        }

        #endregion

        //Hide properties (inherited from base control vs. reflection) that are controlled by MetaWindow                

        #region Width

        [Browsable(true)]
        public new int Width
        {
            get
            {
                // Width and Height hide the base members with new, so the property grid and
                // reflection see these attributes while the values still live on the base control.
                return base.Width;
            }
            set
            {
                base.Width = value;
            }
        }

        #endregion

        #region Height

        [Browsable(true)]
        public new int Height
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

        #endregion

        #region Size

        [Browsable(false)]
        public new Size Size
        {
            get
            {
                // Size is hidden from the grid while Width and Height stay visible, so layout is
                // edited through those two alone.
                return base.Size;
            }
            set
            {
                base.Size = value;
            }
        }
        #endregion

        #region AutoPopupOnNewRecord

        /// <summary>
        /// Gets or sets a value indicating whether this instance has new record auto popup.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has new record auto popup; otherwise, <c>false</c>.
        /// </value>
        [DefaultValue(false)]
        [Browsable(true)]
        [Description("Príznak, či sa má automaticky zobraziť vyskakovacie okno pri zobrazení nového záznamu v okne")]
        public bool AutoPopupOnNewRecord
        {
            // Stored on the inner combo box, not in this class.
            get { return ComboBox.AutoPopupOnNewRecord; }
            set { ComboBox.AutoPopupOnNewRecord = value; }
        }

        #endregion

        #endregion        

        #region Additional methods

        #region ConnectWithRefWnd

        /// <summary>
        /// Needs an IMetaCreatorForm parent. It then sets ElementData to the SQL pipe built from
        /// the referenced window, links that window's element to this one, and adds this element to
        /// a key group built from the parent form's MasterKeyFk and ElementData and the referenced
        /// window's MasterKeyFk and Table.
        /// </summary>
        private void ConnectWithRefWnd(MetaElement elementRefWnd)
        {
            try
            {
                if (!(ParentWnd is IMetaCreatorForm))
                {
                    throw new Exception("Rodicom daneho comboboxu nie je FormMetaCreator!");
                }

                //add pipe as element data

                ElementData = MetaComponentServices.CreateColumnSQLPipe(elementRefWnd);

                //add meta element 

                MetaDataCreator.AddMeleElements(elementRefWnd.ElementId, this.ElementId);

                //set master key group

                MetaDataCreator.AddElementToGroupKey(this.ElementId,
                                             ((IMetaCreatorForm)ParentWnd).MasterKeyFk,
                                             ((IMetaCreatorForm)ParentWnd).ElementData,
                                             elementRefWnd.MasterKeyFk,
                                             elementRefWnd.Table);
            }
            catch (Exception exc)
            {
                // Any failing step is rethrown with a wrapped message. Steps that ran before the
                // failure are not undone.
                throw new Exception("Chyba pri navazovani comboboxu na referencovane okno.\n\n" + exc.Message);
            }
        }

        #endregion

        #region RemoveConnectionWithRefWnd

        /// <summary>
        /// Reverses ConnectWithRefWnd for the given window id: assign an empty ElementData, remove
        /// the element link, then remove all key groups of this element.
        /// </summary>
        public void RemoveConnectionWithRefWnd(int idRefWindow)
        {
            try
            {
                //remove pipe from element data

                ElementData = "";

                //remove meta element 

                MetaDataCreator.RemoveMeleElements(idRefWindow, this.ElementId);

                //remove data from master keys groups

                MetaDataCreator.RemoveKeyGroups(this.ElementId);
            }
            catch (Exception exc)
            {
                // Uses the same wrapper text as the connect path, so the message alone does not
                // tell which of the two failed.
                throw new Exception("Chyba pri navazovani comboboxu na referencovane okno.\n\n" + exc.Message);
            }
        }

        #endregion

        #region Combo Box Wrapper

        /// <summary>
        /// The same instance as the base Control, so every wrapper below acts on the embedded
        /// ComboBoxWithButtons.
        /// </summary>
        public ComboBoxWithButtons ComboBox { get { return _comboBox; } }

        public void Reload()
        {
            // Reload is handled by the inner combo box.
            ComboBox.Reload();
        }

        public void Reload(object recordKeyValueToSelect)
        {
            // The given key value is handed to the inner combo box's Reload, which selects it
            // there.
            ComboBox.Reload(recordKeyValueToSelect);
        }

        public object DataSource
        {
            // Accepts any object, unlike the BindingSource-typed interface property.
            get { return _comboBox.DataSource; }
            set { _comboBox.DataSource = value; }
        }
        public string DisplayMember
        {
            get { return _comboBox.DisplayMember; }
            set { _comboBox.DisplayMember = value; }
        }
        public string ValueMember
        {
            get { return _comboBox.ValueMember; }
            set { _comboBox.ValueMember = value; }
        }
        public object SelectedValue
        {
            get { return _comboBox.SelectedValue; }
            set { _comboBox.SelectedValue = value; }
        }
        public int? SelectedValueInt
        {
            get
            {
                // A string value is parsed, so "15" becomes 15, and a non-numeric string throws
                // FormatException. Any other value is unboxed as int?, which works for a boxed int
                // or null and throws for other types.
                var v = _comboBox.SelectedValue;

                if (v is string)
                {
                    return Convert.ToInt32(_comboBox.SelectedValue);    
                }

                return (int?) _comboBox.SelectedValue;
            }
            // Boxes the nullable int, so assigning null sets SelectedValue to null.
            set { _comboBox.SelectedValue = value; }
        }

        public ComboBoxStyle DropDownStyle
        {
            get { return _comboBox.DropDownStyle; }
            set { _comboBox.DropDownStyle = value; }
        }

        [Browsable(true)]
        [DefaultValue(true)]
        [Description("Príznak, či je tlačidlo editácie aktívne")]
        public bool ButtonEditEnabled
        {
            // These button flags are stored on the inner combo box, not on this component.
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

        [Browsable(true)]
        [DefaultValue("")]
        [Description("Názov kľúča identifikujúceho zobrazované dáta")]
        public string Key
        {
            // The key name is kept by the inner combo box.
            get { return ComboBox.Key; }
            set { ComboBox.Key = value; }
        }

        [Browsable(false)]
        [DefaultValue(null)]
        public object LastNewRecordKeyValue
        {
            // Holds the key of the record last created through the inner combo box's new-record
            // button.
            get { return ComboBox.LastNewRecordKeyValue; }
            set { ComboBox.LastNewRecordKeyValue = value; }
        }

        [DefaultValue(true)]
        [Browsable(true)]
        [Description("Príznak, či sa má otvoriť nový záznam po jeho vytvorení cez tlačidlo Pridať")]
        public bool OpenNewRecord
        {
            // Passed straight to the inner combo box.
            get { return ComboBox.OpenNewRecord; }
            set { ComboBox.OpenNewRecord = value; }
        }

        #endregion

        #region DataDefined

        [Browsable(false)]
        [DefaultValue(false)]
        public override bool? DataDefined
        {
            get
            {
                // Overrides the base value with the inner combo box's answer.
                return _comboBox.DataDefined;
            }
        }
  
        #endregion

        #region IMetaComponent.AccessRights

        ElementAccessType IMetaComponent.AccessRights
        {
            set
            {
                // Write-only interface member that forwards to this component's AccessRights
                // property.
                this.AccessRights = value;
            }
        }

        #endregion

        #endregion

        #endregion
    }
}
