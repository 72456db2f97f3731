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
 * Window functions (015's Win32 class). The suite's windows belong to Mono's own window system,
 * which this stand-in can't see: every window handle is one it does not know, so it answers as
 * Windows does for a handle that names no window (FALSE, zero, empty rectangles, no message
 * queue to post to), and the calling thread has no active or focused window of its own.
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

int IsWindow(void *hWnd) { (void)hWnd; return 0; }
void *GetActiveWindow(void) { return 0; }
void *GetFocus(void) { return 0; }
int GetWindowTextLength(void *hWnd) { (void)hWnd; return 0; }
int GetWindowLong(void *hWnd, int nIndex) { (void)hWnd; (void)nIndex; return 0; }

int GetWindowRect(void *hWnd, RECT *lpRect)
{
    (void)hWnd;
    memset(lpRect, 0, sizeof(RECT));
    return 0;
}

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

int PostMessage(void *hWnd, unsigned int msg, uintptr_t wParam, intptr_t lParam)
{
    (void)hWnd; (void)msg; (void)wParam; (void)lParam;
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

int ReleaseDC(void *hWnd, void *hDC) { (void)hWnd; (void)hDC; return 0; }

/* The wide-character SendMessage (007's CustomTrackBar asks a track bar for its thumb): no window answers here. */
intptr_t SendMessageW(void *hWnd, unsigned int msg, uintptr_t wParam, void *lParam)
{
    (void)hWnd; (void)msg; (void)wParam; (void)lParam;
    return 0;
}
