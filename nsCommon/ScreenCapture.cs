using nsCommon.WinDll;
using System;
using System.Drawing.Imaging;

namespace nsCommon
{
    //#################################################################################################
    public static class ScreenCapture
    {
        #region Nastaveni screen capturing

        // Creates an Image object containing a screen shot of the entire desktop
        public static System.Drawing.Image CaptureEntireScreen()
        {
            // Captures the desktop window through the same path as any other window, so the result
            // is sized by the desktop window's rectangle.
            return CaptureWindow(User32dll.GetDesktopWindow());
        }
        // Creates an Image object containing a screen shot of a specific window
        public static System.Drawing.Image CaptureWindow(IntPtr handle)
        {
            // get te hDC of the target window
            IntPtr hdcSrc = User32dll.GetWindowDC(handle);
            // get the size
            User32dll.RECT windowRect = new User32dll.RECT();
            // The window rectangle is in screen coordinates and includes the frame, matching the
            // whole-window DC from GetWindowDC.
            User32dll.GetWindowRect(handle, ref windowRect);
            // Width and height come from the edge differences; a rectangle from (100,50) to
            // (900,650) gives an 800 by 600 bitmap.
            int width = windowRect.right - windowRect.left;
            int height = windowRect.bottom - windowRect.top;
            // create a device context we can copy to
            IntPtr hdcDest = GDI32dll.CreateCompatibleDC(hdcSrc);
            // create a bitmap we can copy it to
            IntPtr hBitmap = GDI32dll.CreateCompatibleBitmap(hdcSrc, width, height);
            // select the bitmap object
            IntPtr hOld = GDI32dll.SelectObject(hdcDest, hBitmap);
            // bitblt over
            GDI32dll.BitBlt(hdcDest, 0, 0, width, height, hdcSrc, 0, 0, GDI32dll.SRCCOPY);
            // restore selection
            GDI32dll.SelectObject(hdcDest, hOld);
            // clean up 
            GDI32dll.DeleteDC(hdcDest);
            // Both DCs are released before FromHbitmap, which only needs the bitmap handle, and
            // the bitmap is no longer selected into any DC.
            User32dll.ReleaseDC(handle, hdcSrc);
            // get a .NET image object for it
            System.Drawing.Image img = System.Drawing.Image.FromHbitmap(hBitmap);
            // free up the Bitmap object
            GDI32dll.DeleteObject(hBitmap);

            // The caller owns the returned image and must dispose it.
            return img;
        }
        /// <summary>
        /// The captured image is saved and never disposed here, so its memory is held until
        /// finalization.
        /// </summary>
        public static void CaptureWindowToFile(IntPtr handle, string filename, ImageFormat format)
        {
            System.Drawing.Image img = CaptureWindow(handle);
            img.Save(filename, format);
        }
        public static void CaptureScreenToFile(string filename, ImageFormat format)
        {
            System.Drawing.Image img = CaptureEntireScreen();
            img.Save(filename, format);
        }

        #endregion Nastaveni screen capturing
    }
    //#################################################################################################  
}
