/*
 * Grid column for percentage numbers. It uses a numeric display format and a calculator editor,
 * and its auto-filter row matches values with an equals condition.
 */
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraEditors.Repository;

namespace nsComponents
{
    public class AdvancedGridPercentageColumn : AdvancedGridColumn
    {
        public AdvancedGridPercentageColumn()
        {
            string percentSymbol = "%";
            FormatType = FormatType.Numeric;
            // The percent sign lies outside the format braces, so it is appended as literal text
            // after a space. The value is therefore not multiplied by 100, as a % placeholder
            // inside the format would do.
            FormatString = "{0:### ### ### ### ##0.#0} " + percentSymbol;
            RepositoryItemCalcEdit calcEdit = new RepositoryItemCalcEdit();
            ColumnEdit = calcEdit;
            AutoFilterCondition = AutoFilterCondition.Equals;
        }

        public AdvancedGridPercentageColumn(string name, string caption, string fieldName, int visibleIndex)
            : this()
        {
            SetColumnIdentification(name, caption, fieldName, visibleIndex);
        }
    }
}
