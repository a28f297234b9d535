// Stand-in for DevExpress XtraGrid columns, summaries and format conditions (GridColumn,
// GridColumnCollection, OptionsColumn, GridSummaryItem, StyleFormatCondition, ...): the settings
// the stand-in GridView uses to show, sort, filter and colour its rows. Written from the callers
// in this repository; not DevExpress code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid
{
    public enum ColumnSortMode { Default, Value, DisplayText, Custom }

    public enum FormatConditionEnum { None, Equal, NotEqual, Between, NotBetween, Less, Greater, GreaterOrEqual, LessOrEqual, Expression }

    public class GridSummaryItem
    {
        public SummaryItemType SummaryType { get; set; } = SummaryItemType.None;
        public string DisplayFormat { get; set; } = "";
        public string FieldName { get; set; } = "";
        public object SummaryValue { get; internal set; }

        internal string GetDisplayText()
        {
            if (SummaryType == SummaryItemType.None || SummaryValue == null) return "";
            if (string.IsNullOrEmpty(DisplayFormat)) return Convert.ToString(SummaryValue);
            try
            {
                return DisplayFormat.Contains("{") ? string.Format(DisplayFormat, SummaryValue)
                    : SummaryValue is IFormattable f ? f.ToString(DisplayFormat, null) : Convert.ToString(SummaryValue);
            }
            catch (FormatException) { return Convert.ToString(SummaryValue); }
        }

        /// <summary>Computes the summary over the given values.</summary>
        internal void Calculate(IEnumerable<object> values)
        {
            var list = values.Where(v => v != null && !(v is DBNull)).ToList();
            switch (SummaryType)
            {
                case SummaryItemType.Count: SummaryValue = list.Count; break;
                case SummaryItemType.Sum: SummaryValue = Numbers(list).Sum(); break;
                case SummaryItemType.Average: var n = Numbers(list).ToList(); SummaryValue = n.Count == 0 ? (object)null : n.Average(); break;
                case SummaryItemType.Min: SummaryValue = list.Count == 0 ? null : list.Min(); break;
                case SummaryItemType.Max: SummaryValue = list.Count == 0 ? null : list.Max(); break;
                default: SummaryValue = null; break;
            }
        }

        static IEnumerable<decimal> Numbers(IEnumerable<object> values)
        {
            foreach (var v in values)
            {
                decimal d;
                try { d = Convert.ToDecimal(v); } catch { continue; }
                yield return d;
            }
        }
    }

    public class GridGroupSummaryItem : GridSummaryItem
    {
        public GridColumn ShowInGroupColumnFooter { get; set; }
    }

    public class GridGroupSummaryItemCollection : CollectionBase
    {
        public GridGroupSummaryItem this[int index] => (GridGroupSummaryItem)List[index];
        public GridGroupSummaryItem Add() { var item = new GridGroupSummaryItem(); List.Add(item); return item; }
    }

    /// <summary>An appearance applied to the rows (or cells) for which Expression holds.</summary>
    public class StyleFormatCondition
    {
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public bool ApplyToRow { get; set; }
        public FormatConditionEnum Condition { get; set; } = FormatConditionEnum.None;
        public string Expression { get; set; } = "";

        public bool IsValid
        {
            get
            {
                if (Condition != FormatConditionEnum.Expression) return Condition != FormatConditionEnum.None;
                if (string.IsNullOrWhiteSpace(Expression)) return false;
                try { new DataColumn("x", typeof(bool), CriteriaOperator.FromFilterString(Expression).Where); return true; }
                catch (Exception) { return false; }
            }
        }
    }

    public class StyleFormatConditionCollection : CollectionBase
    {
        internal event EventHandler Changed;
        public StyleFormatCondition this[int index] => (StyleFormatCondition)List[index];
        public int Add(StyleFormatCondition condition) => List.Add(condition);
        protected override void OnInsertComplete(int index, object value) { base.OnInsertComplete(index, value); Changed?.Invoke(this, EventArgs.Empty); }
        protected override void OnRemoveComplete(int index, object value) { base.OnRemoveComplete(index, value); Changed?.Invoke(this, EventArgs.Empty); }
        protected override void OnClearComplete() { base.OnClearComplete(); Changed?.Invoke(this, EventArgs.Empty); }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    public enum AutoFilterCondition { Default, Like, Equals, Contains }

    public class OptionsColumn
    {
        internal Action Changed;
        bool _readOnly;
        public DefaultBoolean AllowMerge { get; set; } = DefaultBoolean.Default;
        public bool AllowShowHide { get; set; } = true;
        public bool ReadOnly { get => _readOnly; set { _readOnly = value; Changed?.Invoke(); } }
    }

    public class OptionsColumnFilter
    {
        public AutoFilterCondition AutoFilterCondition { get; set; } = AutoFilterCondition.Default;
    }

    /// <summary>A column of a grid view: field, caption, position, width, sorting, format and editor.</summary>
    public class GridColumn : Component
    {
        string _fieldName = "", _caption = "", _name = "";
        bool _visible;
        int _visibleIndex = -1, _sortIndex = -1, _groupIndex = -1, _width = 75, _minWidth = 20, _maxWidth;
        ColumnSortOrder _sortOrder = ColumnSortOrder.None;
        ColumnSortMode _sortMode = ColumnSortMode.Default;
        RepositoryItem _columnEdit;

        public GridColumn()
        {
            OptionsColumn.Changed = () => OnLayoutChanged();
        }

        public string Name { get => _name; set => _name = value ?? ""; }
        public object Tag { get; set; }

        public string Caption { get => _caption; set { _caption = value ?? ""; OnLayoutChanged(); } }
        public string FieldName { get => _fieldName; set { _fieldName = value ?? ""; OnLayoutChanged(); View?.OnDataChanged(); } }

        /// <summary>The header text: the caption, or the field name when there is none.</summary>
        internal string HeaderText => string.IsNullOrEmpty(_caption) ? _fieldName : _caption;

        public bool Visible
        {
            get => _visible;
            set
            {
                if (_visible == value) return;
                _visible = value;
                if (!value) _visibleIndex = -1;
                else if (_visibleIndex < 0) _visibleIndex = View == null ? 0 : View.Columns.Cast<GridColumn>().Max(c => c._visibleIndex) + 1;
                OnLayoutChanged();
            }
        }

        public int VisibleIndex
        {
            get => _visibleIndex;
            set
            {
                _visibleIndex = value < 0 ? -1 : value;
                _visible = value >= 0;
                OnLayoutChanged();
            }
        }

        public int Width
        {
            get => _width;
            set
            {
                int w = Math.Max(value, Math.Max(_minWidth, 2));
                if (_maxWidth > 0) w = Math.Min(w, _maxWidth);
                if (w == _width) return;
                _width = w;
                View?.OnColumnWidthChanged(this);
            }
        }

        public int VisibleWidth => _visible ? _width : 0;

        public virtual int MinWidth { get => _minWidth; set { _minWidth = Math.Max(0, value); if (_width < _minWidth) Width = _minWidth; } }
        public virtual int MaxWidth { get => _maxWidth; set { _maxWidth = Math.Max(0, value); if (_maxWidth > 0 && _width > _maxWidth) Width = _maxWidth; } }

        public ColumnSortOrder SortOrder
        {
            get => _sortOrder;
            set
            {
                _sortOrder = value;
                if (value == ColumnSortOrder.None) _sortIndex = -1;
                else if (_sortIndex < 0) _sortIndex = View == null ? 0 : View.Columns.Cast<GridColumn>().Max(c => c._sortIndex) + 1;
                View?.OnDataChanged();
            }
        }

        public int SortIndex
        {
            get => _sortIndex;
            set
            {
                _sortIndex = value < 0 ? -1 : value;
                if (_sortIndex < 0) _sortOrder = ColumnSortOrder.None;
                else if (_sortOrder == ColumnSortOrder.None) _sortOrder = ColumnSortOrder.Ascending;
                View?.OnDataChanged();
            }
        }

        public ColumnSortMode SortMode { get => _sortMode; set { _sortMode = value; View?.OnDataChanged(); } }

        /// <summary>Grouping sorts by the column first (no group rows are shown).</summary>
        public int GroupIndex { get => _groupIndex; set { _groupIndex = value < 0 ? -1 : value; View?.OnDataChanged(); } }

        public AppearanceObject AppearanceCell { get; } = new AppearanceObject();
        public AppearanceObject AppearanceHeader { get; } = new AppearanceObject();
        public FormatInfo DisplayFormat { get; } = new FormatInfo();
        public RepositoryItem ColumnEdit { get => _columnEdit; set { _columnEdit = value; OnLayoutChanged(); } }
        public OptionsColumn OptionsColumn { get; } = new OptionsColumn();
        public OptionsColumnFilter OptionsFilter { get; } = new OptionsColumnFilter();
        public GridSummaryItem SummaryItem { get; } = new GridSummaryItem();

        [Browsable(false)]
        public ColumnView View { get; internal set; }

        /// <summary>Copies the settings of another column.</summary>
        protected virtual void Assign(GridColumn column)
        {
            if (column == null) return;
            _name = column._name; _caption = column._caption; _fieldName = column._fieldName;
            _visible = column._visible; _visibleIndex = column._visibleIndex;
            _width = column._width; _minWidth = column._minWidth; _maxWidth = column._maxWidth;
            _sortOrder = column._sortOrder; _sortIndex = column._sortIndex; _sortMode = column._sortMode; _groupIndex = column._groupIndex;
            _columnEdit = column._columnEdit; Tag = column.Tag;
            AppearanceCell.AssignInternal(column.AppearanceCell);
            AppearanceHeader.AssignInternal(column.AppearanceHeader);
            DisplayFormat.FormatType = column.DisplayFormat.FormatType;
            DisplayFormat.FormatString = column.DisplayFormat.FormatString;
            OptionsColumn.ReadOnly = column.OptionsColumn.ReadOnly;
            OptionsColumn.AllowMerge = column.OptionsColumn.AllowMerge;
            OptionsColumn.AllowShowHide = column.OptionsColumn.AllowShowHide;
            OptionsFilter.AutoFilterCondition = column.OptionsFilter.AutoFilterCondition;
            SummaryItem.SummaryType = column.SummaryItem.SummaryType;
            SummaryItem.DisplayFormat = column.SummaryItem.DisplayFormat;
            OnLayoutChanged();
        }

        void OnLayoutChanged() => View?.OnColumnLayoutChanged(this);

        /// <summary>Sets the width as the user dragged it, without echoing it back to the display.</summary>
        internal void SetWidthFromDisplay(int width)
        {
            if (width == _width) return;
            _width = width;
            View?.RaiseColumnWidthChanged(this);
        }

        public override string ToString() => HeaderText;
    }

    /// <summary>The columns of a view. Derived collections create their own column type.</summary>
    public class GridColumnCollection : CollectionBase, IEnumerable<GridColumn>
    {
        public GridColumnCollection(ColumnView view) { View = view; }

        public ColumnView View { get; }

        public GridColumn this[int index] => (GridColumn)List[index];

        public GridColumn this[string fieldName]
            => this.FirstOrDefault(c => string.Equals(c.FieldName, fieldName, StringComparison.OrdinalIgnoreCase))
               ?? this.FirstOrDefault(c => string.Equals(c.Name, fieldName, StringComparison.OrdinalIgnoreCase));

        public void Add(GridColumn column) => List.Add(column);

        /// <summary>Creates a column of the collection's type for a field (used when columns are populated from the data).</summary>
        internal GridColumn AddField(string fieldName)
        {
            var column = CreateColumn();
            column.FieldName = fieldName;
            List.Add(column);
            column.Visible = true;
            return column;
        }

        protected virtual GridColumn CreateColumn() => new GridColumn();

        protected virtual void OnChanged(GridColumn column) => View?.OnColumnsChanged();

        protected override void OnInsert(int index, object value)
        {
            base.OnInsert(index, value);
            ((GridColumn)value).View = View;
        }

        protected override void OnInsertComplete(int index, object value)
        {
            base.OnInsertComplete(index, value);
            OnChanged((GridColumn)value);
        }

        protected override void OnRemoveComplete(int index, object value)
        {
            base.OnRemoveComplete(index, value);
            ((GridColumn)value).View = null;
            OnChanged((GridColumn)value);
        }

        protected override void OnSet(int index, object oldValue, object newValue)
        {
            base.OnSet(index, oldValue, newValue);
            ((GridColumn)newValue).View = View;
        }

        protected override void OnSetComplete(int index, object oldValue, object newValue)
        {
            base.OnSetComplete(index, oldValue, newValue);
            ((GridColumn)oldValue).View = null;
            OnChanged((GridColumn)newValue);
        }

        protected override void OnClear()
        {
            foreach (GridColumn c in List) c.View = null;
            base.OnClear();
        }

        protected override void OnClearComplete()
        {
            base.OnClearComplete();
            View?.OnColumnsChanged();
        }

        IEnumerator<GridColumn> IEnumerable<GridColumn>.GetEnumerator() => InnerList.Cast<GridColumn>().GetEnumerator();
    }

    /// <summary>The visible columns in display order.</summary>
    public class GridColumnReadOnlyCollection : IEnumerable<GridColumn>
    {
        readonly List<GridColumn> _columns;
        internal GridColumnReadOnlyCollection(IEnumerable<GridColumn> columns) { _columns = columns.ToList(); }
        public int Count => _columns.Count;
        public GridColumn this[int index] => _columns[index];
        public IEnumerator<GridColumn> GetEnumerator() => _columns.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _columns.GetEnumerator();
    }
}
