/*
 * Grid column for date-time values. It formats cells as dates and edits them with a date editor
 * whose drop-down also allows time editing. The four-argument constructor runs this setup first
 * and then identifies the column.
 */
using System;
using DevExpress.XtraEditors.Repository;
using DevExpress.Utils;

namespace nsComponents
{
    public class AdvancedGridDateTimeColumn : AdvancedGridColumn
    {
        public AdvancedGridDateTimeColumn()
        {
            FormatType = FormatType.DateTime;
            RepositoryItemDateEdit dateEdit = new RepositoryItemDateEdit();
            dateEdit.VistaEditTime = DefaultBoolean.True;
            ColumnEdit = dateEdit;
        }

        public AdvancedGridDateTimeColumn(string name, string caption, string fieldName, int visibleIndex)
            : this()
        {
            SetColumnIdentification(name, caption, fieldName, visibleIndex);
        }
    }
}
