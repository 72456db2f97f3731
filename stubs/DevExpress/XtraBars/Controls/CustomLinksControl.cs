/*
 * Stand-in for DevExpress.XtraBars.Controls' link controls (DevExpress is not served): the plain
 * controls that show a bar's or a popup menu's links and find the link under a screen point.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraBars.Controls
{
    public class CustomLinksControl : Control
    {
        private readonly List<BarItemLink> m_visibleLinks = new List<BarItemLink>();

        /// <summary>The links the control shows.</summary>
        public List<BarItemLink> VisibleLinks { get { return m_visibleLinks; } }

        /// <summary>The link drawn at the point (screen coordinates), or null.</summary>
        public BarItemLink GetLinkByPoint(Point ptScreen)
        {
            Point ptClient = PointToClient(ptScreen);
            foreach (BarItemLink link in m_visibleLinks)
            {
                if (link.Bounds.Contains(ptClient))
                    return link;
            }
            return null;
        }
    }

    public class CustomBarControl : CustomLinksControl
    {
    }
}
