/*
 * Stand-in for Windows' user32.dll, for Mono on Linux: only the functions that the
 * suite calls through DllImport, answering as a plain local desktop session does.
 */

/* No metric is reported: in particular SM_REMOTESESSION is 0, not a terminal-services session. */
int GetSystemMetrics(int nIndex)
{
    (void)nIndex;
    return 0;
}

/*
 * Window functions of 015's Win32 class that the presenter's below don't serve: they answer as
 * Windows does for a handle that names no window (FALSE, zero, empty rectangles, no message
 * queue to post to), and the calling thread has no focused window of its own (IsWindow and
 * GetActiveWindow, below, answer from the X display).
 */
#include <stdint.h>
#include <string.h>

typedef struct { int left, top, right, bottom; } RECT;
typedef struct { int x, y; } POINT;
typedef struct
{
    void *hdc;
    int fErase;
    RECT rcPaint;
    int fRestore;
    int fIncUpdate;
    unsigned char rgbReserved[32];
} PAINTSTRUCT;

void *GetFocus(void) { return 0; }
int GetWindowTextLength(void *hWnd) { (void)hWnd; return 0; }
int GetWindowLong(void *hWnd, int nIndex) { (void)hWnd; (void)nIndex; return 0; }


int GetClientRect(void *hWnd, RECT *lpRect)
{
    (void)hWnd;
    memset(lpRect, 0, sizeof(RECT));
    return 0;
}

int ClientToScreen(void *hWnd, POINT *lpPoint) { (void)hWnd; (void)lpPoint; return 0; }

int MoveWindow(void *hWnd, int x, int y, int nWidth, int nHeight, int bRepaint)
{
    (void)hWnd; (void)x; (void)y; (void)nWidth; (void)nHeight; (void)bRepaint;
    return 0;
}


/* No thread has a message queue here, so nothing can be posted to one. */
int PostThreadMessage(unsigned int idThread, unsigned int msg, uintptr_t wParam, intptr_t lParam)
{
    (void)idThread; (void)msg; (void)wParam; (void)lParam;
    return 0;
}

intptr_t SendMessage(void *hWnd, unsigned int msg, uintptr_t wParam, intptr_t lParam)
{
    (void)hWnd; (void)msg; (void)wParam; (void)lParam;
    return 0;
}

/* The wide-character SendMessage (007's CustomTrackBar asks a track bar for its thumb): no window answers here. */
intptr_t SendMessageW(void *hWnd, unsigned int msg, uintptr_t wParam, void *lParam)
{
    (void)hWnd; (void)msg; (void)wParam; (void)lParam;
    return 0;
}

int InvalidateRect(void *hWnd, const RECT *lpRect, int bErase)
{
    (void)hWnd; (void)lpRect; (void)bErase;
    return 0;
}

/* No update region: callers fall back on their default painting. */
int GetUpdateRect(void *hWnd, RECT *lpRect, int bErase)
{
    (void)hWnd; (void)bErase;
    memset(lpRect, 0, sizeof(RECT));
    return 0;
}

void *BeginPaint(void *hWnd, PAINTSTRUCT *lpPaint)
{
    (void)hWnd;
    memset(lpPaint, 0, sizeof(PAINTSTRUCT));
    return 0;
}

int EndPaint(void *hWnd, const PAINTSTRUCT *lpPaint) { (void)hWnd; (void)lpPaint; return 1; }

void *GetDCEx(void *hWnd, void *hrgnClip, unsigned int flags)
{
    (void)hWnd; (void)hrgnClip; (void)flags;
    return 0;
}

/*
 * Windows, device contexts and the cursor, for the presenter (010): they work on the X display
 * that Mono's windows are on (libX11, libXfixes and libgdiplus are loaded when first needed).
 * A window handle stands for its top-level X window, the ancestor that is a child of the root:
 * Mono gives a form's inner X window as its Handle, while titles, rectangles and closing belong
 * to the top-level one. The desktop window is the root window.
 */
#include <stdlib.h>
#include <string.h>
#include "x11display.h"

typedef struct
{
    int type;
    unsigned long serial;
    int send_event;
    void *display;
    XID window;
    XID message_type;
    int format;
    union { char b[20]; short s[10]; long l[5]; } data;
} XClientMessageEvent;
typedef union { int type; XClientMessageEvent xclient; long pad[24]; } XEvent;
typedef struct
{
    int x, y, width, height, border_width, depth;
    void *visual;
    XID root;
    int class_, bit_gravity, win_gravity, backing_store;
    unsigned long backing_planes, backing_pixel;
    int save_under;
    XID colormap;
    int map_installed, map_state;
    long all_event_masks, your_event_mask, do_not_propagate_mask;
    int override_redirect;
    void *screen;
} XWindowAttributes;
typedef struct
{
    short x, y;
    unsigned short width, height, xhot, yhot;
    unsigned long cursor_serial;
    unsigned long *pixels;
} XFixesCursorImage;

#define IsViewable 2
#define IconicState 3
#define WM_SYSCOMMAND 0x0112
#define SC_CLOSE 0xF060
#define GW_HWNDPREV 3
#define PixelFormat32bppPARGB 0xE200B

static struct
{
    XID (*DefaultRootWindow)(void *);
    int (*QueryTree)(void *, XID, XID *, XID *, XID **, unsigned int *);
    int (*Free)(void *);
    int (*FetchName)(void *, XID, char **);
    int (*StoreName)(void *, XID, const char *);
    XID (*InternAtom)(void *, const char *, int);
    int (*GetWindowProperty)(void *, XID, XID, long, long, int, XID, XID *, int *, unsigned long *, unsigned long *, unsigned char **);
    int (*ChangeProperty)(void *, XID, XID, XID, int, int, const unsigned char *, int);
    int (*GetWindowAttributes)(void *, XID, XWindowAttributes *);
    int (*TranslateCoordinates)(void *, XID, XID, int, int, int *, int *, XID *);
    int (*QueryPointer)(void *, XID, XID *, XID *, int *, int *, int *, int *, unsigned int *);
    int (*SendEvent)(void *, XID, int, long, XEvent *);
    int (*RaiseWindow)(void *, XID);
    int (*SetInputFocus)(void *, XID, int, unsigned long);
    int (*GetInputFocus)(void *, XID *, int *);
    int (*Flush)(void *);
    XFixesCursorImage *(*FixesGetCursorImage)(void *);
    int (*CreateFromXDrawable)(XID, void *, void **);
    int (*DeleteGraphics)(void *);
    int (*CreateBitmapFromScan0)(int, int, int, int, unsigned char *, void **);
    int (*DisposeImage)(void *);
} x;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

static void open_display(void)
{
    void *x11, *gdiplus, *xfixes = dlopen("libXfixes.so.3", RTLD_NOW);
    open_x11(&x11, &gdiplus);
    x.DefaultRootWindow = dlsym(x11, "XDefaultRootWindow");
    x.QueryTree = dlsym(x11, "XQueryTree");
    x.Free = dlsym(x11, "XFree");
    x.FetchName = dlsym(x11, "XFetchName");
    x.StoreName = dlsym(x11, "XStoreName");
    x.InternAtom = dlsym(x11, "XInternAtom");
    x.GetWindowProperty = dlsym(x11, "XGetWindowProperty");
    x.ChangeProperty = dlsym(x11, "XChangeProperty");
    x.GetWindowAttributes = dlsym(x11, "XGetWindowAttributes");
    x.TranslateCoordinates = dlsym(x11, "XTranslateCoordinates");
    x.QueryPointer = dlsym(x11, "XQueryPointer");
    x.SendEvent = dlsym(x11, "XSendEvent");
    x.RaiseWindow = dlsym(x11, "XRaiseWindow");
    x.SetInputFocus = dlsym(x11, "XSetInputFocus");
    x.GetInputFocus = dlsym(x11, "XGetInputFocus");
    x.Flush = dlsym(x11, "XFlush");
    x.FixesGetCursorImage = dlsym(xfixes, "XFixesGetCursorImage");
    x.CreateFromXDrawable = dlsym(gdiplus, "GdipCreateFromXDrawable_linux");
    x.DeleteGraphics = dlsym(gdiplus, "GdipDeleteGraphics");
    x.CreateBitmapFromScan0 = dlsym(gdiplus, "GdipCreateBitmapFromScan0");
    x.DisposeImage = dlsym(gdiplus, "GdipDisposeImage");
}

static XID root_window(void)
{
    void *d = X();
    return x.DefaultRootWindow(d);
}

static XID top_level(XID window)
{
    void *d = X();
    XID root, parent, *children;
    unsigned int count;
    while (x.QueryTree(d, window, &root, &parent, &children, &count))
    {
        if (children)
            x.Free(children);
        if (parent == root || parent == 0)
            return window;
        window = parent;
    }
    return window;
}

/* The title: _NET_WM_NAME (UTF-8), else WM_NAME; a string to free, or NULL. */
static char *window_title(XID window)
{
    void *d = X();
    XID type;
    int format;
    unsigned long count, after;
    unsigned char *data = NULL;
    char *title = NULL;
    if (x.GetWindowProperty(d, window, x.InternAtom(d, "_NET_WM_NAME", 0), 0, 1024, 0,
                            x.InternAtom(d, "UTF8_STRING", 0), &type, &format, &count, &after, &data) == 0 && data)
    {
        if (type != 0)
            title = strdup((char *)data);
        x.Free(data);
    }
    if (!title && x.FetchName(d, window, (char **)&data) && data)
    {
        title = strdup((char *)data);
        x.Free(data);
    }
    return title;
}

static XID find_window(XID window, const char *title)
{
    void *d = X();
    XID root, parent, *children, found = 0;
    unsigned int count, i;
    char *name = window_title(window);
    int match = name && strcmp(name, title) == 0;
    free(name);
    if (match)
        return window;
    if (!x.QueryTree(d, window, &root, &parent, &children, &count))
        return 0;
    for (i = 0; i < count && !found; i++)
        found = find_window(children[i], title);
    if (children)
        x.Free(children);
    return found;
}

/* The first window, from the top of the stacking order down, with the title given; the class name is not looked at. */
void *FindWindow(const char *lpClassName, const char *lpWindowName)
{
    (void)lpClassName;
    return (void *)find_window(root_window(), lpWindowName);
}

int GetWindowText(void *hWnd, char *lpString, int nMaxCount)
{
    char *title = window_title(top_level((XID)hWnd));
    int length = 0;
    if (nMaxCount > 0)
        lpString[0] = 0;
    if (title && nMaxCount > 0)
    {
        strncpy(lpString, title, nMaxCount - 1);
        lpString[nMaxCount - 1] = 0;
        length = strlen(lpString);
    }
    free(title);
    return length;
}

int SetWindowText(void *hWnd, const char *lpString)
{
    void *d = X();
    XID window = top_level((XID)hWnd);
    x.StoreName(d, window, lpString);
    x.ChangeProperty(d, window, x.InternAtom(d, "_NET_WM_NAME", 0), x.InternAtom(d, "UTF8_STRING", 0), 8, 0,
                     (const unsigned char *)lpString, strlen(lpString));
    x.Flush(d);
    return 1;
}

/* Only SC_CLOSE of WM_SYSCOMMAND is delivered: as the window manager's request to close the window. */
int PostMessage(void *hWnd, unsigned int Msg, int wParam, int lParam)
{
    void *d = X();
    XEvent event;
    (void)lParam;
    if (Msg != WM_SYSCOMMAND || wParam != SC_CLOSE)
        return 0;
    memset(&event, 0, sizeof event);
    event.xclient.type = 33; /* ClientMessage */
    event.xclient.window = top_level((XID)hWnd);
    event.xclient.message_type = x.InternAtom(d, "WM_PROTOCOLS", 0);
    event.xclient.format = 32;
    event.xclient.data.l[0] = x.InternAtom(d, "WM_DELETE_WINDOW", 0);
    event.xclient.data.l[1] = 0; /* CurrentTime */
    if (!x.SendEvent(d, event.xclient.window, 0, 0, &event))
        return 0;
    x.Flush(d);
    return 1;
}

/* Top-level windows from the top of the stacking order down, until the callback returns 0. */
int EnumWindows(int (*lpEnumFunc)(void *, void *), void *lParam)
{
    void *d = X();
    XID root, parent, *children;
    unsigned int count, i;
    if (!x.QueryTree(d, root_window(), &root, &parent, &children, &count))
        return 0;
    for (i = count; i > 0; i--)
        if (!lpEnumFunc((void *)children[i - 1], lParam))
            break;
    if (children)
        x.Free(children);
    return 1;
}

/* GW_HWNDPREV: the sibling just above the window in the stacking order. */
void *GetWindow(void *hWnd, unsigned int uCmd)
{
    void *d = X();
    XID window = top_level((XID)hWnd), root, parent, *children, above = 0;
    unsigned int count, i;
    if (uCmd != GW_HWNDPREV || !x.QueryTree(d, root_window(), &root, &parent, &children, &count))
        return 0;
    for (i = 0; i + 1 < count; i++)
        if (children[i] == window)
            above = children[i + 1];
    if (children)
        x.Free(children);
    return (void *)above;
}

/* A window that is on the display. */
int IsWindow(void *hWnd)
{
    void *d = X();
    XWindowAttributes attributes;
    return hWnd && x.GetWindowAttributes(d, (XID)hWnd, &attributes);
}

/* The top-level window that has the input focus; none while the focus is nowhere (None, PointerRoot) or on the root. */
void *GetActiveWindow(void)
{
    void *d = X();
    XID focus;
    int revert;
    x.GetInputFocus(d, &focus, &revert);
    return focus > 1 && focus != root_window() ? (void *)top_level(focus) : 0;
}

int IsWindowVisible(void *hWnd)
{
    void *d = X();
    XWindowAttributes attributes;
    return x.GetWindowAttributes(d, top_level((XID)hWnd), &attributes) && attributes.map_state == IsViewable;
}

/* Iconic as the window manager marks it (WM_STATE). */
int IsIconic(void *hWnd)
{
    void *d = X();
    XID type;
    int format, iconic = 0;
    unsigned long count, after;
    unsigned char *data = NULL;
    XID state = x.InternAtom(d, "WM_STATE", 0);
    if (x.GetWindowProperty(d, top_level((XID)hWnd), state, 0, 2, 0, state, &type, &format, &count, &after, &data) == 0 && data)
    {
        iconic = count > 0 && ((long *)data)[0] == IconicState;
        x.Free(data);
    }
    return iconic;
}

int SetForegroundWindow(void *hWnd)
{
    void *d = X();
    XID window = top_level((XID)hWnd);
    x.RaiseWindow(d, window);
    x.SetInputFocus(d, window, 2 /* RevertToParent */, 0);
    x.Flush(d);
    return 1;
}

int GetWindowRect(void *hWnd, RECT *lpRect)
{
    void *d = X();
    XID window = top_level((XID)hWnd), child;
    XWindowAttributes attributes;
    int left, top;
    if (!x.GetWindowAttributes(d, window, &attributes)
        || !x.TranslateCoordinates(d, window, root_window(), 0, 0, &left, &top, &child))
        return 0;
    lpRect->left = left;
    lpRect->top = top;
    lpRect->right = left + attributes.width;
    lpRect->bottom = top + attributes.height;
    return 1;
}

void *GetDesktopWindow(void)
{
    return (void *)root_window();
}

/*
 * A device context of a window's inside, as GetDC hands it out: the X window it reads from
 * (gdi32.c's BitBlt copies from it). GetWindowDC gives instead libgdiplus graphics over the whole
 * top-level window, which Graphics.FromHdc takes. ReleaseDC tells the two apart by this list.
 */
struct WindowDC
{
    XID window;
    struct WindowDC *next;
};
static struct WindowDC *window_dcs;

void *GetDC(void *hWnd)
{
    struct WindowDC *dc = malloc(sizeof *dc);
    dc->window = hWnd ? (XID)hWnd : root_window();
    pthread_mutex_lock(&lock);
    dc->next = window_dcs;
    window_dcs = dc;
    pthread_mutex_unlock(&lock);
    return dc;
}

void *GetWindowDC(void *hWnd)
{
    void *d = X();
    void *graphics = NULL;
    if (x.CreateFromXDrawable(top_level((XID)hWnd), d, &graphics) != 0)
        return NULL;
    return graphics;
}

int ReleaseDC(void *hWnd, void *hDC)
{
    void *d = X();
    struct WindowDC **link, *found = NULL;
    (void)hWnd;
    pthread_mutex_lock(&lock);
    for (link = &window_dcs; *link; link = &(*link)->next)
        if (*link == hDC)
        {
            found = *link;
            *link = found->next;
            break;
        }
    pthread_mutex_unlock(&lock);
    if (found)
        free(found);
    else if (hDC)
    {
        x.DeleteGraphics(hDC);
        x.Flush(d);
    }
    return hDC != NULL;
}

typedef struct { int cbSize, flags; void *hCursor; int x, y; } CURSORINFO;
typedef struct { int fIcon, xHotspot, yHotspot; void *hbmMask, *hbmColor; } ICONINFO;

/* The cursor's image as a libgdiplus bitmap (the handle Icon.FromHandle takes), made anew when the cursor changes. */
static void *cursor;
static unsigned char *cursor_pixels;
static unsigned long cursor_serial;
static int cursor_xhot, cursor_yhot;

int GetCursorInfo(CURSORINFO *pci)
{
    void *d = X();
    XID root, child;
    int win_x, win_y;
    unsigned int mask, i;
    XFixesCursorImage *image;
    if (!x.QueryPointer(d, root_window(), &root, &child, &pci->x, &pci->y, &win_x, &win_y, &mask))
        return 0;
    image = x.FixesGetCursorImage(d);
    if (!image)
        return 0;
    pthread_mutex_lock(&lock);
    if (!cursor || image->cursor_serial != cursor_serial)
    {
        if (cursor)
        {
            x.DisposeImage(cursor);
            free(cursor_pixels);
        }
        /* XFixes gives premultiplied ARGB, one pixel in each unsigned long. */
        cursor_pixels = malloc((size_t)image->width * image->height * 4);
        for (i = 0; i < (unsigned int)image->width * image->height; i++)
            ((unsigned int *)cursor_pixels)[i] = (unsigned int)image->pixels[i];
        cursor = NULL;
        x.CreateBitmapFromScan0(image->width, image->height, image->width * 4, PixelFormat32bppPARGB, cursor_pixels, &cursor);
        cursor_serial = image->cursor_serial;
        cursor_xhot = image->xhot;
        cursor_yhot = image->yhot;
    }
    pci->hCursor = cursor;
    pci->flags = cursor ? 1 /* CURSOR_SHOWING */ : 0;
    pthread_mutex_unlock(&lock);
    x.Free(image);
    return 1;
}

/* The hot spot of the cursor GetCursorInfo gave; no mask or colour bitmaps are made. */
int GetIconInfo(void *hIcon, ICONINFO *piconinfo)
{
    int known;
    pthread_mutex_lock(&lock);
    known = hIcon && hIcon == cursor;
    if (known)
    {
        piconinfo->fIcon = 0;
        piconinfo->xHotspot = cursor_xhot;
        piconinfo->yHotspot = cursor_yhot;
        piconinfo->hbmMask = NULL;
        piconinfo->hbmColor = NULL;
    }
    pthread_mutex_unlock(&lock);
    return known;
}

/*
 * DDE client functions (012's SHDDEUtil). There are no DDE servers here: a conversation with any
 * service and topic is taken up by a recorder, which writes each command executed in it as a
 * line "<service>\t<topic>\t<command>" at the end of the file that the environment variable
 * DDE_LOG names (default: $HOME/DdeCommands.log). A command it can't write is not processed.
 */
#include <stdio.h>
#include <stdlib.h>

#define DMLERR_NO_ERROR 0
#define DMLERR_NOTPROCESSED 0x4009
#define XTYP_EXECUTE 0x4050

typedef struct
{
    char *service;
    char *topic;
} DDECONV;

static int dde_instances;
static int dde_last_error;

/* Only the calling process's instances: each gets its own id. */
unsigned int DdeInitializeW(int *pidInst, void *pfnCallback, int afCmd, int ulRes)
{
    (void)pfnCallback; (void)afCmd; (void)ulRes;
    if (*pidInst == 0)
        *pidInst = ++dde_instances;
    return DMLERR_NO_ERROR;
}

int DdeUninitialize(int idInst) { (void)idInst; return 1; }

/* A string handle is the string, in UTF-8. */
void *DdeCreateStringHandleW(int idInst, const uint16_t *psz, int iCodePage)
{
    size_t n = 0, i;
    char *s, *p;
    (void)idInst; (void)iCodePage;
    while (psz[n])
        n++;
    p = s = malloc(n * 3 + 1);
    for (i = 0; i < n; i++)
    {
        unsigned int c = psz[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < n && psz[i + 1] >= 0xDC00 && psz[i + 1] < 0xE000)
        {
            c = 0x10000 + ((c - 0xD800) << 10) + (psz[++i] - 0xDC00);
            *p++ = (char)(0xF0 | (c >> 18));
            *p++ = (char)(0x80 | ((c >> 12) & 0x3F));
            *p++ = (char)(0x80 | ((c >> 6) & 0x3F));
        }
        else if (c >= 0x800)
        {
            *p++ = (char)(0xE0 | (c >> 12));
            *p++ = (char)(0x80 | ((c >> 6) & 0x3F));
        }
        else if (c >= 0x80)
            *p++ = (char)(0xC0 | (c >> 6));
        *p++ = (char)(c >= 0x80 ? 0x80 | (c & 0x3F) : c);
    }
    *p = 0;
    return s;
}

int DdeFreeStringHandle(int idInst, void *hsz)
{
    (void)idInst;
    free(hsz);
    return 1;
}

void *DdeConnect(int idInst, void *hszService, void *hszTopic, void *pCC)
{
    DDECONV *conv = malloc(sizeof(DDECONV));
    (void)idInst; (void)pCC;
    conv->service = strdup(hszService);
    conv->topic = strdup(hszTopic);
    dde_last_error = DMLERR_NO_ERROR;
    return conv;
}

int DdeDisconnect(void *hConv)
{
    DDECONV *conv = hConv;
    free(conv->service);
    free(conv->topic);
    free(conv);
    return 1;
}

/* The data is the command's text, up to its end or cbData bytes. */
void *DdeClientTransaction(const char *pData, int cbData, void *hConv, void *hszItem, int wFmt, int wType, int dwTimeout, int pdwResult)
{
    DDECONV *conv = hConv;
    const char *log = getenv("DDE_LOG");
    char path[4096];
    FILE *f;
    (void)hszItem; (void)wFmt; (void)dwTimeout; (void)pdwResult;
    if (wType != XTYP_EXECUTE)
    {
        dde_last_error = DMLERR_NOTPROCESSED;
        return 0;
    }
    if (!log || !*log)
    {
        snprintf(path, sizeof(path), "%s/DdeCommands.log", getenv("HOME") ? getenv("HOME") : ".");
        log = path;
    }
    f = fopen(log, "a");
    if (!f)
    {
        dde_last_error = DMLERR_NOTPROCESSED;
        return 0;
    }
    fprintf(f, "%s\t%s\t%.*s\n", conv->service, conv->topic, (int)strnlen(pData, (size_t)cbData), pData);
    fclose(f);
    dde_last_error = DMLERR_NO_ERROR;
    return (void *)1;
}

int DdeGetLastError(int idInst) { (void)idInst; return dde_last_error; }
