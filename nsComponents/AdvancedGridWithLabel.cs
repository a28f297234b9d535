/*
 * Builds a WinForms control that shows a label beside an AdvancedGrid and exposes the grid's data,
 * paging, column, toolbar and filter settings as its own members. The constructor takes the grid
 * from the generic base, docks it to fill, and rebuilds the children so the label sits in column 0
 * and the grid in column 1. It then subscribes to each grid event that it re-raises and creates a
 * MessageInterceptor on the grid through the main GUI thread helper. Almost all properties and
 * methods forward to the grid, so nearly all state lives there; the wrapper itself holds only its
 * component state, an element id and the interceptor. Re-raised events carry this wrapper as the
 * sender, and toolbar-button events return true to the grid when nothing is subscribed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using nsCommon.MDI.Threads;
using nsCommon.WinMsg;
using nsEnums;
using nsInterfaces;

namespace nsComponents
{
    /// <summary>
    /// Používateľský komponent ovládací objekt AdvancedGridWithLabel
    /// </summary>
    public class AdvancedGridWithLabel : ControlWithLabel<AdvancedGrid>, ICustomComponent,
                                         IAccessRights, IData, IMultipleComponent,
                                         ICustomDpiHandling, IColumnCollection, INewRecordInsertable,
                                         IPagedDataSource
    {
        #region Variables

        /// <summary>
        /// Cached reference to the base class's Control; the AdvancedGrid property returns this
        /// field, so every forwarding member depends on it being assigned first in the constructor.
        /// </summary>
        private AdvancedGrid     _advancedGrid;
        /// <summary>
        /// Only stored and returned by State, never passed to the grid; the constructor starts it
        /// at DesignMode.
        /// </summary>
        private MetaComponentState _state;
        /// <summary>
        /// Starts at -1 both here and in the constructor; only the protected IdElement property
        /// reads or writes it, so a derived class decides when it changes.
        /// </summary>
        private int             _idElement = -1;
        /// <summary>
        /// Assigned inside the delegate given to MDIx.MainGuiThreadSafeExecution, so it is set
        /// whenever that delegate runs; keeping it in a field keeps the wrapper's reference to the
        /// interceptor and its subscription.
        /// </summary>
        private MessageInterceptor _msgInterceptor; 

        #endregion

        #region Constructors & Destructor & Initialization

        /// <summary>
        /// Order matters here: the grid is cached, then placed in the layout, then its events are
        /// wired, and the interceptor is attached last; the later steps all read _advancedGrid,
        /// which is null until the first step.
        /// </summary>
        public AdvancedGridWithLabel()
        {
            // Control is supplied by ControlWithLabel<AdvancedGrid>; every later line reads it
            // through _advancedGrid or the AdvancedGrid property, so this assignment must come
            // before them.
            _advancedGrid = Control;            //vždy musí byť priradený AdvancedGrid vrátane labelu

            //inicializačné nastavenia komponentu
            _state = MetaComponentState.DesignMode;
            // Repeats the -1 from the field initializer, so a freshly built wrapper always reports
            // IdElement as -1 until a derived class changes it.
            _idElement = -1;


            //doplním AdvancedGrid do kontajneru ControlWithLabel, aby bol labelu priradený a zároveň aby bol tabuľkový layout správny
            //najskôr však nastavím dock na Fill
            _advancedGrid.Dock = DockStyle.Fill;
            // The layout is chosen before the children are rebuilt so the cell positions used just
            // below match a label-left, control-right arrangement.
            Layout = ControlWithLabelLayout.LabelLeftControlRight;
            //upratam controlWithLabel pre LabelLeftControlRight layout
            Controls.Clear();
            // Controls were cleared just above, so the label and the grid are the only children;
            // the three-argument Add places a control by column and row, here column 0, row 0.
            Controls.Add(Label, 0, 0);
            // The grid goes into column 1 of the same row, and its Fill dock makes it take the
            // whole cell beside the label.
            Controls.Add(_advancedGrid, 1, 0);

            //prepajam eventy AdvancedGrid komponentu
            AdvancedGrid.GridKeyPress            += AdvancedGrid_GridKeyPress;
            // Each subscription pairs a grid event with a private handler that raises the
            // wrapper's public event of the same meaning, replacing the grid sender with this
            // wrapper; the key events are wired together here.
            AdvancedGrid.GridKeyDown             += AdvancedGrid_GridKeyDown;
            AdvancedGrid.GridKeyUp               += AdvancedGrid_GridKeyUp;
            AdvancedGrid.ColumnHeaderClick       += AdvancedGrid_ColumnHeaderClick;
            AdvancedGrid.RowClick                += AdvancedGrid_RowClick;
            AdvancedGrid.RowDoubleClick          += AdvancedGrid_RowDoubleClick;
            AdvancedGrid.EmptySpaceClick         += AdvancedGrid_EmptySpaceClick;
            // The toolbar-button events return bool; their handlers pass back the subscriber's
            // result, or true when the wrapper's own event has no subscriber.
            AdvancedGrid.GridToolStripButtonAddNewClick += AdvancedGrid_GridToolStripButtonAddNewClick;
            AdvancedGrid.GridToolStripButtonAddExistingClick += AdvancedGrid_GridToolStripButtonAddExistingClick;
            AdvancedGrid.GridToolStripButtonAddCopyClick += AdvancedGrid_GridToolStripButtonAddCopyClick;
            AdvancedGrid.GridToolStripButtonEditClick    += AdvancedGrid_GridToolStripButtonEditClick;
            AdvancedGrid.GridToolStripButtonEditPLClick  += AdvancedGrid_GridToolStripButtonEditPLClick;
            AdvancedGrid.GridToolStripButtonEditGroupsClick  += AdvancedGrid_GridToolStripButtonEditGroupsClick;
            AdvancedGrid.GridToolStripButtonDeleteClick  += AdvancedGrid_GridToolStripButtonDeleteClick;
            AdvancedGrid.GridToolStripButtonReloadClick  += AdvancedGrid_GridToolStripButtonReloadClick;
            AdvancedGrid.GridToolStripButtonFilterClick  += AdvancedGrid_GridToolStripButtonFilterClick;
            // The grid's event is named GridToolStripButtomImportExcelClick; its handler raises
            // the wrapper's GridToolStripButtonImportExcelClick, so the two names differ by that
            // one letter.
            AdvancedGrid.GridToolStripButtomImportExcelClick  += AdvancedGrid_GridToolStripButtomImportExcelClick;
            // Both reload events carry the key value to select and are forwarded unchanged through
            // GridReloadedHandler.
            AdvancedGrid.GridReloadedWithKeyValue += AdvancedGrid_GridReloadedWithKeyValue;
            AdvancedGrid.GridReloaded            += AdvancedGrid_GridReloaded;
            // Data change notifications carry the affected DataRow and its DataRowAction and are
            // forwarded as they arrive.
            AdvancedGrid.GridDataChanging        += AdvancedGrid_GridDataChanging;
            AdvancedGrid.GridDataChanged         += AdvancedGrid_GridDataChanged;
            AdvancedGrid.VisibleRowsCountChanged += AdvancedGrid_VisibleRowsCountChanged;            
            AdvancedGrid.SelectedRowChanged      += AdvancedGrid_SelectedRowChanged;
            // Auto-filter row selection and unselection are forwarded as a pair through
            // GridEventHandler.
            AdvancedGrid.AutoFilterRowSelected   += AdvancedGrid_AutoFilterRowSelected;
            AdvancedGrid.AutoFilterRowUnselected += AdvancedGrid_AutoFilterRowUnselected;

            //na konci nastavím prepojenie na MessageInterceptor, vykonané na hlavnom GUI threade
            MDIx.MainGuiThreadSafeExecution
            (
                delegate
                {
                    // Created inside the delegate so the interceptor is built on the main GUI
                    // thread, bound to the grid rather than to the wrapper or its label.
                    _msgInterceptor = new MessageInterceptor(_advancedGrid);
                    // Every message the interceptor reports goes to
                    // GuiElementMessageInterceptor_MessageReceived, which hands it to
                    // ComponentServices together with this wrapper.
                    _msgInterceptor.MessageReceived += GuiElementMessageInterceptor_MessageReceived;
                }
            );
        }

        #endregion

        #region Delegates

        /// <summary>
        /// Used by GridDataChanging and GridDataChanged; row and rowAction are the values the grid
        /// raised, passed through unchanged.
        /// </summary>
        public delegate void DataChangeHandler(AdvancedGridWithLabel sender, DataRow row, DataRowAction rowAction);
        /// <summary>
        /// Carries the clicked column as the grid reported it, alongside the shared
        /// AdvancedControlEventArgs.
        /// </summary>
        public delegate void GridColumnHeaderClickHandler(AdvancedGridWithLabel sender, AdvancedControlEventArgs e, AdvancedGridColumn gridColumn);
        public delegate void GridEmptySpaceClickHandler(AdvancedGridWithLabel sender, AdvancedControlEventArgs e);
        public delegate void GridEventHandler(AdvancedGridWithLabel sender, AdvancedControlEventArgs e);
        /// <summary>
        /// Shared by GridReloaded and GridReloadedWithKeyValue; recordKeyValueToSelect is the value
        /// the grid supplied, which may be any object the grid passes.
        /// </summary>
        public delegate void GridReloadedHandler(AdvancedGridWithLabel sender, object recordKeyValueToSelect);
        /// <summary>
        /// Shared by RowClick and RowDoubleClick; the row handle, DataRow and key value all come
        /// from the grid event without change.
        /// </summary>
        public delegate void GridRowClickHandler(AdvancedGridWithLabel sender, AdvancedControlEventArgs e, int rowHandle, DataRow dataRow, object keyValue);
        /// <summary>
        /// Returns a bool that flows back to the grid; with several subscribers a multicast
        /// delegate yields the result of the last one invoked, so earlier subscribers' answers are
        /// discarded.
        /// </summary>
        public delegate bool ToolStripButtonClickHandler(AdvancedGridWithLabel sender, AdvancedControlEventArgs e);

        #endregion

        #region Events
        /// <summary>
        /// Keyboard events keep the standard WinForms delegate types, but the sender they receive
        /// is this wrapper, not the grid.
        /// </summary>
        public event KeyPressEventHandler    GridKeyPress;
        public event KeyEventHandler         GridKeyDown;
        public event KeyEventHandler         GridKeyUp;

        /// <summary>
        /// Header clicks on the grid arrive here with the wrapper as sender and the clicked
        /// AdvancedGridColumn.
        /// </summary>
        public event GridColumnHeaderClickHandler     ColumnHeaderClick;
        /// <summary>
        /// RowClick and RowDoubleClick share one delegate type and carry identical row data.
        /// </summary>
        public event GridRowClickHandler              RowClick;
        public event GridRowClickHandler              RowDoubleClick;
        public event GridEmptySpaceClickHandler       EmptySpaceClick;
        /// <summary>
        /// Each toolbar-button event expects a bool answer; when no handler is attached the wrapper
        /// answers true on its behalf.
        /// </summary>
        public event ToolStripButtonClickHandler      GridToolStripButtonAddNewClick;
        public event ToolStripButtonClickHandler      GridToolStripButtonAddExistingClick;
        public event ToolStripButtonClickHandler      GridToolStripButtonAddCopyClick;
        public event ToolStripButtonClickHandler      GridToolStripButtonEditClick;
        public event ToolStripButtonClickHandler      GridToolStripButtonEditPLClick;
        public event ToolStripButtonClickHandler      GridToolStripButtonEditGroupsClick;
        public event ToolStripButtonClickHandler      GridToolStripButtonDeleteClick;
        public event ToolStripButtonClickHandler      GridToolStripButtonReloadClick;
        public event ToolStripButtonClickHandler      GridToolStripButtonFilterClick;
        /// <summary>
        /// Raised from the grid's GridToolStripButtomImportExcelClick event.
        /// </summary>
        public event ToolStripButtonClickHandler      GridToolStripButtonImportExcelClick;
        /// <summary>
        /// GridReloadedWithKeyValue and GridReloaded are wired to separate grid events even though
        /// they share a delegate type.
        /// </summary>
        public event GridReloadedHandler              GridReloadedWithKeyValue;
        public event GridReloadedHandler              GridReloaded;
        /// <summary>
        /// GridDataChanging and GridDataChanged mirror the grid events of the same names with the
        /// same row and action.
        /// </summary>
        public event DataChangeHandler                GridDataChanging;
        public event DataChangeHandler                GridDataChanged;
        /// <summary>
        /// The four GridEventHandler events carry only the shared event arguments, with this
        /// wrapper as sender.
        /// </summary>
        public event GridEventHandler                 VisibleRowsCountChanged;
        public event GridEventHandler                 SelectedRowChanged;
        public event GridEventHandler                 AutoFilterRowSelected;
        public event GridEventHandler                 AutoFilterRowUnselected;

        #endregion

        #region Event methods

        /// <summary>
        /// Follows the pattern of every forwarder below: the grid sender argument is ignored and
        /// the wrapper raises its own event only when a handler is attached.
        /// </summary>
        private void AdvancedGrid_AutoFilterRowUnselected(AdvancedGrid sender, AdvancedControlEventArgs e)
        {
            if(AutoFilterRowUnselected != null) AutoFilterRowUnselected(this, e);
        }

        /// <summary>
        /// Forwards auto-filter row selection; nothing happens when no handler is attached.
        /// </summary>
        private void AdvancedGrid_AutoFilterRowSelected(AdvancedGrid sender, AdvancedControlEventArgs e)
        {
            if(AutoFilterRowSelected != null) AutoFilterRowSelected(this, e);
        }

        /// <summary>
        /// Raised on each grid selection change; handlers read the new selection through
        /// SelectedRow or SelectedKeyValue, which read the grid.
        /// </summary>
        private void AdvancedGrid_SelectedRowChanged(AdvancedGrid sender, AdvancedControlEventArgs e)
        {
            if(SelectedRowChanged != null)
            {
                SelectedRowChanged(this, e);
            }
        }

        /// <summary>
        /// Handlers read the new count through VisibleRowsCount, which reads the grid.
        /// </summary>
        private void AdvancedGrid_VisibleRowsCountChanged(AdvancedGrid sender, AdvancedControlEventArgs e)
        {
            if (VisibleRowsCountChanged != null)
            {
                VisibleRowsCountChanged(this, e);
            }
        }

        /// <summary>
        /// Forwards the row and action the grid passed for a completed change.
        /// </summary>
        private void AdvancedGrid_GridDataChanged(AdvancedGrid sender, DataRow row, DataRowAction rowAction)
        {
            if (GridDataChanged != null)
            {
                GridDataChanged(this, row, rowAction);
            }
        }

        /// <summary>
        /// Forwards the row and action the grid passed for a pending change.
        /// </summary>
        private void AdvancedGrid_GridDataChanging(AdvancedGrid sender, DataRow row, DataRowAction rowAction)
        {
            if (GridDataChanging != null)
            {
                GridDataChanging(this, row, rowAction);
            }
        }

        /// <summary>
        /// Passes recordKeyValueToSelect through so handlers see the same value the grid used.
        /// </summary>
        private void AdvancedGrid_GridReloaded(AdvancedGrid sender, object recordKeyValueToSelect)
        {
            if (GridReloaded != null)
            {
                GridReloaded(this, recordKeyValueToSelect);
            }
        }

        /// <summary>
        /// Same forwarding as GridReloaded, but tied to the grid's GridReloadedWithKeyValue event.
        /// </summary>
        private void AdvancedGrid_GridReloadedWithKeyValue(AdvancedGrid sender, object recordKeyValueToSelect)
        {
            if (GridReloadedWithKeyValue != null)
            {
                GridReloadedWithKeyValue(this, recordKeyValueToSelect);
            }
        }

        /// <summary>
        /// With no subscriber the grid receives true; with one subscriber returning false the grid
        /// receives false, so the subscriber's answer decides what the grid does next.
        /// </summary>
        private bool AdvancedGrid_GridToolStripButtonFilterClick(AdvancedGrid sender, AdvancedControlEventArgs e)
        {
            if (GridToolStripButtonFilterClick == null) return true;
            return GridToolStripButtonFilterClick(this, e);
        }

        /// <summary>
        /// Reload button: true when unsubscribed, otherwise the subscriber's result.
        /// </summary>
        private bool AdvancedGrid_GridToolStripButtonReloadClick(AdvancedGrid sender, AdvancedControlEventArgs e)
        {
            if(GridToolStripButtonReloadClick == null) return true;
            return GridToolStripButtonReloadClick(this, e);
        }

        /// <summary>
        /// Delete button: true when unsubscribed, otherwise the subscriber's result.
        /// </summary>
        private bool AdvancedGrid_GridToolStripButtonDeleteClick(AdvancedGrid sender, AdvancedControlEventArgs e)
        {
            if(GridToolStripButtonDeleteClick == null) return true;
            return GridToolStripButtonDeleteClick(this, e);
        }

        /// <summary>
        /// Edit-groups button: same default of true when nothing is attached.
        /// </summary>
        private bool AdvancedGrid_GridToolStripButtonEditGroupsClick(AdvancedGrid sender, AdvancedControlEventArgs e)
        {
            if(GridToolStripButtonEditGroupsClick == null) return true;
            return GridToolStripButtonEditGroupsClick(this, e);
        }

        /// <summary>
        /// EditPL button: same default of true when nothing is attached.
        /// </summary>
        private bool AdvancedGrid_GridToolStripButtonEditPLClick(AdvancedGrid sender, AdvancedControlEventArgs e)
        {
            if(GridToolStripButtonEditPLClick == null) return true;
            return GridToolStripButtonEditPLClick(this, e);
        }

        /// <summary>
        /// Edit button: same default of true when nothing is attached.
        /// </summary>
        private bool AdvancedGrid_GridToolStripButtonEditClick(AdvancedGrid sender, AdvancedControlEventArgs e)
        {
            if(GridToolStripButtonEditClick == null) return true;
            return GridToolStripButtonEditClick(this, e);
        }

        /// <summary>
        /// Add-copy button: same default of true when nothing is attached.
        /// </summary>
        private bool AdvancedGrid_GridToolStripButtonAddCopyClick(AdvancedGrid sender, AdvancedControlEventArgs e)
        {
            if(GridToolStripButtonAddCopyClick == null) return true;
            return GridToolStripButtonAddCopyClick(this, e);
        }

        /// <summary>
        /// Add-existing button: same default of true when nothing is attached.
        /// </summary>
        private bool AdvancedGrid_GridToolStripButtonAddExistingClick(AdvancedGrid sender, AdvancedControlEventArgs e)
        {
            if(GridToolStripButtonAddExistingClick == null) return true;
            return GridToolStripButtonAddExistingClick(this, e);
        }

        /// <summary>
        /// Subscribed to the grid event spelled GridToolStripButtomImportExcelClick; raises
        /// GridToolStripButtonImportExcelClick and defaults to true when it has no subscriber.
        /// </summary>
        private bool AdvancedGrid_GridToolStripButtomImportExcelClick(AdvancedGrid sender, AdvancedControlEventArgs e)
        {
            if(GridToolStripButtonImportExcelClick == null) return true;
            return GridToolStripButtonImportExcelClick(this, e);
        }

        /// <summary>
        /// Add-new button: same default of true when nothing is attached.
        /// </summary>
        private bool AdvancedGrid_GridToolStripButtonAddNewClick(AdvancedGrid sender, AdvancedControlEventArgs e)
        {
            if(GridToolStripButtonAddNewClick == null) return true;
            return GridToolStripButtonAddNewClick(this, e);
        }

        /// <summary>
        /// Forwards clicks on grid area outside rows with the wrapper as sender.
        /// </summary>
        private void AdvancedGrid_EmptySpaceClick(AdvancedGrid sender, AdvancedControlEventArgs e)
        {
            if(EmptySpaceClick != null)
            {
                EmptySpaceClick(this, e);
            }
        }

        /// <summary>
        /// rowHandle, dataRow and keyValue are handed on exactly as the grid raised them.
        /// </summary>
        private void AdvancedGrid_RowDoubleClick(AdvancedGrid sender, AdvancedControlEventArgs e,
                                                 int rowHandle, System.Data.DataRow dataRow, object keyValue)
        {
            if (RowDoubleClick != null)
            {
                RowDoubleClick(this, e, rowHandle, dataRow, keyValue);
            }
        }

        /// <summary>
        /// Same argument pass-through as the double-click handler, for single clicks.
        /// </summary>
        private void AdvancedGrid_RowClick(AdvancedGrid sender, AdvancedControlEventArgs e,
                                           int rowHandle, System.Data.DataRow dataRow, object keyValue)
        {
            if (RowClick != null)
            {
                RowClick(this, e, rowHandle, dataRow, keyValue);
            }
        }

        /// <summary>
        /// The column argument is the one the grid raised, passed on unchanged.
        /// </summary>
        private void AdvancedGrid_ColumnHeaderClick(AdvancedGrid sender, AdvancedControlEventArgs e, AdvancedGridColumn gridColumn)
        {
            if (ColumnHeaderClick != null)
            {
                ColumnHeaderClick(this, e, gridColumn);
            }
        }

        /// <summary>
        /// The incoming sender is typed object and is dropped; handlers of GridKeyUp always see
        /// this wrapper.
        /// </summary>
        private void AdvancedGrid_GridKeyUp(object sender, KeyEventArgs e)
        {
            if(GridKeyUp != null)
            {
                GridKeyUp(this, e);
            }
        }

        /// <summary>
        /// Key-down forwarding; the KeyEventArgs instance is the one the grid raised.
        /// </summary>
        private void AdvancedGrid_GridKeyDown(object sender, KeyEventArgs e)
        {
            if(GridKeyDown != null)
            {
                GridKeyDown(this, e);
            }
        }

        /// <summary>
        /// Key-press forwarding; the KeyPressEventArgs instance is the one the grid raised.
        /// </summary>
        private void AdvancedGrid_GridKeyPress(object sender, KeyPressEventArgs e)
        {
            if(GridKeyPress != null)
            {
                GridKeyPress(this, e);
            }
        }

        #endregion
        
        #region IGuiElement

        /// <summary>
        /// Returns the field cached in the constructor; every forwarding member below goes through
        /// this property.
        /// </summary>
        public AdvancedGrid AdvancedGrid
        {
            get { return _advancedGrid; }
        }

        /// <summary>
        /// Hidden from the Properties window; the nullable value comes from the grid, and
        /// DefaultValue only guides designer serialization and reset, not the runtime value.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(false)]
        public override bool? DataDefined
        {
            get
            {
                return _advancedGrid.DataDefined;
            }
        }

        /// <summary>
        /// Answers from the grid's own HasDataValue, so the wrapper adds no data of its own.
        /// </summary>
        [DefaultValue(false)]
        [Browsable(false)]
        public override bool HasDataValue
        {
            //vráti true ak má data
            get { return _advancedGrid.HasDataValue; }
        }

        /// <summary>
        /// Virtual so derived classes can react to state changes; the value is kept here and not
        /// passed to the grid.
        /// </summary>
        public virtual MetaComponentState State
        {
            get { return _state; }
            set { _state = value; }
        }

        /// <summary>
        /// Protected access to _idElement, which starts at -1.
        /// </summary>
        protected int IdElement
        {
            get { return _idElement; }
            set { _idElement = value; }
        }

        #endregion

        #region IData

        //pre pridanie do multigridu ESD riešim cez setter
        public virtual string Key
        {
            // The setter writes into the grid, so the grid's Key changes together with the
            // wrapper's.
            get { return AdvancedGrid.Key; }
            set { AdvancedGrid.Key = value; }
        }

        //kľúčová hodnota (hodnota primárneho indnexu (kľúča) gridu) pre aktuálny riadok
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public object SelectedKeyValue
        {
            // Hidden from designer serialization, so the selected key is set only at run time and
            // never written into designer code.
            get { return AdvancedGrid.SelectedKeyValue; }
            set { AdvancedGrid.SelectedKeyValue = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public int SelectedKeyValueInt
        {
            // Integer form of the selected key, handled by the grid's own SelectedKeyValueInt.
            get { return AdvancedGrid.SelectedKeyValueInt; }
            set { AdvancedGrid.SelectedKeyValueInt = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public DataRow SelectedRow
        {
            // Reading or setting the current row acts on the grid's selection directly.
            get { return AdvancedGrid.SelectedRow; }
            set { AdvancedGrid.SelectedRow = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public DataRow[] SelectedRows
        {
            // Multi-row selection, held by the grid.
            get { return AdvancedGrid.SelectedRows; }
            set { AdvancedGrid.SelectedRows = value; }
        }

        //nastavovanie dataSource pre advancedGrid sa musí robiť cez túto metódu v tomto komponente
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public BindingSource DataSource
        {
            // The setter hands the BindingSource to the grid; per the existing comment, the data
            // source must be assigned through this property of the wrapper.
            get { return AdvancedGrid.DataSource; }
            set { AdvancedGrid.DataSource = value; }
        }

        [Browsable(true)]
        [ReadOnly(true)]
        [Description("SQL výraz pre naplnenie dát pomocou stránkovania")]
        public string PagingDataSourceSql
        {
            // ReadOnly(true) only locks the field in the Properties window; code can still set the
            // SQL through this setter.
            get { return AdvancedGrid.PagingDataSourceSql; }
            set { AdvancedGrid.PagingDataSourceSql = value; }
        }

        [Browsable(true)]
        [ReadOnly(true)]
        [DefaultValue(-1)]
        [Description("ID aktuálneho rodičovského záznamu používaného pri aktívnom stránkovaní")]
        public int PagingParentRecordId
        {
            // DefaultValue(-1) marks -1 as the value the designer treats as default; the actual
            // value is the grid's.
            get { return AdvancedGrid.PagingParentRecordId; }
            set { AdvancedGrid.PagingParentRecordId = value; }
        }

        [Browsable(true)]
        [Description("Príznak, či má byť používané stránkovanie zobrazovaných dát")]
        [DefaultValue(false)]
        public bool PagingEnabled
        {
            // Switches paging on the grid; the wrapper keeps no paging state of its own.
            get { return AdvancedGrid.PagingEnabled; }
            set { AdvancedGrid.PagingEnabled = value; }
        }

        [Browsable(true)]
        [DefaultValue(100)]
        [Description("Počet záznamov načítavaných v jednej dávke pri každom načítavaní záznamov z databázy v rámci stránkovania")]
        public int PagingBatchSize
        {
            // Batch size lives in the grid; the DefaultValue of 100 is for the designer and does
            // not set the value.
            get { return AdvancedGrid.PagingBatchSize; }
            set { AdvancedGrid.PagingBatchSize = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public DataTable DataSourceTable
        {
            // Table-level access to the grid's data, hidden from the designer like the other
            // selection and data properties.
            get { return AdvancedGrid.DataSourceTable; }
            set { AdvancedGrid.DataSourceTable = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool IsEmpty
        {
            // Read-only; the emptiness test is made by the grid.
            get { return AdvancedGrid.IsEmpty; }
        }

        [Browsable(false)]
        public List<string> VisibleRecordsKeyValuesInSortedOrder
        {
            // A list built by the grid from its visible records in their sorted order.
            get { return AdvancedGrid.VisibleRecordsKeyValuesInSortedOrder; }
        }

        [Browsable(false)]
        public List<DataRow> VisibleRecordsInSortedOrder
        {
            // Same records as the key list above, returned as DataRow objects by the grid.
            get { return AdvancedGrid.VisibleRecordsInSortedOrder; }
        }

        [Browsable(true)]
        [DefaultValue(AdvancedControlComponentVisibility.Default)]
        [Description("Nastavenie zobrazovania filtračného riadku gridu, aplikované pri každej zmene dátového zdroja")]
        public AdvancedControlComponentVisibility AutoFilterRowVisibilityOnReload
        {
            // Per its description, the grid applies this visibility each time its data source
            // changes.
            get { return AdvancedGrid.AutoFilterRowVisibilityOnReload; }
            set { AdvancedGrid.AutoFilterRowVisibilityOnReload = value; }
        }

        #endregion

        #region IColumnCollection

        //referencia na stĺpcovú kolekciu GridColumnCollection v danom AdvancedGridWithLabel komponente
        public GridColumnCollection Columns
        {
            // The grid's column collection; changes made through it act on the grid.
            get { return AdvancedGrid.Columns; }
        }

        //referencia na stĺpcovú kolekciu AdvancedGridColumnCollection v danom AdvancedGridWithLabel komponente
        public AdvancedGridColumnCollection AdvancedColumns
        {
            // The grid's advanced column collection, as opposed to the plain GridColumnCollection
            // above.
            get { return AdvancedGrid.AdvancedColumns; }
        }

        //aktuálny stĺpec
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public AdvancedGridColumn FocusedColumn
        {
            // Getting or setting moves focus on the grid's columns.
            get { return AdvancedGrid.FocusedColumn; }
            set { AdvancedGrid.FocusedColumn = value; }
        }


        #endregion

        #region Properties

        [DefaultValue(AdvancedGridButtonAccessMode.ControlledByAccessRights)]
        [Browsable(false)]
        public AdvancedGridButtonAccessMode ButtonAccessMode
        {
            // Hidden from the Properties window but stored and acted on by the grid.
            get { return AdvancedGrid.ButtonAccessMode; }
            set { AdvancedGrid.ButtonAccessMode = value; }
        }

        //jednotlivé Visible pre tri tool strip objekty
        public bool ToolStripDataVisible
         {
             // Visibility flags for the grid's tool strips, kept in the grid.
             get { return AdvancedGrid.ToolStripDataVisible; }
             set { AdvancedGrid.ToolStripDataVisible = value; }
         }

         public bool ToolStripExportVisible
         {
             // Export tool strip visibility, forwarded to the grid.
             get { return AdvancedGrid.ToolStripExportVisible; }
             set { AdvancedGrid.ToolStripExportVisible = value; }
         }

        //jednotlivé Visible pre tlačidlá pravého toolstripu
        [DefaultValue(true)]
        public bool ToolStripButtonAddNewEnabled
        {
            // The Enabled properties that follow each pair a bool flag for the main grid with, for
            // some buttons, a TriState flag used in existing-record selection.
            get { return AdvancedGrid.ToolStripButtonAddNewEnabled; }
            set { AdvancedGrid.ToolStripButtonAddNewEnabled = value; }
        }
        [DefaultValue(TriState.Default)]
        public TriState ToolStripButtonAddNewInExistingEnabled
        {
            // TriState version of the add-new enabled flag for existing-record selection; the
            // value is the grid's.
            get { return AdvancedGrid.ToolStripButtonAddNewInExistingEnabled; }
            set { AdvancedGrid.ToolStripButtonAddNewInExistingEnabled = value; }
        }

        [DefaultValue(true)]
        public bool ToolStripButtonAddCopyEnabled
        {
            // Enabled flag for the add-copy button, forwarded to the grid.
            get { return AdvancedGrid.ToolStripButtonAddCopyEnabled; }
            set { AdvancedGrid.ToolStripButtonAddCopyEnabled = value; }
        }
        [DefaultValue(TriState.Default)]
        public TriState ToolStripButtonAddCopyInExistingEnabled
        {
            // TriState enabled flag for add-copy in existing-record selection, forwarded to the
            // grid.
            get { return AdvancedGrid.ToolStripButtonAddCopyInExistingEnabled; }
            set { AdvancedGrid.ToolStripButtonAddCopyInExistingEnabled = value; }
        }

        [DefaultValue(true)]
        public bool ToolStripButtonAddExistingEnabled
        {
            // Enabled flag for the add-existing button, forwarded to the grid.
            get { return AdvancedGrid.ToolStripButtonAddExistingEnabled; }
            set { AdvancedGrid.ToolStripButtonAddExistingEnabled = value; }
        }

        [DefaultValue(true)]
        public bool ToolStripButtonEditEnabled
        {
            // Enabled flag for the edit button, forwarded to the grid.
            get { return AdvancedGrid.ToolStripButtonEditEnabled; }
            set { AdvancedGrid.ToolStripButtonEditEnabled = value; }
        }

        [DefaultValue(true)]
        public bool ToolStripButtonEditPLEnabled
        {
            // Enabled flag for the EditPL button, forwarded to the grid.
            get { return AdvancedGrid.ToolStripButtonEditPLEnabled; }
            set { AdvancedGrid.ToolStripButtonEditPLEnabled = value; }
        }

        [DefaultValue(true)]
        public bool ToolStripButtonEditGroupsEnabled
        {
            // Enabled flag for the edit-groups button, forwarded to the grid.
            get { return AdvancedGrid.ToolStripButtonEditGroupsEnabled; }
            set { AdvancedGrid.ToolStripButtonEditGroupsEnabled = value; }
        }
        [DefaultValue(true)]
        public bool ToolStripButtonDeleteEnabled
        {
            // Enabled flag for the delete button, forwarded to the grid.
            get { return AdvancedGrid.ToolStripButtonDeleteEnabled; }
            set { AdvancedGrid.ToolStripButtonDeleteEnabled = value; }
        }

        [Browsable(false)]
        public bool ToolStripButtonDeleteEnabledInitialValue
        {
            // Read-only; reports the grid's first recorded delete-enabled value, meaningful
            // together with the IsSet flag below.
            get { return AdvancedGrid.ToolStripButtonDeleteEnabledInitialValue; }
        }

        [Browsable(false)]
        public bool ToolStripButtonDeleteEnabledInitialValueIsSet
        {
            // Tells whether the grid has recorded that first delete-enabled value; read it before
            // trusting ToolStripButtonDeleteEnabledInitialValue.
            get { return AdvancedGrid.ToolStripButtonDeleteEnabledInitialValueIsSet; }
        }


        //riadiace Visible tlačidiel pravého toolstripu
        [Browsable(true)]
        [DefaultValue(true)]
        [Description("Príznak, či má byť viditeľné tlačidlo pridania nového záznamu")]
        public bool ToolStripButtonAddNewVisible
        {
            // The Visible properties below follow one pattern: a bool for the main grid and, for
            // some buttons, a TriState whose Default value follows the bool, as their descriptions
            // state.
            get { return AdvancedGrid.ToolStripButtonAddNewVisible; }
            set { AdvancedGrid.ToolStripButtonAddNewVisible = value; }
        }
        [Browsable(true)]
        [DefaultValue(TriState.Default)]
        [Description("Príznak, či má byť viditeľné tlačidlo pridania nového záznamu vo výberovom gride. Hodnota Default znamená, " +
                     "že nastavenie bude zdedené z hlavného gridu, t.j. podľa nastavenia ToolStripButtonAddNewVisible.")]
        public TriState ToolStripButtonAddNewInExistingVisible
        {
            // Default means the selection grid follows ToolStripButtonAddNewVisible; the grid, not
            // the wrapper, resolves that.
            get { return AdvancedGrid.ToolStripButtonAddNewInExistingVisible; }
            set { AdvancedGrid.ToolStripButtonAddNewInExistingVisible = value; }
        }

        [Browsable(true)]
        [DefaultValue(true)]
        [Description("Príznak, či má byť viditeľné tlačidlo výberu záznamu")]
        public bool ToolStripButtonAddExistingVisible
        {
            // Visibility flag for the select-existing button, forwarded to the grid.
            get { return AdvancedGrid.ToolStripButtonAddExistingVisible; }
            set { AdvancedGrid.ToolStripButtonAddExistingVisible = value; }
        }
        [Browsable(true)]
        [DefaultValue(TriState.Default)]
        [Description("Príznak, či má byť viditeľné tlačidlo výberu záznamu vo výberovom gride. Hodnota Default znamená, " +
                     "že nastavenie bude zdedené z hlavného gridu, t.j. podľa nastavenia ToolStripButtonAddExistingVisible.")]
        public TriState ToolStripButtonAddExistingInExistingVisible
        {
            // TriState that follows ToolStripButtonAddExistingVisible when left at Default.
            get { return AdvancedGrid.ToolStripButtonAddExistingInExistingVisible; }
            set { AdvancedGrid.ToolStripButtonAddExistingInExistingVisible = value; }
        }

        [Browsable(true)]
        [DefaultValue(true)]
        [Description("Príznak, či má byť viditeľné tlačidlo kópie záznamu")]
        public bool ToolStripButtonAddCopyVisible
        {
            // Visibility flag for the copy button, forwarded to the grid.
            get { return AdvancedGrid.ToolStripButtonAddCopyVisible; }
            set { AdvancedGrid.ToolStripButtonAddCopyVisible = value; }
        }
        [Browsable(true)]
        [DefaultValue(TriState.Default)]
        [Description("Príznak, či má byť viditeľné tlačidlo kópie záznamu vo výberovom gride. Hodnota Default znamená, " +
                     "že nastavenie bude zdedené z hlavného gridu, t.j. podľa nastavenia ToolStripButtonAddCopyVisible.")]
        public TriState ToolStripButtonAddCopyInExistingVisible
        {
            // TriState that follows ToolStripButtonAddCopyVisible when left at Default.
            get { return AdvancedGrid.ToolStripButtonAddCopyInExistingVisible; }
            set { AdvancedGrid.ToolStripButtonAddCopyInExistingVisible = value; }
        }

        [Browsable(true)]
        [DefaultValue(true)]
        [Description("Príznak, či má byť viditeľné tlačidlo editácie záznamu")]
        public bool ToolStripButtonEditVisible
        {
            // Visibility flag for the edit button, forwarded to the grid.
            get { return AdvancedGrid.ToolStripButtonEditVisible; }
            set { AdvancedGrid.ToolStripButtonEditVisible = value; }
        }

        [Browsable(true)]
        [DefaultValue(true)]
        [Description("Príznak, či má byť viditeľné tlačidlo editácie väzobných dát záznamu")]
        public bool ToolStripButtonEditPLVisible
        {
            // Visibility flag for the EditPL button, forwarded to the grid.
            get { return AdvancedGrid.ToolStripButtonEditPLVisible; }
            set { AdvancedGrid.ToolStripButtonEditPLVisible = value; }
        }

        [Browsable(true)]
        [DefaultValue(true)]
        [Description("Príznak, či má byť viditeľné tlačidlo editácie skupín záznamu")]
        public bool ToolStripButtonEditGroupsVisible
        {
            // Visibility flag for the edit-groups button, forwarded to the grid.
            get { return AdvancedGrid.ToolStripButtonEditGroupsVisible; }
            set { AdvancedGrid.ToolStripButtonEditGroupsVisible = value; }
        }

        [Browsable(true)]
        [DefaultValue(true)]
        [Description("Príznak, či má byť viditeľné tlačidlo vymazania záznamu")]
        public bool ToolStripButtonDeleteVisible
        {
            // Visibility flag for the delete button, forwarded to the grid.
            get { return AdvancedGrid.ToolStripButtonDeleteVisible; }
            set { AdvancedGrid.ToolStripButtonDeleteVisible = value; }
        }

        [Browsable(true)]
        [DefaultValue(TriState.Default)]
        [Description("Príznak, či má byť viditeľné tlačidlo vymazania záznamu vo výberovom gride. Hodnota Default znamená, " +
                     "že nastavenie bude zdedené z hlavného gridu, t.j. podľa nastavenia ToolStripButtonDeleteVisible.")]
        public TriState ToolStripButtonDeleteInExistingVisible
        {
            // TriState that follows ToolStripButtonDeleteVisible when left at Default.
            get { return AdvancedGrid.ToolStripButtonDeleteInExistingVisible; }
            set { AdvancedGrid.ToolStripButtonDeleteInExistingVisible = value; }
        }

        [DefaultValue(true)]
        public bool AutoCalculateColumnBestFitOnReload
        {
            // Column best-fit on reload is a grid setting; the wrapper only forwards it.
            get { return AdvancedGrid.AutoCalculateColumnBestFitOnReload; }
            set { AdvancedGrid.AutoCalculateColumnBestFitOnReload = value; }
        }
        
        public AppearanceObject AutoFilterRowAppearance
        {
            // Assigning replaces the grid's AppearanceObject for the filter row.
            get { return AdvancedGrid.AutoFilterRowAppearance; }
            set { AdvancedGrid.AutoFilterRowAppearance = value; }
        }

        [DefaultValue("")]
        public string ActiveFilterExpression
        {
            // Filter text stored and applied by the grid; an empty string is the designer default.
            get { return AdvancedGrid.ActiveFilterExpression;  }
            set { AdvancedGrid.ActiveFilterExpression = value; }
        }

        [DefaultValue("")]
        public string ActiveFindExpression
        {
            // Find text stored by the grid, with the same empty-string default.
            get { return AdvancedGrid.ActiveFindExpression;  }
            set { AdvancedGrid.ActiveFindExpression = value; }
        }
        
        /// <summary>
        /// Umožnuje definovať default hodnotu filtra pri zobrazení grid-u.
        /// </summary>
        [Browsable(true)]
        [DefaultValue("")]
        public string AutoFilterRowDefaultValues
        {
            // Default filter values held by the grid.
            get { return AdvancedGrid.AutoFilterRowDefaultValues;  }
            set { AdvancedGrid.AutoFilterRowDefaultValues = value; }
        }

        [DefaultValue("")]
        [Browsable(false)]
        public string RowStyleConditions
        {
            // Hidden from the Properties window; the string form of row style conditions kept by
            // the grid, with RowStyleConditionsEditor below as the collection form.
            get { return AdvancedGrid.RowStyleConditions;  }
            set { AdvancedGrid.RowStyleConditions = value; }
        }

        public StyleFormatConditionCollection RowStyleConditionsEditor
        {
            // Read-only access to the grid's condition collection; after editing it,
            // RefreshRowStyleConditions asks the grid to refresh.
            get { return AdvancedGrid.RowStyleConditionsEditor;   }
        }

        [Browsable(true)]
        [DefaultValue(true)]
        [Description("Príznak, či je umožnené vo výbere existujúcich záznamov pridávať naraz viacero záznamov")]
        public bool AddMultipleExistingRecords
        {
            // Multi-select in existing-record selection, stored on the grid.
            get { return AdvancedGrid.AddMultipleExistingRecords; }
            set { AdvancedGrid.AddMultipleExistingRecords = value; }
        }

        //počet viditeľných riadkov
        [Browsable(false)]
        public int VisibleRowsCount
        {
            // Count reported by the grid; VisibleRowsCountChanged signals when it changes.
            get { return AdvancedGrid.VisibleRowsCount; }
        }

        //vráti alebo nastaví príznak, či majú byť automaticky ukladané používateľské filtre nastavené pri zavretí okna, v ktorom je daný grid umiestnený
        [Browsable(true)]
        [Description("Vráti alebo nastaví príznak, či majú byť automaticky ukladané používateľské filtre nastavené pri zatvorení okna, v ktorom je daný grid umiestnený")]
        [DefaultValue(false)]
        public bool SaveUserFilter
        {
            // The grid holds the flag that decides whether user filters are saved when the hosting
            // window closes.
            get { return AdvancedGrid.SaveUserFilter; }
            set { AdvancedGrid.SaveUserFilter = value; }
        }

        //spôsob mazania záznamov z gridu
        [Browsable(true)]
        [Description("Spôsob mazania záznamov z gridu")]
        [DefaultValue(DeleteRecordMethod.AutomaticByRecordManager)]
        public DeleteRecordMethod DeleteRecordMethod
        {
            // Delete method stored by the grid; the default named in the attribute is the record
            // manager path.
            get { return AdvancedGrid.DeleteRecordMethod; }
            set { AdvancedGrid.DeleteRecordMethod = value; }
        }

        [Browsable(true)]
        [Description("Príznak, či sa má otvoriť nový záznam po jeho vytvorení cez tlačidlá Pridať, Kópia")]
        [DefaultValue(true)]
        public bool OpenNewRecord
        {
            // Whether a newly created record is opened, kept on the grid.
            get { return AdvancedGrid.OpenNewRecord; }
            set { AdvancedGrid.OpenNewRecord = value; }
        }

        [Browsable(true)]
        [Description("Spôsob otvárania PL okien (PL záznamov) pri pridaní záznamu do gridu (nový záznam, alebo cez výber existujúcich)")]
        [DefaultValue(OpenPLRecordMode.Synchronously)]
        public OpenPLRecordMode OpenPLRecords
        {
            // Opening mode for PL records, kept on the grid; OpenPLElements below reads and writes
            // this same property.
            get { return AdvancedGrid.OpenPLRecords; }
            set { AdvancedGrid.OpenPLRecords = value; }
        }

        [Browsable(false)]
        [DefaultValue(OpenPLRecordMode.Synchronously)]
        [Obsolete("Vlastnosť OpenPLElements existuje iba kvôli spätnej kompatibilite a bola nahradená novou vlastnosťou OpenPLRecords", false)]
        public OpenPLRecordMode OpenPLElements
        {
            // Obsolete alias: both accessors go through OpenPLRecords, so the two properties
            // always hold the same value and only OpenPLRecords is shown in the Properties window.
            get { return OpenPLRecords;  }
            set { OpenPLRecords = value; }
        }

        [Browsable(true)]
        [Description("Spôsob vytvárania nového parametrického záznamu")]
        [DefaultValue(RecordCreation.AutoNewRowHandler)]
        public RecordCreation PLRecordCreation
        {
            // Creation mode for parametric records, forwarded to the grid.
            get { return AdvancedGrid.PLRecordCreation; }
            set { AdvancedGrid.PLRecordCreation = value; }
        }

        [Browsable(true)]
        [Description("Spôsob vytvárania nového záznamu")]
        [DefaultValue(RecordCreation.AutoNewRowHandler)]
        public RecordCreation NewRecordCreation
        {
            // Creation mode for new records, forwarded to the grid.
            get { return AdvancedGrid.NewRecordCreation; }
            set { AdvancedGrid.NewRecordCreation = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DataRow AutoFilterRow
        {
            // The filter row as a DataRow, hidden from the designer and read or set on the grid.
            get { return AdvancedGrid.AutoFilterRow;  }
            set { AdvancedGrid.AutoFilterRow = value; }
        }

        //definuje akciu, ktorá sa má vykonať pri stlačení kláves Enter v gride
        [Browsable(true)]
        [DefaultValue(DefaultAction.ActivatedToolStripButtonEditClick)]
        public DefaultAction ActionOnEnter
        {
            // The Enter-key action is carried out by the grid.
            get { return AdvancedGrid.ActionOnEnter;  }
            set { AdvancedGrid.ActionOnEnter = value; }
        }

        //definuje akciu, ktorá sa má vykonať pri dvojkliku v gride
        [Browsable(true)]
        [DefaultValue(DefaultAction.ActivatedToolStripButtonEditClick)]
        public DefaultAction ActionOnDoubleClick
        {
            // The double-click action is carried out by the grid, with the same default as
            // ActionOnEnter.
            get { return AdvancedGrid.ActionOnDoubleClick;  }
            set { AdvancedGrid.ActionOnDoubleClick = value; }
        }

        //bol vypnutý výber pôvodnej hodnoty pri obnovení dát v rámci filtra
        [Browsable(false)]
        [DefaultValue(false)]
        public bool OldValueSelectionOnDataReloadBlocked
        {
            // Flag read and set on the grid; hidden from the Properties window.
            get { return AdvancedGrid.OldValueSelectionOnDataReloadBlocked;  }
            set { AdvancedGrid.OldValueSelectionOnDataReloadBlocked = value; }
        }

        [Browsable(false)]
        [DefaultValue(null)]
        public object LastNewRecordKeyValue
        {
            // Key of the last created record, held by the grid; null is the designer default.
            get { return AdvancedGrid.LastNewRecordKeyValue; }
            set { AdvancedGrid.LastNewRecordKeyValue = value; }
        }

        [Browsable(true)]
        [Description("Príznak, či má byť v gride zobrazený sumačný riadok")]
        [DefaultValue(false)]
        public bool ShowSummaryFooter
        {
            // Summary footer visibility, forwarded to the grid.
            get { return AdvancedGrid.ShowSummaryFooter; }
            set { AdvancedGrid.ShowSummaryFooter = value; }
        }

        [Browsable(true)]
        [DefaultValue(AdvancedGridStyle.Default)]
        [Description("Štýl gridu - vizuálna téma")]
        public AdvancedGridStyle Style
        {
            // Visual style applied by the grid.
            get { return AdvancedGrid.Style; }
            set { AdvancedGrid.Style = value; }
        }

        [Browsable(true)]
        [DefaultValue(SelectionFormAddNewRecordMethod.InsertDaleRecordBeforeNewRecord)]
        [Description("Spôsob pridávania nového záznamu vo výberovom okne.\n" +
                     "1) InsertDaleRecordBeforeNewRecord - Umožní pridať iba jeden nový záznam v rámci výberového gridu, pričom otvorený nový záznam UVIDÍ spätnú väzbu. Tento spôsob umožòuje pridať nový záznam iba ak nie je vo výberovom gride označený žiaden záznam.\n" +
                     "2) InsertDaleRecordAfterSelectionFormClosed - Umožní pridať viacero nových záznamov v rámci výberového gridu a všetky ich naraz zvoliť vo výbere, pričom však otvorené nové záznamy NEUVIDIA spätnú väzbu. Tento spôsob umožòuje pridať nový záznam kedykoľvek, bez ohľadu na to, či je vo výberovom gride už označený nejaký záznam.")]
        public SelectionFormAddNewRecordMethod SelectionFormAddNewRecordMethod
        {
            // The attribute text describes two modes: one new record only when nothing is
            // selected, or many records chosen together when the selection window closes.
            get { return AdvancedGrid.SelectionFormAddNewRecordMethod; }
            set { AdvancedGrid.SelectionFormAddNewRecordMethod = value; }
        }

        [Browsable(true)]
        [DefaultValue(AdvancedGridRefreshMode.RefreshOnAtMomentRequests)]
        [Description("Spôsob obnovovania dát v gride")]
        public virtual AdvancedGridRefreshMode RefreshMode
        {
            // Virtual so derived classes can change how the refresh mode is set; the base version
            // forwards to the grid.
            get { return AdvancedGrid.RefreshMode; }
            set { AdvancedGrid.RefreshMode = value; }
        }
        
        [Browsable(true)]
        public new int Width
        {
            // Hides the inherited Width only to add Browsable(true); both accessors read and write
            // the base value, so behaviour is unchanged.
            get { return base.Width; }
            set { base.Width = value; }
        }
        [Browsable(true)]
        public new int Height
        {
            // Same as Width: a new declaration that only makes Height browsable.
            get { return base.Height; }
            set { base.Height = value; }
        }
        [Browsable(false)]
        public new Size Size
        {
            // Hidden from the Properties window, leaving Width and Height as the visible size
            // settings.
            get { return base.Size; }
            set { base.Size = value; }
        }
        
        /// <summary>
        /// Veľkosť okna pre výber existujúcich záznamov otváraného z tohto gridu, ak má byť veľkosť inaká ako štandardná.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(null)]
        [Description("Veľkosť okna pre výber existujúcich záznamov, otváraného z tohto gridu (ak má byť veľkosť iná, než štandardná)")]
        public virtual Size? AddExistingRecordWindowSize
        {
            // Null, the default, means the standard window size per the attribute description; a
            // value sets the size of the window for choosing existing records.
            get { return AdvancedGrid.AddExistingRecordWindowSize;  }
            set { AdvancedGrid.AddExistingRecordWindowSize = value; }
        }

        /// <summary>
        /// Podmienka možnosti vymazania záznamu (SQL výraz).
        /// Návratová hodnota SQL výrazu je text chybového hlásenia, ktorý oznamuje, prečo nie je možné záznam vymazať.
        /// Ak SQL vráti prázdny reťazec, tak záznam je možné vymazať. Chybové hlásenie sa nezobrazí.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(null)]
        [Description("Podmienka možnosti vymazania záznamu. Ide o výraz SQL. Návratová hodnota SQL výrazu je text chybového hlásenia, oznamujúceho, prečo nie je možné záznam vymazať. Ak SQL vráti prázdny reťazec, tak záznam je možné vymazať a nezobrazí sa žiadne hlásenie. Ak nie je zadaný žiaden SQL výraz (t.j. DeleteCondition je prázdne), tak každý záznam je možné vymazať a nezobrazí sa žiadne hlásenie.")]
        public virtual string DeleteCondition
        {
            // Per its description, an empty or missing SQL allows every delete, and a non-empty
            // text returned by the SQL becomes the reason shown for refusing it.
            get { return AdvancedGrid.DeleteCondition; }
            set { AdvancedGrid.DeleteCondition = value; }
        }

        [Browsable(true)]
        [Description("Príznak, či sa má ako posledný stĺpec zobrazovať doplnený prázdny stĺpec")]
        [DefaultValue(false)]
        public bool ShowLastEmptyColumn
        {
            // Trailing empty column flag, forwarded to the grid.
            get { return AdvancedGrid.ShowLastEmptyColumn; }
            set { AdvancedGrid.ShowLastEmptyColumn = value; }
        }

        [Browsable(true)]
        [Description("Názvy skupín, ktoré majú byť aplikované pri pridaní nového záznamu do gridu, alebo pri vložení existujúceho záznamu do gridu cez výber existujúcich záznamov. Jedná sa o názvy oddelené bodkočiarkami. Ak je táto vlastnosť definovaná, tak sa pri pridávaní alebo vkladaní záznamov nezobrazuje okno pre výber skupín.")]
        [DefaultValue("")]
        public string GroupListDefaultNames
        {
            // Semicolon-separated group names for both new and existing records; when set, the
            // group selection window is skipped.
            get { return AdvancedGrid.GroupListDefaultNames; }
            set { AdvancedGrid.GroupListDefaultNames = value; }
        }

        [Browsable(true)]
        [Description("Názvy skupín, ktoré majú byť aplikované pri pridaní nového záznamu do gridu. Jedná sa o názvy oddelené bodkočiarkami. Ak je táto vlastnosť definovaná, tak sa pri pridávaní záznamov nezobrazuje okno pre výber skupín.")]
        [DefaultValue("")]
        public string GroupListDefaultNamesNewRecord
        {
            // Names used only when adding a new record.
            get { return AdvancedGrid.GroupListDefaultNamesNewRecord; }
            set { AdvancedGrid.GroupListDefaultNamesNewRecord = value; }
        }

        [Browsable(true)]
        [Description("Názvy skupín, ktoré majú byť aplikované pri vložení existujúceho záznamu do gridu cez výber existujúcich záznamov. Jedná sa o názvy oddelené bodkočiarkami. Ak je táto vlastnosť definovaná, tak sa pri vkladaní záznamov nezobrazuje okno pre výber skupín.")]
        [DefaultValue("")]
        public string GroupListDefaultNamesExistingRecord
        {
            // Names used only when inserting an existing record through selection.
            get { return AdvancedGrid.GroupListDefaultNamesExistingRecord; }
            set { AdvancedGrid.GroupListDefaultNamesExistingRecord = value; }
        }

        /// <summary>
        /// Spôsob zoraďovania zoznamu skupín.
        /// </summary>
        [Browsable(true)]
        [Description("Spôsob zoraďovania zoznamu skupín")]
        [DefaultValue(GroupKeysListSortMode.NoSorting)]
        public GroupKeysListSortMode GroupListSortMode
        {
            // Group list sort mode, forwarded to the grid.
            get { return AdvancedGrid.GroupListSortMode; }
            set { AdvancedGrid.GroupListSortMode = value; }
        }

        [Browsable(true)]
        [Description("Možnosti voľby skupín")]
        [DefaultValue(GroupKeysListSelectionMode.SimpleSingleSelection)]
        public GroupKeysListSelectionMode GroupListSelectionMode
        {
            // Group list selection mode, forwarded to the grid.
            get { return AdvancedGrid.GroupListSelectionMode; }
            set { AdvancedGrid.GroupListSelectionMode = value; }
        }

        [Browsable(true)]
        [DefaultValue(false)]
        [Description("Príznak, či má byť skryté zoskupovanie hodnôt podľa zvolených stĺpcov gridu, ak je pri načítavaní dát načítaná iba jedna skupina")]
        public virtual bool GroupingDisabledOnOnly1Group
        {
            // When true, grouping is hidden if loading yields exactly one group, per the
            // description.
            get { return AdvancedGrid.GroupingDisabledOnOnly1Group; }
            set { AdvancedGrid.GroupingDisabledOnOnly1Group = value; }
        }

        [Browsable(true)]
        [DefaultValue(true)]
        [Description("Príznak, či sa majú v prípade zoskupovania hodnôt automaticky rozbaliť jednotlivé skupiny")]
        public virtual bool AutoExpandAllGroups
        {
            // Auto-expand of groups, forwarded to the grid.
            get { return AdvancedGrid.AutoExpandAllGroups; }
            set { AdvancedGrid.AutoExpandAllGroups = value; }
        }

        [Browsable(true)]
        [DefaultValue(GroupFooterShowMode.Hidden)]
        [Description("Nastavenie viditeľnosti pätičky skupín dát v prípade nastaveného zoskupovania dát, zobrazujúcej agregačné hodnoty")]
        public virtual GroupFooterShowMode GroupFooterShowMode
        {
            // Group footer visibility, forwarded to the grid.
            get { return AdvancedGrid.GroupFooterShowMode; }
            set { AdvancedGrid.GroupFooterShowMode = value; }
        }

        [Browsable(true)]
        [DefaultValue(false)]
        [Description("Príznak, či ma byť tlačidlo Delete spístupnené pri uzavretom doklade, ak je grid nastaveny ako editovateľný v uzavretých dokladoch")]
        public virtual bool EditableWhenRecordClosedDeleteEnabled
        {
            // Delete availability on a closed document when the grid is editable there, forwarded
            // to the grid.
            get { return AdvancedGrid.EditableWhenRecordClosedDeleteEnabled; }
            set { AdvancedGrid.EditableWhenRecordClosedDeleteEnabled = value; }
        }


        #endregion

        #region Methods

        /// <summary>
        /// Each method below calls the grid's method of the same name with the same arguments and
        /// returns its result.
        /// </summary>
        public void RefreshRowStyleConditions()
        {
            // Call after editing RowStyleConditionsEditor so the grid redraws rows under the new
            // conditions.
            AdvancedGrid.RefreshRowStyleConditions();
        }

        public void AddFilter(AdvancedGridFilter filter)
        {
            // The filter object is handed to the grid as is.
            AdvancedGrid.AddFilter(filter);
        }

        public void RemoveShortcutHintFromButtonToolTips(string shortcutHint)
        {
            // The hint text is handed to the grid, which acts on its own button tooltips.
            AdvancedGrid.RemoveShortcutHintFromButtonToolTips(shortcutHint);
        }

        public void HideAllToolStrips()
        {
            // Pairs with RestoreAllToolStripsVisibility and SaveAllToolStripsVisibilityInitValues;
            // the saved values are kept by the grid.
            AdvancedGrid.HideAllToolStrips();
        }

        public void RestoreAllToolStripsVisibility()
        {
            // Restores the tool strips using values the grid holds.
            AdvancedGrid.RestoreAllToolStripsVisibility();
        }

        public void SaveAllToolStripsVisibilityInitValues()
        {
            // Stores the current tool strip visibility in the grid for a later restore.
            AdvancedGrid.SaveAllToolStripsVisibilityInitValues();
        }

        public void Reload()
        {
            // Reload with no key; use the overload below to choose a row afterwards.
            AdvancedGrid.Reload();
        }

        //obnovenie dát v gride s presunutím výberu na kľúčovú hodnotu keyValue
        public void Reload(object recordKeyValueToSelect)
        {
            // The key is passed to the grid, which per the existing comment moves the selection to
            // that record after reloading.
            AdvancedGrid.Reload(recordKeyValueToSelect);
        }

        //metóda vracia true, ak grid obsahuje danú hodnotu kľúča
        public bool ContainsKeyValue(object keyValue)
        {
            // The lookup is made by the grid on its own data.
            return AdvancedGrid.ContainsKeyValue(keyValue);
        }

        //focusne grid
        public void FocusGrid()
        {
            // Asks the grid to take focus.
            AdvancedGrid.FocusGrid();
        }
        //focusne grid
        public void FocusGrid(bool forceFocus)
        {
            // forceFocus is passed to the grid unchanged.
            AdvancedGrid.FocusGrid(forceFocus);
        }

        public bool IsAutoFilterRowEmpty
        {
            get
            {
                // Emptiness of the filter row is judged by the grid.
                return AdvancedGrid.IsAutoFilterRowEmpty;
            }
        }
        #endregion

        #region Methods - MessageInterceptor InvokeOutSide re GUI elementy

        private void GuiElementMessageInterceptor_MessageReceived(MessageInterceptor sender, Control spiedControl, ref Message message)
        {
            // Passes this wrapper, the interceptor, the watched control and the message to
            // ComponentServices; the message goes by ref, so any change made there reaches the
            // interceptor's caller.
            ComponentServices.GuiElementMessageInterceptor_MessageReceived(this, sender, spiedControl, ref message);
        } 

        #endregion

        /// <summary>
        /// Virtual; forwards to the grid and should be paired with EndUpdate.
        /// </summary>
        public virtual void BeginUpdate()
        {
            AdvancedGrid.BeginUpdate();
        }

        public virtual void EndUpdate()
        {
            // Closes the update started by BeginUpdate on the grid.
            AdvancedGrid.EndUpdate();
        }
    }
}
