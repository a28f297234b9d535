/*
 * Combo box popup column types. Each one derives from the matching grid column type and offers a
 * default constructor plus one that hands name, caption, field name and visible index straight to
 * its base. They add no behaviour of their own.
 */
using nsCommon;

using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;

namespace nsComponents
{
    /// <summary>
    /// DisplayMember creates this text variant as its placeholder column when the combo box has no
    /// columns.
    /// </summary>
    public class AdvancedComboBoxTextColumn : AdvancedGridTextColumn
    {
        public AdvancedComboBoxTextColumn() : base() { }
        /// <summary>
        /// Arguments go to the base unchanged, including visibleIndex as given.
        /// </summary>
        public AdvancedComboBoxTextColumn(string name, string caption, string fieldName, int visibleIndex) : base(name, caption, fieldName, visibleIndex) { }
    }

    public class AdvancedComboBoxNumberColumn : AdvancedGridNumberColumn
    {
        public AdvancedComboBoxNumberColumn() : base() { }
        public AdvancedComboBoxNumberColumn(string name, string caption, string fieldName, int visibleIndex) : base(name, caption, fieldName, visibleIndex) { }
    }

    public class AdvancedComboBoxDateColumn : AdvancedGridDateColumn
    {
        public AdvancedComboBoxDateColumn() : base() { }
        public AdvancedComboBoxDateColumn(string name, string caption, string fieldName, int visibleIndex) : base(name, caption, fieldName, visibleIndex) { }
    }

    public class AdvancedComboBoxDateTimeColumn : AdvancedGridDateTimeColumn
    {
        public AdvancedComboBoxDateTimeColumn() : base() { }
        public AdvancedComboBoxDateTimeColumn(string name, string caption, string fieldName, int visibleIndex) : base(name, caption, fieldName, visibleIndex) { }
    }

    public class AdvancedComboBoxCheckColumn : AdvancedGridCheckColumn
    {
        public AdvancedComboBoxCheckColumn() : base() { }
        public AdvancedComboBoxCheckColumn(string name, string caption, string fieldName, int visibleIndex) : base(name, caption, fieldName, visibleIndex) { }
    }
}
