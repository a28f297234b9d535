/*
 * Disposes the drop-down behind a tool strip's overflow button when that drop-down is a
 * ToolStripOverflow. If there is no overflow button, or the drop-down is of another type, it does
 * nothing.
 */
using System.Windows.Forms;

namespace nsComponents
{
  public static class ToolStripExtensions
  {
    public static void MakeDisposeCorrection(this ToolStrip toolStrip)
    {
      if (toolStrip.OverflowButton != null)
      {
        ToolStripOverflow overflow = toolStrip.OverflowButton.DropDown as ToolStripOverflow;
        if (overflow != null)
        {
          overflow.Dispose();
        }
      }
    }
  }
}
