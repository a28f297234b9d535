/*
 * Wraps a DevExpress GridControl and its AdvancedGridView in a user control with two tool strips,
 * and turns grid clicks, keys and toolbar buttons into its own events for the hosting form to act
 * on. Data comes in through the DataSource setter. It detaches from the old DataTable's row
 * events, binds the new BindingSource, makes the Key column the primary key, restores the earlier
 * selection or a neighbour of it, refreshes the buttons and fits the columns. Selection is read
 * and written as values of the column named by Key, so Key must be set before most selection
 * members are used. Button Enabled and Visible states are recomputed from the stored flags, the
 * read-only flag and ButtonAccessMode whenever one of them, the data, the row count or the focused
 * row changes. Most toolbar actions only raise events; filtering, find, print and export are
 * carried out here.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Data.Filtering;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Scrolling;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraPrinting;
using nsComponents.Properties;
using nsCommon;
using nsCommon.MDI.Threads;
using nsCommon.WinDll;
using nsEnums;
using nsInterfaces;
using System.Drawing.Drawing2D;

namespace nsComponents
{
  public partial class AdvancedGrid : UserControl, ICustomComponent, IAccessRights,
                                      IData, IColumnCollection, INewRecordInsertable, 
                                      IPagedDataSource, IAlwaysTabStop
  {
    /// <summary>
    /// Whole-table changes (rebinding, clearing) pass a null row and DataRowAction.Nothing;
    /// single-row changes relayed from the bound DataTable pass that row and its action.
    /// </summary>
    public delegate void DataChangeHandler(AdvancedGrid sender, DataRow row, DataRowAction rowAction);
    public delegate void GridEventHandler(AdvancedGrid sender, AdvancedControlEventArgs e);
    /// <summary>
    /// recordKeyValueToSelect is the key that Reload(object) was asked to select; GridReloaded,
    /// raised after a plain reload, always passes null here.
    /// </summary>
    public delegate void GridReloadedHandler(AdvancedGrid sender, object recordKeyValueToSelect);
    /// <summary>
    /// rowHandle is the view's handle of the hit row, dataRow is its bound DataRow, and keyValue is
    /// that row's Key column value, or null when Key is empty.
    /// </summary>
    public delegate void GridRowClickHandler(AdvancedGrid sender, AdvancedControlEventArgs e, int rowHandle, DataRow dataRow, object keyValue);
    public delegate void GridColumnHeaderClickHandler(AdvancedGrid sender, AdvancedControlEventArgs e, AdvancedGridColumn gridColumn);
    public delegate void GridEmptySpaceClickHandler(AdvancedGrid sender, AdvancedControlEventArgs e);
    /// <summary>
    /// Only the filter button uses the returned bool: false stops the built-in filter editor from
    /// opening. The return value of every other button event is ignored.
    /// </summary>
    public delegate bool ToolStripButtonClickHandler(AdvancedGrid sender, AdvancedControlEventArgs e);

    /// <summary>
    /// Selects both the save dialog's file filter and the GridControl export method in Export.
    /// </summary>
    protected enum ExportType { Excel, PDF, CSV, RTF, HTML };

    // grid events
    #region grid events

    public event KeyPressEventHandler GridKeyPress;
    /// <summary>
    /// Raised before the built-in shortcuts; a subscriber that sets Handled suppresses all of them
    /// for that key.
    /// </summary>
    public event KeyEventHandler GridKeyDown;
    public event KeyEventHandler GridKeyUp;
    /// <summary>
    /// Raised through BeginInvoke from the view's Click handler, so it runs after that handler has
    /// returned.
    /// </summary>
    public event GridColumnHeaderClickHandler ColumnHeaderClick;
    /// <summary>
    /// Raised only for hits on rows that have a DataRow behind them.
    /// </summary>
    public event GridRowClickHandler RowClick;
    public event GridRowClickHandler RowDoubleClick;
    public event GridEmptySpaceClickHandler EmptySpaceClick;
    /// <summary>
    /// The Add button and Ctrl+N both end here; the grid itself adds no row.
    /// </summary>
    public event ToolStripButtonClickHandler GridToolStripButtonAddNewClick;
    public event ToolStripButtonClickHandler GridToolStripButtonAddExistingClick;
    public event ToolStripButtonClickHandler GridToolStripButtonAddCopyClick;
    public event ToolStripButtonClickHandler GridToolStripButtonEditClick;
    public event ToolStripButtonClickHandler GridToolStripButtonEditPLClick;
    public event ToolStripButtonClickHandler GridToolStripButtonEditGroupsClick;
    public event ToolStripButtonClickHandler GridToolStripButtonDeleteClick;
    /// <summary>
    /// The Reload button, F5 and Reload() all arrive here. GridReloaded follows only when this
    /// event has a subscriber.
    /// </summary>
    public event ToolStripButtonClickHandler GridToolStripButtonReloadClick;
    public event ToolStripButtonClickHandler GridToolStripButtonFilterClick;
    /// <summary>
    /// Raised by the Excel import menu item, which is shown only when the check in
    /// UpdateButtonsEnabledStatus passes.
    /// </summary>
    public event ToolStripButtonClickHandler GridToolStripButtomImportExcelClick;
    /// <summary>
    /// Raised by Reload(object) after the reload and before the requested key is selected, so
    /// subscribers can still add or change rows.
    /// </summary>
    public event GridReloadedHandler GridReloadedWithKeyValue;
    public event GridReloadedHandler GridReloaded;
    /// <summary>
    /// Raised before the grid is rebound and before each row change, deletion or clear of the bound
    /// table.
    /// </summary>
    public event DataChangeHandler GridDataChanging;
    /// <summary>
    /// Raised after rebinding and after each row change, deletion or clear of the bound table.
    /// </summary>
    public event DataChangeHandler GridDataChanged;
    /// <summary>
    /// Raised on each change of the view's row count, for example after filtering, after the
    /// buttons have been refreshed.
    /// </summary>
    public event GridEventHandler VisibleRowsCountChanged;
    /// <summary>
    /// Raised on every focused-row change, after the buttons have been refreshed.
    /// </summary>
    public event GridEventHandler SelectedRowChanged;
    /// <summary>
    /// Raised when focus moves onto the auto-filter row; AutoFilterRowUnselected is raised when
    /// focus leaves it.
    /// </summary>
    public event GridEventHandler AutoFilterRowSelected;
    public event GridEventHandler AutoFilterRowUnselected;
    /// <summary>
    /// Raised from the inner grid's Enter and Leave with the inner GridControl as sender, not this
    /// control.
    /// </summary>
    public event EventHandler GridGotFocus;
    public event EventHandler GridLostFocus;

    #endregion


    // private & protected data
    #region private & protected data

    private string _key;
    /// <summary>
    /// These bool flags hold the configured wish only. The real Enabled value of each button is
    /// computed in UpdateButtonsEnabledStatus from the flag, the presence of data, the selection
    /// and _isReadOnly.
    /// </summary>
    private bool _toolStripButtonEditEnabled = true;
    private bool _toolStripButtonEditGroupsEnabled = true;
    private bool _toolStripButtonEditPLEnabled = true;
    private bool _toolStripButtonAddNewEnabled = true;
    /// <summary>
    /// TriState overrides are read only in AdvancedGridButtonAccessMode.Existing. Default falls
    /// back to the matching bool flag, True and False replace it.
    /// </summary>
    private TriState _toolStripButtonAddNewInExistingEnabled = TriState.Default;
    private bool _toolStripButtonAddExistingEnabled = true;
    private bool _toolStripButtonAddCopyEnabled = true;
    private TriState _toolStripButtonAddCopyInExistingEnabled = TriState.Default;
    private bool _toolStripButtonDeleteEnabled = true;
    /// <summary>
    /// Holds the first value ever passed to the ToolStripButtonDeleteEnabled setter and stays null
    /// until then.
    /// </summary>
    private bool? _toolStripButtonDeleteEnabledInitialValue;
    private bool _toolStripButtonAddNewVisible = true;
    private TriState _toolStripButtonAddNewInExistingVisible = TriState.Default;
    private bool _toolStripButtonAddExistingVisible = true;
    private TriState _toolStripButtonAddExistingInExistingVisible = TriState.Default;
    private bool _toolStripButtonAddCopyVisible = true;
    private TriState _toolStripButtonAddCopyInExistingVisible = TriState.Default;
    private bool _toolStripButtonEditVisible = true;
    private bool _toolStripButtonEditGroupsVisible = true;
    private bool _toolStripButtonEditPLVisible = true;
    private bool _toolStripButtonDeleteVisible = true;
    private TriState _toolStripButtonDeleteInExistingVisible = TriState.Default;
    /// <summary>
    /// Mirrors the find panel's visibility at the last paint so that _grid_Paint changes the Find
    /// button's Checked state only when the panel has opened or closed.
    /// </summary>
    private bool _wasFindPanelShown;
    /// <summary>
    /// When false, the DataSource setter skips BestFitColumns but still applies the width
    /// restrictions.
    /// </summary>
    private bool _autoCalculateColumnBestFitOnReload = true;
    /// <summary>
    /// Set when data was bound while the control was hidden; AdvancedGrid_VisibleChanged then
    /// decides the filter row once the control is shown.
    /// </summary>
    private bool _handleVScrollVisibleWhenGridVisible;
    /// <summary>
    /// Names used to look up the split button created by AddFilter in the export strip's Items, and
    /// to prefix its menu items.
    /// </summary>
    private const string _filterSplitButtonName = "filterSplitButton";
    private const string _filterMenuItemName = "filterMenuItem";
    /// <summary>
    /// Read-only also forces the add, copy, add-existing, group edit and delete buttons off and
    /// marks every column read-only.
    /// </summary>
    private bool _isReadOnly;
    private AdvancedGridButtonAccessMode _buttonAccessMode;
    /// <summary>
    /// Backing field of AutoFilterRowVisibilityOnReload, read by
    /// CalculateAndSetAutoFilterRowVisibility.
    /// </summary>
    public AdvancedControlComponentVisibility _autoFilterRowVisibilityOnReload;
    private AdvancedGridStyle _style;
    private AdvancedGridFilters _filters = new AdvancedGridFilters();
    /// <summary>
    /// Last non-empty SQL given to PagingDataSourceSql.
    /// </summary>
    private string _dataSourceSql = String.Empty;
    /// <summary>
    /// Visibility that RestoreAllToolStripsVisibility returns to; both start true and change only
    /// through SaveAllToolStripsVisibilityInitValues.
    /// </summary>
    bool _toolStripDataVisibleInitValue = true;
    bool _toolStripExportVisibleInitValue = true;

    #endregion


    // ctor
    #region ctor

    public AdvancedGrid()
    {
      // Created before InitializeComponent; _gridViewMain_RowStyle applies it to the auto-filter
      // row, which gets a green diagonal gradient here.
      AutoFilterRowAppearance = new AppearanceObject();
      AutoFilterRowAppearance.BackColor = Color.FromArgb(190, 255, 190);
      AutoFilterRowAppearance.BackColor2 = Color.White;
      AutoFilterRowAppearance.GradientMode = LinearGradientMode.ForwardDiagonal;
      AutoFilterRowAppearance.Options.UseBackColor = true;
      InitializeComponent();
      // Limits how many rows BestFitColumns measures when it computes column widths.
      _gridViewMain.BestFitMaxRowCount = 1000;
      ActionOnEnter = DefaultAction.ViewRecord;
      ActionOnDoubleClick = DefaultAction.ViewRecord;
      RefreshMode = AdvancedGridRefreshMode.ReloadOnEveryReloadOperation;
      SaveUserFilter = false;
      DeleteRecordMethod = DeleteRecordMethod.DirectlyFromTable;
      OldValueSelectionOnDataReloadBlocked = false;
      OpenNewRecord = true;
      OpenPLRecords = OpenPLRecordMode.PLRecordsOpenModal;
      NewRecordCreation = RecordCreation.EmptyRecord;
      PLRecordCreation = RecordCreation.EmptyRecord;
      AddMultipleExistingRecords = true;
      // InitializeComponent has already set Name, so the message starts out as the control's name;
      // a later change of Name does not update it.
      DataErrorMessage = Name;
      SelectionFormAddNewRecordMethod = SelectionFormAddNewRecordMethod.InsertDaleRecordAfterSelectionFormClosed;
      AddExistingRecordWindowSize = null;  // null => default
      ShowLastEmptyColumn = false;
      GroupListSortMode = GroupKeysListSortMode.Ascending;
      GroupListSelectionMode = GroupKeysListSelectionMode.MultipleSelectionAllowed;
      PagingParentRecordId = -1;
      PagingBatchSize = 100;
      // Disposal, column insertion, custom sorting and footer drawing are hooked here in code
      // rather than in InitializeComponent.
      MDIx.MainGuiThreadSafeExecution(delegate()
                                      {
                                        this.Disposed += new EventHandler(AdvancedGrid_Disposed);
                                        AdvancedColumns.ColumnInsert += new AdvancedGridColumnCollection.ColumnInsertHandler(AdvancedColumns_ColumnInsert);
                                        _gridViewMain.CustomColumnSort += new CustomColumnSortEventHandler(_gridViewMain_CustomColumnSort);
                                        _gridViewMain.CustomDrawFooterCell += new FooterCellCustomDrawEventHandler(_gridViewMain_CustomDrawFooterCell);
                                      });
      // Must come after InitializeComponent, otherwise the designer's even/odd row colours would
      // be applied last and win over the style.
      Style = Style;  // pokyn pre prepisanie nastavenia farieb riadkov gridu
    }
    #endregion


    // ICustomComponent
    #region ICustomComponent

    public virtual string Key
    {
      // Key names the DataTable column used for selection, the primary key and Rows.Find; most
      // selection members throw when it is empty.
      get
      {
        return _key;
      }
      set
      {
        _key = value;
      }
    }

    /// <summary>
    /// Reading gives null when nothing is selected, a single key value for one selected row, or an
    /// object[] of key values for several; writing accepts the same shapes.
    /// </summary>
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public object SelectedKeyValue
    {
      get
      {
        try
        {
          // Thrown inside the try, so the caller sees it wrapped in the message of the catch
          // below.
          if (String.IsNullOrEmpty(_key)) throw new Exception(@"Nie je definovaný kľúč.");

          // ak je grid využívaný asynchrónne, tak nebude mat definovaný datasource a preto zabránime hláseniu chyby o tom, že sme použili null object reference
          if (_grid.DataSource == null) return null; 
          DataRow[] rows = SelectedRows;
          // SelectedRows returns null rather than an empty array when nothing is selected.
          if (rows == null) return null;
          switch (rows.Length)
          {
            case 0:
              return null;
            case 1:
              DataRow row = SelectedRows[0];
              if (row == null) return null;
              return row[_key];
            default:
              // Key values follow the order of the view's GetSelectedRows.
              object[] selectedKeyValues = new object[rows.Length];
              for (int i = 0; i < rows.Length; i++)
              {
                selectedKeyValues[i] = rows[i][_key];
              }
              return selectedKeyValues;
          }
        }
        catch (Exception ex)
        {
          // Every failure is rethrown as a plain Exception whose message is a prefix plus the
          // inner message; the inner exception object is not attached. The same pattern recurs
          // throughout the class.
          throw new Exception("Chyba pri zisťovaní hodnoty kľúča.\n\n" + ex.Message);
        }
      }
      // Clears the whole selection, then selects and focuses the rows whose key text matches; if
      // none matches the top row is selected and focused instead.
      set
      {
        try
        {
          bool keyValueFound = false;
          if (String.IsNullOrEmpty(_key)) throw new Exception(@"Nie je definovaný kľúč.");
          // With no data or no visible rows the call returns quietly and leaves the selection
          // untouched.
          if (_grid.DataSource == null || DataSourceTable.Rows.Count == 0 || _gridViewMain.RowCount == 0) return;
          for (int i = 0; i < _gridViewMain.RowCount; i++) _gridViewMain.UnselectRow(i);        
          if (value != null)
          {
            // Each visible handle from 0 to RowCount - 1 is compared with every array element as
            // text. break leaves only the inner loop, so every matching row is selected and focus
            // ends on the last match.
            if (value is Array)
            {
              for (int i = 0; i < _gridViewMain.RowCount; i++)
              {
                foreach (object keyValueItem in ((Array) value))
                {
                  // Like the single-value branch below, a handle that maps to no data row is
                  // skipped.
                  if (_gridViewMain.GetDataRow(i) != null && _gridViewMain.GetDataRow(i)[_key].ToString() == keyValueItem.ToString())
                  {
                    // The loop counter is copied so that the delegate uses this row's number and
                    // not a later value of i.
                    int rowNr = i;
                    MDIx.MainGuiThreadSafeExecution(delegate()
                                                    {
                                                      _gridViewMain.SelectRow(rowNr);
                                                      _gridViewMain.FocusedRowHandle = rowNr;
                                                    });
                    keyValueFound = true;
                    break;
                  }
                }
              }
            }
            else
            {
              // Only the first row whose key text equals value.ToString() is selected, so an int 5
              // and a string "5" both match a key of 5.
              for (int i = 0; i < _gridViewMain.RowCount; i++)
              {
                DataRow row = _gridViewMain.GetDataRow(i);
                if (row != null)
                {
                  if (row[_key].ToString() == value.ToString())
                  {
                    int rowNr = i;
                    MDIx.MainGuiThreadSafeExecution(delegate()
                                                    {
                                                      _gridViewMain.SelectRow(rowNr);
                                                      _gridViewMain.FocusedRowHandle = rowNr;
                                                    });                    
                    keyValueFound = true;
                    break;
                  }
                }
              }
            }
          }
          // A null value, or a key that is not in the visible rows, leaves keyValueFound false.
          if (!keyValueFound && _gridViewMain.RowCount > 0)
          {
            // ak sa nenasiel ziaden zaznam podla zadaneho kluca, resp. hodnota je null, tak sa oznaci tabulkovy zaznam v hornom riadku
            MDIx.MainGuiThreadSafeExecution(delegate()
                                            {
                                              _gridViewMain.SelectRow(0);
                                              _gridViewMain.FocusedRowHandle = 0;
                                            });
          }
        }
        catch (Exception ex)
        {
          throw new Exception("Chyba pri nastavovaní hodnoty kľúča.\n\n" + ex.Message);
        }
      }
    }

    /// <summary>
    /// Gives -1 when nothing is selected. With several rows selected the object[] reaches
    /// Convert.ToInt32, which throws, and the error is rethrown with this property's message.
    /// </summary>
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int SelectedKeyValueInt
    {
      get
      {
        try
        {
          object keyValue = SelectedKeyValue;
          if (keyValue != null) return Convert.ToInt32(keyValue);
          return -1;
        }
        catch (Exception ex)
        {
          throw new Exception("Chyba pri konvertovaní hodnoty kľúča na celé číslo.\n\n" + ex.Message);
        }
      }
      set
      {
        // The int is boxed and goes through the single-value branch of SelectedKeyValue.
        SelectedKeyValue = value;
      }
    }

    /// <summary>
    /// Uses the focused row, not the selection, so with several rows selected it gives only the one
    /// with focus.
    /// </summary>
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public DataRow SelectedRow
    {
      get
      {
        try
        {
          if (_grid.DataSource == null) return null;
          // Returns null when no row is focused or the focused cell value is null.
          if (_gridViewMain.FocusedValue == null || _gridViewMain.FocusedRowHandle == GridControl.InvalidRowHandle) return null;
          return _gridViewMain.GetDataRow(_gridViewMain.FocusedRowHandle);
        }
        catch (Exception ex)
        {
          throw new Exception("Chyba pri zisťovaní aktívneho označeného riadku.\n\n" + ex.Message);
        }
      }
      // Works through SelectedKeyValue, so a row is located by its Key value, not by reference,
      // and must be visible in the view to be selected.
      set
      {
        try
        {
          if (String.IsNullOrEmpty(_key)) throw new Exception(@"Nie je definovaný kľúč.");
          if (_grid.DataSource == null || DataSourceTable.Rows.Count == 0 || _gridViewMain.RowCount == 0) return;
          // A null row goes through SelectedKeyValue's fallback, which selects the top row.
          if (value == null) SelectedKeyValue = value;
          else SelectedKeyValue = value[_key];
        }
        catch (Exception ex)
        {
          throw new Exception("Chyba pri nastavovaní aktívneho označeného riadku.\n\n" + ex.Message);
        }
      }
    }

    /// <summary>
    /// Maps each selected handle to its DataRow; a handle with no data row gives a null element in
    /// the array.
    /// </summary>
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public DataRow[] SelectedRows
    {
      get
      {
        try
        {
          if (_grid.DataSource == null) return null;
          int[] selectedRowArray = _gridViewMain.GetSelectedRows();
          // Null, not an empty array, when nothing is selected.
          if (selectedRowArray == null || selectedRowArray.Length == 0) return null;
          DataRow[] selectedRows = new DataRow[selectedRowArray.Length];
          for (int i = 0; i < selectedRowArray.Length; i++)
          {
            selectedRows[i] = _gridViewMain.GetDataRow(selectedRowArray[i]);
          }
          return selectedRows;
        }
        catch (Exception ex)
        {
          throw new Exception("Chyba pri zisťovaní označených riadkov.\n\n" + ex.Message);
        }
      }
      // Turns the rows into an array of their Key values and passes it to the Array branch of
      // SelectedKeyValue; null selects the top row.
      set
      {
        try
        {
          if (String.IsNullOrEmpty(_key)) throw new Exception(@"Nie je definovaný kľúč.");
          if (_grid.DataSource == null || DataSourceTable.Rows.Count == 0 || _gridViewMain.RowCount == 0) return;
          if (value == null) SelectedKeyValue = value;
          else
          {
            object[] selectedKeyValues = new object[value.Length];
            for (int i = 0; i < value.Length; i++)
            {
              selectedKeyValues[i] = value[i][_key];
            }
            SelectedKeyValue = selectedKeyValues;
          }
        }
        catch (Exception ex)
        {
          throw new Exception("Chyba pri nastavovaní aktívneho označeného riadku.\n\n" + ex.Message);
        }
      }
    }

    #endregion


    // IData
    #region IData

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public BindingSource DataSource
    {
      // Gives null when the grid is bound to anything other than a BindingSource, such as the
      // PagedDataSource set by PagingDataSourceSql.
      get
      {
        return _grid.DataSource as BindingSource;
      }
      // Order matters here: the old selection and order are captured before rebinding, the old
      // table's events are detached before the grid changes source, and selection is restored only
      // after the new primary key exists.
      set
      {
        try
        {
          // A BindingSource over the same underlying object as the current one is ignored
          // entirely: no events, no selection restore, no refit.
          if (value != null && _grid.DataSource != null && ((BindingSource)_grid.DataSource).DataSource == value.DataSource) return;
          // The current selection is captured before rebinding, unless a reload has blocked it or
          // no Key is set.
          object oldKeyValue = OldValueSelectionOnDataReloadBlocked || String.IsNullOrEmpty(_key) ? null : SelectedKeyValue;
          List<string> oldKeyValuesInSortedOrder;
          if (value != null)
          {
            // AdvancedGridServices.SetDataSourceSorting receives the new source together with the
            // current source and table before the old display order is read.
            AdvancedGridServices.SetDataSourceSorting(value, DataSource, DataSourceTable);
            // Key values in the order currently displayed, used to pick a neighbour if the old key
            // is no longer present after rebinding.
            oldKeyValuesInSortedOrder = VisibleRecordsKeyValuesInSortedOrder;
          }
          else
          {
            oldKeyValuesInSortedOrder = new List<string>();
          }
          #region Removing data requery subscribtion
          // Detaching from the old table first stops its later changes from raising
          // GridDataChanging or GridDataChanged on this grid.
          if (_grid.DataSource != null)
          {
            MDIx.MainGuiThreadSafeExecution(delegate()
                                            {
                                              DataSourceTable.TableNewRow -= DataSource_TableNewRow;
                                              DataSourceTable.RowChanging -= DataSource_RowChanging;
                                              DataSourceTable.RowChanged -= DataSource_RowChanged;
                                              DataSourceTable.RowDeleting -= DataSource_RowDeleting;
                                              DataSourceTable.RowDeleted -= DataSource_RowDeleted;
                                              DataSourceTable.TableClearing -= DataSource_TableClearing;
                                              DataSourceTable.TableCleared -= DataSource_TableCleared;
                                            });
          }
          #endregion
          if (GridDataChanging != null) GridDataChanging(this, null, DataRowAction.Nothing);
          // When unbinding, the BindingSource still held by the grid has its own inner source
          // cleared too.
          if (value == null && DataSource != null) DataSource.DataSource = null;
          _grid.DataSource = value;
          // Lets ContainsKeyValue use Rows.Find. Setting a primary key requires the values in the
          // Key column to be unique, otherwise DataTable throws and the setter rethrows.
          if (value != null) DataSourceTable.PrimaryKey = new DataColumn[] {DataSourceTable.Columns[_key]};
          // After rebinding the first column gets focus when a row is focused but no column or
          // value is.
          if (_gridViewMain.FocusedColumn == null || _gridViewMain.FocusedValue == null)
          {
            if (_gridViewMain.FocusedRowHandle != GridControl.InvalidRowHandle && Columns.Count > 0) _gridViewMain.FocusedColumn = Columns[0];
          }
          if (value != null)
          {
            // The old key, or its nearest neighbour in the old order, is selected again; otherwise
            // the null branch selects the top row.
            if (oldKeyValue != null) SelectKeyValueOrItsNeighbour(oldKeyValue.ToString(), oldKeyValuesInSortedOrder);
            else SelectedKeyValue = oldKeyValue;
          }
          if (GridDataChanged != null) GridDataChanged(this, null, DataRowAction.Nothing);
          // Refreshed before the table events are attached, using the freshly bound data and
          // selection.
          UpdateButtonsEnabledStatus();
          if (value != null)
          {
            #region Requery data when original data row data are changed
            MDIx.MainGuiThreadSafeExecution(delegate()
                                            {
                                              DataSourceTable.TableNewRow += DataSource_TableNewRow;
                                              DataSourceTable.RowChanging += DataSource_RowChanging;
                                              DataSourceTable.RowChanged += DataSource_RowChanged;
                                              DataSourceTable.RowDeleting += DataSource_RowDeleting;
                                              DataSourceTable.RowDeleted += DataSource_RowDeleted;
                                              DataSourceTable.TableClearing += DataSource_TableClearing;
                                              DataSourceTable.TableCleared += DataSource_TableCleared;
                                            });
            #endregion
          }
          // Hidden columns lose grouping. Group rows have negative handles starting at -1, so a
          // valid -1 with an invalid -2 means a single top-level group, and then grouping is
          // disabled for every column.
          if (GroupingDisabledOnOnly1Group && value != null)
          {
            foreach (AdvancedGridColumn column in AdvancedColumns)
            {
              column.GroupingDisabled = !column.Visible;
            }
            if (_gridViewMain.IsValidRowHandle(-1) && !_gridViewMain.IsValidRowHandle(-2))
            {
              // ma sa zrusit zoskupovanie
              foreach (AdvancedGridColumn column in AdvancedColumns)
              {
                column.GroupingDisabled = true;
              }
            }
          }
          if (value != null)
          {
            // All layout work below runs between BeginUpdate and EndUpdate, with EndUpdate in
            // finally so the grid is released even if a step throws.
            MDIx.MainGuiThreadSafeExecution(delegate() { BeginUpdate(); });
            try
            {
              // zobrazovanie filtracneho riadku nastavujeme este pred vypocitavanim ColumnsBestFit, to obsahuje spolu s vypoctom sirky stlpcov aj vypocitanie vysky riadkov
              // lebo ak by sa vypocetlo az nasledne, tak by bola pri autmaatickom vypocitavani vysky riadkov nekorektne vypocitana vyska riadkov v gride
              if (Visible) CalculateAndSetAutoFilterRowVisibility();
              else
              {
                // While hidden the scrollbar state is not yet meaningful, so the decision is left
                // to the first time the control becomes visible.
                _handleVScrollVisibleWhenGridVisible = true;
                MDIx.MainGuiThreadSafeExecution(delegate()
                                                {
                                                  VisibleChanged += AdvancedGrid_VisibleChanged;
                                                });
              }
              try
              {
                // MinWidth and MaxWidth are swapped for the OnLoad limits while BestFitColumns
                // runs. The finally block puts them back even if fitting throws, and LastMinWidth
                // and LastMaxWidth serve only as temporary storage, reset to 0.
                foreach (AdvancedGridColumn column in Columns)
                {
                  column.LastMinWidth = column.MinWidth;
                  column.LastMaxWidth = column.MaxWidth;
                  column.MinWidth = column.MinWidthOnLoad;
                  column.MaxWidth = column.MaxWidthOnLoad;
                }
                if (_autoCalculateColumnBestFitOnReload)
                {
                  _gridViewMain.BestFitColumns();
                }
              }
              finally
              {
                foreach (AdvancedGridColumn column in Columns)
                {
                  column.MinWidth = column.LastMinWidth;
                  column.MaxWidth = column.LastMaxWidth;
                  column.LastMinWidth = 0;
                  column.LastMaxWidth = 0;
                }
              }
              // Called directly so ColumnAutoWidth is decided again against the freshly fitted
              // widths.
              _grid_SizeChanged(this, new EventArgs());
              // po vypocitani sirok a rozmiestnenia stlpcov osetrime obmedzenia na sirku stlpcov podla nastaveni definovanych pri inicializacii stlpcov gridu
              // kedze aplikovanie tychto obmedzeni moze vo fine rozmiestnenie stlpcov zasiahnit, pretoze sa tym nastavuje pevna sirka stlpcov na konkretnu hodnotu, tak vykonaneho vyse popisaneho vypoctu
              AdvancedColumns.ApplyRestrictionsForWidthOnLoad();
              // Format is "Field,Value;Field,Value". For example "Status,Open;Qty,5" sets Status
              // to "Open" and Qty to "5". The field name is trimmed but the value is not, and an
              // entry without a comma throws.
              if (!String.IsNullOrEmpty(AutoFilterRowDefaultValues) && AutoFilterRow != null)
              {
                DataRow autoFilterRow = AutoFilterRow;
                foreach (string defaultValue in AutoFilterRowDefaultValues.Split(';'))
                {
                  string[] defaultValueItems = defaultValue.Split(',');
                  autoFilterRow[defaultValueItems[0].Trim()] = defaultValueItems[1];
                }
                // Writing through the AutoFilterRow setter copies only the non-empty cells into
                // the view's filter row.
                AutoFilterRow = autoFilterRow;
              }
            }
            finally
            {
              MDIx.MainGuiThreadSafeExecution(delegate() { EndUpdate(); });
            }
          }
        }
        catch (Exception ex)
        {
          throw new Exception("Chyba pri nastavovaní dátového zdroja gridu\n\n" + ex.Message);
        }
      }
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public DataTable DataSourceTable
    {
        // Null when there is no BindingSource or its inner source is not a DataTable.
        get
        {
          if (DataSource != null) return DataSource.DataSource as DataTable;
           return null;
        }
        set
        {
          // A fresh BindingSource over the current table passes the same-source check in the
          // DataSource setter, so assigning the already bound table again does nothing.
          BindingSource source = new BindingSource();
          source.DataSource = value;
          DataSource = source;
        }
    }

    [Browsable(true), ReadOnly(true), DefaultValue(""),
     Description("SQL výraz pre naplnenie dát pomocou stránkovania")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public string PagingDataSourceSql
    {
      // Binds the grid directly, without going through the DataSource setter, so no table events
      // are attached, no selection is restored and DataSource then reads null.
      get
      {
        return _dataSourceSql;
      }
      set
      {
        // Null or empty input is ignored and keeps the previous SQL and binding. Key and
        // PagingBatchSize are read at this moment, so they must be set first.
        if (!String.IsNullOrEmpty(value))
        {
          _dataSourceSql = value;
          _grid.DataSource = new PagedDataSource(_dataSourceSql, Key, PagingBatchSize);
        }
      }
    }

    [Browsable(true), ReadOnly(true), DefaultValue(-1),
     Description("ID aktuálneho rodičovského záznamu používaného pri aktívnom stránkovaní")]
    public int PagingParentRecordId { get; set; }

    [Browsable(true), DefaultValue(false),
     Description("Príznak, či má byť používané stránkovanie zobrazovaných dát")]
    public bool PagingEnabled { get; set; }

    [Browsable(true), DefaultValue(100),
     Description("Počet záznamov načítavaných v jednej dávke pri každom načítavaní záznamov z databázy v rámci stránkovania")]
    public int PagingBatchSize { get; set; }

    /// <summary>
    /// Counts every row of the table, filtered out or not; no table counts as empty.
    /// </summary>
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool IsEmpty
    {
      get
      {
        try
        {
          if (DataSourceTable == null) return true;
          return DataSourceTable.Rows.Count == 0;
        }
        catch (Exception ex)
        {
          throw new Exception("Chyba pri zisťovaní, či je grid prázdny\n\n" + ex.Message);
        }
      }
    }
    #endregion


    // Advancedgrid properties
    #region Advancedgrid properties

    [Browsable(false)]
    public List<string> VisibleRecordsKeyValuesInSortedOrder
    {
      // Key values as text, in the order the view currently shows them; null when there is no
      // BindingSource.
      get
      {
        try
        {
          // The Key check comes first, so an empty Key throws even when no data is bound.
          if (String.IsNullOrEmpty(_key)) throw new Exception(@"Nie je definovaný kľúč.");
          if (DataSource == null) return null;
          List<string> keyValues = new List<string>();
          foreach (DataRow row in VisibleRecordsInSortedOrder)
          {
            keyValues.Add(row[_key].ToString());
          }
          return keyValues;
        }
        catch (Exception ex)
        {
          throw new Exception("Chyba pri získavaní zoradeného zoznamu hodnôt kľúčov gridu\n\n" + ex.Message);
        }
      }
    }

    [Browsable(false)]
    public List<DataRow> VisibleRecordsInSortedOrder
    {
      // Rows are taken in the view's current display order, with filtered-out rows left out.
      get
      {
        try
        {
          if (DataSource == null) return null;
          // DefaultView.ToTable builds a new table, so the returned rows belong to that copy;
          // editing them does not change the grid's data.
          DataTable dataSource = DataSourceTable.DefaultView.ToTable();
          List<DataRow> loadedRows = new List<DataRow>();
          // Steps from 0 with GetNextVisibleRow until it returns InvalidRowHandle and maps each
          // step through GetDataSourceRowIndex; steps without a data source index, such as group
          // rows, are skipped.
          for (int handle = 0; handle != GridControl.InvalidRowHandle; handle = _gridViewMain.GetNextVisibleRow(handle))
          {
            int dataSourceRowIndex = _gridViewMain.GetDataSourceRowIndex(handle);
            if (dataSourceRowIndex != GridControl.InvalidRowHandle) loadedRows.Add(dataSource.Rows[dataSourceRowIndex]);
          }
          return loadedRows;
        }
        catch (Exception ex)
        {
          throw new Exception("Chyba pri získavaní zoradeného zoznamu záznamov gridu\n\n" + ex.Message);
        }
      }
    }

    /// <summary>
    /// Handles only the first time the control becomes visible after a hidden bind. The flag is
    /// cleared and the handler removed before the filter row is decided, so it does not run again
    /// for that bind.
    /// </summary>
    private void AdvancedGrid_VisibleChanged(object sender, EventArgs e)
    {
      try
      {
        if (_handleVScrollVisibleWhenGridVisible && Visible)
        {
          _handleVScrollVisibleWhenGridVisible = false;
          MDIx.MainGuiThreadSafeExecution(delegate()
                                          {
                                            VisibleChanged -= AdvancedGrid_VisibleChanged;
                                          });
          CalculateAndSetAutoFilterRowVisibility();
        }
      }
      catch (Exception ex)
      {
        throw new Exception("Chyba pri spracovávaní zobrazenia gridu\n\n" + ex.Message);
      }
    }

    private void CalculateAndSetAutoFilterRowVisibility()
    {
      try
      {
        // ComponentVisible and ComponentInvisible force the filter row; the dependent mode and any
        // other value decide from the data.
        switch (_autoFilterRowVisibilityOnReload)
        {
          case AdvancedControlComponentVisibility.ComponentDependentOnGridVScrollVisibilityOnReload:
          default:
            {
              ScrollInfo scrollInfo;
              // The filter row is shown when a filter or find text is active, or when the vertical
              // scrollbar is visible because the rows do not fit. ScrollInfo is read through
              // DynamicObject, and a null result counts as no scrollbar.
              _gridViewMain.OptionsView.ShowAutoFilterRow = !String.IsNullOrEmpty(ActiveFilterExpression) || !String.IsNullOrEmpty(ActiveFindExpression) ||
                                                            ((scrollInfo = DynamicObject.GetPropertyValue<ScrollInfo>(_gridViewMain, "ScrollInfo")) != null && scrollInfo.VScrollVisible);
              break;
            }
          case AdvancedControlComponentVisibility.ComponentVisible:
            {
              _gridViewMain.OptionsView.ShowAutoFilterRow = true;
              break;
            }
          case AdvancedControlComponentVisibility.ComponentInvisible:
            {
              _gridViewMain.OptionsView.ShowAutoFilterRow = false;
              break;
            }
        }
      }
      catch (Exception ex)
      {
        throw new Exception("Chyba pri nastavovaní zobrazovania filtračného riadku\n\n" + ex.Message);
      }
    }

    /// <summary>
    /// Read at each bind, or at the first showing after a hidden bind; changing it does not affect
    /// the filter row already shown.
    /// </summary>
    [Browsable(true), DefaultValue(AdvancedControlComponentVisibility.ComponentDependentOnGridVScrollVisibilityOnReload),
     Description("Nastavenie zobrazovania filtračného riadku gridu, aplikované pri každej zmene dátového zdroja")]
    public AdvancedControlComponentVisibility AutoFilterRowVisibilityOnReload
    {
      get { return _autoFilterRowVisibilityOnReload; }
      set { _autoFilterRowVisibilityOnReload = value; }
    }

    /// <summary>
    /// Same collection object as AdvancedColumns, exposed under its base type.
    /// </summary>
    public GridColumnCollection Columns
    {
      get { return AdvancedColumns; }
    }

    public AdvancedGridColumnCollection AdvancedColumns
    {  
      get { return _gridViewMain.Columns; }
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public AdvancedGridColumn FocusedColumn
    {
      // Null when the focused column is not an AdvancedGridColumn.
      get { return _gridViewMain.FocusedColumn as AdvancedGridColumn; }
      set { _gridViewMain.FocusedColumn = value; }
    }

    /// <summary>
    /// Existing makes the add, add-existing, copy and delete buttons use their TriState overrides;
    /// setting it refreshes both enabled and visible states.
    /// </summary>
    [Browsable(false), DefaultValue(AdvancedGridButtonAccessMode.Normal)]
    public AdvancedGridButtonAccessMode ButtonAccessMode
    {
      get
      {
        return _buttonAccessMode;
      }
      set
      {
        _buttonAccessMode = value;
        UpdateButtonsEnabledStatus();
        UpdateButtonsVisibleStatus();
      }
    }

    /// <summary>
    /// Ctrl+N, Ctrl+M, Delete and Enter act only while this strip is visible; F5 checks
    /// ToolStripExportVisible instead.
    /// </summary>
    public bool ToolStripDataVisible
    {
      get { return _toolStripData.Visible; }
      set { _toolStripData.Visible = value; }
    }

    public bool ToolStripExportVisible
    {
      get { return _toolStripExport.Visible; }
      set { _toolStripExport.Visible = value; }
    }

    #endregion


    // Advancedgrid buttons properties
    #region Advancedgrid buttons properties

    [Browsable(true), DefaultValue(true)]
    public bool ToolStripButtonAddNewEnabled
    {
      // Gives the configured value for the current access mode, without the data, selection and
      // read-only checks that UpdateButtonsEnabledStatus applies.
      get
      {
        try
        {
          switch (_buttonAccessMode)
          {
            case AdvancedGridButtonAccessMode.Normal:
              return _toolStripButtonAddNewEnabled;
            case AdvancedGridButtonAccessMode.Existing:
              switch (_toolStripButtonAddNewInExistingEnabled)
              {
                case TriState.Default:
                  return _toolStripButtonAddNewEnabled;
                case TriState.True:
                  return true;
                case TriState.False:
                  return false;
                default:
                  throw new Exception("Neznáme nastavenie pre tlačidlo pridania záznamu v rozšírenom móde");
              }
            default:
              throw new Exception("Neznámy spôsob riadenia prístupu na tlačidlá gridu");
          }
        }
        catch (Exception ex)
        {
          throw new Exception("Chyba pri čítaní hodnoty ToolStripButtonAddNewEnabled\n\n" + ex.Message);
        }
      }
      set
      {
        // The read-only flag is applied at the moment of setting, so true stored while read-only
        // becomes false and stays false after ReadOnly is turned off.
        _toolStripButtonAddNewEnabled = value && !_isReadOnly;
        UpdateButtonsEnabledStatus();
      }
    }

    /// <summary>
    /// Used only in Existing mode; True enables the button even when ToolStripButtonAddNewEnabled
    /// is false, but read-only still turns it off.
    /// </summary>
    [Browsable(true), DefaultValue(TriState.Default)]
    public TriState ToolStripButtonAddNewInExistingEnabled
    {
      get
      {
        return _toolStripButtonAddNewInExistingEnabled;
      }
      set
      {
        _toolStripButtonAddNewInExistingEnabled = value;
        UpdateButtonsEnabledStatus();
      }
    }

    /// <summary>
    /// Same mode logic as ToolStripButtonAddNewEnabled; the copy button additionally needs a
    /// selected row in UpdateButtonsEnabledStatus.
    /// </summary>
    [Browsable(true), DefaultValue(true)]
    public bool ToolStripButtonAddCopyEnabled
    {
      get
      {
        try
        {
          switch (_buttonAccessMode)
          {
            case AdvancedGridButtonAccessMode.Normal:
              return _toolStripButtonAddCopyEnabled;
            case AdvancedGridButtonAccessMode.Existing:
              switch (_toolStripButtonAddCopyInExistingEnabled)
              {
                case TriState.Default:
                  return _toolStripButtonAddCopyEnabled;
                case TriState.True:
                  return true;
                case TriState.False:
                  return false;
                default:
                  throw new Exception("Neznáme nastavenie pre tlačidlo pridania záznamu v rozšírenom móde");
              }
            default:
              throw new Exception("Neznámy spôsob riadenia prístupu na tlačidlá gridu");
          }
        }
        catch (Exception ex)
        {
          throw new Exception("Chyba pri čítaní hodnoty ToolStripButtonAddCopyEnabled\n\n" + ex.Message);
        }
      }
      set
      {
        // Stored combined with read-only at set time, like the add flag.
        _toolStripButtonAddCopyEnabled = value && !_isReadOnly;
        UpdateButtonsEnabledStatus();
      }
    }

    [Browsable(true), DefaultValue(TriState.Default)]
    public TriState ToolStripButtonAddCopyInExistingEnabled
    {
      get
      {
        return _toolStripButtonAddCopyInExistingEnabled;
      }
      set
      {
        _toolStripButtonAddCopyInExistingEnabled = value;
        UpdateButtonsEnabledStatus();
      }
    }

    /// <summary>
    /// Has no Existing-mode override; the button follows this flag and read-only in both modes.
    /// </summary>
    [Browsable(true), DefaultValue(true)]
    public bool ToolStripButtonAddExistingEnabled
    {
      get
      {
        return _toolStripButtonAddExistingEnabled;
      }
      set
      {
        _toolStripButtonAddExistingEnabled = value && !_isReadOnly;
        UpdateButtonsEnabledStatus();
      }
    }

    [Browsable(true), DefaultValue(true)]
    public bool ToolStripButtonEditEnabled
    {
      get
      {
        return _toolStripButtonEditEnabled;
      }
      set
      {
        // Not combined with read-only, so the edit button can stay enabled on a read-only grid as
        // long as a row is selected.
        _toolStripButtonEditEnabled = value;
        UpdateButtonsEnabledStatus();
      }
    }

    [Browsable(true), DefaultValue(true)]
    public bool ToolStripButtonEditPLEnabled
    {
      get
      {
        return _toolStripButtonEditPLEnabled;
      }
      set
      {
        // Not combined with read-only either, unlike the group edit and delete flags.
        _toolStripButtonEditPLEnabled = value;
        UpdateButtonsEnabledStatus();
      }
    }

    [Browsable(true), DefaultValue(true)]
    public bool ToolStripButtonEditGroupsEnabled
    {
      get
      {
        return _toolStripButtonEditGroupsEnabled;
      }
      set
      {
        _toolStripButtonEditGroupsEnabled = value && !_isReadOnly;
        UpdateButtonsEnabledStatus();
      }
    }

    [Browsable(true), DefaultValue(true)]
    public bool ToolStripButtonDeleteEnabled
    {
      get
      {
        return _toolStripButtonDeleteEnabled;
      }
      set
      {
        // Stored combined with read-only. The first value ever stored also becomes
        // ToolStripButtonDeleteEnabledInitialValue, for example false when first set while
        // read-only.
        _toolStripButtonDeleteEnabled = value && !_isReadOnly;
        if (!_toolStripButtonDeleteEnabledInitialValue.HasValue)
          ToolStripButtonDeleteEnabledInitialValue = _toolStripButtonDeleteEnabled;
        UpdateButtonsEnabledStatus();
      }
    }

    [Browsable(false)]
    public bool ToolStripButtonDeleteEnabledInitialValue
    {
      get
      {
        // Before any assignment this follows the current flag, which starts as true.
        if (!_toolStripButtonDeleteEnabledInitialValue.HasValue) return ToolStripButtonDeleteEnabled;
        return _toolStripButtonDeleteEnabledInitialValue.Value;
      }
      private set
      {
        _toolStripButtonDeleteEnabledInitialValue = value;
      }
    }

    /// <summary>
    /// Tells whether the delete flag has ever been set through its setter.
    /// </summary>
    [Browsable(false)]
    public bool ToolStripButtonDeleteEnabledInitialValueIsSet
    {
      get
      {
        return _toolStripButtonDeleteEnabledInitialValue.HasValue;
      }
    }

    [Browsable(true), DefaultValue(true),
     Description("Príznak, či má byť viditeľné tlačidlo pridania nového záznamu")]
    public bool ToolStripButtonAddNewVisible
    {
      // Same mode logic as the enabled getters: in Existing mode a True or False override replaces
      // the stored flag, Default keeps it.
      get
      {
        try
        {
          switch (_buttonAccessMode)
          {
            case AdvancedGridButtonAccessMode.Normal:
              return _toolStripButtonAddNewVisible;
            case AdvancedGridButtonAccessMode.Existing:
              switch (_toolStripButtonAddNewInExistingVisible)
              {
                case TriState.Default:
                  return _toolStripButtonAddNewVisible;
                case TriState.True:
                  return true;
                case TriState.False:
                  return false;
                default:
                  throw new Exception("Neznáme nastavenie viditeľnosti pre tlačidlo pridania záznamu v rozšírenom móde");
              }
            default:
              throw new Exception("Neznámy spôsob riadenia prístupu na tlačidlá gridu");
          }
        }
        catch (Exception ex)
        {
          throw new Exception("Chyba pri čítaní hodnoty ToolStripButtonAddNewVisible\n\n" + ex.Message);
        }
      }
      set
      {
        // Changing the flag reapplies the Visible state of all data buttons at once.
        _toolStripButtonAddNewVisible = value;
        UpdateButtonsVisibleStatus();
      }
    }

    [Browsable(true), DefaultValue(TriState.Default),
     Description("Príznak, či má byť viditeľné tlačidlo pridania nového záznamu vo výberovom gride. " +
                 "Hodnota Default znamená, že nastavenie bude zdedené z hlavného gridu, t.j. podľa nastavenia ToolStripButtonAddNewVisible.")]
    public TriState ToolStripButtonAddNewInExistingVisible
    {
      get
      {
        return _toolStripButtonAddNewInExistingVisible;
      }
      set
      {
        // Read only in Existing mode; Default follows ToolStripButtonAddNewVisible.
        _toolStripButtonAddNewInExistingVisible = value;
        UpdateButtonsVisibleStatus();
      }
    }

    [Browsable(true), DefaultValue(true),
     Description("Príznak, či má byť viditeľné tlačidlo výberu záznamu")]
    public bool ToolStripButtonAddExistingVisible
    {
      // In Existing mode the TriState ToolStripButtonAddExistingInExistingVisible decides, Default
      // keeps the plain flag.
      get
      {
        try
        {
          switch (_buttonAccessMode)
          {
            case AdvancedGridButtonAccessMode.Normal:
              return _toolStripButtonAddExistingVisible;
            case AdvancedGridButtonAccessMode.Existing:
              switch (_toolStripButtonAddExistingInExistingVisible)
              {
                case TriState.Default:
                  return _toolStripButtonAddExistingVisible;
                case TriState.True:
                  return true;
                case TriState.False:
                  return false;
                default:
                  throw new Exception("Neznáme nastavenie viditeľnosti pre tlačidlo výberu záznamu v rozšírenom móde");
              }
            default:
              throw new Exception("Neznámy spôsob riadenia prístupu na tlačidlá gridu");
          }
        }
        catch (Exception ex)
        {
          throw new Exception("Chyba pri čítaní hodnoty ToolStripButtonAddExistingVisible\n\n" + ex.Message);
        }
      }
      set
      {
        _toolStripButtonAddExistingVisible = value;
        UpdateButtonsVisibleStatus();
      }
    }

    [Browsable(true), DefaultValue(TriState.Default),
     Description("Príznak, či má byť viditeľné tlačidlo výberu záznamu vo výberovom gride. " +
                 "Hodnota Default znamená, že nastavenie bude zdedené z hlavného gridu, t.j. podľa nastavenia ToolStripButtonAddExistingVisible.")]
    public TriState ToolStripButtonAddExistingInExistingVisible
    {
      get
      {
        return _toolStripButtonAddExistingInExistingVisible;
      }
      set
      {
        _toolStripButtonAddExistingInExistingVisible = value;
        UpdateButtonsVisibleStatus();
      }
    }

    [Browsable(true), DefaultValue(true),
     Description("Príznak, či má byť viditeľné tlačidlo kópie záznamu")]
    public bool ToolStripButtonAddCopyVisible
    {
      // In Existing mode the TriState ToolStripButtonAddCopyInExistingVisible decides, Default
      // keeps the plain flag.
      get
      {
        try
        {
          switch (_buttonAccessMode)
          {
            case AdvancedGridButtonAccessMode.Normal:
              return _toolStripButtonAddCopyVisible;
            case AdvancedGridButtonAccessMode.Existing:
              switch (_toolStripButtonAddCopyInExistingVisible)
              {
                case TriState.Default:
                  return _toolStripButtonAddCopyVisible;
                case TriState.True:
                  return true;
                case TriState.False:
                  return false;
                default:
                  throw new Exception("Neznáme nastavenie viditeľnosti pre tlačidlo kópie záznamu v rozšírenom móde");
              }
            default:
              throw new Exception("Neznámy spôsob riadenia prístupu na tlačidlá gridu");
          }
        }
        catch (Exception ex)
        {
          throw new Exception("Chyba pri čítaní hodnoty ToolStripButtonAddCopyVisible\n\n" + ex.Message);
        }
      }
      set
      {
        _toolStripButtonAddCopyVisible = value;
        UpdateButtonsVisibleStatus();
      }
    }

    [Browsable(true), DefaultValue(TriState.Default),
     Description("Príznak, či má byť viditeľné tlačidlo kópie záznamu vo výberovom gride. " +
                 "Hodnota Default znamená, že nastavenie bude zdedené z hlavného gridu, t.j. podľa nastavenia ToolStripButtonAddCopyVisible.")]
    public TriState ToolStripButtonAddCopyInExistingVisible
    {
      get
      {
        return _toolStripButtonAddCopyInExistingVisible;
      }
      set
      {
        _toolStripButtonAddCopyInExistingVisible = value;
        UpdateButtonsVisibleStatus();
      }
    }

    [Browsable(true), DefaultValue(true),
     Description("Príznak, či má byť viditeľné tlačidlo editácie záznamu")]
    public bool ToolStripButtonEditVisible
    {
      // Edit, group edit and PL edit have no Existing-mode override and follow their plain flag in
      // both modes.
      get
      {
        return _toolStripButtonEditVisible;
      }
      set
      {
        _toolStripButtonEditVisible = value;
        UpdateButtonsVisibleStatus();
      }
    }

    [Browsable(true), DefaultValue(true),
     Description("Príznak, či má byť viditeľné tlačidlo editácie väzobných dát záznamu")]
    public bool ToolStripButtonEditPLVisible
    {
      get
      {
        return _toolStripButtonEditPLVisible;
      }
      set
      {
        _toolStripButtonEditPLVisible = value;
        UpdateButtonsVisibleStatus();
      }
    }

    [Browsable(true), DefaultValue(true),
     Description("Príznak, či má byť viditeľné tlačidlo editácie skupín záznamu")]
    public bool ToolStripButtonEditGroupsVisible
    {
      get
      {
        return _toolStripButtonEditGroupsVisible;
      }
      set
      {
        _toolStripButtonEditGroupsVisible = value;
        UpdateButtonsVisibleStatus();
      }
    }

    [Browsable(true), DefaultValue(true),
     Description("Príznak, či má byť viditeľné tlačidlo vymazania záznamu")]
    public bool ToolStripButtonDeleteVisible
    {
      // In Existing mode the TriState ToolStripButtonDeleteInExistingVisible decides, Default
      // keeps the plain flag.
      get
      {
        try
        {
          switch (_buttonAccessMode)
          {
            case AdvancedGridButtonAccessMode.Normal:
              return _toolStripButtonDeleteVisible;
            case AdvancedGridButtonAccessMode.Existing:
              switch (_toolStripButtonDeleteInExistingVisible)
              {
                case TriState.Default:
                  return _toolStripButtonDeleteVisible;
                case TriState.True:
                  return true;
                case TriState.False:
                  return false;
                default:
                  throw new Exception("Neznáme nastavenie viditeľnosti pre tlačidlo vymazania záznamu v rozšírenom móde");
              }
            default:
              throw new Exception("Neznámy spôsob riadenia prístupu na tlačidlá gridu");
          }
        }
        catch (Exception ex)
        {
          throw new Exception("Chyba pri čítaní hodnoty ToolStripButtonDeleteVisible\n\n" + ex.Message);
        }
      }
      set
      {
        _toolStripButtonDeleteVisible = value;
        UpdateButtonsVisibleStatus();
      }
    }

    [Browsable(true), DefaultValue(TriState.Default),
     Description("Príznak, či má byť viditeľné tlačidlo vymazania záznamu vo výberovom gride. " +
                 "Hodnota Default znamená, že nastavenie bude zdedené z hlavného gridu, t.j. podľa nastavenia ToolStripButtonDeleteVisible.")]
    public TriState ToolStripButtonDeleteInExistingVisible
    {
      get
      {
        return _toolStripButtonDeleteInExistingVisible;
      }
      set
      {
        _toolStripButtonDeleteInExistingVisible = value;
        UpdateButtonsVisibleStatus();
      }
    }

    #endregion


    // filter grid data
    #region Advancedgrid filter properties

    [DefaultValue(false)]
    private bool ColumnAutoWidth
    {
      // Changed only by _grid_SizeChanged, which switches it on while the visible columns are
      // narrower than the grid.
      get
      {
        return _gridViewMain.OptionsView.ColumnAutoWidth;
      }
      set
      {
        _gridViewMain.OptionsView.ColumnAutoWidth = value;
      }
    }

    [DefaultValue(true)]
    public bool AutoCalculateColumnBestFitOnReload
    {
      get { return _autoCalculateColumnBestFitOnReload; }
      set { _autoCalculateColumnBestFitOnReload = value; }
    }

    /// <summary>
    /// Applied in _gridViewMain_RowStyle; changing its properties affects the next repaint of the
    /// filter row.
    /// </summary>
    public AppearanceObject AutoFilterRowAppearance { get; set; }

    [DefaultValue("")]
    public string ActiveFilterExpression
    {
      // Setting it replaces any filter already on the view, including one set from the filter
      // editor or a preset filter.
      get { return _gridViewMain.ActiveFilterString; }
      set { _gridViewMain.ActiveFilterString = value; }
    }

    [DefaultValue("")]
    public string ActiveFindExpression
    {
      get { return _gridViewMain.FindFilterText; }
      // Reading gives the find panel text; writing applies it through ApplyFindFilter.
      set { _gridViewMain.ApplyFindFilter(value); }
    }

    [DefaultValue(""), Browsable(false)]
    public string RowStyleConditions
    {
      // The conditions are turned into a string by AdvancedGridServices, which also receives the
      // control's current Font.
      get
      {
        return AdvancedGridServices.GetRowStyleConditions(_gridViewMain.FormatConditions, this.Font);
      }
      set
      {
        AdvancedGridServices.SetRowStyleConditions(_gridViewMain.FormatConditions, value);
      }
    }

    public StyleFormatConditionCollection RowStyleConditionsEditor
    {
      get { return _gridViewMain.FormatConditions; }
    }

    [Browsable(true), DefaultValue(true),
     Description("Príznak, či je umožnené vo výbere existujúcich záznamov pridávať naraz viacero záznamov")]
    public bool AddMultipleExistingRecords { get; set; }

    /// <summary>
    /// Rebuilds the format conditions from their own string form, so they are recreated using the
    /// current Font.
    /// </summary>
    public void RefreshRowStyleConditions()
    {
      RowStyleConditions = RowStyleConditions;
    }

    /// <summary>
    /// The view's row count after filtering, not the number of rows in the table.
    /// </summary>
    [Browsable(false)]
    public int VisibleRowsCount
    {
      get { return _gridViewMain.RowCount; }
    }

    [DefaultValue(false), Browsable(true),
     Description("Vráti alebo nastaví príznak, či majú byť automaticky ukladané používateľské filtre nastavené pri zatvorení okna, v ktorom je daný grid umiestnený")]
    public bool SaveUserFilter { get; set; }

    [DefaultValue(DeleteRecordMethod.DirectlyFromTable), Browsable(true),
     Description("Spôsob mazania záznamov z gridu")]
    public DeleteRecordMethod DeleteRecordMethod { get; set; }

    [DefaultValue(true), Browsable(true),
     Description("Príznak, či sa má otvoriť nový záznam po jeho vytvorení cez tlačidlá Pridať, Kópia")]
    public bool OpenNewRecord { get; set; }

    [DefaultValue(OpenPLRecordMode.PLRecordsOpenModal), Browsable(true),
     Description("Spôsob otvárania PL okien (PL záznamov) pri pridaní záznamu do gridu (nový záznam, alebo cez výber existujúcich)")]
    public OpenPLRecordMode OpenPLRecords { get; set; }

    /// <summary>
    /// Alias for OpenPLRecords kept for existing callers; both read and write the same value.
    /// </summary>
    [DefaultValue(OpenPLRecordMode.PLRecordsOpenModal), Browsable(false), Obsolete(@"Vlastnosť OpenPLElements existuje iba kvôli spätnej kompatibilite a bola nahradená novou vlastnosťou OpenPLRecords", false)]
    public OpenPLRecordMode OpenPLElements
    {
      get { return OpenPLRecords; }
      set { OpenPLRecords = value; }
    }

    [DefaultValue(RecordCreation.EmptyRecord), Browsable(true),
     Description("Spôsob vytvárania nového parametrického záznamu")]
    public RecordCreation PLRecordCreation { get; set; }

    [DefaultValue(RecordCreation.EmptyRecord), Browsable(true),
     Description("Spôsob vytvárania nového záznamu")]
    public RecordCreation NewRecordCreation { get; set; }
    #endregion


    // Advancedgrid filters methods
    #region Advancedgrid filters methods

    public void AddFilter(AdvancedGridFilter filter)
    {
      // The first call replaces the plain filter button with a split button at index 1 of the
      // export strip, right after Reload, copying its image and texts; later calls only append
      // menu items. Each item's Tag holds the filter, which _toolStripMenuItemFilter_Click
      // applies.
      try
      {
        MDIx.MainGuiThreadSafeExecution(delegate()
                                        {
                                          if (_toolStripExport.Items[_filterSplitButtonName] == null)
                                          {
                                            ToolStripSplitButton filterSplitButton = new ToolStripSplitButton();
                                            filterSplitButton.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                                            filterSplitButton.Image = _toolStripButtonFilter.Image;
                                            filterSplitButton.ImageTransparentColor = _toolStripButtonFilter.ImageTransparentColor;
                                            filterSplitButton.Name = _filterSplitButtonName;
                                            filterSplitButton.Text = _toolStripButtonFilter.Text;
                                            filterSplitButton.ToolTipText = _toolStripButtonFilter.ToolTipText;
                                            MDIx.MainGuiThreadSafeExecution(delegate()
                                                                            {
                                                                              // The split button's main part opens the filter
                                                                              // editor like the plain button it replaces.
                                                                              filterSplitButton.ButtonClick += _toolStripButtonFilter_Click;
                                                                            });
                                            _toolStripExport.Items.Insert(1, filterSplitButton);
                                            // The hidden plain button still receives Enabled
                                            // updates, and ApplyFilter reads it as the enabled
                                            // marker.
                                            _toolStripButtonFilter.Visible = false;
                                          }
                                          ToolStripMenuItem filterMenuItem = new ToolStripMenuItem();
                                          filterMenuItem.Image = _toolStripButtonFilter.Image;
                                          filterMenuItem.ImageTransparentColor = _toolStripButtonFilter.ImageTransparentColor;
                                          // Names and shortcut texts come from the current item
                                          // count. Example: with two filters already present the
                                          // new item is named filterMenuItem2 and shown as "[Ctrl
                                          // + 3] " plus the filter name.
                                          filterMenuItem.Name = _filterMenuItemName + ((ToolStripSplitButton)_toolStripExport.Items[_filterSplitButtonName]).DropDownItems.Count.ToString();
                                          filterMenuItem.Text = "[Ctrl + " + (((ToolStripSplitButton)_toolStripExport.Items[_filterSplitButtonName]).DropDownItems.Count + 1).ToString() + @"] " + filter.Name;
                                          filterMenuItem.ToolTipText = filter.Expression;
                                          MDIx.MainGuiThreadSafeExecution(delegate()
                                                                          {
                                                                            filterMenuItem.Click += _toolStripMenuItemFilter_Click;
                                                                          });
                                          filterMenuItem.Tag = filter;
                                          ((ToolStripSplitButton) _toolStripExport.Items[_filterSplitButtonName]).DropDownItems.Add(filterMenuItem);
                                        });
        // Without a bound source the split button keeps its initial enabled state until the next
        // refresh.
        if (DataSource != null) UpdateButtonsEnabledStatus();
      }
      catch (Exception ex)
      {
        throw new Exception("Chyba pri pridávaní preddefinovaného filtra do gridu\n\n" + ex.Message);
      }
    }

    /// <summary>
    /// Called by Ctrl+1 to Ctrl+0, mapped to indexes 0 to 9, so only the first ten preset filters
    /// have key shortcuts.
    /// </summary>
    private void ApplyFilter(int filterIndex)
    {
      try
      {
        // Ignored while the plain filter button is disabled, that is while the table has no rows.
        if (!_toolStripButtonFilter.Enabled) return;
        // An index beyond the existing menu items is ignored.
        if (_toolStripExport.Items[_filterSplitButtonName] != null && ((ToolStripSplitButton)_toolStripExport.Items[_filterSplitButtonName]).DropDownItems.Count > filterIndex)
        {
          _toolStripMenuItemFilter_Click(((ToolStripSplitButton)_toolStripExport.Items[_filterSplitButtonName]).DropDownItems[filterIndex], new EventArgs());
        }
      }
      catch (Exception ex)
      {
        throw new Exception("Chyba pri aplikovaní filtra\n\n" + ex.Message);
      }
    }

    /// <summary>
    /// Recomputes Enabled for every button from the stored flags, the access mode, read-only, the
    /// data and the selection. It runs on binding, focus and row-count changes, filter use and
    /// every setter of the flags.
    /// </summary>
    private void UpdateButtonsEnabledStatus()
    {
      try
      {
        MDIx.MainGuiThreadSafeExecution(delegate()
                                        {
                                          // Add-new does not depend on data or selection, so it
                                          // stays usable on an empty or unbound grid.
                                          switch (_buttonAccessMode)
                                          {
                                            case AdvancedGridButtonAccessMode.Normal:
                                              _toolStripButtonAddNew.Enabled = _toolStripButtonAddNewEnabled && !_isReadOnly;
                                              break;
                                            case AdvancedGridButtonAccessMode.Existing:
                                              switch (_toolStripButtonAddNewInExistingEnabled)
                                              {
                                                case TriState.Default:
                                                  _toolStripButtonAddNew.Enabled = _toolStripButtonAddNewEnabled && !_isReadOnly;
                                                  break;
                                                case TriState.True:
                                                  _toolStripButtonAddNew.Enabled = !_isReadOnly;
                                                  break;
                                                case TriState.False:
                                                  _toolStripButtonAddNew.Enabled = false;
                                                  break;
                                                default:
                                                  throw new Exception("Neznáme nastavenie pre tlačidlo pridania záznamu v rozšírenom móde");
                                              }
                                              break;
                                            default:
                                              throw new Exception("Neznámy spôsob riadenia prístupu na tlačidlá gridu");
                                          }
                                        });
        MDIx.MainGuiThreadSafeExecution(delegate()
                                        {
                                          _toolStripButtonAddExisting.Enabled = _toolStripButtonAddExistingEnabled && !_isReadOnly;
                                        });
        // Without a BindingSource every data-dependent button is off and the import item hidden;
        // only Reload stays enabled so data can be loaded.
        if (DataSource == null)
        {
          MDIx.MainGuiThreadSafeExecution(delegate()
                                          {
                                            _toolStripButtonAddCopy.Enabled = false;
                                            _toolStripButtonEdit.Enabled = false;
                                            _toolStripButtonEditPL.Enabled = false;
                                            _toolStripButtonEditGroups.Enabled = false;
                                            _toolStripButtonDelete.Enabled = false;
                                            _toolStripButtonReload.Enabled = true;
                                            _toolStripButtonFilter.Enabled = false;
                                            _toolStripButtonFind.Enabled = false;
                                            _toolStripButtonPrint.Enabled = false;
                                            _toolStripSplitButtonExport.Enabled = false;
                                            _toolStripMenuItemImportExcel.Visible = false;
                                          });
          return;
        }
        int dataRowCount = DataSourceTable.Rows.Count;
        // Export, print and find need table rows and at least one row that passes the view's
        // filter. Data buttons also need a selected key. Filtering needs only table rows, so a
        // filter that hides every row can still be changed. Example: 10 rows all filtered out
        // gives export off and filter on.
        bool toolStripExportButtonsEnabled = dataRowCount > 0 && _gridViewMain.DataRowCount > 0;  // _gridViewMain.DataRowCount > 0 => existuje viditelny riadok
        // SelectedKeyValue is read only when rows are visible, and then throws if Key is empty.
        bool toolStripDataButtonsEnabled = toolStripExportButtonsEnabled && SelectedKeyValue != null;
        bool filterEnabled = dataRowCount > 0;
        MDIx.MainGuiThreadSafeExecution(delegate()
                                        {
                                          switch (_buttonAccessMode)
                                          {
                                            case AdvancedGridButtonAccessMode.Normal:
                                              _toolStripButtonAddCopy.Enabled = toolStripDataButtonsEnabled && _toolStripButtonAddCopyEnabled && !_isReadOnly;
                                              break;
                                            case AdvancedGridButtonAccessMode.Existing:
                                              switch (_toolStripButtonAddCopyInExistingEnabled)
                                              {
                                                case TriState.Default:
                                                  _toolStripButtonAddCopy.Enabled = toolStripDataButtonsEnabled && _toolStripButtonAddCopyEnabled && !_isReadOnly;
                                                  break;
                                                case TriState.True:
                                                  _toolStripButtonAddCopy.Enabled = toolStripDataButtonsEnabled && !_isReadOnly;
                                                  break;
                                                case TriState.False:
                                                  _toolStripButtonAddCopy.Enabled = false;
                                                  break;
                                                default:
                                                  throw new Exception("Neznáme nastavenie pre tlačidlo pridania záznamu v rozšírenom móde");
                                              }
                                              break;
                                            default:
                                              throw new Exception("Neznámy spôsob riadenia prístupu na tlačidlá gridu");
                                          }
                                        });
        MDIx.MainGuiThreadSafeExecution(delegate()
                                        {
                                          _toolStripButtonEdit.Enabled = toolStripDataButtonsEnabled && _toolStripButtonEditEnabled;
                                          _toolStripButtonEditPL.Enabled = toolStripDataButtonsEnabled && _toolStripButtonEditPLEnabled;
                                          _toolStripButtonEditGroups.Enabled = toolStripDataButtonsEnabled && _toolStripButtonEditGroupsEnabled && !_isReadOnly;
                                          _toolStripButtonDelete.Enabled = toolStripDataButtonsEnabled && _toolStripButtonDeleteEnabled && !_isReadOnly;
                                          _toolStripButtonFilter.Enabled = filterEnabled;
                                          _toolStripButtonFind.Enabled = toolStripExportButtonsEnabled;
                                          _toolStripSplitButtonExport.Enabled = toolStripExportButtonsEnabled;
                                          _toolStripButtonPrint.Enabled = toolStripExportButtonsEnabled;
                                          // Reads the static CreatorEnabled property of
                                          // nsMainGUI.FormMain from MainGUI.dll in the application
                                          // folder. When true the import item is shown; this
                                          // branch never hides it again.
                                          if (DynamicObject.GetStaticPropertyValue<bool>(ThisApplication.ApplicationPath + "MainGUI.dll", "nsMainGUI.FormMain", "CreatorEnabled"))
                                          {
                                            _toolStripMenuItemImportExcel.Visible = true;
                                          }
                                        });
        MDIx.MainGuiThreadSafeExecution(delegate()
                                        {
                                          // The split button exists only after AddFilter and
                                          // follows the same rule as the plain filter button.
                                          if (_toolStripExport.Items[_filterSplitButtonName] != null)
                                          {
                                            ((ToolStripSplitButton)_toolStripExport.Items[_filterSplitButtonName]).Enabled = filterEnabled;
                                          }  
                                        });
      }
      catch (Exception ex)
      {
        throw new Exception("Chyba pri aktualizovaní stavu tlačidiel\n\n" + ex.Message);
      }
    }

    /// <summary>
    /// Applies the Visible state of the data buttons; the export strip's buttons are not touched
    /// here.
    /// </summary>
    private void UpdateButtonsVisibleStatus()
    {
      try
      {
        MDIx.MainGuiThreadSafeExecution(delegate()
                                        {
                                          _toolStripButtonEdit.Visible = _toolStripButtonEditVisible;
                                          _toolStripButtonEditGroups.Visible = _toolStripButtonEditGroupsVisible;
                                          _toolStripButtonEditPL.Visible = _toolStripButtonEditPLVisible;
                                          switch (_buttonAccessMode)
                                          {
                                            case AdvancedGridButtonAccessMode.Normal:
                                              _toolStripButtonAddNew.Visible = _toolStripButtonAddNewVisible;
                                              _toolStripButtonAddExisting.Visible = _toolStripButtonAddExistingVisible;
                                              _toolStripButtonAddCopy.Visible = _toolStripButtonAddCopyVisible;
                                              _toolStripButtonDelete.Visible = _toolStripButtonDeleteVisible;
                                              break;
                                            case AdvancedGridButtonAccessMode.Existing:
                                              switch (_toolStripButtonAddNewInExistingVisible)
                                              {
                                                case TriState.Default:
                                                  _toolStripButtonAddNew.Visible = _toolStripButtonAddNewVisible;
                                                  break;
                                                case TriState.True:
                                                  _toolStripButtonAddNew.Visible = true;
                                                  break;
                                                case TriState.False:
                                                  _toolStripButtonAddNew.Visible = false;
                                                  break;
                                                default:
                                                  throw new Exception("Neznáme nastavenie viditeľnosti pre tlačidlo pridania záznamu v rozšírenom móde");
                                              }
                                              switch (_toolStripButtonAddExistingInExistingVisible)
                                              {
                                                case TriState.Default:
                                                  _toolStripButtonAddExisting.Visible = _toolStripButtonAddExistingVisible;
                                                  break;
                                                case TriState.True:
                                                  _toolStripButtonAddExisting.Visible = true;
                                                  break;
                                                case TriState.False:
                                                  _toolStripButtonAddExisting.Visible = false;
                                                  break;
                                                default:
                                                  throw new Exception("Neznáme nastavenie viditeľnosti pre tlačidlo výberu záznamu v rozšírenom móde");
                                              }
                                              switch (_toolStripButtonAddCopyInExistingVisible)
                                              {
                                                case TriState.Default:
                                                  _toolStripButtonAddCopy.Visible = _toolStripButtonAddCopyVisible;
                                                  break;
                                                case TriState.True:
                                                  _toolStripButtonAddCopy.Visible = true;
                                                  break;
                                                case TriState.False:
                                                  _toolStripButtonAddCopy.Visible = false;
                                                  break;
                                                default:
                                                  throw new Exception("Neznáme nastavenie viditeľnosti pre tlačidlo kópie záznamu v rozšírenom móde");
                                              }
                                              switch (_toolStripButtonDeleteInExistingVisible)
                                              {
                                                case TriState.Default:
                                                  _toolStripButtonDelete.Visible = _toolStripButtonDeleteVisible;
                                                  break;
                                                case TriState.True:
                                                  _toolStripButtonDelete.Visible = true;
                                                  break;
                                                case TriState.False:
                                                  _toolStripButtonDelete.Visible = false;
                                                  break;
                                                default:
                                                  throw new Exception("Neznáme nastavenie viditeľnosti pre tlačidlo vymazania záznamu v rozšírenom móde");
                                              }
                                              break;
                                            default:
                                              throw new Exception("Neznámy spôsob riadenia prístupu na tlačidlá gridu");
                                          }
                                        });
      }
      catch (Exception ex)
      {
        throw new Exception("Chyba pri aktualizovaní viditeľnosti tlačidiel\n\n" + ex.Message);
      }
    }

    public void RemoveShortcutHintFromButtonToolTips(string shortcutHint)
    {
      // Looks only at ToolStripButtons on the strips directly in the tool strip panel, so split
      // buttons and menu items keep their hints.
      RemoveShortcutHintFromButtonToolTips(shortcutHint, _customToolStripContainer.ToolStripPanel, "[", "]");
    }

    /// <summary>
    /// Example: hint "Ctrl + N" turns "Pridať nový záznam [Ctrl + N]" into "Pridať nový záznam".
    /// The hint is removed both with a leading and with a trailing space, so no double space is
    /// left.
    /// </summary>
    private void RemoveShortcutHintFromButtonToolTips(string shortcutHint, FlowLayoutPanel toolStripPanel, string leftEnvelopeString, string rightEnvelopeString)
    {
      try
      {
        foreach (ToolStrip toolStrip in toolStripPanel.Controls)
        {
          foreach (ToolStripItem toolStripItem in toolStrip.Items)
          {
            if (toolStripItem is ToolStripButton)
            {
              MDIx.MainGuiThreadSafeExecution(delegate()
                                              {
                                                ((ToolStripButton)toolStripItem).ToolTipText = ((ToolStripButton)toolStripItem).ToolTipText.Replace(" " + leftEnvelopeString + shortcutHint + rightEnvelopeString, String.Empty);
                                                ((ToolStripButton)toolStripItem).ToolTipText = ((ToolStripButton)toolStripItem).ToolTipText.Replace(leftEnvelopeString + shortcutHint + rightEnvelopeString + " ", String.Empty);
                                              });
            }
          }
        }
      }
      catch (Exception ex)
      {
        throw new Exception("Chyba pri odstraňovaní nápovedy na klávesovú skratku z tooltipov gridu\n\n" + ex.Message);
      }
    }

    /// <summary>
    /// toto by malo byt pouzivane ak chceme mat grid v urcitom stave, kedy nepotrebujeme aby bol GUI funkcionalny
    /// </summary>
    public void HideAllToolStrips()
    {
      // The current visibility is not recorded; call SaveAllToolStripsVisibilityInitValues first
      // if restoring should bring back something other than both strips visible.
      MDIx.MainGuiThreadSafeExecution(delegate()
                                      {
                                        ToolStripDataVisible = false;
                                        ToolStripExportVisible = false;
                                      });
    }

    /// <summary>
    /// toto by malo byt pouzivane ak chceme vratit grid do stavu, kedy je GUI funkcionalne
    /// </summary>
    public void RestoreAllToolStripsVisibility()
    {
      // Returns to the values last saved, or to both visible if nothing was saved.
      MDIx.MainGuiThreadSafeExecution(delegate()
                                      {
                                        ToolStripDataVisible = _toolStripDataVisibleInitValue;
                                        ToolStripExportVisible = _toolStripExportVisibleInitValue;
                                      });
    }

    /// <summary>
    /// Call while the strips are in their wanted state, before HideAllToolStrips.
    /// </summary>
    public void SaveAllToolStripsVisibilityInitValues()
    {
      MDIx.MainGuiThreadSafeExecution(delegate()
                                      {
                                        _toolStripDataVisibleInitValue = ToolStripDataVisible;
                                        _toolStripExportVisibleInitValue = ToolStripExportVisible;
                                      });
    }
    #endregion


    // Advancedgrid data control methods
    #region Advancedgrid data control methods

    public void Reload()
    {
      AdvancedControlEventArgs e = new AdvancedControlEventArgs();
      // Since these args already are AdvancedControlEventArgs, the reload handler keeps this
      // reason instead of marking the call as a button click.
      e.EventReason = AdvancedControlEventReason.UserFocusUpdating;
      switch (RefreshMode)
      {
        case AdvancedGridRefreshMode.NoReloadOnReload:
          {
            return;
          }
        case AdvancedGridRefreshMode.ReloadOnEveryReloadOperationExceptChangedFilterValues:
          {
            throw new NotImplementedException(@"Neimplementovaný spôsob nastaveného obnovovania dát.");
          }
        case AdvancedGridRefreshMode.ReloadOnEveryReloadOperation:
        case AdvancedGridRefreshMode.ReloadOnEveryReloadOperationAndEveryFilterValuesChange:
          {
            // Goes through the same handler as the Reload button and F5, so FocusGrid runs and
            // GridReloaded is raised only when a reload handler is attached.
            _toolStripButtonReload_Click(this, e);
            break;
          }
        default:
          {
            throw new Exception(@"Neznámy spôsob obnovovania dát.");
          }
      }
    }

    /// <summary>
    /// Blocks the selection restore of the DataSource setter during the reload, then selects
    /// recordKeyValueToSelect. If that key is not found and a row was selected before, the old row
    /// or its nearest neighbour in the old order is selected instead.
    /// </summary>
    public void Reload(object recordKeyValueToSelect)
    {
      try
      {
        bool oldValueSelectionOnDataReloadBlockedValue = OldValueSelectionOnDataReloadBlocked;
        object oldKeyValue = String.IsNullOrEmpty(_key) ? null : SelectedKeyValue;
        // Captured before reloading because the reload replaces the data that defines this order.
        List<string> oldKeyValuesInSortedOrder = VisibleRecordsKeyValuesInSortedOrder;        
        OldValueSelectionOnDataReloadBlocked = true;
        Reload();
        OldValueSelectionOnDataReloadBlocked = oldValueSelectionOnDataReloadBlockedValue;
        if (GridReloadedWithKeyValue != null) GridReloadedWithKeyValue(this, recordKeyValueToSelect);
        // If the key is not present the setter falls back to the top row, which IsSelected below
        // detects as a mismatch.
        SelectedKeyValue = recordKeyValueToSelect;
        if (oldKeyValue != null && !IsSelected(recordKeyValueToSelect))
        {
          SelectKeyValueOrItsNeighbour(oldKeyValue.ToString(), oldKeyValuesInSortedOrder);
        }
        if (recordKeyValueToSelect == LastNewRecordKeyValue) LastNewRecordKeyValue = -1;
      }
      catch (Exception ex)
      {
        throw new Exception("Chyba pri obnove dát so zadanou hodnotou kľúča záznamu\n\n" + ex.Message);
      }
    }

    /// <summary>
    /// Compares as text, so 5 and "5" count as equal. With several rows selected SelectedKeyValue
    /// is an object[], whose text never equals a single key.
    /// </summary>
    private bool IsSelected(object keyValue)
    {
      if (String.IsNullOrEmpty(_key)) return false;
      object selectedKeyValue = SelectedKeyValue;
      if ((selectedKeyValue == null && keyValue == null) || (selectedKeyValue != null && keyValue != null && selectedKeyValue.ToString() == keyValue.ToString())) return true;
      return false;
    }

    /// <summary>
    /// Tries the old key, then each later key in the old order, then each earlier key going
    /// upwards, and stops at the first one actually selected. Example: old order 7, 3, 9, 4 with 9
    /// gone tries 9, 4, then 3, 7.
    /// </summary>
    private void SelectKeyValueOrItsNeighbour(string keyValue, List<string> oldKeyValuesInSortedOrder)
    {
      try
      {
        if (String.IsNullOrEmpty(_key)) throw new Exception(@"Nie je definovaný kľúč.");
        // Without a usable old order the key is set directly, with the top-row fallback of the
        // setter.
        if (keyValue == null || oldKeyValuesInSortedOrder == null || !oldKeyValuesInSortedOrder.Contains(keyValue))
        {
          SelectedKeyValue = keyValue;
          return;
        }
        for (int i = oldKeyValuesInSortedOrder.IndexOf(keyValue); i < oldKeyValuesInSortedOrder.Count; i++)
        {
          SelectedKeyValue = oldKeyValuesInSortedOrder[i];
          if (IsSelected(oldKeyValuesInSortedOrder[i])) return;
        }
        for (int i = oldKeyValuesInSortedOrder.IndexOf(keyValue) - 1; i >= 0; i--)
        {
          SelectedKeyValue = oldKeyValuesInSortedOrder[i];
          if (IsSelected(oldKeyValuesInSortedOrder[i])) return;
        }
        // The setter treats null like a missing key and selects the top row.
        SelectedKeyValue = null; // ak sme to az sem nenasli, tak oznac cely grid ako neoznaceny
      }
      catch (Exception ex)
      {
        throw new Exception("Chyba pri označovaní záznamu gridu, alebo jeho blízkych susediacich záznamov\n\n" + ex.Message);
      }
    }

    [DefaultValue(false)]
    public bool ReadOnly
    {
      get
      {
        return _isReadOnly;
      }
      set
      {
        try
        {
          // Marks every current column read-only; columns added later get the flag in
          // AdvancedColumns_ColumnInsert. Turning it off does not restore button flags stored as
          // false while it was on.
          _isReadOnly = value;
          foreach (AdvancedGridColumn column in AdvancedColumns)
          {
            column.OptionsColumn.ReadOnly = value;
          }
          UpdateButtonsEnabledStatus();
        }
        catch (Exception ex)
        {
          throw new Exception("Chyba pri nastavovaní gridu do ReadOnly módu\n\n" + ex.Message);
        }
      }
    }

    public bool ContainsKeyValue(object keyValue)
    {
      try
      {
        if (String.IsNullOrEmpty(_key)) throw new Exception(@"Nie je definovaný kľúč.");
        if (DataSource == null) return false;
        // Relies on the primary key set by the DataSource setter and searches all table rows,
        // filtered out or not.
        return DataSourceTable.Rows.Find(keyValue) != null;
      }
      catch (Exception ex)
      {
        throw new Exception("Chyba pri zisťovaní výskytu hodnoty v gride\n\n" + ex.Message);
      }
    }

    #endregion


    // Advancedgrid export, print methods
    #region Advancedgrid export, print methods

    protected void Export(ExportType exportType)
    {
      try
      {
        // Checked before the dialog opens, so no file is chosen when export is not available.
        if (!_grid.IsPrintingAvailable)
        {
          MDIx.ShowMessageBox("Knižnica 'DevExpress.XtraPrinting' nie je nainštalovaná", "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error);
          return;
        }
        SaveFileDialog saveFileDialog = new SaveFileDialog();
        string filterString = String.Empty;
        switch (exportType)
        {
          case ExportType.Excel:
            filterString = "Súbory Excelu (*.xlsx)|*.xlsx";
            break;
          case ExportType.PDF:
            filterString = "Súbory PDF (*.pdf)|*.pdf";
            break;
          case ExportType.CSV:
            filterString = "Súbory CSV (*.csv)|*.csv|Textové súbory (*.txt)|*.txt";
            break;
          case ExportType.HTML:
            filterString = "Súbory HTML (*.html)|*.html";
            break;
          case ExportType.RTF:
            filterString = "Súbory RTF (*.rtf)|*.rtf";
            break;
          default: throw new Exception(@"Neznámy typ exportu");
        }
        // "All files" comes second, so FilterIndex 1 preselects the format's own filter.
        saveFileDialog.Filter = filterString + @"|Všetky súbory (*.*)|*.*";
        saveFileDialog.FilterIndex = 1;
        // Nothing is written when the dialog is cancelled.
        if (MDIx.MdiShowDialog(saveFileDialog) == DialogResult.OK)
        {
          switch (exportType)
          {
            case ExportType.Excel:
              _grid.ExportToXlsx(saveFileDialog.FileName);
              break;
            case ExportType.PDF:
              _grid.ExportToPdf(saveFileDialog.FileName);
              break;
            case ExportType.CSV:
              // CSV and TXT both use ExportToText with its default options.
              _grid.ExportToText(saveFileDialog.FileName);
              break;
            case ExportType.HTML:
              _grid.ExportToHtml(saveFileDialog.FileName);
              break;
            case ExportType.RTF:
              _grid.ExportToRtf(saveFileDialog.FileName);
              break;
            default: throw new Exception(@"Neznámy typ exportu");
          }
        }
      }
      catch (Exception ex)
      {
        throw new Exception("Chyba pri exporte dát do súboru.\n\n" + ex.Message);
      }
    }

    #endregion


    // Advancedgrid focus change
    #region Advancedgrid focus change

    public void FocusGrid()
    {
      FocusGrid(false);
    }

    /// <summary>
    /// Without forceFocus it climbs the ParentForm chain to the outermost form and gives up when
    /// that form's active control is set and is not this grid's own ParentForm. forceFocus skips
    /// the check.
    /// </summary>
    public void FocusGrid(bool forceFocus)
    {
      if (!forceFocus)
      {
        Form parentForm = ParentForm;
        while (parentForm != null)
        {
          if (parentForm.ParentForm == null)
          {
            if (parentForm.ActiveControl != null && parentForm.ActiveControl != ParentForm) return;
          }
          parentForm = parentForm.ParentForm;
        }
      }
      MDIx.MainGuiThreadSafeExecution(delegate()
                                      {
                                        // The user control is selected first, then the inner
                                        // GridControl.
                                        Select();
                                        _grid.Select();
                                      });
    }
    #endregion


    // Advancedgrid autofilter row
    #region Advancedgrid autofilter row

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public DataRow AutoFilterRow
    {
      // Builds a detached new row of the bound table from the filter row's cells, with null stored
      // as DBNull. The row is never added, so changing it does not touch the data.
      get
      {
        try
        {
          if (DataSourceTable == null) return null;
          object columnValue = null;
          DataRow row = DataSourceTable.NewRow();
          foreach (AdvancedGridColumn column in AdvancedColumns)
          {
            columnValue = _gridViewMain.GetRowCellValue(GridControl.AutoFilterRowHandle, column.FieldName);
            // ArgumentException, for example a FieldName missing from the table or a value the
            // column cannot take, skips that column; any other error aborts.
            try
            {
              row[column.FieldName] = columnValue == null ? DBNull.Value : columnValue;
            }
            catch (ArgumentException)
            {
            }
            catch (Exception ex)
            {
              throw ex;
            }
          }
          return row;
        }
        catch (Exception ex)
        {
          throw new Exception("Chyba pri získavaní dát filtračného riadku gridu\n\n" + ex.Message);
        }
      }
      // Copies only non-null, non-DBNull values, so this setter cannot clear a filter cell; cells
      // it skips keep their current filter.
      set
      {
        try
        {
          if (value == null) return;
          foreach (AdvancedGridColumn column in AdvancedColumns)
          {
            if (value.Table.Columns.Contains(column.FieldName) && value[column.FieldName] != null && value[column.FieldName] != DBNull.Value)
            {
              _gridViewMain.SetRowCellValue(GridControl.AutoFilterRowHandle, column.FieldName, value[column.FieldName]);
            }
          }
        }
        catch (Exception ex)
        {
          throw new Exception("Chyba pri nastavovaní dát filtračného riadku gridu\n\n" + ex.Message);
        }
      }
    }

    /// <summary>
    /// Parsed by the DataSource setter after each bind; see the format there.
    /// </summary>
    [Browsable(true), DefaultValue("")]
    public string AutoFilterRowDefaultValues { get; set; }

    /// <summary>
    /// A cell holding DBNull is not null and counts as filled.
    /// </summary>
    public bool IsAutoFilterRowEmpty
    {
      get
      {
        try
        {
          foreach (AdvancedGridColumn column in AdvancedColumns)
          {
            if (_gridViewMain.GetRowCellValue(GridControl.AutoFilterRowHandle, column.FieldName) != null) return false;
          }
          return true;
        }
        catch (Exception ex)
        {
          throw new Exception("Chyba pri zisťovaní, či je filtračný riadok gridu prázdny\n\n" + ex.Message);
        }
      }
    }

    #endregion


    // Advancedgrid grid events
    #region Advancedgrid grid events

    [Browsable(true), DefaultValue(DefaultAction.ViewRecord)]
    public DefaultAction ActionOnEnter { get; set; }

    [Browsable(true), DefaultValue(DefaultAction.ViewRecord)]
    public DefaultAction ActionOnDoubleClick { get; set; }

    /// <summary>
    /// Set and restored by Reload(object) around its reload.
    /// </summary>
    [Browsable(false), DefaultValue(false)]
    public bool OldValueSelectionOnDataReloadBlocked { get; set; }

    /// <summary>
    /// Reload(object) resets it to -1 when the key it selected is this value.
    /// </summary>
    [Browsable(false), DefaultValue(null)]
    public object LastNewRecordKeyValue { get; set; }

    /// <summary>
    /// The footer and automatic updating of total summaries are switched together.
    /// </summary>
    [Browsable(true), DefaultValue(false), Description("Príznak, či má byť v gride zobrazený sumačný riadok")]
    public bool ShowSummaryFooter
    {
      get { return _gridViewMain.OptionsView.ShowFooter; }
      set
      {
        _gridViewMain.OptionsView.ShowFooter = value;
        _gridViewMain.OptionsBehavior.AutoUpdateTotalSummary = value;
      }
    }

    [Browsable(true), DefaultValue(AdvancedGridStyle.TableTopic), Description("Štýl gridu - vizuálna téma")]
    public AdvancedGridStyle Style
    {
      get
      {
        return _style;
      }
      set
      {
        _style = value;
        // Only these two styles have a case; any other value is stored but leaves the current row
        // colours.
        switch (_style)
        {
          case AdvancedGridStyle.TableTopic:
            _gridViewMain.Appearance.EvenRow.BackColor = Color.FromArgb(230, 245, 255);
            _gridViewMain.Appearance.EvenRow.BackColor2 = Color.White;
            _gridViewMain.Appearance.EvenRow.Options.UseBackColor = true;
            _gridViewMain.Appearance.OddRow.BackColor = Color.FromArgb(220, 235, 255);
            _gridViewMain.Appearance.OddRow.BackColor2 = Color.FromArgb(250, 255, 255);
            _gridViewMain.Appearance.OddRow.Options.UseBackColor = true;
            break;
          case AdvancedGridStyle.LotusNotesStyle:
            _gridViewMain.Appearance.EvenRow.BackColor = Color.White;
            _gridViewMain.Appearance.EvenRow.BackColor2 = Color.White;
            _gridViewMain.Appearance.EvenRow.Options.UseBackColor = true;
            _gridViewMain.Appearance.OddRow.BackColor = Color.FromArgb(242, 246, 251);
            _gridViewMain.Appearance.OddRow.BackColor2 = Color.FromArgb(242, 246, 251);
            _gridViewMain.Appearance.OddRow.Options.UseBackColor = true;
            break;
        }
      }
    }

    [Browsable(true), DefaultValue(false),
     Description("Príznak, či sa má ako posledný stĺpec zobrazovať doplnený prázdny stĺpec")]
    public bool ShowLastEmptyColumn { get; set; }

    [Browsable(true), DefaultValue(""),
     Description("Názvy skupín, ktoré majú byť aplikované pri pridaní nového záznamu do gridu, alebo pri vložení existujúceho záznamu do gridu cez výber existujúcich záznamov. " +
                 "Jedná sa o názvy oddelené bodkočiarkami. " +
                 "Ak je táto vlastnosť definovaná, tak sa pri pridávaní alebo vkladaní záznamov nezobrazuje okno pre výber skupín.")]
    public string GroupListDefaultNames { get; set; }

    [Browsable(true), DefaultValue(""),
     Description("Názvy skupín, ktoré majú byť aplikované pri pridaní nového záznamu do gridu. " +
                 "Jedná sa o názvy oddelené bodkočiarkami. " +
                 "Ak je táto vlastnosť definovaná, tak sa pri pridávaní záznamov nezobrazuje okno pre výber skupín.")]
    public string GroupListDefaultNamesNewRecord { get; set; }

    [Browsable(true), DefaultValue(""),
     Description("Názvy skupín, ktoré majú byť aplikované pri vložení existujúceho záznamu do gridu cez výber existujúcich záznamov. " +
                 "Jedná sa o názvy oddelené bodkočiarkami. " +
                 "Ak je táto vlastnosť definovaná, tak sa pri vkladaní záznamov nezobrazuje okno pre výber skupín.")]
    public string GroupListDefaultNamesExistingRecord { get; set; }

    [Browsable(true), DefaultValue(GroupKeysListSortMode.Ascending), Description("Spôsob zoraďovania zoznamu skupín")]
    public GroupKeysListSortMode GroupListSortMode { get; set; }

    [Browsable(true), DefaultValue(GroupKeysListSelectionMode.MultipleSelectionAllowed), Description("Možnosti voľby skupín")]
    public GroupKeysListSelectionMode GroupListSelectionMode { get; set; }

    #endregion


    // IData
    #region IData

    [Browsable(false), DefaultValue(false)]
    public virtual bool DataInitialized { get; set; }

    [Browsable(true), DefaultValue(false), Description("Príznak, či má používateľ povinnosť zadať dáta v danej komponente")]
    public virtual bool DataRequired { get; set; }

    /// <summary>
    /// Always null, whatever the data.
    /// </summary>
    [Browsable(false), DefaultValue(false)]
    public virtual Boolean? DataDefined
    {
      get
      {
        return null;
      }
    }

    [Browsable(true), DefaultValue(""), Description("Identifikácia GUI-elementu alebo správa, zobrazovaná pri nevalidných dátach položky")]
    public virtual string DataErrorMessage { get; set; }

    // Advancedgrid properties
    [DefaultValue(false), Browsable(false)]
    public bool HasDataValue
    {
      // Same test as IsEmpty, negated: all table rows count, filtered out or not.
      get
      {
        return DataSourceTable != null && DataSourceTable.Rows.Count > 0;
      }
    }
    #endregion


    // Advancedgrid data new record insertable
    #region Advancedgrid data new record insertable

    [Browsable(true), DefaultValue(SelectionFormAddNewRecordMethod.InsertDaleRecordAfterSelectionFormClosed),
     Description("Spôsob pridávania nového záznamu vo výberovom okne.\n" +
                 "1) InsertDaleRecordBeforeNewRecord - Umožní pridať iba jeden nový záznam v rámci výberového gridu, pričom otvorený nový záznam UVIDÍ spätnú väzbu. " +
                 "Tento spôsob umožňuje pridať nový záznam iba ak nie je vo výberovom gride označený žiaden záznam.\n" +
                 "2) InsertDaleRecordAfterSelectionFormClosed - Umožní pridať viacero nových záznamov v rámci výberového gridu a všetky ich naraz zvoliť vo výbere, " +
                 "pričom však otvorené nové záznamy NEUVIDIA spätnú väzbu. Tento spôsob umožňuje pridať nový záznam kedykoľvek, bez ohľadu na to, či je vo výberovom " +
                 "gride už označený nejaký záznam.")]
    public SelectionFormAddNewRecordMethod SelectionFormAddNewRecordMethod { get; set; }
    #endregion


    // Advanced data source
    #region Advanced data source

    [Browsable(true), DefaultValue(AdvancedGridRefreshMode.ReloadOnEveryReloadOperation), Description("Spôsob obnovovania dát v gride")]
    public virtual AdvancedGridRefreshMode RefreshMode { get; set; }

    [Browsable(true), DefaultValue(null),
     Description("Veľkosť okna pre výber existujúcich záznamov, otváraného z tohto gridu (ak má byť veľkosť iná, než štandardná)")]
    public virtual Size? AddExistingRecordWindowSize { get; set; }

    [Browsable(true), DefaultValue(null),
     Description("Podmienka možnosti vymazania záznamu. Ide o výraz SQL. Návratová hodnota SQL výrazu je text chybového hlásenia, oznamujúceho, prečo nie je možné záznam vymazať. " +
                 "Ak SQL vráti prázdny reťazec, tak záznam je možné vymazať a nezobrazí sa žiadne hlásenie. Ak nie je zadaný žiaden SQL výraz (t.j. DeleteCondition je prázdne), " +
                 "tak každý záznam je možné vymazať a nezobrazí sa žiadne hlásenie.")]
    public virtual string DeleteCondition { get; set; }

    [Browsable(true), DefaultValue(false), Description("Príznak, či má byť skryté zoskupovanie hodnôt podľa zvolených stĺpcov gridu, ak je pri načítavaní dát načítaná iba jedna skupina")]
    public virtual bool GroupingDisabledOnOnly1Group { get; set; }

    [Browsable(true), DefaultValue(true), Description("Príznak, či sa majú v prípade zoskupovania hodnôt automaticky rozbaliť jednotlivé skupiny")]
    public virtual bool AutoExpandAllGroups
    {
      get
      {
        // Both accessors throw when the view is missing instead of returning a default.
        if (_gridViewMain == null) throw new Exception(@"Vlastnosť grid.AutoExpandAllGroups nie je možné nastaviť v čase, keď tomuto gridu ešte nebolo priradené žiadne view.");
        return _gridViewMain.OptionsBehavior.AutoExpandAllGroups;
      }
      set
      {
        if (_gridViewMain == null) throw new Exception(@"Vlastnosť grid.AutoExpandAllGroups nie je možné zistiť v čase, keď tomuto gridu ešte nebolo priradené žiadne view.");
        _gridViewMain.OptionsBehavior.AutoExpandAllGroups = value;
      }
    }

    [Browsable(true), DefaultValue(GroupFooterShowMode.Hidden),
     Description("Nastavenie viditeľnosti pätičky skupín dát v prípade nastaveného zoskupovania dát, zobrazujúcej agregačné hodnoty")]
    public virtual GroupFooterShowMode GroupFooterShowMode
    {
      get
      {
        if (_gridViewMain == null) throw new Exception(@"Vlastnosť grid.GroupFooterShowMode nie je možné nastaviť v čase, keď tomuto gridu ešte nebolo priradené žiadne view.");
        return _gridViewMain.GroupFooterShowMode;
      }
      set
      {
        if (_gridViewMain == null) throw new Exception(@"Vlastnosť grid.GroupFooterShowMode nie je možné zistiť v čase, keď tomuto gridu ešte nebolo priradené žiadne view.");
        _gridViewMain.GroupFooterShowMode = value;
      }
    }

    [Browsable(true), DefaultValue(false),
     Description("Príznak, či ma byť tlačidlo Delete spístupnené pri uzavretom doklade, ak je grid nastaveny ako editovateľný v uzavretých dokladoch")]
    public virtual bool EditableWhenRecordClosedDeleteEnabled { get; set; }
   
    [Browsable(false), DefaultValue(false), Description("Príznak, či je aktívne vertikálne zoskupovanie buniek v stĺpcoch")]
    public bool AllowCellMerge
    {
      get
      {
        return _gridViewMain.OptionsView.AllowCellMerge;
      }
      // Settable only inside the assembly.
      internal set
      {
        _gridViewMain.OptionsView.AllowCellMerge = value;
      }
    }

    /// <summary>
    /// Calls must be paired with EndUpdate, as the DataSource setter does with finally.
    /// </summary>
    public virtual void BeginUpdate()
    {
      _grid.BeginUpdate();
    }

    public virtual void EndUpdate()
    {
      _grid.EndUpdate();
    }
    #endregion



    // Advancedgrid text and rtf row support
    #region Advancedgrid text and rtf row support

    /// <summary>
    /// Provides selected rows in string format line by line separated by "\r\n"
    /// Columns are separated by the tab "\t"
    /// The returned string format is suitable for copy/paste into Excel application
    /// </summary>
    /// <param name="view">GridView</param>
    public string GetSelectedValues(GridView view)
    {
      // Walks the selected rows from the last entry of GetSelectedRows to the first, joining
      // visible cells with tabs and rows with CRLF, with no trailing newline. Example: rows A1,B1
      // and A2,B2 give "A2\tB2\r\nA1\tB1".
      if (view.SelectedRowsCount == 0) return "";
      string __retSelValues = "";
      for (int i = view.SelectedRowsCount - 1; i >= 0; i--)
      {
        int row = view.GetSelectedRows()[i];
        for (int j = 0; j < view.VisibleColumns.Count; j++)
        {
          // Display text starting with {\rtf goes through a temporary RichTextBox so that only its
          // plain text is copied.
          if (view.GetRowCellDisplayText(row, view.VisibleColumns[j]).StartsWith(@"{\rtf"))
          {
            using (RichTextBox __txtRndr = new RichTextBox())
            {
              __txtRndr.Rtf = view.GetRowCellDisplayText(row, view.VisibleColumns[j]);
              __retSelValues += __txtRndr.Text;
            }
          }
          else
          {
            __retSelValues += view.GetRowCellDisplayText(row, view.VisibleColumns[j]);
          }
          if (j != view.VisibleColumns.Count - 1) __retSelValues += "\t";
        }
        if (i != 0) __retSelValues += "\r\n";
      }
      return __retSelValues;
    }

    /// <summary>
    /// RTF cells are offered as both RTF and plain text; any other value is offered as the same
    /// string under both formats. A null cellValue throws, so callers check for null first.
    /// </summary>
    public DataObject GetDataObjectFromGridColumn(object cellValue)
    {
      DataObject dataObject = new DataObject();
      string value = cellValue.ToString();
      if (value.StartsWith(@"{\rtf"))
      {
        using (RichTextBox txtRndr = new RichTextBox())
        {
          txtRndr.Rtf = value;
          dataObject.SetData(DataFormats.Rtf, txtRndr.Rtf);
          dataObject.SetData(DataFormats.Text, txtRndr.Text);
        }
      }
      else
      {
        dataObject.SetData(DataFormats.Text, value);
        dataObject.SetData(DataFormats.Rtf, value);
      }

      return dataObject;
    }
    #endregion

    #region grid events

    private void _grid_KeyPress(object sender, KeyPressEventArgs e)
    {
      try
      {
        if (GridKeyPress != null) GridKeyPress(this, e);
      }
      catch (Exception ex)
      {
        throw new Exception("Chyba pri spracovávaní stlačenia klávesy na gride.\n\n" + ex.Message);
      }
    }

    /// <summary>
    /// Subscribers to GridKeyDown see the key first; if they set Handled, none of the built-in
    /// shortcuts run.
    /// </summary>
    private void _grid_KeyDown(object sender, KeyEventArgs e)
    {
      try
      {
        if (GridKeyDown != null) GridKeyDown(this, e);
        if (e.Handled) return;
        // Shortcut calls pass this object to the toolbar handlers, which then keep the
        // KeyboardEventHandling reason instead of marking a button click.
        AdvancedControlEventArgs eventArgs = new AdvancedControlEventArgs();
        eventArgs.OriginalSender = sender;
        eventArgs.OriginalEventArgs = e;
        eventArgs.EventReason = AdvancedControlEventReason.KeyboardEventHandling;
        switch (e.KeyCode)
        {
          // Ctrl+G shows the auto-filter row if needed and moves focus onto it.
          case Keys.G: if ((ModifierKeys & Keys.Control) == Keys.Control)
                       {
                         if (!_gridViewMain.OptionsView.ShowAutoFilterRow)
                         {
                           _gridViewMain.OptionsView.ShowAutoFilterRow = true;
                         }
                         _gridViewMain.FocusedRowHandle = GridControl.AutoFilterRowHandle;
                       }
                       break;
          // Ctrl+N works only while the data strip is visible and the button is enabled and
          // visible, matching what a click would allow.
          case Keys.N: if (ToolStripDataVisible && _toolStripButtonAddNew.Enabled && _toolStripButtonAddNew.Visible && (ModifierKeys & Keys.Control) == Keys.Control)
                            _toolStripButtonAddNew_Click(sender, eventArgs);
                       break;
            case Keys.M: if (ToolStripDataVisible && _toolStripButtonAddExisting.Enabled && _toolStripButtonAddExisting.Visible && (ModifierKeys & Keys.Control) == Keys.Control)
                              _toolStripButtonAddExisting_Click(sender, eventArgs);
                         break;
            // Ctrl+Shift+C copies all selected rows as tab-separated text; Ctrl+C copies the
            // focused cell, and an empty cell leaves the clipboard unchanged.
            case Keys.C: if ((ModifierKeys & Keys.Control) == Keys.Control)
                         {
                           if ((ModifierKeys & Keys.Shift) == Keys.Shift)
                           {
                             Clipboard.SetText(GetSelectedValues(_gridViewMain));
                           }
                           else
                           {
                             object cellValue = _gridViewMain.GetRowCellValue(_gridViewMain.FocusedRowHandle, _gridViewMain.FocusedColumn);
                             if (cellValue != null)
                             {
                               Clipboard.SetDataObject(GetDataObjectFromGridColumn(cellValue));
                             }
                           }
                           e.Handled = true;
                         }
                         break;
            // In Existing mode Enter calls the edit handler regardless of the edit button's state.
            // Otherwise, with the data strip visible, ActionOnEnter decides, and ViewRecord and
            // EditRecord both run edit. Ctrl+Enter is left to the grid in both cases.
            case Keys.Return: if (_buttonAccessMode == AdvancedGridButtonAccessMode.Existing && (ModifierKeys & Keys.Control) != Keys.Control)
                              {
                                _toolStripButtonEdit_Click(sender, eventArgs);
                                e.Handled = true;
                              }
                              else if (ToolStripDataVisible && (ModifierKeys & Keys.Control) != Keys.Control)
                              {
                                switch (ActionOnEnter)
                                {
                                  case DefaultAction.ViewRecord:
                                  case DefaultAction.EditRecord:
                                    if (_toolStripButtonEdit.Enabled && _toolStripButtonEdit.Visible) _toolStripButtonEdit_Click(sender, eventArgs);
                                    break;
                                  case DefaultAction.None:
                                    break;
                                  case DefaultAction.EditParametricRecord:
                                    if (_toolStripButtonEditPL.Enabled && _toolStripButtonEditPL.Visible) _toolStripButtonEditPL_Click(sender, eventArgs);
                                    break;
                                  case DefaultAction.EditRecordAndEditParametricRecord:
                                    if (_toolStripButtonEdit.Enabled && _toolStripButtonEdit.Visible) _toolStripButtonEdit_Click(sender, eventArgs);
                                    if (_toolStripButtonEditPL.Enabled && _toolStripButtonEditPL.Visible) _toolStripButtonEditPL_Click(sender, eventArgs);
                                    break;
                                  case DefaultAction.EditParametricRecordAndEditRecord:
                                    if (_toolStripButtonEditPL.Enabled && _toolStripButtonEditPL.Visible) _toolStripButtonEditPL_Click(sender, eventArgs);
                                    if (_toolStripButtonEdit.Enabled && _toolStripButtonEdit.Visible) _toolStripButtonEdit_Click(sender, eventArgs);
                                    break;
                                  default:
                                    throw new Exception("Neznámy typ predvolenej akcie");
                                }
                                // Handled is set even for DefaultAction.None, so Enter never
                                // reaches the grid while the data strip is visible.
                                e.Handled = true;
                              }
                              break;
          // When the grid sits inside a ControlWithLabel or ControlWithButtons, the next control
          // is searched one level higher so Tab leaves the wrapper; Shift+Tab moves backwards.
          case Keys.Tab: Control container = ((Parent is ControlWithLabel) || (Parent is ControlWithButtons)) ? Parent.Parent : Parent;
                         container.SelectNextControl(this, (ModifierKeys & Keys.Shift) != Keys.Shift, true, true, true);
                         e.Handled = true;
                         break;
            case Keys.Home: if ((ModifierKeys & Keys.Control) == Keys.Control)
                            {
                              _gridViewMain.MoveFirst();
                              e.Handled = true;
                            }
                            break;
            case Keys.End: if ((ModifierKeys & Keys.Control) == Keys.Control)
                           {
                             _gridViewMain.MoveLast();
                             e.Handled = true;
                           }
                           break;
            // Ctrl+1 to Ctrl+9 apply preset filters 0 to 8, and Ctrl+0 applies the tenth, index 9.
            case Keys.D1:
            case Keys.NumPad1: if ((ModifierKeys & Keys.Control) == Keys.Control) ApplyFilter(0); break;
            case Keys.D2:
            case Keys.NumPad2: if ((ModifierKeys & Keys.Control) == Keys.Control) ApplyFilter(1); break;
            case Keys.D3:
            case Keys.NumPad3: if ((ModifierKeys & Keys.Control) == Keys.Control) ApplyFilter(2); break;
            case Keys.D4:
            case Keys.NumPad4: if ((ModifierKeys & Keys.Control) == Keys.Control) ApplyFilter(3); break;
            case Keys.D5:
            case Keys.NumPad5: if ((ModifierKeys & Keys.Control) == Keys.Control) ApplyFilter(4); break;
            case Keys.D6:
            case Keys.NumPad6: if ((ModifierKeys & Keys.Control) == Keys.Control) ApplyFilter(5); break;
            case Keys.D7:
            case Keys.NumPad7: if ((ModifierKeys & Keys.Control) == Keys.Control) ApplyFilter(6); break;
            case Keys.D8:
            case Keys.NumPad8: if ((ModifierKeys & Keys.Control) == Keys.Control) ApplyFilter(7); break;
            case Keys.D9:
            case Keys.NumPad9: if ((ModifierKeys & Keys.Control) == Keys.Control) ApplyFilter(8); break;
            case Keys.D0:
            case Keys.NumPad0: if ((ModifierKeys & Keys.Control) == Keys.Control) ApplyFilter(9); break;
            // Delete and F5 act only while their button and strip are visible and the button is
            // enabled.
            case Keys.Delete: if (ToolStripDataVisible && _toolStripButtonDelete.Enabled && _toolStripButtonDelete.Visible)
                                _toolStripButtonDelete_Click(sender, eventArgs);
                              break;
            case Keys.F5: if (ToolStripExportVisible && _toolStripButtonReload.Enabled && _toolStripButtonReload.Visible)
                            _toolStripButtonReload_Click(sender, eventArgs);
                          break;
        }
      }
      catch (Exception ex)
      {
        throw new Exception("Chyba pri spracovávaní stlačenia klávesy na gride\n\n" + ex.Message);
      }
    }

    private void _grid_KeyUp(object sender, KeyEventArgs e)
    {
      try
      {
        if (GridKeyUp != null) GridKeyUp(this, e);
      }
      catch (Exception ex)
      {
        throw new Exception("Chyba pri spracovávaní stlačenia klávesy na gride.\n\n" + ex.Message);
      }
    }

    /// <summary>
    /// Tab and newline typed in a cell editor stay with the editor; other characters reach
    /// GridKeyPress subscribers.
    /// </summary>
    private void _grid_EditorKeyPress(object sender, KeyPressEventArgs e)
    {
      try
      {
        switch (e.KeyChar)
        {
          case '\t': break;
          case '\n': break;
          default: _grid_KeyPress(sender, e); break;
        }
      }
      catch (Exception ex)
      {
        throw new Exception("Chyba pri spracovávaní stlačenia klávesy na editačnej bunke gridu.\n\n" + ex.Message);
      }
    }

    /// <summary>
    /// Keys the in-place editor needs itself (Tab, Enter, Escape, Home, End) are not forwarded.
    /// Ctrl+F opens the find panel, and every other key runs through _grid_KeyDown so the grid
    /// shortcuts also work while editing.
    /// </summary>
    private void _grid_EditorKeyDown(object sender, KeyEventArgs e)
    {
      try
      {
        switch (e.KeyCode)
        {
          case Keys.Tab: break;
          case Keys.Return: break;
          case Keys.Escape: break;
          case Keys.End: break;
          case Keys.Home: break;
          case Keys.F:
            {
              // iba ak bolo stlačené Ctrl + F
              if ((ModifierKeys & Keys.Control) != Keys.Control) break; 
              _gridViewMain.ShowFindPanel();
              break;
            }
          default: _grid_KeyDown(sender, e); break;
        }
      }
      catch (Exception ex)
      {
        throw new Exception("Chyba pri spracovávaní stlačenia klávesy na editačnej bunke gridu.\n\n" + ex.Message);
      }
    }

    /// <summary>
    /// Same filtering as EditorKeyDown, forwarding to GridKeyUp subscribers.
    /// </summary>
    private void _grid_EditorKeyUp(object sender, KeyEventArgs e)
    {
      try
      {
        switch (e.KeyCode)
        {
          case Keys.Tab: break;
          case Keys.Return: break;
          case Keys.Escape: break;
          case Keys.End: break;
          case Keys.Home: break;
          default: _grid_KeyUp(sender, e); break;
        }
      }
      catch (Exception ex)
      {
        throw new Exception("Chyba pri spracovávaní stlačenia klávesy na editačnej bunke gridu.\n\n" + ex.Message);
      }
    }

    private void _grid_GotFocus(object sender, EventArgs e)
    {
      // Sends WM_SETFOCUS to this control's own window handle before selecting the inner grid.
      User32dll.SendMessage(Handle, (int) nsConstants.WindowsMessages.WM_SETFOCUS, (IntPtr) 0, (IntPtr) 0);
      _grid.Select();
    }

    private void _grid_Enter(object sender, EventArgs e)
    {
      if (GridGotFocus != null) GridGotFocus(sender, e);
    }

    private void _grid_Leave(object sender, EventArgs e)
    {
      if (GridLostFocus != null) GridLostFocus(sender, e);
    }

    /// <summary>
    /// Checked on every paint, so the Find button follows the find panel however it was opened or
    /// closed: button, Ctrl+F or the panel's own close.
    /// </summary>
    private void _grid_Paint(object sender, PaintEventArgs e)
    {
      try
      {
        if (_wasFindPanelShown && !_gridViewMain.IsFindPanelVisible)
        {
          _toolStripButtonFind.Checked = false;
          _wasFindPanelShown = false;
        }
        else if (!_wasFindPanelShown && _gridViewMain.IsFindPanelVisible)
        {
          _toolStripButtonFind.Checked = true;
          _wasFindPanelShown = true;
        }
      }
      catch (Exception ex)
      {
        throw new Exception("Chyba pri zobrazovaní (prekreslovaní) gridu\n\n" + ex.Message);
      }
    }

    /// <summary>
    /// Turns ColumnAutoWidth on when the visible columns plus the vertical scrollbar plus 2 pixels
    /// are narrower than the grid's client area, so columns stretch to fill it, and off otherwise.
    /// Example: columns 300, scrollbar 17, client 400 gives 319 &lt; 400, so on.
    /// </summary>
    private void _grid_SizeChanged(object sender, EventArgs e)
    {
      try
      {
        int columnsWidth = 0;
        // Skipped during disposal, when the view may already be torn down.
        if (Disposing) return;
        foreach (AdvancedGridColumn column in Columns)
        {
          if (column.Visible) columnsWidth += column.Width;
        }
        // Without visible columns the current setting is kept.
        if (columnsWidth > 0)
        {
          ScrollInfo scrollInfo = DynamicObject.GetPropertyValue<ScrollInfo>(_gridViewMain, "ScrollInfo");
          int vScrollWidth = scrollInfo.VScrollVisible ? scrollInfo.VScrollRect.Width : 0;
          if (columnsWidth + vScrollWidth + 2 < _grid.ClientSize.Width)
          {
            if (!ColumnAutoWidth) ColumnAutoWidth = true;
          }
          else
          {
            if (ColumnAutoWidth) ColumnAutoWidth = false;
          }
        }
      }
      catch (Exception ex)
      {
        throw new Exception("Chyba pri nastavovaní automatickej šírky stĺpcov gridu pri jeho zmene veľkosti\n\n" + ex.Message);
      }
    }

    private void _gridViewMain_Click(object sender, EventArgs e)
    {
      try
      {
        // Hit testing decides which of the three click events fire; a single click can raise both
        // a header click and a row click if both hit tests are true.
        AdvancedControlEventArgs eventArgs = e is AdvancedControlEventArgs ? (AdvancedControlEventArgs)e : new AdvancedControlEventArgs();
        if (!(e is AdvancedControlEventArgs))
        {
          eventArgs.OriginalSender = sender;
          eventArgs.OriginalEventArgs = e;
          eventArgs.EventReason = AdvancedControlEventReason.ToolStripButtonExecution;
        }
        GridHitInfo hitInfo = _gridViewMain.CalcHitInfo(((MouseEventArgs)e).Location);
        if (hitInfo.InColumn && ColumnHeaderClick != null)
        {
          // Subscribers are posted with BeginInvoke, so they run after this handler and the view's
          // own click processing have returned.
          BeginInvoke(new MethodInvoker(delegate()
                                        {
                                          ColumnHeaderClick(this, eventArgs, ((AdvancedGridColumn) hitInfo.Column));
                                        }));
        }
        if (hitInfo.InRow || hitInfo.InRowCell)
        {
          if (RowClick != null)
          {
            DataRow dataRow = _gridViewMain.GetDataRow(hitInfo.RowHandle);
            // Group rows and other handles without a DataRow raise no row event.
            if (dataRow != null) BeginInvoke(new MethodInvoker(delegate()
                                                               {
                                                                   RowClick(this, eventArgs, hitInfo.RowHandle, dataRow, String.IsNullOrEmpty(_key) ? null : dataRow[_key]);
                                                               }));
          }
        }
        // Fires only when the click lands on empty space below the rows and on no header, panel,
        // group area or row.
        if (hitInfo.HitTest == GridHitTest.EmptyRow && !hitInfo.InColumn && !hitInfo.InColumnPanel && !hitInfo.InFilterPanel && !hitInfo.InGroupColumn && !hitInfo.InGroupPanel && !hitInfo.InRow && !hitInfo.InRowCell && EmptySpaceClick != null)
        {
          BeginInvoke(new MethodInvoker(delegate()
                                        {
                                          EmptySpaceClick(this, eventArgs);
                                        }));
        }
      }
      catch (Exception ex)
      {
        throw new Exception("Chyba pri spracovávaní kliknutia na grid\n\n" + ex.Message);
      }
    }

    private void _gridViewMain_DoubleClick(object sender, EventArgs e)
    {
      try
      {
        // Raises only RowDoubleClick.
        AdvancedControlEventArgs eventArgs = e is AdvancedControlEventArgs ? (AdvancedControlEventArgs)e : new AdvancedControlEventArgs();
        if (!(e is AdvancedControlEventArgs))
        {
          eventArgs.OriginalSender = sender;
          eventArgs.OriginalEventArgs = e;
          eventArgs.EventReason = AdvancedControlEventReason.ToolStripButtonExecution;
        }
        GridHitInfo hitInfo = _gridViewMain.CalcHitInfo(((MouseEventArgs)e).Location);
        if (hitInfo.InRow || hitInfo.InRowCell)
        {
          if (RowDoubleClick != null)
          {
            DataRow dataRow = _gridViewMain.GetDataRow(hitInfo.RowHandle);
            if (dataRow != null) BeginInvoke(new MethodInvoker(delegate()
                                                               {
                                                                 RowDoubleClick(this, eventArgs, hitInfo.RowHandle, dataRow, String.IsNullOrEmpty(_key) ? null : dataRow[_key]);
                                                               }));
          }
        }
      }
      catch (Exception ex)
      {
        throw new Exception("Chyba pri spracovávaní dvojkliku na grid\n\n" + ex.Message);
      }
    }

    private void _gridViewMain_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
    {
      // Buttons are refreshed first because the data buttons depend on the selected key.
      UpdateButtonsEnabledStatus();
      if (SelectedRowChanged != null) SelectedRowChanged(this, new AdvancedControlEventArgs(sender, e, AdvancedControlEventReason.UserFocusUpdating));
      // Entering and leaving the filter row are reported from the new and previous handles, so
      // moving from the filter row to a data row raises only AutoFilterRowUnselected.
      if (AutoFilterRowSelected != null && e.FocusedRowHandle == GridControl.AutoFilterRowHandle) AutoFilterRowSelected(this, new AdvancedControlEventArgs(sender, e, AdvancedControlEventReason.UserFocusUpdating));
      if (AutoFilterRowUnselected != null && e.PrevFocusedRowHandle == GridControl.AutoFilterRowHandle) AutoFilterRowUnselected(this, new AdvancedControlEventArgs(sender, e, AdvancedControlEventReason.UserFocusUpdating));
    }

    private void _gridViewMain_RowCountChanged(object sender, EventArgs e)
    {
      // A filter that hides or reveals rows changes which buttons may be enabled.
      UpdateButtonsEnabledStatus();
      if (VisibleRowsCountChanged != null) VisibleRowsCountChanged(this, new AdvancedControlEventArgs(sender, e, AdvancedControlEventReason.UserFocusUpdating));
    }

    private void _gridViewMain_RowStyle(object sender, RowStyleEventArgs e)
    {
      // Only the auto-filter row is styled; HighPriority makes this appearance take precedence
      // over the view's other row appearances.
      if (e.RowHandle == GridControl.AutoFilterRowHandle)
      {
        e.Appearance.AssignInternal(AutoFilterRowAppearance);
        e.HighPriority = true;
      }
    }

    private void _gridViewMain_ColumnWidthChanged(object sender, ColumnEventArgs e)
    {
      // Column width and position changes rerun the same auto-width check as resizing.
      if (!Disposing) _grid_SizeChanged(sender, e);
    }

    private void _gridViewMain_ColumnPositionChanged(object sender, EventArgs e)
    {
      _gridViewMain_ColumnWidthChanged(sender, new ColumnEventArgs((AdvancedGridColumn) sender));
    }

    /// <summary>
    /// Acts only for AdvancedGridColumns in Custom sort mode whose SortEmptyValues is not Standard.
    /// Empty means null, DBNull or empty text. Two empties compare equal; Ascending places an empty
    /// value before a filled one and Descending after it. Example: "" against 5 with Ascending
    /// gives -1.
    /// </summary>
    private void _gridViewMain_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
    {
      try
      {
        if (e.Handled || e.Column.SortMode != ColumnSortMode.Custom) return;
        if (e.Column is AdvancedGridColumn)
        {
          AdvancedGridColumn column = (AdvancedGridColumn) e.Column;
          if (column.SortEmptyValues == AdvancedGridColumnEmptyValuesSortMode.Standard)
          {
            e.Handled = false;
            return;
          }
          if ((e.Value1 == null || Convert.IsDBNull(e.Value1) || String.IsNullOrEmpty(e.Value1.ToString())) && (e.Value2 == null || Convert.IsDBNull(e.Value2) || String.IsNullOrEmpty(e.Value2.ToString())))
          {
            e.Result = 0;
          }
          else if (e.Value1 == null || Convert.IsDBNull(e.Value1) || String.IsNullOrEmpty(e.Value1.ToString()))
          {
            switch (column.SortEmptyValues)
            {
              case AdvancedGridColumnEmptyValuesSortMode.Ascending:
                e.Result = -1;
                break;
              case AdvancedGridColumnEmptyValuesSortMode.Descending:
                e.Result = 1;
                break;
              case AdvancedGridColumnEmptyValuesSortMode.Standard:
              default:
                throw new Exception(@"Chybný alebo neznámy typ zoraďovania prázdnych hodnôt");
            }
          }
          else if (e.Value2 == null || Convert.IsDBNull(e.Value2) || String.IsNullOrEmpty(e.Value2.ToString()))
          {
            switch (column.SortEmptyValues)
            {
              case AdvancedGridColumnEmptyValuesSortMode.Ascending:
                e.Result = 1;
                break;
              case AdvancedGridColumnEmptyValuesSortMode.Descending:
                e.Result = -1;
                break;
              case AdvancedGridColumnEmptyValuesSortMode.Standard:
              default:
                throw new Exception(@"Chybný alebo neznámy typ zoraďovania prázdnych hodnôt");
            }
          }
          else
          {
            // Two filled values are left to the view's normal comparison.
            e.Handled = false;
            return;
          }
          e.Handled = true;
        }
      }
      catch (Exception ex)
      {
        throw new Exception("Chyba pri porovnávaní dvoch hodnôt pri nastavenom špecifickom zoraďovaní hodnôt v stĺpci gridu\n\n" + ex.Message);
      }
    }

    /// <summary>
    /// Fills the cell shrunk by 1 pixel on each side with the column's CellBackColor, then draws
    /// the text with 2 more pixels of side padding. Example: bounds 100×20 give a 98×18 fill and a
    /// 94×18 text area.
    /// </summary>
    private void _gridViewMain_CustomDrawFooterCell(object sender, FooterCellCustomDrawEventArgs e)
    {
      if (!(e.Column is AdvancedGridColumn)) return;
      AdvancedGridColumn column = (AdvancedGridColumn)e.Column;
      Brush brush = e.Cache.GetSolidBrush(column.CellBackColor);
      Rectangle r = e.Bounds;
      r.Inflate(-1, -1);
      e.Graphics.FillRectangle(brush, r);
      r.Inflate(-2, 0);
      e.Appearance.DrawString(e.Cache, e.Info.DisplayText, r);
      e.Handled = true;
    }
    #endregion


    //  grid properties
    #region grid properties

    private void AdvancedColumns_ColumnInsert(AdvancedGridColumn gridColumn, int index)
    {
      // New columns get the auto-width check and, on a read-only grid, the read-only flag.
      _gridViewMain_ColumnWidthChanged(gridColumn, new ColumnEventArgs(gridColumn));
      if (_isReadOnly) gridColumn.OptionsColumn.ReadOnly = true;
    }
    #endregion


    // Advancedgrid toolstrip, context menu events
    #region Advancedgrid toolstrip, context menu events

    private void _toolStripButtonAddNew_Click(object sender, EventArgs e)
    {
      // Keyboard shortcuts pass AdvancedControlEventArgs and keep their reason; real clicks get
      // fresh args marked ToolStripButtonExecution. The grid is focused before the event is
      // raised. The same pattern repeats in the button handlers below.
      AdvancedControlEventArgs eventArgs = e is AdvancedControlEventArgs ? (AdvancedControlEventArgs)e : new AdvancedControlEventArgs();
      if (!(e is AdvancedControlEventArgs))
      {
        eventArgs.OriginalSender = sender;
        eventArgs.OriginalEventArgs = e;
        eventArgs.EventReason = AdvancedControlEventReason.ToolStripButtonExecution;
      }
      FocusGrid();
      if (GridToolStripButtonAddNewClick != null) GridToolStripButtonAddNewClick(this, eventArgs);
    }

    private void _toolStripButtonAddExisting_Click(object sender, EventArgs e)
    {
      AdvancedControlEventArgs eventArgs = e is AdvancedControlEventArgs ? (AdvancedControlEventArgs)e : new AdvancedControlEventArgs();
      if (!(e is AdvancedControlEventArgs))
      {
        eventArgs.OriginalSender = sender;
        eventArgs.OriginalEventArgs = e;
        eventArgs.EventReason = AdvancedControlEventReason.ToolStripButtonExecution;
      }
      FocusGrid();
      if (GridToolStripButtonAddExistingClick != null) GridToolStripButtonAddExistingClick(this, eventArgs);
    }

    private void _toolStripButtonAddCopy_Click(object sender, EventArgs e)
    {
      AdvancedControlEventArgs eventArgs = e is AdvancedControlEventArgs ? (AdvancedControlEventArgs)e : new AdvancedControlEventArgs();
      if (!(e is AdvancedControlEventArgs))
      {
        eventArgs.OriginalSender = sender;
        eventArgs.OriginalEventArgs = e;
        eventArgs.EventReason = AdvancedControlEventReason.ToolStripButtonExecution;
      }
      FocusGrid();
      if (GridToolStripButtonAddCopyClick != null) GridToolStripButtonAddCopyClick(this, eventArgs);
    }

    private void _toolStripButtonEdit_Click(object sender, EventArgs e)
    {
      AdvancedControlEventArgs eventArgs = e is AdvancedControlEventArgs ? (AdvancedControlEventArgs)e : new AdvancedControlEventArgs();
      if (!(e is AdvancedControlEventArgs))
      {
        eventArgs.OriginalSender = sender;
        eventArgs.OriginalEventArgs = e;
        eventArgs.EventReason = AdvancedControlEventReason.ToolStripButtonExecution;
      }
      FocusGrid();
      if (GridToolStripButtonEditClick != null) GridToolStripButtonEditClick(this, eventArgs);
    }

    private void _toolStripButtonEditPL_Click(object sender, EventArgs e)
    {
      AdvancedControlEventArgs eventArgs = e is AdvancedControlEventArgs ? (AdvancedControlEventArgs)e : new AdvancedControlEventArgs();
      if (!(e is AdvancedControlEventArgs))
      {
        eventArgs.OriginalSender = sender;
        eventArgs.OriginalEventArgs = e;
        eventArgs.EventReason = AdvancedControlEventReason.ToolStripButtonExecution;
      }
      FocusGrid();
      if (GridToolStripButtonEditPLClick != null) GridToolStripButtonEditPLClick(this, eventArgs);
    }

    private void _toolStripButtonEditGroups_Click(object sender, EventArgs e)
    {
      AdvancedControlEventArgs eventArgs = e is AdvancedControlEventArgs ? (AdvancedControlEventArgs)e : new AdvancedControlEventArgs();
      if (!(e is AdvancedControlEventArgs))
      {
        eventArgs.OriginalSender = sender;
        eventArgs.OriginalEventArgs = e;
        eventArgs.EventReason = AdvancedControlEventReason.ToolStripButtonExecution;
      }
      FocusGrid();
      if (GridToolStripButtonEditGroupsClick != null) GridToolStripButtonEditGroupsClick(this, eventArgs);
    }

    private void _toolStripButtonDelete_Click(object sender, EventArgs e)
    {
      AdvancedControlEventArgs eventArgs = e is AdvancedControlEventArgs ? (AdvancedControlEventArgs)e : new AdvancedControlEventArgs();
      if (!(e is AdvancedControlEventArgs))
      {
        eventArgs.OriginalSender = sender;
        eventArgs.OriginalEventArgs = e;
        eventArgs.EventReason = AdvancedControlEventReason.ToolStripButtonExecution;
      }
      FocusGrid();
      if (GridToolStripButtonDeleteClick != null) GridToolStripButtonDeleteClick(this, eventArgs);
    }

    private void _toolStripButtonReload_Click(object sender, EventArgs e)
    {
      AdvancedControlEventArgs eventArgs = e is AdvancedControlEventArgs ? (AdvancedControlEventArgs)e : new AdvancedControlEventArgs();
      if (!(e is AdvancedControlEventArgs))
      {
        eventArgs.OriginalSender = sender;
        eventArgs.OriginalEventArgs = e;
        eventArgs.EventReason = AdvancedControlEventReason.ToolStripButtonExecution;
      }
      FocusGrid();
      // GridReloaded follows only when a reload handler exists, right after it returns.
      if (GridToolStripButtonReloadClick != null)
      {
        GridToolStripButtonReloadClick(this, eventArgs);
        if (GridReloaded != null) GridReloaded(this, null);
      }
    }

    private void _toolStripButtonFilter_Click(object sender, EventArgs e)
    {
      try
      {
        AdvancedControlEventArgs eventArgs = e is AdvancedControlEventArgs ? (AdvancedControlEventArgs)e : new AdvancedControlEventArgs();
        if (!(e is AdvancedControlEventArgs))
        {
          eventArgs.OriginalSender = sender;
          eventArgs.OriginalEventArgs = e;
          eventArgs.EventReason = AdvancedControlEventReason.ToolStripButtonExecution;
        }
        bool filterEditorShow = true;
        FocusGrid();
        // With several subscribers the delegate call returns the last handler's result, which
        // alone decides whether the filter editor opens.
        if (GridToolStripButtonFilterClick != null) filterEditorShow = GridToolStripButtonFilterClick(this, eventArgs);
        if (filterEditorShow) _gridViewMain.ShowFilterEditor(null);
      }
      catch (Exception ex)
      {
        throw new Exception("Chyba pri spracovávaní kliknutia na filter\n\n" + ex.Message);
      }
    }

    private void _toolStripMenuItemFilter_Click(object sender, EventArgs e)
    {
      try
      {
        FocusGrid();
        // The preset expression replaces whatever filter is active; the item's Tag must hold an
        // AdvancedGridFilter.
        ActiveFilterExpression = ((AdvancedGridFilter)((ToolStripMenuItem)sender).Tag).Expression;
        UpdateButtonsEnabledStatus();
      }
      catch (Exception ex)
      {
        throw new Exception("Chyba pri aplikovaní zvoleného predvoleného filtra\n\n" + ex.Message);
      }
    }

    private void _toolStripButtonFind_Click(object sender, EventArgs e)
    {
      try
      {
        FocusGrid();
        // Toggles the panel; _grid_Paint then updates the Find button's Checked state.
        if (_gridViewMain.IsFindPanelVisible) _gridViewMain.HideFindPanel();
        else _gridViewMain.ShowFindPanel();
      }
      catch (Exception ex)
      {
        throw new Exception("Chyba pri zobrazovaní vyhľadávacieho poľa\n\n" + ex.Message);
      }
    }

    private void _toolStripButtonPrint_Click(object sender, EventArgs e)
    {
      try
      {
        FocusGrid();
        if (!_grid.IsPrintingAvailable)
        {
          MDIx.ShowMessageBox("Knižnica 'DevExpress.XtraPrinting' nie je nainštalovaná", "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error);
          return;
        }
        _grid.ShowPrintPreview();
      }
      catch (Exception ex)
      {
        throw new Exception("Chyba pri tlači dát.\n\n" + ex.Message);
      }
    }

    private void _toolStripSplitButtonExport_ButtonClick(object sender, EventArgs e)
    {
      FocusGrid();
      // The main part of the split button only opens the dropdown, so choosing a format is always
      // explicit.
      _toolStripSplitButtonExport.ShowDropDown();
    }

    private void _toolStripMenuItemExportExcel_Click(object sender, EventArgs e)
    {
      FocusGrid();
      Export(ExportType.Excel);
    }

    private void _toolStripMenuItemExportPDF_Click(object sender, EventArgs e)
    {
      FocusGrid();
      Export(ExportType.PDF);
    }

    private void _toolStripMenuItemExportRTF_Click(object sender, EventArgs e)
    {
      FocusGrid();
      Export(ExportType.RTF);
    }

    private void _toolStripMenuItemExportHTML_Click(object sender, EventArgs e)
    {
      FocusGrid();
      Export(ExportType.HTML);
    }

    private void _toolStripMenuItemExportCSV_Click(object sender, EventArgs e)
    {
      FocusGrid();
      Export(ExportType.CSV);
    }

    private void _toolStripMenuItemImportExcel_Click(object sender, EventArgs e)
    {
      try
      {
        AdvancedControlEventArgs eventArgs = e is AdvancedControlEventArgs ? (AdvancedControlEventArgs)e : new AdvancedControlEventArgs();
        if (!(e is AdvancedControlEventArgs))
        {
          eventArgs.OriginalSender = sender;
          eventArgs.OriginalEventArgs = e;
          eventArgs.EventReason = AdvancedControlEventReason.ToolStripButtonExecution;
        }
        FocusGrid();
        if (GridToolStripButtomImportExcelClick != null) GridToolStripButtomImportExcelClick(this, eventArgs);
      }
      catch (Exception ex)
      {
        throw new Exception("Chyba pri spracovávaní kliknutia na filter\n\n" + ex.Message);
      }
    }
    #endregion


    // DataSourceTable events
    #region DataSourceTable events

    private void DataSource_TableCleared(object sender, DataTableClearEventArgs e)
    {
      // Clearing the table is reported with a null row and DataRowAction.Nothing, like a rebind.
      if (GridDataChanged != null) GridDataChanged(this, null, DataRowAction.Nothing);
    }

    private void DataSource_TableClearing(object sender, DataTableClearEventArgs e)
    {
      if (GridDataChanging != null) GridDataChanging(this, null, DataRowAction.Nothing);
    }

    private void DataSource_RowDeleted(object sender, DataRowChangeEventArgs e)
    {
      // Row events of the bound table are relayed unchanged with this grid as sender.
      if (GridDataChanged != null) GridDataChanged(this, e.Row, e.Action);
    }

    private void DataSource_RowDeleting(object sender, DataRowChangeEventArgs e)
    {
      if (GridDataChanging != null) GridDataChanging(this, e.Row, e.Action);
    }

    private void DataSource_RowChanged(object sender, DataRowChangeEventArgs e)
    {
      if (GridDataChanged != null) GridDataChanged(this, e.Row, e.Action);
    }

    private void DataSource_RowChanging(object sender, DataRowChangeEventArgs e)
    {
      if (GridDataChanging != null) GridDataChanging(this, e.Row, e.Action);
    }

    private void DataSource_TableNewRow(object sender, DataTableNewRowEventArgs e)
    {
    }
    #endregion


    // Disposing methods
    #region Disposing methods

    protected virtual void AdvancedGrid_Disposed(object sender, EventArgs e)
    {
      try
      {
        // Unbinding through the setter detaches the table events and clears the inner source of
        // the old BindingSource.
        if (DataSource != null) DataSource = null;
      }
      catch (Exception ex)
      {
        throw new Exception("Chyba pri uvoľňovaní pamäte gridu\n\n" + ex.Message);
      }
    }

    protected override void Dispose(bool disposing)
    {
      // The tool strips' MakeDisposeCorrection runs before the designer components and the base
      // class are disposed, all inside one MDIx.MainGuiThreadSafeExecution call.
      MDIx.MainGuiThreadSafeExecution(delegate()
                                      {
                                        if (disposing)
                                        {
                                          _toolStripData.MakeDisposeCorrection();
                                          _toolStripExport.MakeDisposeCorrection();
                                        }
                                        if (disposing && (components != null))
                                        {
                                          components.Dispose();
                                        }
                                        base.Dispose(disposing);
                                      });
    }
    #endregion
  }
}
