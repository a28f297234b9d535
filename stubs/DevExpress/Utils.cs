// Stand-in for DevExpress.Utils (AppearanceObject, AppearanceOptions, DefaultBoolean, FormatInfo,
// Drawing.GraphicsCache/ObjectPainter, Serializing.XtraSerializableProperty): written from the
// callers in this repository, on System.Drawing; not DevExpress code.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using DevExpress.Utils.Drawing;

namespace DevExpress.Utils
{
    public enum DefaultBoolean { True, False, Default }

    public enum FormatType { None, Numeric, DateTime, Custom }

    /// <summary>A format string with its kind; Format applies it to a value.</summary>
    public class FormatInfo
    {
        public FormatType FormatType { get; set; }
        public string FormatString { get; set; } = "";

        public string Format(object value)
        {
            if (value == null || value is DBNull) return "";
            if (string.IsNullOrEmpty(FormatString)) return Convert.ToString(value);
            try
            {
                return FormatString.Contains("{")
                    ? string.Format(FormatString, value)
                    : (value is IFormattable f ? f.ToString(FormatString, null) : Convert.ToString(value));
            }
            catch (FormatException) { return Convert.ToString(value); }
        }
    }

    /// <summary>Which of an appearance's values are in force.</summary>
    public class AppearanceOptions
    {
        [DefaultValue(false)] public bool UseBackColor { get; set; }
        [DefaultValue(false)] public bool UseBorderColor { get; set; }
        [DefaultValue(false)] public bool UseFont { get; set; }
        [DefaultValue(false)] public bool UseForeColor { get; set; }
        [DefaultValue(false)] public bool HighPriority { get; set; }
    }

    /// <summary>Colours and font of a part of a control. Unset colours are Color.Empty, an unset font is null
    /// (their default value reads as null, so the code writes only the values that are set).</summary>
    public class AppearanceObject : IDisposable
    {
        static AppearanceObject _control;
        public static AppearanceObject ControlAppearance => _control ?? (_control = new AppearanceObject());

        public AppearanceOptions Options { get; } = new AppearanceOptions();

        [DefaultValue(null)] public Color BackColor { get; set; }
        [DefaultValue(null)] public Color BackColor2 { get; set; }
        [DefaultValue(null)] public Color BorderColor { get; set; }
        [DefaultValue(null)] public Color ForeColor { get; set; }
        [DefaultValue(null)] public Font Font { get; set; }
        [DefaultValue(LinearGradientMode.Horizontal)] public LinearGradientMode GradientMode { get; set; } = LinearGradientMode.Horizontal;

        /// <summary>Copies the values that are set in <paramref name="source"/>.</summary>
        public void AssignInternal(AppearanceObject source)
        {
            if (source == null) return;
            if (!source.BackColor.IsEmpty) BackColor = source.BackColor;
            if (!source.BackColor2.IsEmpty) BackColor2 = source.BackColor2;
            if (!source.BorderColor.IsEmpty) BorderColor = source.BorderColor;
            if (!source.ForeColor.IsEmpty) ForeColor = source.ForeColor;
            if (source.Font != null) Font = source.Font;
            GradientMode = source.GradientMode;
            Options.UseBackColor |= source.Options.UseBackColor;
            Options.UseBorderColor |= source.Options.UseBorderColor;
            Options.UseFont |= source.Options.UseFont;
            Options.UseForeColor |= source.Options.UseForeColor;
        }

        /// <summary>Fills the background (a gradient when BackColor2 is set).</summary>
        public void FillRectangle(Graphics g, Rectangle r)
        {
            if (BackColor.IsEmpty || r.Width <= 0 || r.Height <= 0) return;
            if (BackColor2.IsEmpty)
                using (var b = new SolidBrush(BackColor)) g.FillRectangle(b, r);
            else
                using (var b = new LinearGradientBrush(r, BackColor, BackColor2, GradientMode)) g.FillRectangle(b, r);
        }

        /// <summary>
        /// This stub always centres text vertically and cuts it with an ellipsis, ignoring
        /// alignment and wrapping; DevExpress takes these from the appearance's TextOptions.
        /// </summary>
        public void DrawString(GraphicsCache cache, string text, Rectangle bounds)
        {
            if (cache?.Graphics == null) return;
            var font = Font ?? SystemFonts.DefaultFont;
            var color = ForeColor.IsEmpty ? SystemColors.ControlText : ForeColor;
            System.Windows.Forms.TextRenderer.DrawText(cache.Graphics, text ?? "", font, bounds, color,
                System.Windows.Forms.TextFormatFlags.VerticalCenter | System.Windows.Forms.TextFormatFlags.EndEllipsis);
        }

        public void Dispose() { }
    }
}

namespace DevExpress.Utils.Drawing
{
    /// <summary>A Graphics with cached brushes.</summary>
    public class GraphicsCache : IDisposable
    {
        readonly System.Collections.Generic.Dictionary<Color, SolidBrush> _brushes = new System.Collections.Generic.Dictionary<Color, SolidBrush>();
        public GraphicsCache(Graphics graphics) { Graphics = graphics; }
        public Graphics Graphics { get; }

        public Brush GetSolidBrush(Color color)
        {
            if (!_brushes.TryGetValue(color, out var b)) _brushes[color] = b = new SolidBrush(color);
            return b;
        }

        public void Dispose()
        {
            foreach (var b in _brushes.Values) b.Dispose();
            _brushes.Clear();
        }
    }

    public class ObjectInfoArgs
    {
        public GraphicsCache Cache { get; set; }
        public Rectangle Bounds { get; set; }
        public Graphics Graphics => Cache?.Graphics;
    }

    public class GraphicsInfoArgs : ObjectInfoArgs
    {
        public GraphicsInfoArgs(GraphicsCache cache, Rectangle bounds) { Cache = cache; Bounds = bounds; }
    }

    public class ObjectPainter
    {
        public virtual void DrawObject(ObjectInfoArgs e) { }
    }
}

namespace DevExpress.Utils.Serializing
{
    [AttributeUsage(AttributeTargets.Property)]
    public class XtraSerializablePropertyAttribute : Attribute { }
}

namespace DevExpress.Utils.Text
{
    // Imported by the code, no type used.
    internal static class NamespaceMarker { }
}
