/*
 * Declares P/Invoke signatures for user32 calls on windows and device contexts, and for gdi32
 * calls that copy pixels between device contexts through compatible bitmaps.
 */
using System;
using System.Runtime.InteropServices;

namespace nsCommon.WinDll
{
   /// <summary>
   /// Imports from user32.dll used by the program.
   /// </summary>
   public static class User32dll
   {
      /// <summary>
      /// Sequential layout keeps the fields in the order of the Win32 RECT. Right and bottom are
      /// edges, so the width is right - left: left 10 and right 110 give 100.
      /// </summary>
      [StructLayout(LayoutKind.Sequential)]
      public struct RECT
      {
         public int left;
         public int top;
         public int right;
         public int bottom;
      }

      [DllImport("user32.dll")]
      public static extern IntPtr GetDesktopWindow();

      [DllImport("user32.dll")]
      public static extern IntPtr GetWindowDC(IntPtr hWnd);

      /// <summary>
      /// A device context from GetWindowDC must be released with ReleaseDC, whereas one from
      /// CreateCompatibleDC is freed with DeleteDC.
      /// </summary>
      [DllImport("user32.dll")]
      public static extern IntPtr ReleaseDC(IntPtr hWnd, IntPtr hDC);

      [DllImport("user32.dll")]
      public static extern IntPtr GetWindowRect(IntPtr hWnd, ref RECT rect);

      [DllImport("user32.dll")]
      public static extern bool ShowScrollBar(IntPtr hWnd, int wBar, int bShow);

      [DllImport("user32.dll")]
      public static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);
   }

   /// <summary>
   /// Imports from gdi32.dll used by the program.
   /// </summary>
   public static class GDI32dll
   {
      /// <summary>
      /// Raster-operation code for BitBlt's dwRop that copies the source pixels unchanged.
      /// </summary>
      public const int SRCCOPY = 0x00CC0020;

      [DllImport("gdi32.dll")]
      public static extern bool BitBlt(IntPtr hObject, int nXDest, int nYDest, int nWidth, int nHeight, IntPtr hObjectSource, int nXSrc, int nYSrc, int dwRop);

      [DllImport("gdi32.dll")]
      public static extern IntPtr CreateCompatibleBitmap(IntPtr hDC, int nWidth, int nHeight);

      [DllImport("gdi32.dll")]
      public static extern IntPtr CreateCompatibleDC(IntPtr hDC);

      [DllImport("gdi32.dll")]
      public static extern bool DeleteDC(IntPtr hDC);

      [DllImport("gdi32.dll")]
      public static extern bool DeleteObject(IntPtr hObject);

      [DllImport("gdi32.dll")]
      public static extern IntPtr SelectObject(IntPtr hDC, IntPtr hObject);
   }
}
