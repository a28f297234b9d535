/*
 * Grid column that shows and edits multi-line text with a rich text editor. It also exposes that
 * editor's text encoding as a string property visible in the designer.
 */
using System.Text;
using System.ComponentModel;
using DevExpress.XtraEditors.Repository;

namespace nsComponents
{
    public class AdvancedGridMultilineTextColumn : AdvancedGridColumn
    {
        public AdvancedGridMultilineTextColumn() : base()
        {
            RepositoryItemRichTextEdit richTextEdit = new RepositoryItemRichTextEdit();
            ColumnEdit = richTextEdit;
        }

        public AdvancedGridMultilineTextColumn(string name, string caption, string fieldName, int visibleIndex)
            : this()
        {
            SetColumnIdentification(name, caption, fieldName, visibleIndex);
        }

        [Browsable(true)]
        [Description("Kódovanie sĺpca.")]
        public string ColumnEncoding
        {
            // Returns the encoding's web name, such as "utf-8". ColumnEdit must still be a
            // RepositoryItemRichTextEdit, or the cast yields null and the access throws.
            get
            {
                return (ColumnEdit as RepositoryItemRichTextEdit).Encoding.WebName;
            }
            // Encoding.GetEncoding throws for a name it does not know, so an invalid value leaves
            // the current encoding in place.
            set
            {
                (ColumnEdit as RepositoryItemRichTextEdit).Encoding = Encoding.GetEncoding(value);
            }
        }
    }
}
