/*
 * Stand-in for Windows' gdi32.dll, for Mono on Linux: only the functions that the suite calls
 * through DllImport. Regions are lists of rectangles; of the ways to combine them only the
 * difference (RGN_DIFF) is called. DeleteObject frees the regions made here and refuses any
 * other handle.
 */
#include <stdlib.h>

typedef struct { int left, top, right, bottom; } RECT;

#define REGION_MAGIC 0x5247494eu
#define RGN_ERROR 0
#define NULLREGION 1
#define SIMPLEREGION 2
#define COMPLEXREGION 3
#define RGN_DIFF 4

typedef struct
{
    unsigned int magic;
    int count;
    RECT *rects;
} REGION;

static int IsEmptyRect(const RECT *rc)
{
    return rc->right <= rc->left || rc->bottom <= rc->top;
}

static int Kind(const REGION *rgn)
{
    return rgn->count == 0 ? NULLREGION : (rgn->count == 1 ? SIMPLEREGION : COMPLEXREGION);
}

void *CreateRectRgnIndirect(const RECT *lprc)
{
    REGION *rgn = calloc(1, sizeof(REGION));
    rgn->magic = REGION_MAGIC;
    if (!IsEmptyRect(lprc))
    {
        rgn->rects = malloc(sizeof(RECT));
        rgn->rects[0] = *lprc;
        rgn->count = 1;
    }
    return rgn;
}

/* Adds to out the parts of a that lie outside b (at most four rectangles). */
static int Subtract(const RECT *a, const RECT *b, RECT *out)
{
    int n = 0;
    RECT mid;
    if (b->right <= a->left || b->left >= a->right || b->bottom <= a->top || b->top >= a->bottom)
    {
        out[n++] = *a;
        return n;
    }
    if (b->top > a->top)
        out[n++] = (RECT){ a->left, a->top, a->right, b->top };
    if (b->bottom < a->bottom)
        out[n++] = (RECT){ a->left, b->bottom, a->right, a->bottom };
    mid = (RECT){ a->left, b->top > a->top ? b->top : a->top, a->right, b->bottom < a->bottom ? b->bottom : a->bottom };
    if (b->left > a->left)
        out[n++] = (RECT){ a->left, mid.top, b->left, mid.bottom };
    if (b->right < a->right)
        out[n++] = (RECT){ b->right, mid.top, a->right, mid.bottom };
    return n;
}

int CombineRgn(void *hrgnDest, void *hrgnSrc1, void *hrgnSrc2, int fnCombineMode)
{
    REGION *dest = hrgnDest, *src1 = hrgnSrc1, *src2 = hrgnSrc2;
    RECT *pieces;
    int count, i, j, k;

    if (fnCombineMode != RGN_DIFF || !dest || !src1 || !src2 ||
        dest->magic != REGION_MAGIC || src1->magic != REGION_MAGIC || src2->magic != REGION_MAGIC)
        return RGN_ERROR;

    count = src1->count;
    pieces = malloc(sizeof(RECT) * (count > 0 ? count : 1));
    for (i = 0; i < count; i++)
        pieces[i] = src1->rects[i];

    for (j = 0; j < src2->count; j++)
    {
        RECT *next = malloc(sizeof(RECT) * (4 * count + 1));
        int n = 0;
        for (k = 0; k < count; k++)
            n += Subtract(&pieces[k], &src2->rects[j], next + n);
        free(pieces);
        pieces = next;
        count = n;
    }

    free(dest->rects);
    dest->rects = pieces;
    dest->count = count;
    return Kind(dest);
}

int RectInRegion(void *hrgn, const RECT *lprc)
{
    REGION *rgn = hrgn;
    int i;
    if (!rgn || rgn->magic != REGION_MAGIC || IsEmptyRect(lprc))
        return 0;
    for (i = 0; i < rgn->count; i++)
    {
        const RECT *r = &rgn->rects[i];
        if (r->left < lprc->right && lprc->left < r->right && r->top < lprc->bottom && lprc->top < r->bottom)
            return 1;
    }
    return 0;
}

int DeleteObject(void *hObject)
{
    REGION *rgn = hObject;
    if (!rgn || rgn->magic != REGION_MAGIC)
        return 0;
    rgn->magic = 0;
    free(rgn->rects);
    free(rgn);
    return 1;
}
