/*
 * For the stand-ins that work on Mono's X display (user32.c, gdi32.c): each opens a connection
 * of its own when first called (X() gives it): its open_display calls open_x11, which loads
 * libX11 and libgdiplus, and then looks up its functions. An error on that connection (a window
 * that is gone, a part off the screen) makes the call fail; errors on other connections go on
 * to the handler that was there before.
 */
#include <dlfcn.h>
#include <pthread.h>

typedef unsigned long XID;
typedef int (*XErrorHandler)(void *display, void *error_event);

static void *display;
static XErrorHandler previous_error_handler;

static int on_error(void *d, void *error_event)
{
    if (d == display)
        return 0;
    return previous_error_handler ? previous_error_handler(d, error_event) : 0;
}

/* Loads libX11 and libgdiplus for the caller's lookups, opens the display and takes its errors. */
static void open_x11(void **x11, void **gdiplus)
{
    void *(*OpenDisplay)(const char *);
    XErrorHandler (*SetErrorHandler)(XErrorHandler);
    *x11 = dlopen("libX11.so.6", RTLD_NOW);
    *gdiplus = dlopen("libgdiplus.so.0", RTLD_NOW);
    OpenDisplay = dlsym(*x11, "XOpenDisplay");
    SetErrorHandler = dlsym(*x11, "XSetErrorHandler");
    display = OpenDisplay(NULL);
    previous_error_handler = SetErrorHandler(on_error);
}

static void open_display(void);
static pthread_once_t opened = PTHREAD_ONCE_INIT;

static void *X(void)
{
    pthread_once(&opened, open_display);
    return display;
}
