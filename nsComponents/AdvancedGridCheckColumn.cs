/*
 * Grid column that edits its field with a check box. The four-argument constructor first sets up
 * the editor through this() and then sets the name, caption, field and position.
 */
using DevExpress.XtraEditors.Repository;

namespace nsComponents
{
    public class AdvancedGridCheckColumn : AdvancedGridColumn
    {
        public AdvancedGridCheckColumn() : base()
        {
            // The checked and unchecked states map to the strings "True" and "False" produced by
            // bool.ToString().
            RepositoryItemCheckEdit checkEdit = new RepositoryItemCheckEdit();
            checkEdit.ValueChecked = true.ToString();
            checkEdit.ValueUnchecked = false.ToString();
            ColumnEdit = checkEdit;
        }

        public AdvancedGridCheckColumn(string name, string caption, string fieldName, int visibleIndex)
            : this()
        {
            SetColumnIdentification(name, caption, fieldName, visibleIndex);
        }
    }
}
