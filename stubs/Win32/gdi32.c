/*
 * Stand-in for Windows' gdi32.dll, for Mono on Linux: only the functions that the suite calls
 * through DllImport. Regions are lists of rectangles; of the ways to combine them only the
 * difference (RGN_DIFF) is called.
 *
 * The presenter (010) copies a part of the screen into a bitmap with them:
 * a bitmap is a libgdiplus bitmap (which Image.FromHbitmap takes as it is), a memory device
 * context holds the bitmap selected into it, and BitBlt reads the X window of a device context
 * from user32.c's GetDC. The screen is taken to be 24-bit, as Xvfb's is (32 bits a pixel).
 */
#include <stdlib.h>
#include <string.h>
#include "x11display.h"

typedef struct
{
    int width, height, xoffset, format;
    char *data;
    int byte_order, bitmap_unit, bitmap_bit_order, bitmap_pad, depth, bytes_per_line, bits_per_pixel;
} XImage;
typedef struct { int X, Y, Width, Height; } GpRect;
/* libgdiplus fills more than the BitmapData of GDI+; room is left for the rest. */
typedef struct { unsigned int Width, Height; int Stride, PixelFormat; unsigned char *Scan0; char rest[128]; } BitmapData;

#define PixelFormat32bppRGB 0x22009
#define ImageLockModeWrite 2
#define ZPixmap 2
#define SRCCOPY 0x00CC0020

static struct
{
    int (*GetGeometry)(void *, XID, XID *, int *, int *, unsigned int *, unsigned int *, unsigned int *, unsigned int *);
    XImage *(*GetImage)(void *, XID, int, int, unsigned int, unsigned int, unsigned long, int);
    int (*DestroyImage)(XImage *);
    int (*CreateBitmapFromScan0)(int, int, int, int, unsigned char *, void **);
    int (*BitmapLockBits)(void *, const GpRect *, unsigned int, int, BitmapData *);
    int (*BitmapUnlockBits)(void *, BitmapData *);
    int (*DisposeImage)(void *);
} x;

static void open_display(void)
{
    void *x11, *gdiplus;
    open_x11(&x11, &gdiplus);
    x.GetGeometry = dlsym(x11, "XGetGeometry");
    x.GetImage = dlsym(x11, "XGetImage");
    x.DestroyImage = dlsym(x11, "XDestroyImage");
    x.CreateBitmapFromScan0 = dlsym(gdiplus, "GdipCreateBitmapFromScan0");
    x.BitmapLockBits = dlsym(gdiplus, "GdipBitmapLockBits");
    x.BitmapUnlockBits = dlsym(gdiplus, "GdipBitmapUnlockBits");
    x.DisposeImage = dlsym(gdiplus, "GdipDisposeImage");
}

/* As user32.c's GetDC makes it: the window read from comes first. */
struct WindowDC
{
    XID window;
};

struct MemoryDC
{
    void *bitmap;
};

void *CreateCompatibleBitmap(void *hdc, int nWidth, int nHeight)
{
    void *bitmap = NULL;
    (void)hdc;
    X();
    if (x.CreateBitmapFromScan0(nWidth, nHeight, 0, PixelFormat32bppRGB, NULL, &bitmap) != 0)
        return NULL;
    return bitmap;
}

void *CreateCompatibleDC(void *hdc)
{
    (void)hdc;
    return calloc(1, sizeof(struct MemoryDC));
}

/* Only bitmaps are selected: the one selected before is given back. */
void *SelectObject(void *hdc, void *h)
{
    struct MemoryDC *dc = hdc;
    void *previous = dc->bitmap;
    dc->bitmap = h;
    return previous;
}

/* SRCCOPY from a window's device context into the bitmap of a memory one; what lies outside the window stays black. */
int BitBlt(void *hdc, int x0, int y0, int cx, int cy, void *hdcSrc, int x1, int y1, int rop)
{
    void *d = X();
    struct MemoryDC *dest = hdc;
    struct WindowDC *source = hdcSrc;
    XID root;
    int gx, gy, row;
    unsigned int width, height, border, depth;
    XImage *image;
    GpRect rect;
    BitmapData data;
    if (rop != SRCCOPY || !dest->bitmap || !x.GetGeometry(d, source->window, &root, &gx, &gy, &width, &height, &border, &depth))
        return 0;
    /* Keep to the part of the source inside the window. */
    if (x1 < 0) { x0 -= x1; cx += x1; x1 = 0; }
    if (y1 < 0) { y0 -= y1; cy += y1; y1 = 0; }
    if (x1 + cx > (int)width) cx = (int)width - x1;
    if (y1 + cy > (int)height) cy = (int)height - y1;
    if (cx <= 0 || cy <= 0)
        return 1;
    image = x.GetImage(d, source->window, x1, y1, cx, cy, ~0UL, ZPixmap);
    if (!image)
        return 0;
    rect.X = x0;
    rect.Y = y0;
    rect.Width = cx;
    rect.Height = cy;
    if (x.BitmapLockBits(dest->bitmap, &rect, ImageLockModeWrite, PixelFormat32bppRGB, &data) != 0)
    {
        x.DestroyImage(image);
        return 0;
    }
    for (row = 0; row < cy; row++)
        memcpy(data.Scan0 + (size_t)row * data.Stride, image->data + (size_t)row * image->bytes_per_line, (size_t)cx * 4);
    x.BitmapUnlockBits(dest->bitmap, &data);
    x.DestroyImage(image);
    return 1;
}

int DeleteDC(void *hdc)
{
    free(hdc);
    return 1;
}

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

/* A region is known by its mark; any other object made here is a bitmap. */
int DeleteObject(void *hObject)
{
    REGION *rgn = hObject;
    if (!rgn)
        return 0;
    if (rgn->magic != REGION_MAGIC)
    {
        x.DisposeImage(hObject);
        return 1;
    }
    rgn->magic = 0;
    free(rgn->rects);
    free(rgn);
    return 1;
}
