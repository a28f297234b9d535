// Stand-in for DevExpress XtraGrid GridControl (with EditorContainer, ViewRepositoryCollection,
// GridEditorContainerHelper): shows its main GridView in a virtual-mode DataGridView (headers,
// rows, the auto-filter row, a find panel and a summary footer), keeps the view's focus and
// selection in step with the user, and exports/prints the visible rows. Written from the callers
// in this repository; not DevExpress code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Drawing;
using DevExpress.XtraGrid.Scrolling;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid
{
    /// <summary>A control that hosts in-place editors and passes their keys on.</summary>
    public class EditorContainer : BaseControl
    {
        public event KeyEventHandler EditorKeyDown;
        public event KeyEventHandler EditorKeyUp;
        public event KeyPressEventHandler EditorKeyPress;

        internal void RaiseEditorKeyDown(KeyEventArgs e) => EditorKeyDown?.Invoke(this, e);
        internal void RaiseEditorKeyUp(KeyEventArgs e) => EditorKeyUp?.Invoke(this, e);
        internal void RaiseEditorKeyPress(KeyPressEventArgs e) => EditorKeyPress?.Invoke(this, e);
    }

    public class ViewRepositoryCollection : CollectionBase
    {
        public BaseView this[int index] => (BaseView)List[index];
        public void AddRange(BaseView[] views) { foreach (var v in views) if (!List.Contains(v)) List.Add(v); }
    }

    /// <summary>Draws a cell's editor text.</summary>
    public class GridEditorContainerHelper
    {
        readonly GridControl _grid;
        public GridEditorContainerHelper(GridControl grid) { _grid = grid; }

        /// <summary>
        /// Draws only the display text, converted from RTF to plain text when needed, using the
        /// given appearance. DevExpress draws the cell through the repository item's own painter,
        /// so check marks, images and editor buttons are drawn there but not in this stub.
        /// </summary>
        public void DrawCellEdit(GraphicsInfoArgs info, RepositoryItem item, BaseEditViewInfo viewInfo, AppearanceObject appearance, Point offset)
        {
            if (info?.Graphics == null) return;
            string text = viewInfo?.DisplayText ?? "";
            if (text.StartsWith("{\\rtf")) text = GridControl.RtfToText(text);
            var bounds = new Rectangle(offset, new Size(Math.Max(0, info.Bounds.Right - offset.X), Math.Max(0, info.Bounds.Bottom - offset.Y)));
            (appearance ?? new AppearanceObject()).DrawString(info.Cache, text, bounds);
        }
    }

    /// <summary>The grid: shows the rows of its MainView.</summary>
    public class GridControl : EditorContainer, ISupportInitialize
    {
        public const int InvalidRowHandle = -2147483648;
        public const int AutoFilterRowHandle = -2147483646;

        readonly InnerGrid _dgv;
        readonly Panel _findPanel, _footer;
        readonly TextBox _findBox;
        BaseView _mainView;
        object _dataSource;
        int _updateCount;
        bool _layoutPending, _refreshPending, _syncing;
        readonly HashSet<Control> _hookedEditors = new HashSet<Control>();
        static readonly Dictionary<string, string> _rtfCache = new Dictionary<string, string>();
        static RichTextBox _rtfBox;

        /// <summary>A data row was clicked or Enter was pressed on it (used by look-up editors).</summary>
        internal event EventHandler<int> RowActivated;
        /// <summary>A key in the find box (used by look-up editors).</summary>
        internal event KeyEventHandler FindBoxKeyDown;

        public GridControl()
        {
            SetStyle(ControlStyles.Selectable, true);
            _dgv = new InnerGrid
            {
                Dock = DockStyle.Fill, VirtualMode = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false,
                AllowUserToOrderColumns = true, AllowUserToResizeRows = false, RowHeadersVisible = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect, MultiSelect = false, ReadOnly = false,
                BackgroundColor = SystemColors.Window, BorderStyle = System.Windows.Forms.BorderStyle.None,
                AutoGenerateColumns = false, EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2,
                ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing,
            };
            _dgv.RowTemplate.Height = 20;
            _dgv.DefaultCellStyle.SelectionForeColor = SystemColors.ControlText;
            _findBox = new TextBox { Dock = DockStyle.Fill };
            var findLabel = new Label { Text = "Find:", Dock = DockStyle.Left, Width = 40, TextAlign = ContentAlignment.MiddleLeft };
            var findClose = new Button { Text = "X", Dock = DockStyle.Right, Width = 24, TabStop = false };
            _findPanel = new Panel { Dock = DockStyle.Top, Height = 26, Padding = new Padding(3), Visible = false, BackColor = SystemColors.Control };
            _findPanel.Controls.Add(_findBox);
            _findPanel.Controls.Add(findLabel);
            _findPanel.Controls.Add(findClose);
            _footer = new DoubleBufferedPanel { Dock = DockStyle.Bottom, Height = 22, Visible = false, BackColor = SystemColors.Control };
            Controls.Add(_dgv);
            Controls.Add(_footer);
            Controls.Add(_findPanel);

            findClose.Click += (s, e) => (MainView as ColumnView)?.HideFindPanel();
            _findBox.TextChanged += (s, e) => { if (!_syncing) (MainView as ColumnView)?.ApplyFindFilter(_findBox.Text); };
            _findBox.KeyDown += FindBox_KeyDown;
            _footer.Paint += Footer_Paint;
            _dgv.CellValueNeeded += Dgv_CellValueNeeded;
            _dgv.CellValuePushed += Dgv_CellValuePushed;
            _dgv.CellFormatting += Dgv_CellFormatting;
            _dgv.CellPainting += Dgv_CellPainting;
            _dgv.CellBeginEdit += Dgv_CellBeginEdit;
            _dgv.CurrentCellChanged += Dgv_CurrentCellChanged;
            _dgv.CurrentCellDirtyStateChanged += (s, e) => { if (_dgv.IsCurrentCellDirty && _dgv.CurrentCell is DataGridViewCheckBoxCell) _dgv.CommitEdit(DataGridViewDataErrorContexts.Commit); };
            _dgv.ColumnHeaderMouseClick += Dgv_ColumnHeaderMouseClick;
            _dgv.ColumnWidthChanged += Dgv_ColumnWidthChanged;
            _dgv.ColumnDisplayIndexChanged += Dgv_ColumnDisplayIndexChanged;
            _dgv.Scroll += (s, e) => _footer.Invalidate();
            _dgv.DataError += (s, e) => e.ThrowException = false;
            _dgv.EditingControlShowing += Dgv_EditingControlShowing;
            _dgv.MouseClick += (s, e) => { View?.RaiseClick(ToGrid(e)); RaiseRowActivatedAt(e.Location, e.Button); };
            _dgv.MouseDoubleClick += (s, e) => View?.RaiseDoubleClick(ToGrid(e));
            _dgv.KeyDown += Dgv_KeyDown;
            _dgv.KeyUp += (s, e) => OnKeyUp(e);
            _dgv.KeyPress += (s, e) => OnKeyPress(e);
            _dgv.GotFocus += (s, e) => OnGotFocus(e);
            _dgv.Paint += (s, e) => OnPaint(e);
        }

        sealed class InnerGrid : DataGridView
        {
            public InnerGrid() { DoubleBuffered = true; }
            public ScrollBar VScroll => VerticalScrollBar;
        }

        sealed class DoubleBufferedPanel : Panel
        {
            public DoubleBufferedPanel() { DoubleBuffered = true; ResizeRedraw = true; }
        }

        GridView View => _mainView as GridView;

        #region properties

        public BaseView MainView
        {
            get => _mainView;
            set
            {
                if (_mainView == value) return;
                _mainView = value;
                if (value != null) ViewCollection.AddRange(new[] { value });
                if (value != null && value.GridControl != this) value.GridControl = this;
                else (value as ColumnView)?.OnDataSourceChanged();
                ScheduleLayout();
            }
        }

        public ViewRepositoryCollection ViewCollection { get; } = new ViewRepositoryCollection();

        [AttributeProvider(typeof(IListSource)), DefaultValue(null)]
        public object DataSource
        {
            get => _dataSource;
            set
            {
                _dataSource = value;
                (_mainView as ColumnView)?.OnDataSourceChanged();
                ScheduleLayout();
            }
        }

        /// <summary>
        /// Always true in this stub. In DevExpress this property reports whether the printing
        /// library that printing and export depend on can be loaded.
        /// </summary>
        public bool IsPrintingAvailable => true;

        public void BeginUpdate() { _updateCount++; _mainView?.BeginUpdate(); }

        public void EndUpdate()
        {
            if (_updateCount > 0) _updateCount--;
            _mainView?.EndUpdate();
            if (_updateCount == 0) { ScheduleLayout(); ScheduleRefresh(); }
        }

        /// <summary>
        /// Does nothing in this stub. DevExpress's GridControl holds back layout and data updates
        /// from BeginInit until the matching EndInit.
        /// </summary>
        public void BeginInit() { }
        public void EndInit() { ScheduleLayout(); }

        #endregion

        #region display refresh

        /// <summary>Columns or options changed: rebuild the display columns soon.</summary>
        internal void ScheduleLayout()
        {
            _layoutPending = true;
            ScheduleRefresh();
        }

        /// <summary>Rows changed: refresh the display soon (on the UI thread).</summary>
        internal void ScheduleRefresh()
        {
            if (_refreshPending || _updateCount > 0 || !IsHandleCreated || IsDisposed) return;
            _refreshPending = true;
            try { BeginInvoke((MethodInvoker)RefreshNow); }
            catch (Exception) { _refreshPending = false; }
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            _layoutPending = true;
            RefreshNow();
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            if (!_dgv.Focused && !_findBox.Focused) _dgv.Focus();
        }

        /// <summary>
        /// The rows' grid raises this control's GotFocus, and a handler that selects this control then would
        /// take the focus from the rows (keys then reach neither the rows nor Ctrl+F): selecting the grid
        /// keeps the focus where it is inside it.
        /// </summary>
        protected override void Select(bool directed, bool forward)
        {
            if (!ContainsFocus) base.Select(directed, forward);
        }

        /// <summary>Brings the display in step with the view now.</summary>
        internal void RefreshNow()
        {
            _refreshPending = false;
            if (IsDisposed || _updateCount > 0) return;
            var view = View;
            _syncing = true;
            try
            {
                if (_layoutPending) ApplyLayout(view);
                if (view == null || _dgv.Columns.Count == 0) { _dgv.RowCount = 0; return; }
                view.EnsureRows();
                int offset = view.OptionsView.ShowAutoFilterRow ? 1 : 0;
                int count = view.RowCount + offset;
                if (_dgv.RowCount != count)
                {
                    if (_dgv.IsCurrentCellInEditMode) _dgv.CancelEdit();
                    _dgv.RowCount = count;
                }
                // Focus and selection.
                int focused = view.FocusedRowHandle;
                int row = focused == AutoFilterRowHandle ? (offset == 1 ? 0 : -1) : focused >= 0 ? focused + offset : -1;
                int col = DisplayIndexOf(view.FocusedColumn);
                if (row >= 0 && row < _dgv.RowCount && col >= 0)
                {
                    if (_dgv.CurrentCell == null || _dgv.CurrentCell.RowIndex != row || _dgv.CurrentCell.ColumnIndex != col)
                        try { _dgv.CurrentCell = _dgv[col, row]; } catch (Exception) { }
                }
                else if (row < 0 && _dgv.CurrentCell != null && !_dgv.IsCurrentCellInEditMode)
                    try { _dgv.CurrentCell = null; } catch (Exception) { }
                _dgv.ClearSelection();
                foreach (int h in view.GetSelectedRows())
                    if (h + offset < _dgv.RowCount) _dgv.Rows[h + offset].Selected = true;
                _dgv.Invalidate();
                _footer.Invalidate();
            }
            finally { _syncing = false; }
        }

        void ApplyLayout(GridView view)
        {
            _layoutPending = false;
            _findPanel.Visible = view != null && view.IsFindPanelVisible;
            if (_findBox.Text != (view?.FindFilterText ?? "")) _findBox.Text = view?.FindFilterText ?? "";
            _footer.Visible = view != null && view.OptionsView.ShowFooter;
            if (_dgv.IsCurrentCellInEditMode) _dgv.CancelEdit();
            var columns = view?.VisibleColumns.ToList() ?? new List<GridColumn>();
            bool same = _dgv.Columns.Count == columns.Count && columns.Select((c, i) => _dgv.Columns[i].Tag == c && _dgv.Columns[i] is DataGridViewCheckBoxColumn == IsCheck(c)).All(x => x);
            if (!same)
            {
                _dgv.RowCount = 0;
                _dgv.Columns.Clear();
                foreach (var c in columns)
                {
                    DataGridViewColumn dc = IsCheck(c) ? new DataGridViewCheckBoxColumn { ThreeState = true } : (DataGridViewColumn)new DataGridViewTextBoxColumn();
                    dc.Tag = c;
                    dc.SortMode = DataGridViewColumnSortMode.Programmatic;
                    _dgv.Columns.Add(dc);
                }
            }
            bool autoWidth = view != null && view.OptionsView.ColumnAutoWidth;
            _dgv.AutoSizeColumnsMode = autoWidth ? DataGridViewAutoSizeColumnsMode.Fill : DataGridViewAutoSizeColumnsMode.None;
            for (int i = 0; i < columns.Count; i++)
            {
                var c = columns[i];
                var dc = _dgv.Columns[i];
                dc.HeaderText = c.HeaderText;
                dc.MinimumWidth = Math.Max(2, c.MinWidth);
                if (autoWidth) { dc.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill; dc.FillWeight = Math.Max(1, c.Width); }
                else { dc.AutoSizeMode = DataGridViewAutoSizeColumnMode.None; dc.Width = c.Width; }
                dc.ReadOnly = false;
                dc.HeaderCell.SortGlyphDirection = c.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending ? SortOrder.Ascending
                    : c.SortOrder == DevExpress.Data.ColumnSortOrder.Descending ? SortOrder.Descending : SortOrder.None;
                dc.DefaultCellStyle.Alignment = c.DisplayFormat.FormatType == FormatType.Numeric ? DataGridViewContentAlignment.MiddleRight : DataGridViewContentAlignment.MiddleLeft;
                if (c.AppearanceHeader.Font != null) dc.HeaderCell.Style.Font = c.AppearanceHeader.Font;
            }
            var focusedRow = view?.Appearance.FocusedRow;
            _dgv.DefaultCellStyle.SelectionBackColor = focusedRow != null && !focusedRow.BackColor.IsEmpty ? focusedRow.BackColor : SystemColors.Highlight;
            _dgv.DefaultCellStyle.SelectionForeColor = focusedRow != null && !focusedRow.BackColor.IsEmpty ? SystemColors.ControlText : SystemColors.HighlightText;
        }

        static bool IsCheck(GridColumn c) => c.ColumnEdit is RepositoryItemCheckEdit;

        int DisplayIndexOf(GridColumn column)
        {
            if (column == null) return _dgv.Columns.Count > 0 ? 0 : -1;
            for (int i = 0; i < _dgv.Columns.Count; i++) if (_dgv.Columns[i].Tag == column) return i;
            return _dgv.Columns.Count > 0 ? 0 : -1;
        }

        GridColumn ColumnAt(int index) => index >= 0 && index < _dgv.Columns.Count ? _dgv.Columns[index].Tag as GridColumn : null;

        int Offset => View != null && View.OptionsView.ShowAutoFilterRow ? 1 : 0;

        int HandleOfRow(int rowIndex) => Offset == 1 && rowIndex == 0 ? AutoFilterRowHandle : rowIndex - Offset;

        #endregion

        #region display events

        void Dgv_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            var view = View;
            var column = ColumnAt(e.ColumnIndex);
            if (view == null || column == null) return;
            int handle = HandleOfRow(e.RowIndex);
            object value = view.GetRowCellValue(handle, column);
            if (IsCheck(column))
                e.Value = handle == AutoFilterRowHandle ? (value is bool b ? (b ? CheckState.Checked : CheckState.Unchecked) : CheckState.Indeterminate)
                    : (object)((RepositoryItemCheckEdit)column.ColumnEdit).IsChecked(value);
            else if (handle == AutoFilterRowHandle) e.Value = value == null ? "" : Convert.ToString(value);
            else
            {
                string text = ColumnView.GetDisplayText(column, value);
                e.Value = text.StartsWith("{\\rtf") ? RtfToText(text) : text;
            }
        }

        void Dgv_CellValuePushed(object sender, DataGridViewCellValueEventArgs e)
        {
            var view = View;
            var column = ColumnAt(e.ColumnIndex);
            if (view == null || column == null) return;
            int handle = HandleOfRow(e.RowIndex);
            object value = e.Value;
            if (IsCheck(column))
            {
                bool? check = value is CheckState cs ? (cs == CheckState.Indeterminate ? (bool?)null : cs == CheckState.Checked) : value is bool b ? b : (bool?)null;
                if (handle == AutoFilterRowHandle) value = check;
                else value = check == true ? ((RepositoryItemCheckEdit)column.ColumnEdit).ValueChecked : ((RepositoryItemCheckEdit)column.ColumnEdit).ValueUnchecked;
            }
            try { view.SetRowCellValue(handle, column.FieldName, value); }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }

        void Dgv_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            var view = View;
            var column = ColumnAt(e.ColumnIndex);
            if (view == null || column == null) { e.Cancel = true; return; }
            if (HandleOfRow(e.RowIndex) == AutoFilterRowHandle) return;
            e.Cancel = !view.OptionsBehavior.Editable || view.OptionsBehavior.ReadOnly || column.OptionsColumn.ReadOnly || (column.ColumnEdit?.ReadOnly ?? false);
        }

        void Dgv_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            var view = View;
            var column = ColumnAt(e.ColumnIndex);
            if (view == null || column == null || e.RowIndex < 0) return;
            int handle = HandleOfRow(e.RowIndex);
            var look = new AppearanceObject();
            if (handle != AutoFilterRowHandle)
            {
                if (handle % 2 == 0 && view.OptionsView.EnableAppearanceEvenRow) look.AssignInternal(view.Appearance.EvenRow);
                if (handle % 2 == 1 && view.OptionsView.EnableAppearanceOddRow) look.AssignInternal(view.Appearance.OddRow);
                if (column.AppearanceCell.Options.UseBackColor || !column.AppearanceCell.BackColor.IsEmpty) look.AssignInternal(column.AppearanceCell);
                else if (column.AppearanceCell.Font != null || !column.AppearanceCell.ForeColor.IsEmpty) look.AssignInternal(column.AppearanceCell);
                foreach (StyleFormatCondition condition in view.FormatConditions)
                    if (view.MatchesCondition(condition, handle)) look.AssignInternal(condition.Appearance);
            }
            var args = new RowStyleEventArgs(handle, look);
            view.RaiseRowStyle(args);
            if (!look.BackColor.IsEmpty) e.CellStyle.BackColor = look.BackColor;
            if (!look.ForeColor.IsEmpty) e.CellStyle.ForeColor = look.ForeColor;
            if (look.Font != null) e.CellStyle.Font = look.Font;
            bool selected = handle >= 0 && view.IsRowSelected(handle);
            if (!selected && (handle != AutoFilterRowHandle || !look.BackColor.IsEmpty)) e.CellStyle.SelectionBackColor = e.CellStyle.BackColor;
            if (!selected) e.CellStyle.SelectionForeColor = e.CellStyle.ForeColor;
        }

        void Dgv_CurrentCellChanged(object sender, EventArgs e)
        {
            if (_syncing || View == null || _dgv.CurrentCell == null) return;
            var view = View;
            int handle = HandleOfRow(_dgv.CurrentCell.RowIndex);
            var column = ColumnAt(_dgv.CurrentCell.ColumnIndex);
            _syncing = true;
            try
            {
                if (column != null) view.FocusedColumn = column;
                if (handle != view.FocusedRowHandle)
                {
                    view.ClearSelection();
                    view.SetFocusedRow(handle, false);
                    _dgv.Invalidate();
                }
            }
            finally { _syncing = false; }
        }

        void Dgv_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            var column = ColumnAt(e.ColumnIndex);
            var view = View;
            if (e.Button != MouseButtons.Left || column == null || view == null) return;
            view.BeginUpdate();
            try
            {
                bool keepOthers = (ModifierKeys & Keys.Shift) == Keys.Shift;
                var next = (ModifierKeys & Keys.Control) == Keys.Control ? DevExpress.Data.ColumnSortOrder.None
                    : column.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending ? DevExpress.Data.ColumnSortOrder.Descending : DevExpress.Data.ColumnSortOrder.Ascending;
                if (!keepOthers)
                    foreach (GridColumn c in view.Columns) if (c != column && c.SortIndex >= 0) c.SortOrder = DevExpress.Data.ColumnSortOrder.None;
                column.SortOrder = next;
            }
            finally { view.EndUpdate(); }
            ScheduleLayout();
        }

        void Dgv_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
            if (_syncing || _dgv.AutoSizeColumnsMode == DataGridViewAutoSizeColumnsMode.Fill) return;
            (e.Column.Tag as GridColumn)?.SetWidthFromDisplay(e.Column.Width);
            _footer.Invalidate();
        }

        void Dgv_ColumnDisplayIndexChanged(object sender, DataGridViewColumnEventArgs e)
        {
            if (_syncing || View == null || !(e.Column.Tag is GridColumn moved)) return;
            // The user dragged a header: renumber the visible columns in display order.
            BeginInvoke((MethodInvoker)delegate
            {
                var order = _dgv.Columns.Cast<DataGridViewColumn>().OrderBy(c => c.DisplayIndex).Select(c => c.Tag as GridColumn).Where(c => c != null).ToList();
                View.BeginUpdate();
                try { for (int i = 0; i < order.Count; i++) order[i].VisibleIndex = i; }
                finally { View.EndUpdate(); }
                View.RaiseColumnPositionChanged(moved);
            });
        }

        void Dgv_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            var c = e.Control;
            if (c == null || !_hookedEditors.Add(c)) return;
            c.KeyDown += (s, a) => RaiseEditorKeyDown(a);
            c.KeyUp += (s, a) => RaiseEditorKeyUp(a);
            c.KeyPress += (s, a) => RaiseEditorKeyPress(a);
        }

        void Dgv_KeyDown(object sender, KeyEventArgs e)
        {
            OnKeyDown(e);
            if (!e.Handled && e.KeyCode == Keys.Enter && _dgv.CurrentCell != null && !_dgv.IsCurrentCellInEditMode)
            {
                int handle = HandleOfRow(_dgv.CurrentCell.RowIndex);
                if (handle >= 0 && RowActivated != null) { RowActivated(this, handle); e.Handled = true; }
            }
            else if (!e.Handled && e.KeyData == (Keys.Control | Keys.F)) { (MainView as ColumnView)?.ShowFindPanel(); e.Handled = true; }
        }

        void FindBox_KeyDown(object sender, KeyEventArgs e)
        {
            FindBoxKeyDown?.Invoke(this, e);
            if (e.Handled) return;
            if (e.KeyCode == Keys.Down) { _dgv.Focus(); e.Handled = true; }
            else if (e.KeyCode == Keys.Escape) { (MainView as ColumnView)?.HideFindPanel(); _dgv.Focus(); e.Handled = true; }
        }

        internal void FocusFindBox()
        {
            if (!IsHandleCreated) return;
            RefreshNow();
            if (_findPanel.Visible) _findBox.Focus();
        }

        internal void OnFindTextChanged()
        {
            if (_findBox.Text == (View?.FindFilterText ?? "")) return;
            _syncing = true;
            try { _findBox.Text = View?.FindFilterText ?? ""; } finally { _syncing = false; }
        }

        /// <summary>Types into the find box (used by look-up editors when the user starts typing).</summary>
        internal void AppendFindText(string text)
        {
            _findBox.Text += text;
            _findBox.SelectionStart = _findBox.Text.Length;
        }

        void RaiseRowActivatedAt(Point p, MouseButtons button)
        {
            if (button != MouseButtons.Left || RowActivated == null) return;
            var hit = _dgv.HitTest(p.X, p.Y);
            if (hit.Type != DataGridViewHitTestType.Cell) return;
            int handle = HandleOfRow(hit.RowIndex);
            if (handle >= 0) RowActivated(this, handle);
        }

        MouseEventArgs ToGrid(MouseEventArgs e) => new MouseEventArgs(e.Button, e.Clicks, e.X + _dgv.Left, e.Y + _dgv.Top, e.Delta);

        #endregion

        /// <summary>A data cell's CustomDrawCell: what a handler draws over the cell's background replaces the grid's own drawing.</summary>
        void Dgv_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            var view = View;
            var column = e.RowIndex >= 0 ? ColumnAt(e.ColumnIndex) : null;
            if (view == null || column == null) return;
            using (var cache = new GraphicsCache(e.Graphics))
            {
                e.PaintBackground(e.ClipBounds, (e.State & DataGridViewElementStates.Selected) != 0);
                var look = new AppearanceObject { Font = e.CellStyle.Font, ForeColor = e.CellStyle.ForeColor };
                var cell = new GridCellInfo { CellValueRect = e.CellBounds, Editor = column.ColumnEdit, ViewInfo = new BaseEditViewInfo { DisplayText = Convert.ToString(e.FormattedValue) } };
                e.Handled = view.RaiseCustomDrawCell(new RowCellCustomDrawEventArgs(cache, e.CellBounds, look, column, cell));
            }
        }

        #region footer

        void Footer_Paint(object sender, PaintEventArgs e)
        {
            var view = View;
            if (view == null) return;
            view.EnsureRows();
            using (var cache = new GraphicsCache(e.Graphics))
            {
                e.Graphics.DrawLine(SystemPens.ControlDark, 0, 0, _footer.Width, 0);
                for (int i = 0; i < _dgv.Columns.Count; i++)
                {
                    var column = ColumnAt(i);
                    if (column == null || column.SummaryItem.SummaryType == DevExpress.Data.SummaryItemType.None) continue;
                    var cell = _dgv.GetColumnDisplayRectangle(i, false);
                    if (cell.Width <= 0) continue;
                    var bounds = new Rectangle(cell.X + _dgv.Left, 2, cell.Width, _footer.Height - 4);
                    var look = new AppearanceObject { Font = Font, ForeColor = ForeColor };
                    var args = new FooterCellCustomDrawEventArgs(cache, bounds, look, column, new GridFooterCellInfoArgs(column.SummaryItem.GetDisplayText()));
                    if (!view.RaiseCustomDrawFooterCell(args)) look.DrawString(cache, args.Info.DisplayText, bounds);
                }
            }
        }

        #endregion

        #region hit test and scroll info

        internal GridHitInfo CalcHitInfo(Point pt)
        {
            var info = new GridHitInfo();
            if (_layoutPending && IsHandleCreated) RefreshNow();
            var p = new Point(pt.X - _dgv.Left, pt.Y - _dgv.Top);
            if (_findPanel.Visible && _findPanel.Bounds.Contains(pt)) { info.HitTest = GridHitTest.FilterPanel; return info; }
            if (_footer.Visible && _footer.Bounds.Contains(pt)) { info.HitTest = GridHitTest.Footer; return info; }
            var hit = _dgv.HitTest(p.X, p.Y);
            switch (hit.Type)
            {
                case DataGridViewHitTestType.ColumnHeader:
                    info.HitTest = GridHitTest.Column;
                    info.Column = ColumnAt(hit.ColumnIndex);
                    break;
                case DataGridViewHitTestType.Cell:
                    info.HitTest = GridHitTest.RowCell;
                    info.Column = ColumnAt(hit.ColumnIndex);
                    info.RowHandle = HandleOfRow(hit.RowIndex);
                    break;
                case DataGridViewHitTestType.TopLeftHeader:
                    info.HitTest = GridHitTest.ColumnPanel;
                    break;
                default:
                    info.HitTest = p.Y > _dgv.ColumnHeadersHeight ? GridHitTest.EmptyRow : GridHitTest.ColumnPanel;
                    break;
            }
            return info;
        }

        internal ScrollInfo GetScrollInfo()
        {
            var bar = _dgv.VScroll;
            if (IsHandleCreated && Visible && bar != null && _dgv.Height > 0 && !_layoutPending)
                return new ScrollInfo(bar.Visible, bar.Visible ? bar.Bounds : Rectangle.Empty);
            int rows = (View?.RowCount ?? 0) + Offset;
            int height = _dgv.ColumnHeadersHeight + rows * _dgv.RowTemplate.Height;
            bool visible = rows > 0 && height > Math.Max(_dgv.ClientSize.Height, 1);
            int w = SystemInformation.VerticalScrollBarWidth;
            return new ScrollInfo(visible, visible ? new Rectangle(_dgv.Width - w, _dgv.ColumnHeadersHeight, w, Math.Max(0, _dgv.Height - _dgv.ColumnHeadersHeight)) : Rectangle.Empty);
        }

        #endregion

        #region export and print

        public void ExportToXlsx(string filePath) => GridExport.ToXlsx(Table(), filePath);
        public void ExportToPdf(string filePath) => GridExport.ToPdf(Table(), filePath);
        public void ExportToText(string filePath) => GridExport.ToText(Table(), filePath);
        public void ExportToHtml(string filePath) => GridExport.ToHtml(Table(), filePath);
        public void ExportToRtf(string filePath) => GridExport.ToRtf(Table(), filePath);
        public void ShowPrintPreview() => GridExport.ShowPrintPreview(Table(), FindForm()?.Text);

        /// <summary>The visible columns and rows as texts (with the raw values for typed export).</summary>
        GridExport.TableData Table()
        {
            var data = new GridExport.TableData();
            var view = View;
            if (view == null) return data;
            var columns = view.VisibleColumns.ToList();
            data.Headers = columns.Select(c => c.HeaderText).ToList();
            for (int h = 0; h < view.RowCount; h++)
            {
                var texts = new List<string>();
                var values = new List<object>();
                foreach (var c in columns)
                {
                    var value = view.GetRowCellValue(h, c);
                    string text = view.GetRowCellDisplayText(h, c);
                    texts.Add(text.StartsWith("{\\rtf") ? RtfToText(text) : text);
                    values.Add(value);
                }
                data.Rows.Add(texts);
                data.Values.Add(values);
            }
            if (columns.Any(c => c.SummaryItem.SummaryType != DevExpress.Data.SummaryItemType.None))
                data.Footer = columns.Select(c => c.SummaryItem.GetDisplayText()).ToList();
            return data;
        }

        /// <summary>Plain text of an RTF value.</summary>
        internal static string RtfToText(string rtf)
        {
            lock (_rtfCache)
            {
                if (_rtfCache.TryGetValue(rtf, out var text)) return text;
                try
                {
                    if (_rtfBox == null) _rtfBox = new RichTextBox();
                    _rtfBox.Rtf = rtf;
                    text = _rtfBox.Text;
                }
                catch (Exception) { text = rtf; }
                if (_rtfCache.Count > 2000) _rtfCache.Clear();
                _rtfCache[rtf] = text;
                return text;
            }
        }

        #endregion
    }
}
