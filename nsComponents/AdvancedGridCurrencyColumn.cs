using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;

namespace nsComponents
{
    /// <summary>
    /// Stĺpec typu "Peniaze", voliteľná šírka s automatickým nastavením filtrovania a zobrazovania podľa aktuálnej GUI kultúry. Pre číselné hodnoty pokladá povolený zápas "Od".
    /// </summary>
    public class AdvancedGridCurrencyColumn : AdvancedGridColumn
    {
        public AdvancedGridCurrencyColumn() : base()
        {
            // The currency symbol is fixed here and does not follow the culture. The format groups
            // thousands by spaces and shows at least one integer digit and two decimal places.
            string currencySymbol = "€";
            FormatType = FormatType.Numeric;
            FormatString = "{0:### ### ### ### ##0.#0} " + currencySymbol;
            var calcEdit = new RepositoryItemCalcEdit();
            ColumnEdit = calcEdit;
            // Filter "Od" is preferred for currencies too
            AutoFilterCondition = AutoFilterCondition.Like;
        }

        /// <summary>
        /// Chains to this() so the currency format and editor are applied before identification.
        /// </summary>
        public AdvancedGridCurrencyColumn(string name,
                                          string caption,
                                          string fieldName,
                                          int visibleIndex) : this()
        {
            SetColumnIdentification(name, caption, fieldName, visibleIndex);
        }
    }
}
