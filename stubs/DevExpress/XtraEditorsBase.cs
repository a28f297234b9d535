// Stand-in for DevExpress XtraEditors base controls (BaseControl, BaseStyleControl, BaseEdit,
// SimpleButton, PanelControl, GroupControl, XtraForm, Controls.BorderStyles/ChangingEventArgs):
// plain Windows Forms controls written from the callers; not DevExpress code.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors.Controls
{
    public enum BorderStyles { NoBorder, Simple, Flat, HotFlat, UltraFlat, Style3D, Office2003, Default }

    public class ChangingEventArgs : CancelEventArgs
    {
        public ChangingEventArgs(object oldValue, object newValue) { OldValue = oldValue; NewValue = newValue; }
        public object OldValue { get; }
        public object NewValue { get; set; }
    }

    public delegate void ChangingEventHandler(object sender, ChangingEventArgs e);
}

namespace DevExpress.XtraEditors
{
    /// <summary>The form every window of the application derives from.</summary>
    public class XtraForm : Form, ISupportInitialize
    {
        bool _closingRaised, _closing, _closedRaised;

        public void BeginInit() { }
        public void EndInit() { }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            _closingRaised = true;
            _closedRaised = false;
            base.OnFormClosing(e);
            _closing = !e.Cancel;
            if (_closing && IsMdiChild && e.CloseReason != CloseReason.MdiFormClosing)
                OnFormClosed(new FormClosedEventArgs(e.CloseReason));
        }

        /// <summary>
        /// Mono takes a closing MDI child out of its parent and disposes it (its controls with it) before
        /// it raises FormClosed; Windows raises FormClosed first, and the program's FormClosed handlers
        /// look for the window among the MDI children and read it. FormClosed is raised here right after
        /// FormClosing (a window that is not an MDI child: before it is disposed), and once.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (_closedRaised) return;
            _closedRaised = true;
            base.OnFormClosed(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _closing && !_closedRaised)
                OnFormClosed(new FormClosedEventArgs(CloseReason.UserClosing));
            base.Dispose(disposing);
        }

        /// <summary>
        /// Mono drops WM_CLOSE for a window that is disabled or lies outside the active modal window,
        /// as every window does while the program's progress bar is shown; Windows closes it. The
        /// program closes windows from behind its progress bar, so such a close is carried out here.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            const int WM_CLOSE = 0x10;
            if (m.Msg == WM_CLOSE)
                _closingRaised = false;
            base.WndProc(ref m);
            if (m.Msg == WM_CLOSE && !_closingRaised && !IsDisposed)
            {
                FormClosingEventArgs e = new FormClosingEventArgs(CloseReason.UserClosing, false);
                OnFormClosing(e);
                if (!e.Cancel)
                {
                    OnFormClosed(new FormClosedEventArgs(CloseReason.UserClosing));
                    Dispose();
                }
            }
        }
    }

    public class BaseControl : Control
    {
        static ToolTip _toolTips;
        string _toolTip = "";

        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();

        public string ToolTip
        {
            get => _toolTip;
            set
            {
                _toolTip = value ?? "";
                (_toolTips ?? (_toolTips = new ToolTip())).SetToolTip(this, _toolTip);
            }
        }
    }

    public class BaseStyleControl : BaseControl
    {
        public AppearanceObject Appearance { get; } = new AppearanceObject();
    }

    /// <summary>A push button that shows its image and text and raises Click.</summary>
    public class SimpleButton : BaseStyleControl
    {
        Image _image;
        bool _pressed, _hot;

        public SimpleButton()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
        }

        public BorderStyles ButtonStyle { get; set; } = BorderStyles.Default;
        public Image Image { get => _image; set { _image = value; Invalidate(); } }

        protected override void OnTextChanged(EventArgs e) { base.OnTextChanged(e); Invalidate(); }
        protected override void OnMouseEnter(EventArgs e) { _hot = true; Invalidate(); base.OnMouseEnter(e); }
        protected override void OnMouseLeave(EventArgs e) { _hot = false; Invalidate(); base.OnMouseLeave(e); }
        protected override void OnMouseDown(MouseEventArgs e) { _pressed = true; Invalidate(); base.OnMouseDown(e); }
        protected override void OnMouseUp(MouseEventArgs e) { _pressed = false; Invalidate(); base.OnMouseUp(e); }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            if (e.KeyCode == Keys.Space || e.KeyCode == Keys.Enter) OnClick(EventArgs.Empty);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var r = ClientRectangle;
            var back = Appearance.Options.UseBackColor && !Appearance.BackColor.IsEmpty ? Appearance.BackColor : BackColor;
            using (var b = new SolidBrush(_hot ? ControlPaint.Light(back) : back)) e.Graphics.FillRectangle(b, r);
            ControlPaint.DrawBorder(e.Graphics, r, SystemColors.ControlDark, _pressed ? ButtonBorderStyle.Inset : ButtonBorderStyle.Solid);
            int x = 3;
            if (_image != null)
            {
                var ir = new Rectangle(string.IsNullOrEmpty(Text) ? (r.Width - _image.Width) / 2 : x, (r.Height - _image.Height) / 2, _image.Width, _image.Height);
                e.Graphics.DrawImage(_image, ir);
                x = ir.Right + 3;
            }
            if (!string.IsNullOrEmpty(Text))
                TextRenderer.DrawText(e.Graphics, Text, Font, new Rectangle(x, 0, r.Width - x - 3, r.Height), Enabled ? ForeColor : SystemColors.GrayText,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            base.OnPaint(e);
        }
    }

    /// <summary>An editor that holds an EditValue; raises EditValueChanging (cancellable, value replaceable) and EditValueChanged.</summary>
    public class BaseEdit : BaseControl
    {
        object _editValue;
        RepositoryItem _properties;

        public event ChangingEventHandler EditValueChanging;
        public event EventHandler EditValueChanged;

        protected virtual RepositoryItem CreateRepositoryItem() => new RepositoryItem();

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RepositoryItem Properties => _properties ?? (_properties = CreateRepositoryItem());

        [Bindable(true), DefaultValue(null)]
        public virtual object EditValue
        {
            get => _editValue;
            set
            {
                if (Equals(_editValue, value)) return;
                var e = new ChangingEventArgs(_editValue, value);
                EditValueChanging?.Invoke(this, e);
                if (e.Cancel) return;
                _editValue = e.NewValue;
                OnEditValueChanged();
            }
        }

        protected virtual void OnEditValueChanged()
        {
            EditValueChanged?.Invoke(this, EventArgs.Empty);
            Invalidate();
        }
    }

    /// <summary>A panel with a DevExpress-style border setting.</summary>
    public class PanelControl : Panel, ISupportInitialize
    {
        BorderStyles _border = BorderStyles.Default;

        public void BeginInit() { }
        public void EndInit() { }

        public new BorderStyles BorderStyle
        {
            get => _border;
            set
            {
                _border = value;
                base.BorderStyle = value == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle;
            }
        }

        public PanelControl() { BorderStyle = BorderStyles.Default; }
    }

    /// <summary>A panel with a caption bar (text and image) on top.</summary>
    public class GroupControl : PanelControl
    {
        const int CaptionHeight = 20;
        bool _showCaption = true;
        Image _captionImage;

        public GroupControl()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
            base.Padding = new Padding(2, CaptionHeight + 1, 2, 2);
        }

        public AppearanceObject AppearanceCaption { get; } = new AppearanceObject();
        public Image CaptionImage { get => _captionImage; set { _captionImage = value; Invalidate(); } }

        [DefaultValue(true)]
        public bool ShowCaption
        {
            get => _showCaption;
            set { _showCaption = value; base.Padding = new Padding(2, value ? CaptionHeight + 1 : 2, 2, 2); Invalidate(); }
        }

        [Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
        public override string Text { get => base.Text; set { base.Text = value; Invalidate(); } }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!_showCaption) return;
            var r = new Rectangle(0, 0, Width, CaptionHeight);
            if (AppearanceCaption.BackColor.IsEmpty)
                using (var b = new SolidBrush(SystemColors.ControlLight)) e.Graphics.FillRectangle(b, r);
            else AppearanceCaption.FillRectangle(e.Graphics, r);
            int x = 4;
            if (_captionImage != null)
            {
                e.Graphics.DrawImage(_captionImage, new Rectangle(x, (CaptionHeight - 16) / 2, 16, 16));
                x += 20;
            }
            TextRenderer.DrawText(e.Graphics, Text, AppearanceCaption.Font ?? Font, new Rectangle(x, 0, Width - x, CaptionHeight),
                AppearanceCaption.ForeColor.IsEmpty ? ForeColor : AppearanceCaption.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
        }
    }
}
