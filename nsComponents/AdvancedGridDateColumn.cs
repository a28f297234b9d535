/*
 * Date column: displays values as day.month.year through DisplayFormat and edits them with a
 * DateEdit item whose Vista time editing is off. The four-argument constructor runs these defaults
 * first, then sets name, caption, field and position.
 */
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;

namespace nsComponents
{
    /// <summary>
    /// Stĺpec typu "Dátum", voliteľná šírka s automatickým nastavením filtrovania podľa aktuálnej GUI kultúry
    /// </summary>
    public class AdvancedGridDateColumn : AdvancedGridColumn
    {
        public AdvancedGridDateColumn() : base()
        {
            FormatType = FormatType.DateTime;
            FormatString = "dd.MM.yyyy";
            var dateEdit = new RepositoryItemDateEdit();
            dateEdit.VistaEditTime = DefaultBoolean.False;
            ColumnEdit = dateEdit;
        }

        public AdvancedGridDateColumn(string name,
                                      string caption,
                                      string fieldName,
                                      int visibleIndex) : this()
        {
            SetColumnIdentification(name, caption, fieldName, visibleIndex);
        }
    }
}
