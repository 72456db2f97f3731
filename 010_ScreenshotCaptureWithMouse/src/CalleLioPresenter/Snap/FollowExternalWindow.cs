using System;
using ST.PInvoke;

namespace CalleLioPresenter.Snap
{
    /// <summary>
    /// Follows the shared window: each snapshot takes its rectangle and whether it is minimised,
    /// to compare with the snapshot saved before.
    /// </summary>
    public static class FollowExternalWindow
    {
        private static IntPtr hWnd;
        private static USER32.RECT rect;
        private static bool iconic;
        private static USER32.RECT savedRect;
        private static bool savedIconic;

        public static void Init(IntPtr handle)
        {
            hWnd = handle;
            takeSnapShot();
            saveSanpShot();
        }

        /// <summary>
        /// False when the window is gone.
        /// </summary>
        public static bool takeSnapShot()
        {
            if (!USER32.GetWindowRect(hWnd, out rect))
            {
                return false;
            }
            iconic = USER32.IsIconic(hWnd);
            return true;
        }

        public static bool IsWindowsStateChnage()
        {
            return iconic != savedIconic;
        }

        /// <summary>
        /// True when the window was moved or resized.
        /// </summary>
        public static bool IsWindowSizeChanged()
        {
            return !rect.Equals(savedRect);
        }

        public static void saveSanpShot()
        {
            savedRect = rect;
            savedIconic = iconic;
        }
    }
}
