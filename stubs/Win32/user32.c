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
