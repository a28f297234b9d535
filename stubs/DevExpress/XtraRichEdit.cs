// Stand-in for DevExpress XtraRichEdit: RichEditControl as a Windows Forms RichTextBox (RtfText is
// its Rtf, Text its plain text; the document API covers the caret position), and the rich-edit
// bar items and bar controller of AdvancedRichEdit.Designer.cs, which only hold what the designer
// code sets (no ribbon is shown). Written from the callers in this repository; not DevExpress code.
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraRichEdit.API.Native;

namespace DevExpress.XtraRichEdit
{
    public enum RichEditViewType { Simple, Draft, PrintLayout }

    /// <summary>A rich text editor. ContentChanged follows every change of the text.</summary>
    public class RichEditControl : RichTextBox, ISupportInitialize
    {
        public RichEditControl()
        {
            Document = new Document(this);
        }

        /// <summary>The document as RTF; text that is not RTF is taken as plain text.</summary>
        [DefaultValue("")]
        public string RtfText
        {
            get => Rtf;
            set
            {
                if (value != null && value.TrimStart().StartsWith("{\\rtf", StringComparison.Ordinal)) Rtf = value;
                else Text = value ?? "";
            }
        }

        [Browsable(false)] public Document Document { get; }

        [DefaultValue(RichEditViewType.PrintLayout)]
        public RichEditViewType ActiveViewType { get; set; } = RichEditViewType.PrintLayout;

        /// <summary>The bar manager whose items edit this control (not used by the stand-in).</summary>
        [Browsable(false)] public object MenuManager { get; set; }

        public event EventHandler ContentChanged;

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            ContentChanged?.Invoke(this, EventArgs.Empty);
        }

        public void BeginInit() { }
        public void EndInit() { }
    }
}

namespace DevExpress.XtraRichEdit.API.Native
{
    /// <summary>A place in the document, counted in characters from its start.</summary>
    public class DocumentPosition
    {
        readonly int _position;
        internal DocumentPosition(int position) { _position = position; }
        public int ToInt() => _position;
        public override string ToString() => _position.ToString();
    }

    public class Document
    {
        readonly RichEditControl _control;
        internal Document(RichEditControl control) { _control = control; }

        public DocumentPosition CaretPosition
        {
            get => new DocumentPosition(_control.SelectionStart);
            set
            {
                if (value == null) return;
                _control.SelectionStart = Math.Max(0, Math.Min(value.ToInt(), _control.TextLength));
                _control.SelectionLength = 0;
            }
        }

        public DocumentPosition CreatePosition(int start) => new DocumentPosition(start);
    }
}

namespace DevExpress.XtraRichEdit.Design
{
    /// <summary>The font-size edit of the rich-edit bar; Control is the editor it serves.</summary>
    public class RepositoryItemRichEditFontSizeEdit : RepositoryItemPopupBase, ISupportInitialize
    {
        public RichEditControl Control { get; set; }
        public void BeginInit() { }
        public void EndInit() { }
    }
}

namespace DevExpress.XtraRichEdit.UI
{
    /// <summary>Links the rich-edit bar items to their editor.</summary>
    public class RichEditBarController : Component, ISupportInitialize
    {
        public BarItems BarItems { get; } = new BarItems();
        public RichEditControl RichEditControl { get; set; }
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class FontBar : Bar { }

    public class ChangeFontNameItem : BarEditItem { }
    public class ChangeFontSizeItem : BarEditItem { }
    public class ChangeFontColorItem : BarButtonItem { }
    public class ChangeFontBackColorItem : BarButtonItem { }
    public class ChangeParagraphBackColorItem : BarButtonItem { }
    public class ClearFormattingItem : BarButtonItem { }
    public class ShowFontFormItem : BarButtonItem { }
    public class ShowParagraphFormItem : BarButtonItem { }
    public class ToggleFontBoldItem : BarButtonItem { }
    public class ToggleFontItalicItem : BarButtonItem { }
    public class ToggleFontUnderlineItem : BarButtonItem { }
    public class ToggleBulletedListItem : BarButtonItem { }
    public class ToggleNumberingListItem : BarButtonItem { }
    public class ToggleMultiLevelListItem : BarButtonItem { }
    public class DecreaseIndentItem : BarButtonItem { }
    public class IncreaseIndentItem : BarButtonItem { }
    public class ToggleParagraphAlignmentLeftItem : BarButtonItem { }
    public class ToggleParagraphAlignmentCenterItem : BarButtonItem { }
    public class ToggleParagraphAlignmentRightItem : BarButtonItem { }
    public class ToggleParagraphAlignmentJustifyItem : BarButtonItem { }
}
