/* Stand-in for the few user32.dll / gdi32.dll functions the program imports (nsCommon.WinDll).
 * Windows is the host of these calls; under Mono they are mapped here by <dllmap> in MetaApp.exe.config.
 * Mono's window handles are X windows of the display $DISPLAY: GetWindowRect gives a window's place on the screen,
 * a window DC is that window, a memory DC holds the bitmap selected into it, and a bitmap is a libgdiplus GpBitmap,
 * the handle Mono's Image.FromHbitmap takes (it clones it). BitBlt copies the window's pixels as the screen shows
 * them; it does only SRCCOPY from a window DC into a memory DC, the one copy the program makes (ScreenCapture), and
 * DeleteObject frees only bitmaps, the one GDI object the program makes.
 * ShowScrollBar and SendMessage answer plainly: X has no native scroll bars to hide and no Windows messages. */
#include <stdint.h>
#include <stdlib.h>
#include <X11/Xlib.h>
#include <X11/Xutil.h>

typedef struct { int32_t left, top, right, bottom; } RECT;
/* libgdiplus, already loaded by Mono's System.Drawing */
int GdipCreateBitmapFromScan0(int w, int h, int stride, int format, void *scan0, void **bitmap);
int GdipBitmapSetPixel(void *bitmap, int x, int y, uint32_t argb);
int GdipDisposeImage(void *image);
#define PixelFormat32bppRGB 0x22009

/* a DC: the window it draws on, or (a memory DC) the bitmap selected into it */
typedef struct { Window window; void *bitmap; } DC;

static Display *display(void)
{
   static Display *dpy;
   if (!dpy) dpy = XOpenDisplay(NULL);
   return dpy;
}

static DC *new_dc(Window window)
{
   DC *dc = calloc(1, sizeof(DC));
   dc->window = window;
   return dc;
}

void *GetDesktopWindow(void) { return display() ? (void *)DefaultRootWindow(display()) : NULL; }
void *GetWindowDC(void *hwnd) { return display() ? new_dc((Window)hwnd) : NULL; }
void *ReleaseDC(void *hwnd, void *hdc) { free(hdc); return (void *)1; }

void *GetWindowRect(void *hwnd, RECT *rect)
{
   XWindowAttributes attributes;
   Window child;
   if (!display() || !XGetWindowAttributes(display(), (Window)hwnd, &attributes)) return NULL;
   XTranslateCoordinates(display(), (Window)hwnd, attributes.root, 0, 0, &rect->left, &rect->top, &child);
   rect->right = rect->left + attributes.width;
   rect->bottom = rect->top + attributes.height;
   return (void *)1;
}

int ShowScrollBar(void *hwnd, int bar, int show) { return 1; }
void *SendMessage(void *hwnd, int msg, void *wparam, void *lparam) { return (void *)0; }

/* Reads the source window's rectangle from the screen and writes it into the bitmap selected into the destination
   DC at (x, y), as pixels of a 24-bit TrueColor display (0xRRGGBB); what lies off the screen stays black. */
int BitBlt(void *dest, int x, int y, int w, int h, void *src, int sx, int sy, int rop)
{
   DC *to = dest, *from = src;
   Window root, child;
   int left, top, screen_w, screen_h;
   if (!display() || !to || !to->bitmap || !from || !from->window) return 0;
   root = DefaultRootWindow(display());
   screen_w = DisplayWidth(display(), DefaultScreen(display()));
   screen_h = DisplayHeight(display(), DefaultScreen(display()));
   XTranslateCoordinates(display(), from->window, root, sx, sy, &left, &top, &child);
   if (left < 0) { x -= left; w += left; left = 0; }
   if (top < 0) { y -= top; h += top; top = 0; }
   if (left + w > screen_w) w = screen_w - left;
   if (top + h > screen_h) h = screen_h - top;
   if (w <= 0 || h <= 0) return 0;
   XImage *image = XGetImage(display(), root, left, top, w, h, AllPlanes, ZPixmap);
   if (!image) return 0;
   for (int row = 0; row < h; row++)
      for (int col = 0; col < w; col++)
         GdipBitmapSetPixel(to->bitmap, x + col, y + row, 0xFF000000 | XGetPixel(image, col, row));
   XDestroyImage(image);
   return 1;
}

void *CreateCompatibleBitmap(void *hdc, int w, int h)
{
   void *bitmap = NULL;
   return w > 0 && h > 0 && GdipCreateBitmapFromScan0(w, h, 0, PixelFormat32bppRGB, NULL, &bitmap) == 0 ? bitmap : NULL;
}

void *CreateCompatibleDC(void *hdc) { return new_dc(0); }
int DeleteDC(void *hdc) { free(hdc); return 1; }
int DeleteObject(void *obj) { return obj && GdipDisposeImage(obj) == 0; }

void *SelectObject(void *hdc, void *obj)
{
   DC *dc = hdc;
   void *old = dc->bitmap;
   dc->bitmap = obj;
   return old;
}
