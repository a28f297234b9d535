/*
 * A grid with a label that can be tied to a reference (editing) window and keeps its settings as
 * metadata. Most setters branch on State. Exploiter mostly just stores values. ParseTreeDesigner
 * also writes through MetaDataCreator and tells the parent IMetaCreatorForm how its data table
 * must change. Runtime ignores most writes. RefWindowId has to be set before RefTabDale, and
 * RefTabDale in turn sets DisplayData, whose "All" or empty value decides the flag passed to
 * HandleDataTableRequirements. Row changes from the base grid are forwarded to
 * IMetaComponentRef.SelectedRowChanged subscribers.
 */
using System;
using System.IO;
using System.Drawing;
using DevExpress.XtraGrid.Columns;
using nsComponents;
using nsConstants;
using System.Data;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using DevExpress.XtraGrid;
using nsCommon;
using nsCommon.MDI.Threads;
using nsEnums;
using nsInterfaces;
using nsMetaObjects;
using System.ComponentModel;

namespace nsMetaComponents
{
    #region ---------- AdvancedGridWithLabel ---------- 

    [ToolboxBitmap(typeof(GridControl))]
    public class MetaAdvancedGridWithLabel : AdvancedGridWithLabel, IMetaComponent, IMetaAnalysable, IAccessRights, IData, IMetaComponentRef, ILson
    {
        #region --- IMetaComponentRef implementation ---

        /// <summary>
        /// Backing event for the explicit IMetaComponentRef.SelectedRowChanged.
        /// AdvancedGrid_SelectedRowChanged and RaiseSelectedRowChanged raise it, and both check it
        /// for null first.
        /// </summary>
        protected event EventHandler IMetaComponentRefSelectedRowChanged;

        event EventHandler IMetaComponentRef.SelectedRowChanged
        {
            // Adding and removing handlers both lock _eventLock, so concurrent subscriptions
            // cannot lose each other's delegates.
            add { lock (_eventLock) { IMetaComponentRefSelectedRowChanged += value; } }
            remove { lock (_eventLock) { IMetaComponentRefSelectedRowChanged -= value; } }
        }
        #endregion


        /// <summary>
        /// Parent form. It is only assigned in Exploiter or ParseTreeDesigner state, and the
        /// designer paths later cast it to IMetaCreatorForm.
        /// </summary>
        private Control _wndParent;
        private string _displayData = "";			         //da sa NIE null
        /// <summary>
        /// An empty string means no reference table is chosen. The designer path of RefTabDale
        /// tests this value for emptiness to choose between linking and unlinking.
        /// </summary>
        private string _refTabDale = "";
        /// <summary>
        /// -1 means no reference window. The RefWindowId getter may fill it from the MetaElement in
        /// Tag on its first read.
        /// </summary>
        private int _idRefWindow = -1;                           // id okna, ktore sa referuje na tuto tabulku
        protected Int32? _zIndex;

        #region --- EventLock pre implementéciu IMetaComponentRef ---

        private object _eventLock = new object();

        #endregion


        #region --- Construktor ---

        public MetaAdvancedGridWithLabel()
        {
            // Starts with an empty Alias.
            Alias = string.Empty;

            // The subscription to the base SelectedRowChanged is handed to
            // MDIx.MainGuiThreadSafeExecution as a delegate capturing this instance. From then on,
            // each base row change is forwarded by AdvancedGrid_SelectedRowChanged.
            var label = this;
            MDIx.MainGuiThreadSafeExecution(delegate
            {
                label.SelectedRowChanged += AdvancedGrid_SelectedRowChanged;
            });
        }

        #endregion


        #region --- BEHAVIOR ---
        #region --- Meta-Properties ---

        //-- State -------

        [MetaProperty(true)]
        [Browsable(false)]
        public override MetaComponentState State
        {
            get { return base.State; }
            set { base.State = value; }
        }

        //-- ElementData -------

        [MetaProperty(true)]
        [Browsable(false)]
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string ElementData
        {
            // ElementData, DataProperty and DataDefault read as null and drop writes, so the grid
            // keeps no element data in them.
            get { return null; }
            set { }
        }

        //-- DataProperty -------

        [MetaProperty(true)]
        [Browsable(false)]
        [ReadOnly(true)]
        public string DataProperty
        {
            get { return null; }
            set { }
        }
        //-- DisplayData -------

        [MetaProperty(true)]
        [Browsable(true)]
        [ReadOnly(true)]
        public string DisplayData
        {
            get { return _displayData; }
            set
            {
                // Only Exploiter and ParseTreeDesigner store the value. In Runtime the assignment
                // is dropped and the previous value stays.
                switch (State)
                {
                    case MetaComponentState.Exploiter:   _displayData = value; break;

                    case MetaComponentState.ParseTreeDesigner:
                        {
                            // Designer path: the value is persisted, stored, and then reported to
                            // the parent form. "All" passes false, null or empty passes true, and
                            // any other value makes no call. ParentWnd must be an IMetaCreatorForm
                            // here or the cast throws.
                            MetaDataCreator.SetMetaProperty(ElementId, "DisplayData", value);
                            _displayData = value;
                            var wnd = (IMetaCreatorForm)ParentWnd;
                            if (_displayData == "All")
                                wnd.HandleDataTableRequirements(this, false);
                            else
                                if (String.IsNullOrEmpty(_displayData))
                                    wnd.HandleDataTableRequirements(this, true);

                            break;
                        }
                }
            }
        }

        //-- DataDefault -------
        [MetaProperty(true)]
        [Browsable(false)]
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string DataDefault
        {
            get { return null; }
            set {}
        }

        

        //-- RefTabDale -------

        [MetaProperty(true)]
        [Browsable(true)]
        public string RefTabDale
        {
            get { return _refTabDale; }
            set
            {
                // Exploiter and Runtime only store the value. Everything after this point is the
                // ParseTreeDesigner path, which also writes metadata.
                if (State == MetaComponentState.Exploiter || State == MetaComponentState.Runtime)
                {
                    _refTabDale = value;
                    return;
                }
                //nastavovanie cez pravy klik na design okne
                if (RefWindowId == -1)
                {
                    MDIx.ShowMessageBox("Chyba! Najskor je potrebne nastavit RefWindowId (referencovane/editacne okno).", "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                // Linking happens only when a non-empty value replaces an empty one. Example:
                // RefTabDale is "" and the value is "X". The value is stored and persisted, and
                // the table requirement is set to true. The element is then added to the group key
                // built from the parent's MasterKeyFk and ElementData and the reference window's
                // MasterKeyFk and Table. Finally DisplayData = "" persists itself and calls
                // HandleDataTableRequirements(this, true) a second time.
                if (!string.IsNullOrEmpty(value) && string.IsNullOrEmpty(RefTabDale))
                {
                    var refWindow = MetaElement.Create(RefWindowId, true);
                    _refTabDale = value;

                    MetaDataCreator.SetMetaProperty(ElementId, "RefTabDale", _refTabDale);
                    ((IMetaCreatorForm)ParentWnd).HandleDataTableRequirements(this, true);
                    MetaDataCreator.AddElementToGroupKey(ElementId, ((IMetaCreatorForm)ParentWnd).MasterKeyFk, ((IMetaComponent)((IMetaCreatorForm)ParentWnd)).ElementData, refWindow.MasterKeyFk, refWindow.Table);
                    DisplayData = "";
                }
                else
                {
                    // Unlinking happens only when an empty value replaces a non-empty one.
                    // DisplayData returns to "All" (requirement false), then the stored name is
                    // cleared and persisted. Replacing one non-empty name with another, or empty
                    // with empty, matches neither branch and leaves everything unchanged.
                    if (string.IsNullOrEmpty(value) && !string.IsNullOrEmpty(RefTabDale))
                    {
                        DisplayData = "All";
                        _refTabDale = "";
                        MetaDataCreator.SetMetaProperty(ElementId, "RefTabDale", _refTabDale);
                        ((IMetaCreatorForm)ParentWnd).HandleDataTableRequirements(this, false);
                    }

                }
                return;
            }
        }

     
        #endregion
        #region --- Interfcae IMetaComponent ---

        //-- AccessRights nemozem dat metaproperty (vacsinou ney packuje ale len komponenty co su hlavnou entitou stromu) -------
        ElementAccessType IMetaComponent.AccessRights
        {
            // Write-only interface member that forwards to the base AccessRights; there is no
            // getter here.
            set { base.AccessRights = value; }
        }

        //-- ElementType -------

        [MetaProperty(true)]
        [Browsable(true)]
        [ReadOnly(true)]
        public string ElementType
        {
            get { return ObjectType.GetFrom(this).Encoded; }
        }

        //-- ElementId -------

        [MetaProperty(true)]
        [Browsable(true)]
        [ReadOnly(true)]
        public int ElementId
        {
            get
            {
                // Reading the id follows the state. In ParseTreeDesigner it comes from IdElement.
                // In Exploiter and Runtime it comes from the MetaElement stored in Tag. Exploiter
                // returns -1 when Tag is missing, while Runtime throws.
                switch (State)
                {
                    case MetaComponentState.ParseTreeDesigner:

                        if (IdElement == -1)
                            throw new Exception("Neplatne id elementu!\n\n");
                        else
                            return IdElement;

                    case MetaComponentState.Exploiter:
                        if (Tag != null) return ((MetaElement)Tag).ElementId;
                        else return -1;


                    case MetaComponentState.Runtime:

                        if (Tag != null) return ((MetaElement)Tag).ElementId;
                        else throw new Exception("Komponent v stave Runtime nema nastaveny MetaElement (Tag).\n\n");

                    default: throw new Exception("Chyba citani vlastnosti ElementId. Komponanta je v neznamom stave!\n\n");
                }
            }

            set
            {
                // Writes go to IdElement only in Exploiter and ParseTreeDesigner. A Runtime write
                // is ignored, since Runtime reads come from Tag.
                switch (State)
                {
                    case MetaComponentState.Exploiter:
                    case MetaComponentState.ParseTreeDesigner:
                        IdElement = value;
                        break;
                }
            }
        }

        //-- HasData -------

        [MetaProperty(true)]
        [Browsable(false)]
        public bool HasData
        {
            // Always false for this grid.
            get { return false; }
        }

        //-- ParentWnd -------
        [Browsable(false)]
        public Control ParentWnd
        {
            get { return _wndParent; }
            set
            {
                // Same state rule as ElementId: in Runtime the assignment is ignored and the
                // previous parent stays.
                switch (State)
                {
                    case MetaComponentState.Exploiter:
                    case MetaComponentState.ParseTreeDesigner:
                        _wndParent = value;
                        break;
                }
            }
        }

        //-- MasterID -------

        //jedine medzi IComponent patria mozeu byt len ako MetaProp len v komponentoch co sa draguju na strom (kde napr. ParseTreeForm)  

        [MetaProperty(true)]
        [Browsable(true)]
        [ReadOnly(true)]
        public int MasterKeyFk
        {
            get
            {
                // Computed on every read by loading the reference window's element through
                // MetaElement.Create. With no reference window (-1) the result is -1.
                if (RefWindowId != -1) return MetaElement.Create(RefWindowId, true).MasterKeyFk;

                return -1;	//ak to referencne nieco inein ako GridControl (co ani nema byt)
            }
        }
        #endregion

        #region --- IMetaAnalysable ---

        [MetaProperty(true)]
        [Browsable(true)]
        [ReadOnly(true)]
        public IMetaElement AnalyzedMetaElement
        {
            // Null while a debugger is attached. Otherwise it is the MetaElement in Tag, or null
            // when Tag holds anything else.
            get { return System.Diagnostics.Debugger.IsAttached ? null : Tag as MetaElement; }
        }

        #endregion
        #region --- ZIndex ---

        [MetaProperty(true)]
        [Browsable(true)]
        [DefaultValue(null)]
        public Int32? ZIndex
        {
            get
            {
                return _zIndex;
            }
            set
            {
                // In the designer the value is persisted as text under IdElement, with null
                // written as an empty string; for example 5 becomes "5". The field itself is set
                // in every state.
                if (State == MetaComponentState.ParseTreeDesigner)
                    MetaDataCreator.SetMetaProperty(IdElement, "ZIndex", value.HasValue ? value.Value.ToString() : "");
                _zIndex = value;
            }
        }

        #endregion
        #endregion


        #region --- ANALYZE-FUNCTIONS ---
        #region --- IMetaComponent ---

        public void InitPropertyValuesToDefault(int idElement, Control wndParent)
        {
            try
            {
                // State switches to ParseTreeDesigner first because the ParentWnd setter, the
                // metadata writes and the DisplayData designer path all depend on it. The previous
                // state is restored at the end.
                MetaComponentState oldState = State;
                State = MetaComponentState.ParseTreeDesigner;
                // The parent check runs before anything is stored, so a wrong parent throws before
                // any metadata is written.
                if (!(wndParent is IMetaCreatorForm))
                    throw new Exception("Chyba, rodicom meta komponentu nie je IMetaCreatorForm!\n\n");
                ParentWnd = wndParent;

                IdElement = idElement;

                //nastavenie vlastnosti na defaultne hodnoty
                MetaDataCreator.SetMetaProperty(idElement, "ElementType", ObjectType.GetFrom(this).Encoded);

                //pridanie elementu aj s referenciou na rodica do tabulky arr.parse_tree. stav sa spravi bezprostredne pred obsluhu udalosti shown
                MetaDataCreator.AddMeleElements(idElement, ((IMetaComponent)wndParent).ElementId);

                // The default "All" persists DisplayData and calls
                // HandleDataTableRequirements(this, false) on the parent.
                DisplayData = "All";

                State = oldState;
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a new Exception that carries only the inner message
                // text, not the original exception object.
                throw new Exception("Chyba pri inicializacii meta vlastnosti na prevolenu hodnotu (MetaAdvancedGrid).\n\n" + ex.Message);
            }
        }

        public void Destroy()
        {
            try
            {
                // The link to the reference window is removed before the element itself. Reading
                // ElementId follows the State rules, so in Runtime with no Tag it throws, and that
                // exception is wrapped below.
                if (RefWindowId != -1)
                    MetaComponentServices.RemoveConnectionOfGridToRefWnd(ElementId, RefWindowId);
                MetaDataCreator.RemoveMetaElement(ElementId);
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri vymazavani komponentu (MetaAdvancedGrid).\n\n" + ex.Message);
            }
        }

        #endregion
        #region --- Meta-Properties ---

        [MetaProperty(true)]
        [Browsable(true)]
        [TypeConverter(typeof(RefWindowIdConverter))]
        public int RefWindowId
        {
            get
            {
                // Lazy read: while the field is still -1 and Tag holds a MetaElement with at least
                // one property, its RefElementFk is cached and returned. Otherwise the field is
                // returned as is. A non-null Tag must be a MetaElement, or the cast throws.
                if (_idRefWindow == -1 && Tag != null && ((MetaElement)Tag).AllProperties.Count > 0)
                {
                    _idRefWindow = ((MetaElement)Tag).RefElementFk;
                    return _idRefWindow;
                }
                return _idRefWindow;
            }

            set
            {
                // Exploiter stores the id without checks. A Runtime write is dropped.
                switch (State)
                {
                    case MetaComponentState.Exploiter:
                        _idRefWindow = value;
                        break;

                    case MetaComponentState.ParseTreeDesigner:
                        {
                            // The element for the new id is loaded before validation. It must be a
                            // window with a table, and the parent must be an IMetaCreatorForm;
                            // otherwise only a message box appears and the old id stays.
                            MetaElement winElement = MetaElement.Create(value, true);
                            //nastavovanie cez pravy klik na design okne
                            if (!winElement.IsWindow || !winElement.HasTable || !(ParentWnd is IMetaCreatorForm))
                                MDIx.ShowMessageBox("Chyba! Zvoleny elmRefWnd ID=" + winElement + " nie je okno alebo neobsahuje data!", "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            else
                            { //vsetko je v poriadku
                                // Any connection to the previous window is removed first, then
                                // columns are built from the new window. Only after that is the
                                // new id stored.
                                if (_idRefWindow != -1)
                                    MetaComponentServices.RemoveConnectionOfGridToRefWnd(ElementId, _idRefWindow);
                                MetaComponentServices.CreateColumnsForElmAccordingRefWnd(ElementId, winElement);
                                _idRefWindow = value;
                            }
                            break;
                        }
                }
            }
        }
        #endregion

        #endregion

        #region --- MetaEvents ---

        /// <summary>
        /// Forwards the base grid's row change to IMetaComponentRef subscribers, with this
        /// component as sender and the grid's event args passed through.
        /// </summary>
        protected virtual void AdvancedGrid_SelectedRowChanged(AdvancedGridWithLabel sender, AdvancedControlEventArgs e)
        {
            if (IMetaComponentRefSelectedRowChanged != null)
                IMetaComponentRefSelectedRowChanged(this, e);
        }

        /// <summary>
        /// Metóda vyvolá udalosť zmeny riadku v gride.
        /// </summary>
        public void RaiseSelectedRowChanged()
        {
            // Unlike the forwarded event, this raise passes null as event args, so handlers must
            // not rely on e.
            if (IMetaComponentRefSelectedRowChanged != null)
                IMetaComponentRefSelectedRowChanged(this, null);
        }
        #endregion


        #region --- IMetaComponentRef properties ---

        [Browsable(true)]
        [Description("Príznak, či sa má vyvolať udalosť zmeny označeného záznamu po ukončení zobrazovania dát okna")]
        [DefaultValue(false)]
        public bool RaiseSelectedRowChangedOnShowFormCompleted { get; set; }

        [Browsable(true)]
        [Description("SQL výraz aktuálneho filtra aplikovaného cez LSON")]
        [DefaultValue("")]
        [ReadOnly(true)]
        public string LsonDataFilter { get; set; }

        #endregion


        #region --- ReloadColumns ---

        [MetaProperty(true)]
        [DefaultValue(false)]
        public bool ReloadColumns
        {
            // Works as a trigger. Reading always gives false. Assigning true reloads the
            // connection between the MetaElement in Tag and the element loaded for RefWindowId;
            // assigning false does nothing.
            get { return false; }
            set
            {
                if (value)
                    MetaComponentServices.ReloadConnectionWithRefWnd((MetaElement)Tag, MetaElement.Create(RefWindowId, true));
            }
        }

        #endregion


        #region --- Wrapper properties from advanced grid ---

        /// <summary>
        /// Exposes the inner AdvancedGrid's collections on the wrapper, each with its own designer
        /// editor.
        /// </summary>
        [Editor(typeof(nsMetaEditors.MetaCollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public StyleFormatConditionCollection RowStyleConditionsEditor { get { return AdvancedGrid.RowStyleConditionsEditor; } }

        [Editor(typeof(nsMetaEditors.MetaColumnGridEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public AdvancedGridColumnCollection AdvancedColumns { get { return AdvancedGrid.AdvancedColumns; } }

        #endregion


        #region --- Explicit interface implementation ---

        /// <summary>
        /// Both interface members forward straight to the base DataSource and SelectedRow.
        /// </summary>
        BindingSource IMetaComponentRef.DataSource
        {
            get { return DataSource; }
            set { DataSource = value; } 
        }
        DataRow IMetaComponentRef.SelectedRow { get { return SelectedRow; } }

        #endregion
    }
    #endregion
}
