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
