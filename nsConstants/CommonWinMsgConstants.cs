/*
 * Holds #32770, the window class name Windows gives standard dialog boxes.
 */
using nsEnums;
using System.Windows.Forms;

namespace nsConstants
{
    public class CommonWinMsgConstants
    {
        public const string SystemDialogBoxClassName = "#32770";
    }
}
