using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;

namespace nsComponents
{
    /// <summary>
    /// Stĺpec typu "Číslo", voliteľná šírka s automatickým nastavením filtrovania podľa aktuálnej GUI kultúry. Pre číselné hodnoty pokladá povolený zápas "Od"
    /// </summary>
    public class AdvancedGridNumberColumn : AdvancedGridColumn
    {
        public AdvancedGridNumberColumn() : base()
        {
            // The calc editor edits the values, and Like is used for the filter row in place of
            // the Contains default set by the base constructor.
            FormatType = FormatType.Numeric;
            var calcEdit = new RepositoryItemCalcEdit();
            ColumnEdit = calcEdit;
            // Filter "Od" is preferred for numbers too
            AutoFilterCondition = AutoFilterCondition.Like;
        }

        /// <summary>
        /// Chains to this() and not to the base constructor with arguments, so the numeric editor
        /// and filter are set before identification.
        /// </summary>
        public AdvancedGridNumberColumn(string name,
                                        string caption,
                                        string fieldName,
                                        int visibleIndex) : this()
        {
            SetColumnIdentification(name, caption, fieldName, visibleIndex);
        }
    }
}
