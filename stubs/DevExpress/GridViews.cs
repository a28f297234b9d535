// Stand-in for DevExpress XtraGrid views (BaseView, ColumnView, GridView, their options,
// appearances, event args and hit info): the row model of the grid. A view reads the rows of the
// GridControl's data source, filters them (ActiveFilterString, the auto-filter row, the find
// text), sorts them (sorted/grouped columns, CustomColumnSort), keeps the focused and selected
// rows, gives and sets cell values and computes footer summaries. The GridControl shows it.
// Written from the callers in this repository; not DevExpress code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Data.Filtering.Helpers;
using DevExpress.Data.Helpers;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Drawing;
using DevExpress.XtraGrid.Scrolling;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid.Scrolling
{
    public class ScrollInfo
    {
        internal ScrollInfo(bool vScrollVisible, Rectangle vScrollRect) { VScrollVisible = vScrollVisible; VScrollRect = vScrollRect; }
        public bool VScrollVisible { get; }
        public Rectangle VScrollRect { get; }
    }
}

namespace DevExpress.XtraGrid.Drawing
{
    public class GridFooterCellInfoArgs
    {
        internal GridFooterCellInfoArgs(string displayText) { DisplayText = displayText; }
        public string DisplayText { get; set; }
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public class ColumnEventArgs : EventArgs
    {
        public ColumnEventArgs(GridColumn column) { Column = column; }
        public GridColumn Column { get; }
    }

    public delegate void ColumnEventHandler(object sender, ColumnEventArgs e);

    public class CustomColumnSortEventArgs : EventArgs
    {
        internal CustomColumnSortEventArgs(GridColumn column, object value1, object value2) { Column = column; Value1 = value1; Value2 = value2; }
        public GridColumn Column { get; }
        public object Value1 { get; }
        public object Value2 { get; }
        /// <summary>The result for ascending order; the view inverts it for descending.</summary>
        public int Result { get; set; }
        public bool Handled { get; set; }
    }

    public delegate void CustomColumnSortEventHandler(object sender, CustomColumnSortEventArgs e);

    public class CustomDrawEventArgs : EventArgs
    {
        public CustomDrawEventArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject appearance)
        {
            Cache = cache; Bounds = bounds; Appearance = appearance;
        }
        public GraphicsCache Cache { get; }
        public Graphics Graphics => Cache?.Graphics;
        public Rectangle Bounds { get; }
        public AppearanceObject Appearance { get; }
        public bool Handled { get; set; }
    }

    public class RowCellCustomDrawEventArgs : CustomDrawEventArgs
    {
        public RowCellCustomDrawEventArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject appearance, GridColumn column, object cell)
            : base(cache, bounds, appearance) { Column = column; Cell = cell; }
        public GridColumn Column { get; }
        public object Cell { get; }
    }

    public delegate void RowCellCustomDrawEventHandler(object sender, RowCellCustomDrawEventArgs e);

    public class FocusedRowChangedEventArgs : EventArgs
    {
        public FocusedRowChangedEventArgs(int prevFocusedRowHandle, int focusedRowHandle) { PrevFocusedRowHandle = prevFocusedRowHandle; FocusedRowHandle = focusedRowHandle; }
        public int PrevFocusedRowHandle { get; }
        public int FocusedRowHandle { get; }
    }

    public delegate void FocusedRowChangedEventHandler(object sender, FocusedRowChangedEventArgs e);

    /// <summary>A view shown by a GridControl.</summary>
    public class BaseView : Component, ISupportInitialize
    {
        GridControl _gridControl;
        int _updateCount;

        public event EventHandler Click;
        public event EventHandler DoubleClick;

        public string Name { get; set; } = "";
        public BorderStyles BorderStyle { get; set; } = BorderStyles.Default;

        [Browsable(false)]
        public GridControl GridControl { get => _gridControl; set { if (_gridControl != value) SetGridControl(value); } }

        /// <summary>Attaches the view to a grid control (or detaches it with null).</summary>
        protected virtual void SetGridControl(GridControl newControl)
        {
            var old = _gridControl;
            _gridControl = newControl;
            if (old != null && old.MainView == this && old != newControl) old.MainView = null;
            if (newControl != null && newControl.MainView == null) newControl.MainView = this;
            OnGridControlChanged();
        }

        internal virtual void OnGridControlChanged() { }

        public virtual void BeginUpdate() { _updateCount++; }
        public virtual void EndUpdate() { if (_updateCount > 0 && --_updateCount == 0) OnEndUpdate(); }
        internal bool IsUpdating => _updateCount > 0;
        internal virtual void OnEndUpdate() { }

        public virtual bool IsValidRowHandle(int rowHandle) => false;
        public virtual int RowCount => 0;
        public virtual int DataRowCount => 0;

        public void BeginInit() { BeginUpdate(); }
        public void EndInit() { EndUpdate(); }

        internal void RaiseClick(EventArgs e) => Click?.Invoke(this, e);
        internal void RaiseDoubleClick(EventArgs e) => DoubleClick?.Invoke(this, e);
    }

    /// <summary>A view of rows and columns: the row model (filter, sort, focus, selection, values).</summary>
    public class ColumnView : BaseView
    {
        const int Invalid = GridControl.InvalidRowHandle;
        const int FilterRow = GridControl.AutoFilterRowHandle;

        readonly GridColumnCollection _columns;
        readonly Dictionary<string, object> _filterValues = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        readonly HashSet<object> _selected = new HashSet<object>();
        readonly Dictionary<StyleFormatCondition, HashSet<object>> _conditionMatches = new Dictionary<StyleFormatCondition, HashSet<object>>();
        IList _list;
        IBindingList _boundList;
        List<int> _rows = new List<int>();
        bool _rowsDirty = true, _serverDirty = true;
        int _focusedHandle = Invalid, _lastRowCount;
        object _focusedKey;
        GridColumn _focusedColumn;
        string _activeFilter = "", _findText = "";
        bool _findPanelVisible;

        public event EventHandler ColumnPositionChanged;
        public event ColumnEventHandler ColumnWidthChanged;
        public event CustomColumnSortEventHandler CustomColumnSort;
        public event FocusedRowChangedEventHandler FocusedRowChanged;
        public event EventHandler RowCountChanged;

        public ColumnView()
        {
            _columns = CreateColumnCollection();
            FormatConditions.Changed += (s, e) => { _conditionMatches.Clear(); GridControl?.ScheduleRefresh(); };
        }

        protected virtual GridColumnCollection CreateColumnCollection() => new GridColumnCollection(this);

        public GridColumnCollection Columns => _columns;

        public GridColumnReadOnlyCollection VisibleColumns
            => new GridColumnReadOnlyCollection(_columns.Cast<GridColumn>().Select((c, i) => new { c, i })
                   .Where(x => x.c.Visible).OrderBy(x => x.c.VisibleIndex).ThenBy(x => x.i).Select(x => x.c));

        public StyleFormatConditionCollection FormatConditions { get; } = new StyleFormatConditionCollection();

        #region data source and row model

        internal IList List => _list;

        internal override void OnGridControlChanged() => OnDataSourceChanged();

        /// <summary>Reads the data source of the grid control again.</summary>
        internal void OnDataSourceChanged()
        {
            if (_boundList != null) _boundList.ListChanged -= BoundList_ListChanged;
            object ds = GridControl?.DataSource;
            _list = ds == null ? null : ds as IList ?? ListBindingHelper.GetList(ds) as IList;
            _boundList = _list as IBindingList;
            if (_boundList != null) _boundList.ListChanged += BoundList_ListChanged;
            _selected.Clear();
            _serverDirty = true;
            if (_list != null && this is GridView gv && gv.OptionsBehavior.AutoPopulateColumns && _columns.Count == 0) PopulateColumns();
            OnDataChanged();
        }

        void BoundList_ListChanged(object sender, ListChangedEventArgs e)
        {
            if (e.ListChangedType == ListChangedType.PropertyDescriptorAdded || e.ListChangedType == ListChangedType.PropertyDescriptorChanged
                || e.ListChangedType == ListChangedType.PropertyDescriptorDeleted)
                GridControl?.ScheduleLayout();
            OnDataChanged();
        }

        void PopulateColumns()
        {
            var props = ListBindingHelper.GetListItemProperties(_list);
            BeginUpdate();
            try { foreach (PropertyDescriptor p in props) _columns.AddField(p.Name).Caption = p.DisplayName; }
            finally { EndUpdate(); }
        }

        /// <summary>Marks the rows for a rebuild (data, filter or sort changed).</summary>
        internal void OnDataChanged()
        {
            _rowsDirty = true;
            _serverDirty = true;
            _conditionMatches.Clear();
            if (!IsUpdating) GridControl?.ScheduleRefresh();
        }

        internal void OnColumnsChanged()
        {
            if (!IsUpdating) GridControl?.ScheduleLayout();
            _rowsDirty = true;
        }

        internal void OnColumnLayoutChanged(GridColumn column) => OnColumnsChanged();

        internal void OnColumnWidthChanged(GridColumn column)
        {
            if (!IsUpdating) GridControl?.ScheduleLayout();
        }

        internal void RaiseColumnWidthChanged(GridColumn column) => ColumnWidthChanged?.Invoke(this, new ColumnEventArgs(column));
        internal void RaiseColumnPositionChanged(GridColumn column) => ColumnPositionChanged?.Invoke(column, EventArgs.Empty);

        internal override void OnEndUpdate()
        {
            GridControl?.ScheduleLayout();
            GridControl?.ScheduleRefresh();
        }

        static object KeyOf(object item) => (item as DataRowView)?.Row ?? item;

        internal object GetItem(int handle)
        {
            EnsureRows();
            if (handle < 0 || handle >= _rows.Count || _list == null || _rows[handle] >= _list.Count) return null;
            try { return _list[_rows[handle]]; } catch (Exception) { return null; }
        }

        /// <summary>Rebuilds the visible rows if anything changed.</summary>
        internal void EnsureRows()
        {
            if (!_rowsDirty) return;
            _rowsDirty = false;
            var rows = new List<int>();
            if (_list is IListServer server)
            {
                if (_serverDirty)
                {
                    _serverDirty = false;
                    var sort = SortColumns().Select(c => new ServerModeOrderDescriptor(CriteriaOperator.FromField(c.FieldName), c.SortOrder == ColumnSortOrder.Descending)).ToList();
                    try { server.Apply(ConvertGridFilterToDataFilter(GetGridCriteria()), sort, 0, null, null); }
                    catch (Exception) { }
                }
                for (int i = 0; i < server.Count; i++) rows.Add(i);
            }
            else if (_list != null)
            {
                int count = _list.Count;
                for (int i = 0; i < count; i++) rows.Add(i);
                CriteriaOperator filter = null;
                try { filter = ConvertGridFilterToDataFilter(GetGridCriteria()); } catch (Exception) { }
                if (!ReferenceEquals(filter, null)) rows = Filter(rows, filter.Where);
                Sort(rows);
            }
            _rows = rows;
            _serverDirty = false;
            CalculateSummaries();

            // Keep the focused row on the same record; otherwise on the same position.
            int prev = _focusedHandle;
            if (prev != FilterRow)
            {
                int handle = Invalid;
                if (_focusedKey != null)
                    for (int i = 0; i < _rows.Count; i++)
                        if (Equals(KeyOf(SafeItem(_rows[i])), _focusedKey)) { handle = i; break; }
                if (handle == Invalid && _rows.Count > 0) handle = prev == Invalid ? 0 : Math.Max(0, Math.Min(prev, _rows.Count - 1));
                _focusedHandle = handle;
                _focusedKey = handle == Invalid ? null : KeyOf(SafeItem(_rows[handle]));
                if (handle != prev) FocusedRowChanged?.Invoke(this, new FocusedRowChangedEventArgs(prev, handle));
            }
            if (_rows.Count != _lastRowCount)
            {
                _lastRowCount = _rows.Count;
                RowCountChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        object SafeItem(int index)
        {
            try { return index < _list.Count ? _list[index] : null; } catch (Exception) { return null; }
        }

        List<int> Filter(List<int> rows, string where)
        {
            if (rows.Count == 0) return rows;
            var first = SafeItem(rows[0]);
            DataTable table = (first as DataRowView)?.Row.Table ?? (first as DataRow)?.Table;
            try
            {
                if (table != null)
                {
                    var match = new HashSet<DataRow>(table.Select(where));
                    return rows.Where(i => { var r = (SafeItem(i) as DataRowView)?.Row ?? SafeItem(i) as DataRow; return r != null && match.Contains(r); }).ToList();
                }
                var evaluator = new ExpressionEvaluator(ListBindingHelper.GetListItemProperties(_list), new CriteriaOperator(where));
                return rows.Where(i => evaluator.Fit(SafeItem(i))).ToList();
            }
            catch (Exception) { return rows; }
        }

        /// <summary>
        /// Grouped columns only become the leading sort keys; this stub builds no group rows,
        /// unlike the DevExpress GridView, whose group rows have negative handles and are counted
        /// in RowCount.
        /// </summary>
        IEnumerable<GridColumn> SortColumns()
            => _columns.Cast<GridColumn>().Where(c => c.GroupIndex >= 0).OrderBy(c => c.GroupIndex)
               .Concat(_columns.Cast<GridColumn>().Where(c => c.GroupIndex < 0 && c.SortIndex >= 0 && c.SortOrder != ColumnSortOrder.None).OrderBy(c => c.SortIndex));

        void Sort(List<int> rows)
        {
            var keys = SortColumns().ToList();
            if (keys.Count == 0 || rows.Count < 2) return;
            var values = keys.Select(c => rows.ToDictionary(i => i, i => FieldAccess.GetValue(SafeItem(i), c.FieldName))).ToList();
            rows.Sort((a, b) =>
            {
                for (int k = 0; k < keys.Count; k++)
                {
                    var column = keys[k];
                    object v1 = values[k][a], v2 = values[k][b];
                    int r;
                    bool desc = column.SortOrder == ColumnSortOrder.Descending;
                    if (column.SortMode == ColumnSortMode.Custom && CustomColumnSort != null)
                    {
                        var e = new CustomColumnSortEventArgs(column, v1, v2);
                        CustomColumnSort(this, e);
                        r = e.Handled ? e.Result : CompareValues(v1, v2);
                    }
                    else if (column.SortMode == ColumnSortMode.DisplayText)
                        r = string.Compare(column.DisplayFormat.Format(v1), column.DisplayFormat.Format(v2), StringComparison.CurrentCultureIgnoreCase);
                    else r = CompareValues(v1, v2);
                    if (desc) r = -r;
                    if (r != 0) return r;
                }
                return a.CompareTo(b);
            });
        }

        internal static int CompareValues(object a, object b)
        {
            bool na = a == null || a is DBNull, nb = b == null || b is DBNull;
            if (na || nb) return na == nb ? 0 : na ? -1 : 1;
            if (a is string sa && b is string sb) return string.Compare(sa, sb, StringComparison.CurrentCultureIgnoreCase);
            if (a.GetType() == b.GetType() && a is IComparable ca) return ca.CompareTo(b);
            try { return Convert.ToDecimal(a).CompareTo(Convert.ToDecimal(b)); }
            catch (Exception) { return string.Compare(Convert.ToString(a), Convert.ToString(b), StringComparison.CurrentCultureIgnoreCase); }
        }

        void CalculateSummaries()
        {
            foreach (GridColumn c in _columns)
                if (c.SummaryItem.SummaryType != SummaryItemType.None)
                    c.SummaryItem.Calculate(_rows.Select(i => FieldAccess.GetValue(SafeItem(i), string.IsNullOrEmpty(c.SummaryItem.FieldName) ? c.FieldName : c.SummaryItem.FieldName)));
        }

        /// <summary>True when the row matches the format condition.</summary>
        internal bool MatchesCondition(StyleFormatCondition condition, int handle)
        {
            // Only expression conditions are matched in this stub; a condition such as Equal or
            // Between with Value1 and Value2 never matches here, while the DevExpress grid applies
            // those too.
            if (condition.Condition != FormatConditionEnum.Expression || string.IsNullOrWhiteSpace(condition.Expression)) return false;
            if (!_conditionMatches.TryGetValue(condition, out var set))
            {
                set = new HashSet<object>();
                try
                {
                    var where = CriteriaOperator.FromFilterString(condition.Expression).Where;
                    var rows = Filter(_rows.ToList(), where);
                    if (rows.Count == _rows.Count && _rows.Count > 0 && !ConditionHolds(where)) rows.Clear();
                    foreach (var i in rows) set.Add(KeyOf(SafeItem(i)));
                }
                catch (Exception) { }
                _conditionMatches[condition] = set;
            }
            return set.Contains(KeyOf(GetItem(handle)));
        }

        // Filter() returns all rows when an expression cannot be evaluated; this tells that apart.
        bool ConditionHolds(string where)
        {
            var first = SafeItem(_rows[0]);
            DataTable table = (first as DataRowView)?.Row.Table ?? (first as DataRow)?.Table;
            if (table == null) return true;
            try { table.Select(where); return true; } catch (Exception) { return false; }
        }

        #endregion

        #region filtering

        public string ActiveFilterString
        {
            get => _activeFilter;
            set { _activeFilter = value ?? ""; OnDataChanged(); }
        }

        public string FindFilterText => _findText;

        public void ApplyFindFilter(string text)
        {
            _findText = text ?? "";
            OnDataChanged();
            GridControl?.OnFindTextChanged();
        }

        public bool IsFindPanelVisible => _findPanelVisible;

        public void ShowFindPanel() { _findPanelVisible = true; GridControl?.ScheduleLayout(); GridControl?.FocusFindBox(); }

        public void HideFindPanel()
        {
            _findPanelVisible = false;
            if (_findText.Length > 0) ApplyFindFilter("");
            GridControl?.ScheduleLayout();
        }

        /// <summary>Lets the user edit the filter string in a small dialog.</summary>
        public void ShowFilterEditor(GridColumn column)
        {
            // The column argument is ignored in this stub; DevExpress opens its filter editor with
            // that column as the default for new conditions.
            using (var form = new Form { Text = "Filter", FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterParent, Width = 520, Height = 150, MinimizeBox = false, MaximizeBox = false })
            {
                var box = new TextBox { Text = _activeFilter, Left = 10, Top = 12, Width = 485, Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right };
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 330, Top = 50, Width = 75 };
                var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 420, Top = 50, Width = 75 };
                form.Controls.AddRange(new Control[] { box, ok, cancel });
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                if (form.ShowDialog(GridControl?.FindForm()) == DialogResult.OK) ActiveFilterString = box.Text;
            }
        }

        /// <summary>The filter of the grid itself: the filter string and the auto-filter row.</summary>
        CriteriaOperator GetGridCriteria()
        {
            CriteriaOperator result = CriteriaOperator.FromFilterString(_activeFilter);
            foreach (var kv in _filterValues)
            {
                var column = _columns[kv.Key];
                var where = AutoFilterWhere(kv.Key, kv.Value, column?.OptionsFilter.AutoFilterCondition ?? AutoFilterCondition.Default);
                if (where != null) result = result & new CriteriaOperator(where);
            }
            return result;
        }

        static string AutoFilterWhere(string field, object value, AutoFilterCondition condition)
        {
            if (value == null || value is DBNull) return null;
            string col = "[" + field.Replace("]", "\\]") + "]";
            if (value is bool b) return col + " = " + (b ? "true" : "false");
            string text = Convert.ToString(value, CultureInfo.CurrentCulture);
            if (text.Length == 0) return null;
            switch (condition)
            {
                case AutoFilterCondition.Equals:
                    if (value is string) return col + " = " + FilterSyntax.Quote(text);
                    if (value is DateTime d) return col + " = #" + d.ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture) + "#";
                    return col + " = " + Convert.ToString(value, CultureInfo.InvariantCulture);
                case AutoFilterCondition.Contains:
                    return "CONVERT(" + col + ", 'System.String') LIKE '%" + FilterSyntax.EscapeLike(text) + "%'";
                default:
                    return "CONVERT(" + col + ", 'System.String') LIKE '" + FilterSyntax.EscapeLike(text) + "%'";
            }
        }

        /// <summary>Converts the grid filter to the filter applied to the data; the base adds the find text.</summary>
        protected virtual CriteriaOperator ConvertGridFilterToDataFilter(CriteriaOperator criteria)
        {
            if (string.IsNullOrWhiteSpace(_findText)) return criteria;
            var results = new FindSearchParser().Parse(_findText, GetFindToColumnsCollection());
            results.AppendColumnFieldPrefixes();
            return DxFtsContainsHelper.Create(results) & criteria;
        }

        /// <summary>The fields the find panel searches: the visible columns.</summary>
        protected virtual ICollection GetFindToColumnsCollection()
            => VisibleColumns.Where(c => !string.IsNullOrEmpty(c.FieldName)).Select(c => c.FieldName).ToList();

        #endregion

        #region rows, focus and selection

        public override int RowCount { get { EnsureRows(); return _rows.Count; } }
        /// <summary>
        /// RowCount and DataRowCount are always equal here because no group rows exist; in the
        /// DevExpress GridView, RowCount also counts group rows.
        /// </summary>
        public override int DataRowCount { get { EnsureRows(); return _rows.Count; } }

        public override bool IsValidRowHandle(int rowHandle)
        {
            EnsureRows();
            if (rowHandle == FilterRow) return this is GridView gv && gv.OptionsView.ShowAutoFilterRow;
            return rowHandle >= 0 && rowHandle < _rows.Count;
        }

        public int GetNextVisibleRow(int rowHandle)
        {
            EnsureRows();
            return rowHandle >= 0 && rowHandle + 1 < _rows.Count ? rowHandle + 1 : Invalid;
        }

        public int GetDataSourceRowIndex(int rowHandle)
        {
            EnsureRows();
            return rowHandle >= 0 && rowHandle < _rows.Count ? _rows[rowHandle] : Invalid;
        }

        public DataRow GetDataRow(int rowHandle)
        {
            var item = GetItem(rowHandle);
            return (item as DataRowView)?.Row ?? item as DataRow;
        }

        public int FocusedRowHandle
        {
            get { EnsureRows(); return _focusedHandle; }
            set
            {
                EnsureRows();
                int handle = value == FilterRow ? FilterRow : value >= 0 && value < _rows.Count ? value : _rows.Count > 0 && value >= _rows.Count ? _rows.Count - 1 : Invalid;
                SetFocusedRow(handle, true);
            }
        }

        internal void SetFocusedRow(int handle, bool updateDisplay)
        {
            int prev = _focusedHandle;
            _focusedHandle = handle;
            _focusedKey = handle >= 0 ? KeyOf(GetItem(handle)) : null;
            if (prev != handle) FocusedRowChanged?.Invoke(this, new FocusedRowChangedEventArgs(prev, handle));
            if (updateDisplay) GridControl?.ScheduleRefresh();
        }

        public GridColumn FocusedColumn
        {
            get => _focusedColumn != null && _focusedColumn.View == this ? _focusedColumn : VisibleColumns.FirstOrDefault();
            set { _focusedColumn = value; GridControl?.ScheduleRefresh(); }
        }

        public object FocusedValue => FocusedColumn == null ? null : GetRowCellValue(FocusedRowHandle, FocusedColumn);

        public void MoveFirst() { if (RowCount > 0) FocusedRowHandle = 0; }
        public void MoveLast() { if (RowCount > 0) FocusedRowHandle = RowCount - 1; }

        public void SelectRow(int rowHandle)
        {
            var item = GetItem(rowHandle);
            if (item != null && _selected.Add(KeyOf(item))) GridControl?.ScheduleRefresh();
        }

        public void UnselectRow(int rowHandle)
        {
            var item = GetItem(rowHandle);
            if (item != null && _selected.Remove(KeyOf(item))) GridControl?.ScheduleRefresh();
        }

        internal void ClearSelection() { _selected.Clear(); }

        internal bool IsRowSelected(int rowHandle)
        {
            var item = GetItem(rowHandle);
            return item != null && (_selected.Contains(KeyOf(item)) || _selected.Count == 0 && rowHandle == _focusedHandle);
        }

        /// <summary>The selected rows; without an explicit selection, the focused row.</summary>
        public int[] GetSelectedRows()
        {
            EnsureRows();
            if (_selected.Count == 0) return _focusedHandle >= 0 ? new[] { _focusedHandle } : new int[0];
            var result = new List<int>();
            for (int i = 0; i < _rows.Count; i++) if (_selected.Contains(KeyOf(SafeItem(_rows[i])))) result.Add(i);
            return result.ToArray();
        }

        public int SelectedRowsCount => GetSelectedRows().Length;

        #endregion

        #region cell values

        public object GetRowCellValue(int rowHandle, GridColumn column) => column == null ? null : GetRowCellValue(rowHandle, column.FieldName);

        public object GetRowCellValue(int rowHandle, string fieldName)
        {
            if (rowHandle == FilterRow) return _filterValues.TryGetValue(fieldName ?? "", out var v) ? v : null;
            var item = GetItem(rowHandle);
            return item == null ? null : FieldAccess.GetValue(item, fieldName);
        }

        public void SetRowCellValue(int rowHandle, string fieldName, object value)
        {
            if (rowHandle == FilterRow)
            {
                if (value == null || value is DBNull || value is string s && s.Length == 0) _filterValues.Remove(fieldName);
                else _filterValues[fieldName] = ConvertFilterValue(fieldName, value);
                OnDataChanged();
                return;
            }
            var item = GetItem(rowHandle);
            if (item != null && FieldAccess.SetValue(item, fieldName, value)) OnDataChanged();
        }

        object ConvertFilterValue(string fieldName, object value)
        {
            var first = _list != null && _list.Count > 0 ? SafeItem(0) : null;
            var table = (first as DataRowView)?.Row.Table;
            var column = table != null && table.Columns.Contains(fieldName) ? table.Columns[fieldName] : null;
            if (column == null || value is bool) return value;
            try { return FieldAccess.ConvertTo(value, column.DataType) ?? value; } catch (Exception) { return value; }
        }

        public string GetRowCellDisplayText(int rowHandle, GridColumn column)
        {
            if (column == null) return "";
            return GetDisplayText(column, GetRowCellValue(rowHandle, column));
        }

        internal static string GetDisplayText(GridColumn column, object value)
        {
            if (value == null || value is DBNull) return "";
            if (value is bool b) return b.ToString();
            var format = column.DisplayFormat;
            if (string.IsNullOrEmpty(format.FormatString) && column.ColumnEdit != null) format = column.ColumnEdit.DisplayFormat;
            if (string.IsNullOrEmpty(format.FormatString) && value is DateTime d) return d.TimeOfDay == TimeSpan.Zero ? d.ToString("d") : d.ToString("g");
            return format.Format(value);
        }

        /// <summary>Sizes the visible columns to their header and cell texts.</summary>
        public void BestFitColumns()
        {
            EnsureRows();
            // A BestFitMaxRowCount of -1 makes DevExpress measure every row; this stub caps the
            // count at 1000 rows instead.
            int maxRows = this is GridView gv && gv.BestFitMaxRowCount > 0 ? gv.BestFitMaxRowCount : 1000;
            var font = GridControl?.Font ?? SystemFonts.DefaultFont;
            foreach (var column in VisibleColumns)
            {
                int width = TextRenderer.MeasureText(column.HeaderText, column.AppearanceHeader.Font ?? font).Width + 24;
                var cellFont = column.AppearanceCell.Font ?? font;
                for (int i = 0; i < _rows.Count && i < maxRows; i++)
                {
                    string text = GetRowCellDisplayText(i, column);
                    if (text.StartsWith("{\\rtf")) text = GridControl.RtfToText(text);
                    int nl = text.IndexOf('\n');
                    if (nl >= 0) text = text.Substring(0, nl);
                    width = Math.Max(width, TextRenderer.MeasureText(text, cellFont).Width + 10);
                }
                if (column.ColumnEdit is RepositoryItemCheckEdit) width = Math.Max(width, 40);
                if (column.MaxWidth > 0) width = Math.Min(width, column.MaxWidth);
                column.Width = Math.Max(width, column.MinWidth);
            }
        }

        #endregion
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    using DevExpress.XtraGrid.Views.Base;

    public enum GroupFooterShowMode { Hidden, VisibleIfExpanded, VisibleAlways }

    public class GridOptionsBehavior
    {
        internal Action Changed;
        bool _editable = true, _readOnly;
        public DefaultBoolean AllowAddRows { get; set; } = DefaultBoolean.Default;
        public DefaultBoolean AllowDeleteRows { get; set; } = DefaultBoolean.Default;
        public bool AllowIncrementalSearch { get; set; }
        public bool AutoExpandAllGroups { get; set; }
        public bool AutoPopulateColumns { get; set; } = true;
        public bool AutoUpdateTotalSummary { get; set; } = true;
        public bool Editable { get => _editable; set { _editable = value; Changed?.Invoke(); } }
        public bool FocusLeaveOnTab { get; set; }
        public bool ReadOnly { get => _readOnly; set { _readOnly = value; Changed?.Invoke(); } }
    }

    public class GridOptionsNavigation
    {
        public bool AutoMoveRowFocus { get; set; } = true;
    }

    public class GridOptionsSelection
    {
        public bool EnableAppearanceFocusedCell { get; set; } = true;
    }

    public class GridOptionsView
    {
        internal Action Changed;
        bool _autoFilterRow, _footer, _autoWidth = true;
        public bool AllowCellMerge { get; set; }
        public bool ColumnAutoWidth { get => _autoWidth; set { if (_autoWidth == value) return; _autoWidth = value; Changed?.Invoke(); } }
        public bool EnableAppearanceEvenRow { get; set; }
        public bool EnableAppearanceOddRow { get; set; }
        public FilterButtonShowMode HeaderFilterButtonShowMode { get; set; } = FilterButtonShowMode.Default;
        public bool RowAutoHeight { get; set; }
        public bool ShowAutoFilterRow { get => _autoFilterRow; set { if (_autoFilterRow == value) return; _autoFilterRow = value; Changed?.Invoke(); } }
        public bool ShowFooter { get => _footer; set { if (_footer == value) return; _footer = value; Changed?.Invoke(); } }
        public bool ShowGroupPanel { get; set; } = true;
        public bool ShowIndicator { get; set; } = true;
    }

    public class GridViewAppearances
    {
        public AppearanceObject EvenRow { get; } = new AppearanceObject();
        public AppearanceObject OddRow { get; } = new AppearanceObject();
        public AppearanceObject FocusedRow { get; } = new AppearanceObject();
        public AppearanceObject HideSelectionRow { get; } = new AppearanceObject();
    }

    public class RowStyleEventArgs : EventArgs
    {
        public RowStyleEventArgs(int rowHandle, AppearanceObject appearance) { RowHandle = rowHandle; Appearance = appearance; }
        public int RowHandle { get; }
        public AppearanceObject Appearance { get; }
        public bool HighPriority { get; set; }
    }

    public delegate void RowStyleEventHandler(object sender, RowStyleEventArgs e);

    public class FooterCellCustomDrawEventArgs : CustomDrawEventArgs
    {
        public FooterCellCustomDrawEventArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject appearance, GridColumn column, GridFooterCellInfoArgs info)
            : base(cache, bounds, appearance) { Column = column; Info = info; }
        public GridColumn Column { get; }
        public GridFooterCellInfoArgs Info { get; }
    }

    public delegate void FooterCellCustomDrawEventHandler(object sender, FooterCellCustomDrawEventArgs e);

    /// <summary>The table view of a grid.</summary>
    public class GridView : ColumnView
    {
        public GridView() : this(null) { }

        public GridView(GridControl gridControl)
        {
            OptionsView.Changed = () => GridControl?.ScheduleLayout();
            OptionsBehavior.Changed = () => GridControl?.ScheduleLayout();
            if (gridControl != null) SetGridControl(gridControl);
        }

        public event FooterCellCustomDrawEventHandler CustomDrawFooterCell;
        public event RowCellCustomDrawEventHandler CustomDrawCell;
        public event RowStyleEventHandler RowStyle;

        public GridViewAppearances Appearance { get; } = new GridViewAppearances();
        public GridOptionsBehavior OptionsBehavior { get; } = new GridOptionsBehavior();
        public GridOptionsNavigation OptionsNavigation { get; } = new GridOptionsNavigation();
        public GridOptionsSelection OptionsSelection { get; } = new GridOptionsSelection();
        public GridOptionsView OptionsView { get; } = new GridOptionsView();
        public GridGroupSummaryItemCollection GroupSummary { get; } = new GridGroupSummaryItemCollection();
        public int BestFitMaxRowCount { get; set; } = -1;
        public GroupFooterShowMode GroupFooterShowMode { get; set; } = GroupFooterShowMode.VisibleIfExpanded;

        /// <summary>Where a point (in grid-control coordinates) lies.</summary>
        public GridHitInfo CalcHitInfo(Point pt) => GridControl?.CalcHitInfo(pt) ?? new GridHitInfo();

        /// <summary>The vertical scroll bar of the grid (read by name).</summary>
        protected ScrollInfo ScrollInfo => GridControl?.GetScrollInfo() ?? new ScrollInfo(false, Rectangle.Empty);

        internal void RaiseRowStyle(RowStyleEventArgs e) => RowStyle?.Invoke(this, e);
        internal bool RaiseCustomDrawFooterCell(FooterCellCustomDrawEventArgs e) { CustomDrawFooterCell?.Invoke(this, e); return e.Handled; }
        internal bool RaiseCustomDrawCell(RowCellCustomDrawEventArgs e) { CustomDrawCell?.Invoke(this, e); return e.Handled; }
    }
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    public enum GridHitTest { None, EmptyRow, Column, ColumnPanel, Row, RowCell, FilterPanel, GroupPanel, Footer }

    public class GridHitInfo
    {
        public GridHitTest HitTest { get; internal set; } = GridHitTest.None;
        public GridColumn Column { get; internal set; }
        public int RowHandle { get; internal set; } = GridControl.InvalidRowHandle;
        public bool InColumn => HitTest == GridHitTest.Column;
        public bool InColumnPanel => HitTest == GridHitTest.Column || HitTest == GridHitTest.ColumnPanel;
        public bool InFilterPanel => HitTest == GridHitTest.FilterPanel;
        /// <summary>
        /// Always false in this stub, since no hit test ever reports a column in the group panel;
        /// in DevExpress it is true over a grouped column's header there.
        /// </summary>
        public bool InGroupColumn => false;
        public bool InGroupPanel => HitTest == GridHitTest.GroupPanel;
        public bool InRow => HitTest == GridHitTest.Row || HitTest == GridHitTest.RowCell;
        public bool InRowCell => HitTest == GridHitTest.RowCell;
    }

    /// <summary>A cell being drawn: its editor, its text and where the value goes.</summary>
    public class GridCellInfo
    {
        public Rectangle CellValueRect { get; set; }
        public RepositoryItem Editor { get; set; }
        public BaseEditViewInfo ViewInfo { get; set; }
    }
}

namespace DevExpress.XtraGrid.Blending { internal static class NamespaceMarker { } }
namespace DevExpress.XtraGrid.Views.BandedGrid { internal static class NamespaceMarker { } }
namespace DevExpress.XtraGrid.Views.Base.ViewInfo { internal static class NamespaceMarker { } }
namespace DevExpress.XtraGrid.Views.Layout { internal static class NamespaceMarker { } }
namespace DevExpress.XtraGrid.Views.Layout.Events { internal static class NamespaceMarker { } }
namespace DevExpress.XtraGrid.Views.Layout.ViewInfo { internal static class NamespaceMarker { } }
