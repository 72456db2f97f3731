/*
 * Stand-in for Windows' shell32.dll, for Mono on Linux: only the functions that the suite calls
 * through DllImport. SHAppBarMessage keeps the desktop's app bars: a bar is registered (ABM_NEW)
 * and removed (ABM_REMOVE); a proposed position (ABM_QUERYPOS) is moved off the bars already on
 * the same edge, stacking it inside them; ABM_SETPOS does the same and keeps the position.
 */
#include <stdint.h>
#include <string.h>

typedef struct { int left, top, right, bottom; } RECT;

typedef struct
{
    unsigned int cbSize;
    void *hWnd;
    unsigned int uCallbackMessage;
    unsigned int uEdge;
    RECT rc;
    intptr_t lParam;
} APPBARDATA;

#define ABM_NEW 0
#define ABM_REMOVE 1
#define ABM_QUERYPOS 2
#define ABM_SETPOS 3

#define ABE_LEFT 0
#define ABE_TOP 1
#define ABE_RIGHT 2
#define ABE_BOTTOM 3

#define MAX_BARS 32

typedef struct
{
    void *hWnd;
    int placed;
    unsigned int uEdge;
    RECT rc;
} BAR;

static BAR bars[MAX_BARS];
static int barCount;

static int Find(void *hWnd)
{
    int i;
    for (i = 0; i < barCount; i++)
        if (bars[i].hWnd == hWnd)
            return i;
    return -1;
}

/* Moves the proposed rectangle inside the bars of other windows on its edge. */
static void QueryPos(APPBARDATA *abd)
{
    int i;
    for (i = 0; i < barCount; i++)
    {
        const BAR *bar = &bars[i];
        if (bar->hWnd == abd->hWnd || !bar->placed || bar->uEdge != abd->uEdge)
            continue;
        switch (abd->uEdge)
        {
        case ABE_TOP:
            if (bar->rc.bottom > abd->rc.top)
                abd->rc.top = bar->rc.bottom;
            break;
        case ABE_BOTTOM:
            if (bar->rc.top < abd->rc.bottom)
                abd->rc.bottom = bar->rc.top;
            break;
        case ABE_LEFT:
            if (bar->rc.right > abd->rc.left)
                abd->rc.left = bar->rc.right;
            break;
        case ABE_RIGHT:
            if (bar->rc.left < abd->rc.right)
                abd->rc.right = bar->rc.left;
            break;
        }
    }
}

uintptr_t SHAppBarMessage(unsigned int dwMessage, APPBARDATA *pData)
{
    int i = Find(pData->hWnd);
    switch (dwMessage)
    {
    case ABM_NEW:
        if (i >= 0 || barCount == MAX_BARS)
            return 0;
        memset(&bars[barCount], 0, sizeof(BAR));
        bars[barCount++].hWnd = pData->hWnd;
        return 1;
    case ABM_REMOVE:
        if (i < 0)
            return 0;
        bars[i] = bars[--barCount];
        return 1;
    case ABM_QUERYPOS:
        if (i < 0)
            return 0;
        QueryPos(pData);
        return 1;
    case ABM_SETPOS:
        if (i < 0)
            return 0;
        QueryPos(pData);
        bars[i].placed = 1;
        bars[i].uEdge = pData->uEdge;
        bars[i].rc = pData->rc;
        return 1;
    }
    return 0;
}
