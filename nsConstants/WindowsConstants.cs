/*
 * Win32 scroll-bar selectors and the low-level keyboard hook id, as an enum.
 */
namespace nsConstants
{
    public enum WindowsConstants
    {
        SB_HORZ = 0x0,
        SB_VERT = 0x1,
        SB_CTL = 0x2,
        SB_BOTH = 0x3,
        WH_KEYBOARD_LL = 13
    }
}
