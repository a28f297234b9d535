/* Stand-in for the few user32.dll / gdi32.dll functions the program imports (nsCommon.WinDll).
 * Windows is the host of these calls; under Mono they are mapped here by <dllmap> in MetaApp.exe.config.
 * They answer plainly: there is no desktop DC to copy from and no native scroll bar to hide. */
#include <stdint.h>

typedef struct { int32_t left, top, right, bottom; } RECT;

void *GetDesktopWindow(void) { return (void *)1; }
void *GetWindowDC(void *hwnd) { return (void *)0; }
void *ReleaseDC(void *hwnd, void *hdc) { return (void *)1; }
void *GetWindowRect(void *hwnd, RECT *rect) { rect->left = rect->top = rect->right = rect->bottom = 0; return (void *)1; }
int ShowScrollBar(void *hwnd, int bar, int show) { return 1; }
void *SendMessage(void *hwnd, int msg, void *wparam, void *lparam) { return (void *)0; }

int BitBlt(void *dest, int x, int y, int w, int h, void *src, int sx, int sy, int rop) { return 0; }
void *CreateCompatibleBitmap(void *hdc, int w, int h) { return (void *)0; }
void *CreateCompatibleDC(void *hdc) { return (void *)0; }
int DeleteDC(void *hdc) { return 1; }
int DeleteObject(void *obj) { return 1; }
void *SelectObject(void *hdc, void *obj) { return (void *)0; }
