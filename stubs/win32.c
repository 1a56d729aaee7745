/* A stand-in for the parts of Windows' user32, gdi32, msimg32 and kernel32 that Program calls, for
   running it under X. Only those functions, each doing its work for real: memory bitmaps of
   COLORREF pixels (0x00BBGGRR), device contexts, raster copies, one X window that shows what is
   drawn into its DC, and the keyboard state of the X server. The signatures follow the imports in
   src/Module.cs. */
#include <X11/Xlib.h>
#include <X11/Xutil.h>
#include <X11/keysym.h>
#include <dlfcn.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <unistd.h>

#define SRCCOPY 0x00CC0020u
#define BLACKNESS 0x00000042u
#define WHITENESS 0x00FF0062u
#define CLR_INVALID 0xFFFFFFFFu
#define WS_VISIBLE 0x10000000u

enum { OBJ_DC = 3, OBJ_FONT = 6, OBJ_BITMAP = 7 }; /* Windows' object type numbers */
typedef struct { int type, w, h, selected; unsigned *bits; } BITMAP;
typedef struct { int type, height, width; char face[32]; } FONT;
typedef struct WND WND;
typedef struct { int type; BITMAP *bmp; WND *wnd; } DC;
struct WND { Window win; XImage *img; BITMAP bmp; DC dc; };
typedef struct { unsigned style; void *proc; int cls, wnd; void *inst, *icon, *cursor, *brush; const char *menu, *name; } WNDCLASSA;
typedef struct { int left, top, right, bottom; } RECT;

static Display *dpy;
static WND *window; /* the program's window while it exists */
static unsigned stock_pixel;
static BITMAP stock_bitmap = { OBJ_BITMAP, 1, 1, 1, &stock_pixel }; /* a new memory DC's 1x1 bitmap */
static DC screen_dc = { OBJ_DC, NULL, NULL }; /* GetDC(NULL): no pixels of its own, no X needed */
static char classes[8][64];
static int nclasses;
static char arrow_cursor;
static void *cursor;

static Display *display(void)
{
    if (!dpy) dpy = XOpenDisplay(NULL);
    return dpy;
}

static int inside(BITMAP *b, int x, int y)
{
    return b && x >= 0 && y >= 0 && x < b->w && y < b->h;
}

/* Puts the area (x,y,w,h) of a window DC's bitmap on its X window at once. */
static void show(DC *dc, int x, int y, int w, int h)
{
    WND *p = dc->wnd;
    int i, j;
    if (!p) return;
    if (x < 0) { w += x; x = 0; }
    if (y < 0) { h += y; y = 0; }
    if (x + w > p->bmp.w) w = p->bmp.w - x;
    if (y + h > p->bmp.h) h = p->bmp.h - y;
    if (w <= 0 || h <= 0) return;
    for (j = y; j < y + h; j++)
        for (i = x; i < x + w; i++) {
            unsigned c = p->bmp.bits[j * p->bmp.w + i];
            XPutPixel(p->img, i, j, (c & 0xFF) << 16 | (c & 0xFF00) | (c >> 16 & 0xFF));
        }
    XPutImage(dpy, p->win, DefaultGC(dpy, DefaultScreen(dpy)), p->img, x, y, x, y, w, h);
    XFlush(dpy);
}

/* Copies the source area (sx,sy,sw,sh) to the destination area (x,y,w,h), scaled by nearest
   pixel. With a key, source pixels of that colour leave the destination as it was. Parts outside
   either bitmap are clipped. */
static int blit(DC *dst, int x, int y, int w, int h, DC *src, int sx, int sy, int sw, int sh, const unsigned *key)
{
    int i, j;
    if (!dst || !src || !dst->bmp || !src->bmp || w <= 0 || h <= 0 || sw <= 0 || sh <= 0) return 0;
    for (j = 0; j < h; j++)
        for (i = 0; i < w; i++) {
            int px = sx + (int)((long)i * sw / w), py = sy + (int)((long)j * sh / h);
            unsigned c;
            if (!inside(src->bmp, px, py) || !inside(dst->bmp, x + i, y + j)) continue;
            c = src->bmp->bits[py * src->bmp->w + px];
            if (!key || c != *key) dst->bmp->bits[(y + j) * dst->bmp->w + x + i] = c;
        }
    show(dst, x, y, w, h);
    return 1;
}

/* gdi32 */

DC *CreateCompatibleDC(DC *hdc)
{
    DC *dc = calloc(1, sizeof *dc);
    dc->type = OBJ_DC;
    dc->bmp = &stock_bitmap;
    stock_bitmap.selected++;
    return dc;
}

BITMAP *CreateCompatibleBitmap(DC *hdc, int w, int h)
{
    BITMAP *b;
    if (!hdc || w <= 0 || h <= 0) return NULL;
    b = calloc(1, sizeof *b);
    b->type = OBJ_BITMAP;
    b->w = w;
    b->h = h;
    b->bits = calloc((size_t)w * h, sizeof *b->bits);
    return b;
}

/* Selects a bitmap into a memory DC and returns the one it replaced. */
void *SelectObject(DC *dc, BITMAP *obj)
{
    BITMAP *old;
    if (!dc || !dc->bmp || dc->wnd || !obj || obj->type != OBJ_BITMAP) return NULL;
    old = dc->bmp;
    old->selected--;
    obj->selected++;
    dc->bmp = obj;
    return old;
}

void *GetCurrentObject(DC *dc, unsigned type)
{
    return dc && type == OBJ_BITMAP ? dc->bmp : NULL;
}

/* As on Windows, a bitmap still selected into a DC is not freed, and the call fails. */
int DeleteObject(void *obj)
{
    if (!obj) return 0;
    if (*(int *)obj == OBJ_BITMAP) {
        BITMAP *b = obj;
        if (b->selected) return 0;
        free(b->bits);
    }
    else if (*(int *)obj != OBJ_FONT) return 0;
    free(obj);
    return 1;
}

int DeleteDC(DC *dc)
{
    if (!dc || !dc->bmp || dc->wnd) return 0;
    dc->bmp->selected--;
    free(dc);
    return 1;
}

int PatBlt(DC *dc, int x, int y, int w, int h, unsigned rop)
{
    int i, j;
    unsigned c = rop == WHITENESS ? 0xFFFFFF : 0;
    if (!dc || !dc->bmp || (rop != WHITENESS && rop != BLACKNESS)) return 0;
    for (j = y; j < y + h; j++)
        for (i = x; i < x + w; i++)
            if (inside(dc->bmp, i, j)) dc->bmp->bits[j * dc->bmp->w + i] = c;
    show(dc, x, y, w, h);
    return 1;
}

int StretchBlt(DC *dst, int x, int y, int w, int h, DC *src, int sx, int sy, int sw, int sh, unsigned rop)
{
    return rop == SRCCOPY && blit(dst, x, y, w, h, src, sx, sy, sw, sh, NULL);
}

int BitBlt(DC *dst, int x, int y, int w, int h, DC *src, int sx, int sy, unsigned rop)
{
    return StretchBlt(dst, x, y, w, h, src, sx, sy, w, h, rop);
}

unsigned SetPixel(DC *dc, int x, int y, unsigned color)
{
    if (!dc || !inside(dc->bmp, x, y)) return CLR_INVALID;
    dc->bmp->bits[y * dc->bmp->w + x] = color & 0xFFFFFF;
    show(dc, x, y, 1, 1);
    return color & 0xFFFFFF;
}

unsigned GetPixel(DC *dc, int x, int y)
{
    if (!dc || !inside(dc->bmp, x, y)) return CLR_INVALID;
    return dc->bmp->bits[y * dc->bmp->w + x];
}

/* Keeps the font's height, width and face; nothing draws text. */
FONT *CreateFontA(int height, int width, int escapement, int orientation, int weight, unsigned italic,
    unsigned underline, unsigned strikeout, unsigned charset, unsigned outprecision, unsigned clipprecision,
    unsigned quality, unsigned pitch, const char *face)
{
    FONT *f = calloc(1, sizeof *f);
    f->type = OBJ_FONT;
    f->height = height;
    f->width = width;
    if (face) strncpy(f->face, face, sizeof f->face - 1);
    return f;
}

/* msimg32 */

int TransparentBlt(DC *dst, int x, int y, int w, int h, DC *src, int sx, int sy, int sw, int sh, unsigned key)
{
    return blit(dst, x, y, w, h, src, sx, sy, sw, sh, &key);
}

/* user32 */

unsigned short RegisterClassA(const WNDCLASSA *wc)
{
    if (!wc || !wc->name || nclasses == 8) return 0;
    strncpy(classes[nclasses], wc->name, sizeof classes[0] - 1);
    return 0xC000 + nclasses++;
}

/* The window has no frame, so the client rectangle is the window rectangle. */
int AdjustWindowRect(RECT *rc, unsigned style, int menu)
{
    return rc != NULL;
}

/* An X window of that size and title, white; a visible one is returned once X has mapped it. */
WND *CreateWindowExA(unsigned exstyle, const char *cls, const char *title, unsigned style, int x, int y,
    int w, int h, WND *parent, void *menu, void *instance, void *param)
{
    WND *p;
    XEvent e;
    int i, s;
    for (i = 0; i < nclasses && strcmp(classes[i], cls); i++);
    if (i == nclasses || w <= 0 || h <= 0 || !display()) return NULL;
    s = DefaultScreen(dpy);
    p = calloc(1, sizeof *p);
    p->bmp = (BITMAP){ OBJ_BITMAP, w, h, 1, malloc((size_t)w * h * sizeof(unsigned)) };
    for (i = 0; i < w * h; i++) p->bmp.bits[i] = 0xFFFFFF;
    p->dc = (DC){ OBJ_DC, &p->bmp, p };
    p->win = XCreateSimpleWindow(dpy, RootWindow(dpy, s), x, y, w, h, 0, BlackPixel(dpy, s), WhitePixel(dpy, s));
    p->img = XCreateImage(dpy, DefaultVisual(dpy, s), DefaultDepth(dpy, s), ZPixmap, 0,
        malloc((size_t)w * h * 4), w, h, 32, 0);
    XStoreName(dpy, p->win, title);
    if (style & WS_VISIBLE) {
        XSelectInput(dpy, p->win, StructureNotifyMask);
        XMapWindow(dpy, p->win);
        do XWindowEvent(dpy, p->win, StructureNotifyMask, &e); while (e.type != MapNotify);
    }
    return window = p;
}

int UpdateWindow(WND *hwnd)
{
    if (!hwnd) return 0;
    show(&hwnd->dc, 0, 0, hwnd->bmp.w, hwnd->bmp.h);
    return 1;
}

int DefWindowProcA(WND *hwnd, unsigned msg, unsigned wparam, int lparam)
{
    return 0;
}

/* The window keeps its own DC; GetDC(NULL) gives the screen DC. Both stay with their owner. */
DC *GetDC(WND *hwnd)
{
    return hwnd ? &hwnd->dc : &screen_dc;
}

int ReleaseDC(WND *hwnd, DC *dc)
{
    return dc != NULL;
}

WND *GetForegroundWindow(void)
{
    return window;
}

int DestroyWindow(WND *hwnd)
{
    if (!hwnd) return 0;
    XDestroyWindow(dpy, hwnd->win);
    XDestroyImage(hwnd->img);
    XFlush(dpy);
    free(hwnd->bmp.bits);
    if (window == hwnd) window = NULL;
    free(hwnd);
    return 1;
}

/* The display mode is never changed, so restoring it always succeeds. */
int ChangeDisplaySettingsA(void *mode, unsigned flags)
{
    return 0;
}

void *LoadCursorA(void *instance, const char *name)
{
    return instance ? NULL : &arrow_cursor;
}

void *SetCursor(void *c)
{
    void *old = cursor;
    cursor = c;
    return old;
}

/* 0x8000 while the key is down in the X server, for the keys that getch polls. */
short GetAsyncKeyState(int vk)
{
    KeySym sym;
    KeyCode code;
    char keys[32];
    if (vk >= 'A' && vk <= 'Z') sym = XK_a + vk - 'A';
    else if ((vk >= '0' && vk <= '9') || vk == ' ') sym = vk;
    else if (vk >= 0x25 && vk <= 0x28) sym = XK_Left + vk - 0x25;
    else if (vk == 0x0D) sym = XK_Return;
    else return 0;
    if (!display() || !(code = XKeysymToKeycode(dpy, sym))) return 0;
    XQueryKeymap(dpy, keys);
    return keys[code / 8] & 1 << code % 8 ? (short)0x8000 : 0;
}

/* kernel32 */

void *GetModuleHandleA(const char *name)
{
    return dlopen(name, RTLD_LAZY | RTLD_NOLOAD);
}

void Sleep(unsigned ms)
{
    struct timespec t = { ms / 1000, ms % 1000 * 1000000L };
    nanosleep(&t, NULL);
}

void *GetCurrentProcess(void)
{
    return (void *)-1;
}

/* Ends this process with that exit code, the X connection closed first. */
int TerminateProcess(void *process, unsigned code)
{
    if (process != (void *)-1) return 0;
    if (dpy) XCloseDisplay(dpy);
    _exit(code);
}
