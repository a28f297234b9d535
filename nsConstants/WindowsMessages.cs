namespace nsConstants
{
   /// <summary>
   /// Win32 window messages the program intercepts or synthesises (values are the WM_* codes).
   /// </summary>
   public enum WindowsMessages
   {
      WM_SETFOCUS = 0x0007,
      WM_KILLFOCUS = 0x0008,
      WM_NCCALCSIZE = 0x0083,
      NON_CLIENT_MOUSE_MOVE = 0x00A0,
      NON_CLIENT_LEFT_BUTTON_CLICK = 0x00A1,
      NON_CLIENT_LEFT_BUTTON_RELEASE = 0x00A2,
      WM_KEYDOWN = 0x0100,
      KEY_DOWN = WM_KEYDOWN,
      LEFT_BUTTON_CLICK = 0x0201,
      WM_LBUTTONUP = 0x0202
   }
}
