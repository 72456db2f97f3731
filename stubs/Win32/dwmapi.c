/*
 * Stand-in for Windows' dwmapi.dll (the desktop window manager), for Mono on Linux: only the
 * functions that the suite calls through DllImport. This desktop does not compose windows (no
 * glass), so callers keep to their plain frames and ask for nothing else.
 */

int DwmIsCompositionEnabled(int *pfEnabled)
{
    *pfEnabled = 0;
    return 0; /* S_OK */
}
