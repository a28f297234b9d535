/*
 * WinForms helpers: one forces window handles to exist for a control and all its descendants, the
 * other places a form at the center of the working area of the screen holding a given control.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace nsCommon
{
    // contains also some other element-related methods
    public static class CommonControlExtensions
    {
        // http://stackoverflow.com/questions/2545064/control-createhandle-vs-createcontrol
        public static void CreateAllHandles(this Control control)
        {
            if (control == null)
                throw new NullReferenceException("Nie je možné vytvoriť handle pre neexistujúci objekt");

            // Reading Handle creates the window handle when there is none yet, so this check
            // itself creates it; the recursion then does the same for each child, parent before
            // children.
            if (control.Handle == IntPtr.Zero || !control.IsHandleCreated)
                throw new Exception("Nepodarilo sa vytvoriť handle pre GUI element");

            foreach (var childControl in control.Controls)
                CreateAllHandles((Control)childControl);
        }

        // http://stackoverflow.com/questions/3350947/how-to-center-a-window-in-winforms
        // but the best suggestion is in this link
        public static void ReallyCenterToScreen(this Form form, Control parent)
        {
            // Manual keeps the form's start position setting from moving it again when it is
            // shown.
            form.StartPosition = FormStartPosition.Manual;
            var area = Screen.FromControl(parent ?? form).WorkingArea;

            // Math.Max keeps the top-left corner on screen: in an area 1920 wide at X 0, an
            // 800-wide form gets X 560, and a 2000-wide form gets 0 instead of -40.
            form.Location = new Point
            {
                X = Math.Max(area.X, area.X + (area.Width - form.Width) / 2),
                Y = Math.Max(area.Y, area.Y + (area.Height - form.Height) / 2)
            };
        }
    }
}
