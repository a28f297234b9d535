/*
 * A lookup combo box meta component whose MetaComponentState decides what a property write does.
 * In the design state the switch-based setters only store the value; in the runtime state they
 * also persist it through MetaDataCreator under the element id; in the assembly state, which the
 * constructor sets, they drop it. InitPropertyValuesToDefault registers a new element with its
 * parent form and writes the default properties, and Destroy undoes that registration. Assigning
 * RefWindowId at runtime runs ConnectWithRefElement, which builds this element's columns,
 * ElementData and group key from the referenced window. Value changes of the inner combo are
 * passed on as SelectedRowChanged.
 */
namespace nsMetaComponents
{
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Data;
    using System.Diagnostics;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Windows.Forms;
    using nsComponents;
    using nsEnums;
    using nsInterfaces;
    using nsMetaObjects;
    using nsCommon;
    using nsCommon.MDI.Threads;

    /// <summary>
    /// Lookup combo box whose rows come from another window's table, chosen by RefWindowId. In the
    /// runtime state, property writes are persisted to the form definition.
    /// </summary>
    [ToolboxBitmap(typeof(DevExpress.XtraGrid.GridControl), "SearchLookUpEdit")]
    public class MetaAdvancedComboBox : AdvancedComboBoxWithButtons, IMetaComponent, IMetaAnalysable, IAccessRights, IData, IMetaComponentRef, ILson, IColumnCollection, INewRecordInsertable, IPopupControl
    {
        private string _dataProperty;
        private string _elementData;
        private string _displayData;
        private string _refTabDale;
        private string _dataDefault;
        private Control _wndParent;
        private MetaComponentState _state;
        protected int? _zIndex;
        /// <summary>
        /// -1 means no referenced window; the RefWindowId getter may fill it from the Tag's
        /// MetaElement.
        /// </summary>
        private int _idRefWindow = -1;

        /// <summary>
        /// -1 means no element id yet; the ElementId getter throws in the runtime state while it is
        /// -1.
        /// </summary>
        private int _idElement = -1;            // ID elementu
        private int _idMasterKey = -1;          // ID Hlavneho elementu

        // udalost pre zmenu vybraneho riadku datasource
        public event EventHandler SelectedRowChanged;

        /*Public Properties*/
        [Browsable(false)]
        [MetaProperty(true)]
        public MetaComponentState State
        {
            // The setter stores the state without persisting it; InitPropertyValuesToDefault
            // switches it temporarily to Runtime so that the setters below persist.
            get { return _state; }

            set { _state = value; }
        }

        [MetaProperty(true)]
        [Browsable(true)]
        [Editor(typeof(MultilineStringEditor), typeof(UITypeEditor))]
        public string ElementData
        {
            get { return _elementData; }

            set
            {
                // Null and empty values are ignored, so ElementData can never be cleared through
                // this setter. An empty assignment has no effect.
                if (string.IsNullOrEmpty(value)) return;

                // There is no case for AssemblyMetaComponent, so in that state the value is
                // dropped and the field keeps its old value.
                switch (State)
                {
                    case MetaComponentState.DesignMetaComponent:
                        _elementData = value;
                        break;

                    case MetaComponentState.RuntimeMetaComponent:
                        // The value is persisted before the field is updated, so if
                        // SetMetaProperty throws, _elementData is left unchanged.
                        MetaDataCreator.SetMetaProperty(_idElement, "ElementData", value);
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
            get { return _dataProperty; }
            set
            {
                switch (State)
                {
                    case MetaComponentState.DesignMetaComponent:
                        _dataProperty = value;
                        break;
                    case MetaComponentState.RuntimeMetaComponent:
                        // This uses _idElement directly, so it does not run the -1 check that the
                        // ElementId getter does.
                        MetaDataCreator.SetMetaProperty(_idElement, "DataProperty", value);    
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
                    case MetaComponentState.DesignMetaComponent:
                        _displayData = value;
                        break;
                    case MetaComponentState.RuntimeMetaComponent:
                        // Unlike most setters, this one goes through ElementId, which throws in
                        // the runtime state while the id is still -1.
                        MetaDataCreator.SetMetaProperty(ElementId, "DisplayData", value);
                        _displayData = value;
                        break;
                }
            }
        }
        
        [MetaProperty(true)]
        [Browsable(true)]
        [Editor(typeof(MultilineStringEditor), typeof(UITypeEditor))]
        public string DataDefault
        {
            get { return _dataDefault; }
            set
            {
                switch (State)
                {
                    case MetaComponentState.DesignMetaComponent:
                        _dataDefault = value;
                        break;
                    case MetaComponentState.RuntimeMetaComponent:
                        MetaDataCreator.SetMetaProperty(ElementId, "DataDefault", value);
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
                    case MetaComponentState.DesignMetaComponent:
                        _refTabDale = value;
                        break;
                    case MetaComponentState.RuntimeMetaComponent:
                        MetaDataCreator.SetMetaProperty(_idElement, "RefTabDale", value); 
                        _refTabDale = value;
                        break;
                }
            }
        }

        /// <summary>
        /// Read-only and derived from the component's type, so it has no setter;
        /// InitPropertyValuesToDefault persists this value for a new element.
        /// </summary>
        [MetaProperty(true)]
        [Browsable(true)]
        [ReadOnly(true)]
        public string ElementType { get { return ObjectType.GetFrom(this).Encoded; } }

        [MetaProperty(true)]
        [Browsable(true)]
        [ReadOnly(true)]
        public int ElementId
        {
            // The result depends on State. In the runtime state with _idElement 5 it returns 5
            // whatever the Tag is. In the design state with no Tag it returns -1, and in the
            // assembly state with no Tag it throws.
            get
            {
                switch (State)
                {
                    case MetaComponentState.RuntimeMetaComponent:
                        if (_idElement == -1) throw new Exception("Neplatne id elementu!\n\n");
                        return _idElement;

                    case MetaComponentState.DesignMetaComponent:
                        if (Tag != null) return ((MetaElement)Tag).ElementId;
                        return -1;

                    case MetaComponentState.AssemblyMetaComponent:
                        if (Tag != null) return ((MetaElement) Tag).ElementId;
                        throw new Exception("Komponent v stave Runtime nema nastaveny MetaElement (Tag).\n\n");

                    default:
                        throw new Exception("Chyba citani vlastnosti ElementId. Komponanta je v neznamom stave!\n\n");
                }
            }
            set
            {
                // In the assembly state the id is dropped, so a component built by the constructor
                // gets its id only after its State has been changed.
                switch (State)
                {
                    case MetaComponentState.DesignMetaComponent:
                    case MetaComponentState.RuntimeMetaComponent:
                        _idElement = value;
                        break;
                }
            }
        }
  
        /// <summary>
        /// Always false, in every state.
        /// </summary>
        [MetaProperty(true)]
        [Browsable(false)]
        public bool HasData { get { return false; } }

        [Browsable(false)]
        public Control ParentWnd
        {
            get { return _wndParent; }

            set
            {
                // It is assigned only in the design and runtime states, which is why
                // InitPropertyValuesToDefault switches to Runtime before assigning it.
                switch (State)
                {
                    case MetaComponentState.DesignMetaComponent:
                    case MetaComponentState.RuntimeMetaComponent:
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
                // Unlike the switch-based setters, this stores the field in every state and
                // persists only in the runtime state. The write goes through ElementId, so while
                // the id is -1 it throws before the field changes.
                if (State == MetaComponentState.RuntimeMetaComponent)
                    MetaDataCreator.SetMetaProperty(ElementId, "MasterKeyFk", value.ToString());

                _idMasterKey = value;
            }
        }

        [MetaProperty(true)]
        [Browsable(true)]
        [ReadOnly(true)]
        public IMetaElement AnalyzedMetaElement 
        { 
            get
            {
                // Returns null while a debugger is attached; otherwise the Tag through an "as"
                // cast, so a Tag of any other type also gives null.
                return Debugger.IsAttached ? null : Tag as MetaElement;
            }
        }

        [Browsable(true)]
        public virtual string Alias { get; set; }

        [MetaProperty(true)]
        [Browsable(true)]
        [DefaultValue(null)]
        public int? ZIndex
        {
            get { return _zIndex; }
            set
            {
                // Null is persisted as an empty string: ZIndex = null writes "", ZIndex = 3 writes
                // "3". The field is stored in every state.
                if (State == MetaComponentState.RuntimeMetaComponent)
                    MetaDataCreator.SetMetaProperty(_idElement, "ZIndex", value.HasValue ? value.Value.ToString() : "");

                _zIndex = value;
            }
        }

        public MetaAdvancedComboBox()
        {
            // A new component has no element and no referenced window. In this state the ElementId
            // getter throws until a MetaElement is set as the Tag.
            _state = MetaComponentState.AssemblyMetaComponent;
            _idRefWindow = -1;
            _idElement = -1;
            Alias = string.Empty;
            // The handler is attached through MDIx.MainGuiThreadSafeExecution.
            MDIx.MainGuiThreadSafeExecution(() => ComboBox.SelectedValueChanged += AdvancedComboBox_SelectedValueChanged);
        }

        /// <summary>
        /// Registers a new element: it persists the type, links the element to the parent form's
        /// element, and asks the form to handle its data table. Then it assigns the id and writes
        /// the default DataProperty, DisplayData, RefTabDale and DataDefault. Any failure is
        /// rethrown wrapped with a combo-box-specific message.
        /// </summary>
        public void InitPropertyValuesToDefault(int idElement, Control wndParent)
        {
            try
            {
                // The caller's state is saved here and restored at the end. The runtime state is
                // needed because the switch-based setters ignore the assembly state.
                MetaComponentState tmp = State;
                State = MetaComponentState.RuntimeMetaComponent;

                // The parent is checked before anything is persisted, so a wrong parent window
                // leaves no element properties written.
                if (!(wndParent is IMetaCreatorForm))
                    throw new Exception("Chyba, rodicom meta komponentu nie je IMetaCreatorForm!\n\n");

                ParentWnd = wndParent;

                // ElementId is assigned only after these calls, while _idElement may still be -1.
                // The calls therefore use the idElement argument directly.
                MetaDataCreator.SetMetaProperty(idElement, "ElementType", ElementType);

                // The data-table request made here with true is matched by the call with false in
                // Destroy.
                MetaDataCreator.AddMeleElements(idElement, ((IMetaComponent)wndParent).ElementId);
                ((IMetaCreatorForm)ParentWnd).HandleDataTableRequirements(this, true);

                // The id has to be set before the setters below, which persist properties under
                // _idElement or ElementId.
                ElementId = idElement;
                DataProperty = "SelectedValue";
                DisplayData = "All";
                RefTabDale = "dale";
                // The default stored value is the text "-1".
                DataDefault = (-1).ToString();

                State = tmp;
            }
            catch (Exception e)
            {
                throw new Exception("Chyba pri inicializacii meta vlastnosti na prevolenu hodnotu (MetaAdvancedComboBox).\n\n" + e.Message);
            }
        }

        /// <summary>
        /// Reverses InitPropertyValuesToDefault in this order: it removes the link to the
        /// referenced window, then the meta element, then the parent form's data-table requirement.
        /// ElementId must be readable in the current state and ParentWnd must be an
        /// IMetaCreatorForm, or the wrapped exception is thrown.
        /// </summary>
        public void Destroy()
        {
            try
            {
                // predchadzajuce prepojenie refwnd a tohto comboboxu treba vymazat
                // aj tu kvoli problemom pri databindingu
                if (RefWindowId != -1) MetaComponentServices.RemoveConnectionOfGridToRefWnd(ElementId, RefWindowId);

                MetaDataCreator.RemoveMetaElement(this.ElementId);
                ((IMetaCreatorForm) ParentWnd).HandleDataTableRequirements(this, false);
            }
            catch (Exception e)
            {
                throw new Exception("Chyba pri vymazavani komponentu (MetaComboBox).\n\n" + e.Message);
            }
        }

        [MetaProperty(true)]
        [Browsable(true)]
        [TypeConverter(typeof(RefWindowIdConverter))]
        public int RefWindowId
        {
            // The first read with a loaded Tag copies RefElementFk into the field. Once the field
            // is not -1, later reads return the stored value without looking at the Tag again.
            get
            {
                // moznost citania vlastnosti RefWindowId aj v design time (ak uz je nahraty MetaElement)
                if (_idRefWindow == -1 && Tag != null && ((MetaElement)Tag).AllProperties.Count > 0)
                {
                    _idRefWindow = ((MetaElement)Tag).RefElementFk;
                    return _idRefWindow;
                }

                return _idRefWindow;
            }

            set
            {
                // In the assembly state the assignment is dropped.
                switch (State)
                {
                    case MetaComponentState.DesignMetaComponent:
                        _idRefWindow = value;
                        break;
                    case MetaComponentState.RuntimeMetaComponent:
                        // In the runtime state assigning the id relinks the data instead of
                        // storing it. On a failed check it returns without changing _idRefWindow.
                        ConnectWithRefElement(value);
                        break;
                }
            }
        }

        /// <summary>
        /// Attached in the constructor to the inner combo's SelectedValueChanged; it forwards the
        /// original event arguments to SelectedRowChanged.
        /// </summary>
        protected virtual void AdvancedComboBox_SelectedValueChanged(object sender, EventArgs e)
        {
            if (SelectedRowChanged != null) SelectedRowChanged(this, e);
        }

        /// <summary>
        /// Raises SelectedRowChanged without a value change and passes null as the event arguments,
        /// so handlers must not depend on e.
        /// </summary>
        public void RaiseSelectedRowChanged()
        {
            if (SelectedRowChanged != null) SelectedRowChanged(this, null);
        }

        /// <summary>
        /// Within this class the flag is only stored; nothing here reads it.
        /// </summary>
        [Browsable(true)]
        [Description("Príznak, či sa má vyvolať udalosť zmeny označeného záznamu po ukončení zobrazovania dát okna")]
        [DefaultValue(false)]
        public bool RaiseSelectedRowChangedOnShowFormCompleted { get; set; }

        [Browsable(true)]
        [Description("SQL výraz aktuálneho filtra aplikovaného cez LSON")]
        [DefaultValue("")]
        [ReadOnly(true)]
        public string LsonDataFilter { get; set; }

        /// <summary>
        /// Links this element to the window with id idRefElm. If that element is not a window with
        /// a table, or the parent is not an IMetaCreatorForm, it shows a message box and returns
        /// without throwing, and the old link and _idRefWindow stay as they were.
        /// </summary>
        private void ConnectWithRefElement(int idRefElm)
        {
            try
            {
                MetaElement refObj = MetaElement.Create(idRefElm, true);

                // kontrola, ci vybrany element je okno a ci obsahuje aj databazu
                if (!refObj.IsWindow || !refObj.HasTable || !(ParentWnd is IMetaCreatorForm))
                {
                    MDIx.ShowMessageBox("Chyba! Zvoleny elmRefWnd ID=" + refObj + " nie je okno alebo neobsahuje data!"
                           , "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // ak existuje predchadzajuce prepojenie, treba vymazat vsetky data v tomto komponente
                // inak by zostali (ked zrusime prepojenie)
                if (_idRefWindow != -1)
                {
                    // This assignment is ignored, because the ElementData setter skips empty
                    // strings.
                    ElementData = "";
                    // The old link is removed before the new columns are created, so the columns
                    // of both windows never exist on this element at once.
                    MetaComponentServices.RemoveConnectionOfGridToRefWnd(ElementId, _idRefWindow);
                }

                // create columns in child window accourding to parent element
                MetaComponentServices.CreateColumnsForElmAccordingRefWnd(ElementId, refObj);
                // ElementData is rebuilt from the referenced window's columns once those columns
                // have been created for this element.
                ElementData = MetaComponentServices.CreateColumnSQLPipe(refObj);
                // Registers the element in a group key that ties the parent form's master key and
                // ElementData to the referenced window's master key and table.
                MetaDataCreator.AddElementToGroupKey(ElementId,((IMetaCreatorForm)ParentWnd).MasterKeyFk, ((IMetaComponent)(IMetaCreatorForm)ParentWnd).ElementData, refObj.MasterKeyFk, refObj.Table);

                // The new id is stored last, so an exception in any step above keeps the previous
                // link id.
                _idRefWindow = idRefElm;
            }
            catch (Exception e)
            {
                throw new Exception(String.Format("Chyba pri prepajaní elementu (ID={0}) na referencovaný element (ID={1}).\n\n", ElementId, idRefElm) + e.Message);
            }
        }

    #region Delegovane properties
        /// <summary>
        /// These properties hide the inherited ones only to change designer visibility: Width and
        /// Height are shown, Size and Text are hidden. Get and set go straight to the base members.
        /// </summary>
        [Browsable(true)]
        public int Width { get { return base.Width; } set { base.Width = value; } }

        [Browsable(true)]
        public int Height { get { return base.Height; } set { base.Height = value; } }

        [Browsable(false)]
        public Size Size { get { return base.Size; } set { base.Size = value; } }

        [Browsable(false)]
        public string Text { get { return base.Text; } set { base.Text = value; } }

        [DefaultValue(false)]
        public bool ReloadColumns
        {
            // Action property: it always reads false, and setting it to true reloads the columns
            // from the referenced window.
            get { return false; }
            set
            {
                // A value of false does nothing; true passes the Tag as this element and a
                // MetaElement freshly created for RefWindowId.
                if (value)
                    MetaComponentServices.ReloadConnectionWithRefWnd((MetaElement) Tag, MetaElement.Create(RefWindowId, true));
            }
        }
        #endregion


    #region Explicitna implementacie interfacov
        /// <summary>
        /// Passes straight through to the inherited DataSource in both directions.
        /// </summary>
        BindingSource IMetaComponentRef.DataSource
        {
            get
            {
                return DataSource;
            }
            set { DataSource = value; }
        }

        /// <summary>
        /// In case that no row is selected, returns empty DataRow. DataRow is only null in design time.
        /// </summary>
        DataRow IMetaComponentRef.SelectedRow
        {
            get { return SelectedRow; }
        }

        /// <summary>
        /// Write-only through the interface; the value is forwarded to the inherited AccessRights.
        /// </summary>
        nsEnums.ElementAccessType nsInterfaces.IMetaComponent.AccessRights { set { base.AccessRights = value; } }
        #endregion
    }
}
