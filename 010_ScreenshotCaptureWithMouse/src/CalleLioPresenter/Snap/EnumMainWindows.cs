using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using ST.PInvoke;

namespace CalleLioPresenter.Snap
{
    /// <summary>
    /// The visible top-level windows with a title: those an application can be shared from, the
    /// ones lying over a shared window, and the EvroTro client's to bring to the front. The
    /// presenter's own frame ("STPresenter") is never counted.
    /// </summary>
    public static class EnumMainWindows
    {
        private const string PresenterTitle = "STPresenter";
        private const string EndoTitle = "EvroTro";

        /// <summary>
        /// From the top of the stacking order down.
        /// </summary>
        public static List<WindowSnap> GetMainWindows()
        {
            List<WindowSnap> windows = new List<WindowSnap>();
            USER32.EnumWindows((hWnd, lParam) =>
            {
                if (IsMainWindow(hWnd))
                {
                    windows.Add(new WindowSnap(hWnd));
                }
                return true;
            }, IntPtr.Zero);
            return windows;
        }

        /// <summary>
        /// The parts of bounds that windows above hWnd cover, relative to bounds.
        /// </summary>
        public static List<Rectangle> GetZOrderRects(IntPtr hWnd, Rectangle bounds)
        {
            List<Rectangle> rects = new List<Rectangle>();
            for (IntPtr above = USER32.GetWindow(hWnd, USER32.GW_HWNDPREV); above != IntPtr.Zero; above = USER32.GetWindow(above, USER32.GW_HWNDPREV))
            {
                USER32.RECT rect;
                if (!IsMainWindow(above) || !USER32.GetWindowRect(above, out rect))
                {
                    continue;
                }
                Rectangle covered = Rectangle.Intersect(bounds, new Rectangle(rect.left, rect.top, rect.Width, rect.Height));
                if (!covered.IsEmpty)
                {
                    covered.Offset(-bounds.X, -bounds.Y);
                    rects.Add(covered);
                }
            }
            return rects;
        }

        /// <summary>
        /// Brings the EvroTro client's window (the first whose title holds "EvroTro") to the front.
        /// </summary>
        public static void ShowEndo()
        {
            foreach (WindowSnap window in GetMainWindows())
            {
                if (window.Text.Contains(EndoTitle))
                {
                    USER32.SetForegroundWindow(window.Handle);
                    return;
                }
            }
        }

        private static bool IsMainWindow(IntPtr hWnd)
        {
            if (!USER32.IsWindowVisible(hWnd))
            {
                return false;
            }
            StringBuilder text = new StringBuilder(256);
            USER32.GetWindowText(hWnd, text, text.Capacity);
            return text.Length > 0 && text.ToString() != PresenterTitle;
        }
    }
}
