/*
 * Combo box for a metadata-driven form designer. Its meta properties behave differently depending
 * on State. In DesignerObject, setters persist the value through MetaDataCreator.SetMetaProperty,
 * keyed by the element id, and then cache it. In Exploiter they only cache, and most setters
 * ignore Runtime. InitPropertyValuesToDefault temporarily forces DesignerObject, registers the
 * element with its parent IMetaCreatorForm and writes the defaults. Setting RefWindowId links the
 * combo to another window's data (ElementData, element link, group key);
 * RemoveConnectionWithRefWnd and Destroy undo this, and selection changes of the inner ComboBox
 * are re-raised as SelectedRowChanged.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using nsCommon;
using nsCommon.MDI.Threads;
using nsComponents;
using nsEnums;
using nsInterfaces;
using nsMetaObjects;

namespace nsMetaComponents
{
    [ToolboxBitmap(typeof(ComboBox))]
    public class MetaComboBox
        : ComboBoxWithButtons
        , IMetaComponent
        , IMetaAnalysable
        , IAccessRights
        , IData
        , IMetaComponentRef
        , ILson
        , INewRecordInsertable
        , IPopupControl
    {
        #region fields and constructors

        private string _dataProperty;
        private string _elementData;
        private string _displayData;
        private string _refTabDale;
        private string _dataDefault;
        /// <summary>
        /// -1 means no referenced window; the RefWindowId getter may fill this lazily from the
        /// Tag's MetaElement.
        /// </summary>
        private int _idRefWindow = -1;
        /// <summary>
        /// -1 means unassigned; the ElementId getter throws in DesignerObject while it is still -1.
        /// </summary>
        private int _idElement = -1;
        private int _idMasterKey = -1;
        private Control _wndParent;
        /// <summary>
        /// Decides whether meta property setters persist and cache, only cache, or do nothing.
        /// </summary>
        private MetaComponentState _state;

        /// <summary>
        /// Raised with this control as sender, both for value changes of the inner list and by
        /// RaiseSelectedRowChanged.
        /// </summary>
        public event EventHandler SelectedRowChanged;

        public MetaComboBox()
        {
            // Starting in Runtime means setters such as DataProperty or ElementId are ignored
            // until State is changed.
            _state = MetaComponentState.Runtime;
            _idRefWindow = -1;
            _idElement = -1;
            this.DropDownStyle = ComboBoxStyle.DropDownList;
            this.Alias = string.Empty;

            // subscribe to control's event
            MDIx.MainGuiThreadSafeExecution(new MethodInvoker(() =>
            {
                // The handler goes on the inner ComboBox, not on the wrapper, so
                // SelectedRowChanged follows the inner list's SelectedValue.
                ComboBox.SelectedValueChanged += this.MetaComboBox_SelectedValueChanged;
            }));
        }
        #endregion


       #region 'Destruktor-vymazavanie zaznamu'
        /// <exception cref="Exception">Chyba pri vymazavani komponentu.</exception>
        public void Destroy()
        {
            try
            {
                // The referenced-window link is removed first, while ElementId is still
                // resolvable; then the element itself is removed and the parent form is told
                // (false) to drop its data-table requirement for this combo.
                if (this.RefWindowId != -1)
                {
                        this.RemoveConnectionWithRefWnd(this.RefWindowId);
                }
                MetaDataCreator.RemoveMetaElement(this.ElementId);
                ((IMetaCreatorForm)this.ParentWnd).HandleDataTableRequirements(this, false);
            }
            catch (Exception ex)
            {
                // Any failure, including the cast of ParentWnd to IMetaCreatorForm, is rethrown as
                // a plain Exception carrying only the inner message.
                throw new Exception("Chyba pri vymazavani komponentu (MetaComboBox).\n\n" + ex.Message);
            }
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
        [Browsable(false)]
        [ReadOnly(true)]
        public string DataProperty
        {
            set
            {
                // In DesignerObject the value is persisted before it is cached, so if
                // SetMetaProperty throws, the field keeps its old value; in Runtime the assignment
                // is ignored.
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


        [MetaProperty(true)]
        [Browsable(true)]
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string ElementData
        {
            set
            {
                // Null or empty input leaves both the cached value and the stored meta property
                // unchanged, in every state.
                if (string.IsNullOrEmpty(value))
                    return;

                switch (this.State)
                {
                    case MetaComponentState.Exploiter:
                        _elementData = value;
                        break;

                    case MetaComponentState.DesignerObject:
                        MetaDataCreator.SetMetaProperty(_idElement, "ElementData", value, true);
                        _elementData = value;
                        break;
                }
            }
            get
            {
                return _elementData;
            }
        }


        [MetaProperty(true)]
        [Browsable(true)]
        [ReadOnly(true)]
        public string DisplayData
        {
            set
            {
                switch (this.State)
                {
                    case MetaComponentState.Exploiter:
                        _displayData = value;
                        break;

                    case MetaComponentState.DesignerObject:
                        MetaDataCreator.SetMetaProperty(_idElement, "DisplayData", value, true);
                        _displayData = value;
                        break;
                }
            }
            get
            {
                return _displayData;
            }
        }


        [MetaProperty(true)]
        [Browsable(true)]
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
                        // Unlike the sibling setters this reads ElementId, so in DesignerObject it
                        // throws while the id is still -1.
                        MetaDataCreator.SetMetaProperty(this.ElementId, "DataDefault", value, true);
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
        [Browsable(true)]
        [ReadOnly(true)]
        public string RefTabDale
        {
            set
            {
                switch (this.State)
                {
                    case MetaComponentState.Exploiter:
                        _refTabDale = value;
                        break;

                    case MetaComponentState.DesignerObject:
                        MetaDataCreator.SetMetaProperty(_idElement, "RefTabDale", value, true);
                        _refTabDale = value;
                        break;
                }
            }
            get
            {
                return _refTabDale;
            }
        }


        [MetaProperty(true)]
        [Browsable(true)]
        [ReadOnly(true)]
        public string ElementType
        {
            // Derived from the control's runtime type through ObjectType, so it has no setter and
            // needs no persistence.
            get { return ObjectType.GetFrom(this).Encoded; }
        }

        
        [MetaProperty(true)]
        [Browsable(true)]
        [ReadOnly(true)]
        public int ElementId
        {
            set
            {
                // Ignored in Runtime, where the getter reads the id from the Tag's MetaElement
                // instead of the field.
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
                // In DesignerObject the private id must already be set, so
                // InitPropertyValuesToDefault assigns it before any setter that reads ElementId.
                // In Exploiter a missing Tag yields -1, while in Runtime it throws.
                switch (this.State)
                {
                    case MetaComponentState.DesignerObject:
                        if (_idElement == -1)
                            throw new Exception("Neplatne id elementu!\n\n");
                        return _idElement;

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
            // Always false for this control.
            get { return false; }
        }


        [Browsable(false)]
        public Control ParentWnd
        {
            set
            {
                // Assignments in Runtime are dropped, so ParentWnd stays null unless set in
                // DesignerObject or Exploiter.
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
                // Returns null whenever a debugger is attached; otherwise it returns null if Tag
                // is not a MetaElement.
                if (Debugger.IsAttached)
                    return null;

                return this.Tag as MetaElement;
            }
        }


        [Browsable(true)]
        public virtual string Alias { get; set; }


        protected Nullable<int> _zIndex;
        [MetaProperty(true)]
        [Browsable(true)]
        [DefaultValue(null)]
        public Nullable<int> ZIndex
        {
            get { return _zIndex; }
            set
            {
                // A null ZIndex is persisted as an empty string; the value is cached in every
                // state, not just the designer.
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
                // Setters only persist in DesignerObject, so the state is forced for the default
                // assignments below and the saved state is restored at the end.
                MetaComponentState tmpState = this.State;
                this.State = MetaComponentState.DesignerObject;

                // The parent is checked before anything is written, because the casts to
                // IMetaCreatorForm below rely on it.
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
                this.DataProperty = "SelectedValue";
                // The defaults are assigned after ElementId, because DataDefault's setter reads
                // ElementId and would throw on -1.
                this.DisplayData = "All";
                this.RefTabDale = "dale";

                // Stored as the string "-1".
                this.DataDefault = (-1).ToString();

                this.State = tmpState;
            }
            catch (Exception ex)
            {
                // The inner message is appended to the wrapper text, so nested failures produce
                // stacked messages.
                throw new Exception("Chyba pri inicializacii meta vlastnosti na prevolenu hodnotu (MetaComboBox).\n\n" + ex.Message);
            }
        }

        #endregion


        #region "Property RefWindowId"
        [MetaProperty(true)]
        [Browsable(true)]
        [ReadOnly(true)]
        public int MasterKeyFk
        {
            set
            {
                // Persisted through ElementId, so in DesignerObject the id must already be set;
                // the value is cached in any state.
                if (this.State == MetaComponentState.DesignerObject)
                    MetaDataCreator.SetMetaProperty(this.ElementId, "MasterKeyFk", value.ToString(), true);

                _idMasterKey = value;
            }
            get
            {
                return _idMasterKey;
            }
        }
        

        [MetaProperty(true)]
        [Browsable(true)]
        [TypeConverter(typeof(RefWindowIdConverter))]
        public int RefWindowId
        {
            set
            {
                switch (this.State)
                {
                    case MetaComponentState.Exploiter:
                        _idRefWindow = value;
                        break;

                    case MetaComponentState.DesignerObject:
                        {
                            // Rejected when the target is not a window, has no table, or this
                            // combo's parent is not an IMetaCreatorForm; then only a message box
                            // is shown and _idRefWindow and existing links stay unchanged.
                            MetaElement elmRefWnd = MetaElement.Create(value, true);
                            if (!elmRefWnd.IsWindow || !elmRefWnd.HasTable || ParentWnd as IMetaCreatorForm == null)
                            {
                                MDIx.ShowMessageBox(
                                    "Chyba! Zvoleny elmRefWnd ID=" + elmRefWnd + " nie je okno alebo neobsahuje data!",
                                    "Chyba",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Hand
                                );
                            
                                return;
                            }
                            else
                            {
                                // Any previous link is removed first, so the combo is connected to
                                // at most one referenced window at a time.
                                if (_idRefWindow != -1)
                                    RemoveConnectionWithRefWnd(_idRefWindow);

                                ConnectWithRefWnd(elmRefWnd);
                                // The id is recorded only after ConnectWithRefWnd returns without
                                // throwing.
                                _idRefWindow = value;
                            }
                        } break;
                }
            }
            get
            {
                // Lazy load: when no id is cached and the Tag holds properties, RefElementFk is
                // adopted and cached, so later reads ignore changes to the Tag.
                if (_idRefWindow == -1 && this.Tag != null && ((MetaElement)this.Tag).AllProperties.Count > 0)
                {
                        _idRefWindow = ((MetaElement)this.Tag).RefElementFk;
                        return _idRefWindow;
                }
                else
                {
                    return _idRefWindow;
                }
            }
        }
        #endregion


        #region custom event handling and propagation
        protected virtual void MetaComboBox_SelectedValueChanged(object sender, EventArgs e)
        {
            // The null check skips raising when there are no subscribers; the sender passed on is
            // this control, not the inner ComboBox.
            if (this.SelectedRowChanged != null)
            {
                this.SelectedRowChanged(this, e);
            }
        }

        public void RaiseSelectedRowChanged()
        {
            if (this.SelectedRowChanged != null)
            {
                // Handlers receive null EventArgs here, so they must not dereference e.
                this.SelectedRowChanged(this, null);
            }
        }

        [Browsable(true)]
        [Description("Príznak, či sa má vyvolať udalosť zmeny označeného záznamu po ukončení zobrazovania dát okna")]
        [DefaultValue(false)]
        public bool RaiseSelectedRowChangedOnShowFormCompleted { get; set; }

        
        [Browsable(true)]
        [Description("SQL výraz aktuálneho filtra aplikovaného cez LSON")]
        [DefaultValue("")]
        [ReadOnly(true)]
        public string LsonDataFilter { get; set; }

        [Browsable(false)]
        public DataRow SelectedRow
        {
            // Returns null when nothing is selected; it throws InvalidCastException if the items
            // are not DataRow objects.
            get { return (DataRow)ComboBox.SelectedItem; }
        }
        #endregion


        #region IMetaComponentRef Members
        BindingSource IMetaComponentRef.DataSource 
        {
            // The cast throws if base.DataSource holds anything other than a BindingSource.
            get { return (BindingSource)base.DataSource; }
            set { base.DataSource = value; }
        }
        #endregion


        #region custom properties (for proper design support for derived controls)
        /// <summary>
        /// Hidden only to change designer visibility; reads and writes still go to the base Text.
        /// </summary>
        [Browsable(false)]
        public new string Text
        {
            set { base.Text = value; }
            get { return base.Text; }
        }

        [Browsable(true)]
        public new int Width
        {
            // Casting to Control bypasses any member between Control and this class that hides
            // Width, Height or Size.
            get { return ((Control)this).Width; }
            set { ((Control)this).Width = value; }
        }

        [Browsable(true)]
        public new int Height
        {
            get { return ((Control)this).Height; }
            set { ((Control)this).Height = value; }
        }

        [Browsable(false)]
        public new Size Size
        {
            get { return ((Control)this).Size; }
            set { ((Control)this).Size = value; }
        }

        /// <summary>
        /// The default value matches the constructor's assignment, so the designer does not
        /// serialize DropDownList.
        /// </summary>
        [DefaultValue(ComboBoxStyle.DropDownList)]
        public new ComboBoxStyle DropDownStyle
        {
            get { return base.DropDownStyle; }
            set { base.DropDownStyle = value; }
        }
        #endregion


        #region implementation
        /// <summary>
        /// Runs in three steps. ElementData is built as a column SQL pipe from the referenced
        /// window. The two meta elements are linked. A group key is registered from the parent
        /// form's MasterKeyFk and ElementData plus the referenced window's MasterKeyFk and Table.
        /// </summary>
        private void ConnectWithRefWnd(MetaElement elementRefWnd)
        {
            try
            {
                // uloz do eleResource info o DataTabu zdrojoveho comboboxu
                if (ParentWnd as IMetaCreatorForm == null)
                    throw new Exception("Rodicom daneho comboboxu nie je FormMetaCreator!");

                // Assigned through the property, so it is persisted only in DesignerObject and
                // skipped if the generated string is empty.
                this.ElementData = MetaComponentServices.CreateColumnSQLPipe(elementRefWnd);

                //Prepojenie meta-elementov
                MetaDataCreator.AddMeleElements(elementRefWnd.ElementId, this.ElementId);

                MetaDataCreator.AddElementToGroupKey(this.ElementId,
                    ((IMetaCreatorForm)this.ParentWnd).MasterKeyFk,
                    ((IMetaCreatorForm)this.ParentWnd).ElementData,
                    elementRefWnd.MasterKeyFk,
                    elementRefWnd.Table);
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri navazovani comboboxu na referencovane okno.\n\n" + ex.Message);
            }
        }

        /// <exception cref="Exception">
        /// Chyba pri navazovani comboboxu na referencovane okno.
        /// </exception>
        public void RemoveConnectionWithRefWnd(int idRefWindow)
        {
            // Reverses ConnectWithRefWnd: it resets ElementData, removes the element link to the
            // given window id and drops the key groups of this element.
            try
            {
                this.ElementData = string.Empty;
                MetaDataCreator.RemoveMeleElements(idRefWindow, this.ElementId);

                MetaDataCreator.RemoveKeyGroups(this.ElementId);
            }
            catch (Exception ex)
            {
                // Shares its message text with ConnectWithRefWnd, so the wrapper alone does not
                // tell connect from disconnect failures.
                throw new Exception("Chyba pri navazovani comboboxu na referencovane okno.\n\n" + ex.Message);
            }
        }

        #region IMetaComponent (2. cast) Members

        /// <summary>
        /// Write-only through the interface; the value goes straight to the base control's
        /// AccessRights.
        /// </summary>
        ElementAccessType IMetaComponent.AccessRights 
        {
            set { base.AccessRights = value; }
        }

        #endregion

        #endregion
    }
}
