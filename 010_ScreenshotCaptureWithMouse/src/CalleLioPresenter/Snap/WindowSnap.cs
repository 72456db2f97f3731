using System;
using System.Drawing;
using System.Text;
using ST.PInvoke;

namespace CalleLioPresenter.Snap
{
    /// <summary>
    /// A top-level window as it was when listed: its handle, title and place on the screen.
    /// </summary>
    public class WindowSnap
    {
        public IntPtr hWnd;
        public string Text;
        public Point Location;

        public WindowSnap(IntPtr hWnd)
        {
            this.hWnd = hWnd;
            StringBuilder text = new StringBuilder(256);
            USER32.GetWindowText(hWnd, text, text.Capacity);
            Text = text.ToString();
            USER32.RECT rect;
            USER32.GetWindowRect(hWnd, out rect);
            Location = new Point(rect.left, rect.top);
        }

        public IntPtr Handle
        {
            get { return hWnd; }
        }

        public override string ToString()
        {
            return Text;
        }
    }
}
