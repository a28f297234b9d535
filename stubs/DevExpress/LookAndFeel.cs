// Stand-in for DevExpress.LookAndFeel (UserLookAndFeel, LookAndFeelStyle): holds the settings the
// code assigns; painting here is plain Windows Forms. Written from the callers; not DevExpress code.
using System;

namespace DevExpress.LookAndFeel
{
    public enum LookAndFeelStyle { Flat, UltraFlat, Style3D, Office2003, Skin }

    public class UserLookAndFeel
    {
        public static UserLookAndFeel Default { get; } = new UserLookAndFeel();

        public event EventHandler StyleChanged;

        string _skin = "";
        LookAndFeelStyle _style = LookAndFeelStyle.Skin;
        public string SkinName { get => _skin; set { _skin = value ?? ""; StyleChanged?.Invoke(this, EventArgs.Empty); } }
        public LookAndFeelStyle Style { get => _style; set { _style = value; StyleChanged?.Invoke(this, EventArgs.Empty); } }
        public bool UseDefaultLookAndFeel { get; set; } = true;
    }
}
