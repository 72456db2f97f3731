/*
 * Stand-in for DevExpress.Utils.DXMouseEventArgs (DevExpress is not served): the mouse event data
 * DevExpress controls pass to their handlers.
 */
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public class DXMouseEventArgs : MouseEventArgs
    {
        public DXMouseEventArgs(MouseButtons buttons, int clicks, int x, int y, int delta)
            : base(buttons, clicks, x, y, delta)
        {
        }
    }
}
