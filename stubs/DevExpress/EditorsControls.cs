// Stand-in for DevExpress XtraEditors.Controls, .Drawing, .ViewInfo, .Popup and .DXErrorProvider
// (editor buttons, event args, enums, scroll-bar painter pieces): written from the callers in
// this repository; not DevExpress code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors.Controls
{
    public enum ButtonPredefines { Ellipsis, Combo, DropDown, Close, OK, Delete, Plus, Minus, Glyph }
    public enum FilterButtonShowMode { Default, Button, SmartTag }
    public enum PictureSizeMode { Clip, Stretch, Zoom, Squeeze, StretchHorizontal, StretchVertical }

    public class EditorButton
    {
        bool _enabled = true;
        internal RepositoryItem Owner;

        public EditorButton() { }
        public EditorButton(ButtonPredefines kind) { Kind = kind; }

        public ButtonPredefines Kind { get; set; }
        public bool Enabled { get => _enabled; set { _enabled = value; Owner?.OnChanged(); } }
    }

    public class EditorButtonCollection : CollectionBase
    {
        readonly RepositoryItem _owner;
        internal EditorButtonCollection(RepositoryItem owner) { _owner = owner; }

        public EditorButton this[int index] => (EditorButton)List[index];
        public int Add(EditorButton button) { button.Owner = _owner; return List.Add(button); }
        public void AddRange(EditorButton[] buttons) { foreach (var b in buttons) Add(b); }
    }

    public class CloseUpEventArgs : EventArgs
    {
        public CloseUpEventArgs(object value, bool acceptValue) { Value = value; AcceptValue = acceptValue; }
        public object Value { get; set; }
        public bool AcceptValue { get; set; }
    }
}

namespace DevExpress.XtraEditors.ViewInfo
{
    /// <summary>What an editor needs to be drawn in a grid cell: its text.</summary>
    public class BaseEditViewInfo
    {
        public string DisplayText { get; set; } = "";
    }

    public class ScrollBarViewInfo
    {
        public ScrollBarViewInfo(ScrollBarBase scrollBar) { ScrollBar = scrollBar; }
        public ScrollBarBase ScrollBar { get; }
        public Rectangle Bounds { get; set; }
        public virtual void Reset() { Bounds = Rectangle.Empty; }
    }

    public class ScrollBarInfoArgs : ObjectInfoArgs
    {
        public ScrollBarInfoArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject back, AppearanceObject thumb, ScrollBarBase scrollBar)
        {
            Cache = cache;
            Bounds = bounds;
            ViewInfo = scrollBar.ViewInfo;
            ViewInfo.Bounds = bounds;
        }

        public ScrollBarViewInfo ViewInfo { get; }
    }
}

namespace DevExpress.XtraEditors.Drawing
{
    /// <summary>Draws a plain vertical scroll bar (track and thumb).</summary>
    public class ScrollBarPainterBase : ObjectPainter
    {
        public override void DrawObject(ObjectInfoArgs e)
        {
            var g = e.Graphics;
            if (g == null || e.Bounds.Width <= 0 || e.Bounds.Height <= 0) return;
            g.FillRectangle(SystemBrushes.ControlLight, e.Bounds);
            // In this stub the thumb always sits at the top of the track, inset by 2 pixels, with
            // a third of the track's height, whatever the scroll position; a 16×90 track gives a
            // 12×30 thumb at (2, 2). DevExpress places and sizes the thumb from the scroll bar's
            // value and range.
            var thumb = new Rectangle(e.Bounds.X + 2, e.Bounds.Y + 2, Math.Max(1, e.Bounds.Width - 4), Math.Max(4, e.Bounds.Height / 3));
            g.FillRectangle(SystemBrushes.ControlDark, thumb);
        }
    }

    public class LookAndFeelScrollBarPainter
    {
        /// <summary>
        /// In this stub the look-and-feel argument is ignored, and each call returns a new plain
        /// painter. In DevExpress the painter returned depends on the look and feel's style or
        /// skin.
        /// </summary>
        public static ScrollBarPainterBase GetPainter(UserLookAndFeel lookAndFeel) => new ScrollBarPainterBase();
    }
}

namespace DevExpress.XtraEditors.Popup
{
    /// <summary>The borderless window an editor drops down.</summary>
    public class PopupBaseForm : Form
    {
        public PopupBaseForm()
        {
            FormBorderStyle = FormBorderStyle.None;
            Padding = new Padding(1);
            BackColor = SystemColors.ControlDark;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            KeyPreview = true;
        }
    }
}

namespace DevExpress.XtraEditors.DXErrorProvider
{
    // Imported by the code, no type used.
    internal static class NamespaceMarker { }
}
