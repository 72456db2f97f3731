/*
 * Stand-in for DevExpress.XtraBars' Bar, BarManager and BarItemLink (DevExpress is not served):
 * a bar is a component with a caption that shows its links in a bar control once it is placed
 * on a form, and tells derived bars through OnBarChanged when that control changes; a link
 * knows where it is drawn in the control that shows it.
 */
using System.ComponentModel;
using System.Drawing;
using DevExpress.XtraBars.Controls;

namespace DevExpress.XtraBars
{
    public class BarManager : Component
    {
    }

    public class BarItemLink
    {
        private Rectangle m_rcBounds;

        /// <summary>Where the link is drawn, in client coordinates of the control showing it.</summary>
        public Rectangle Bounds { get { return m_rcBounds; } set { m_rcBounds = value; } }
    }

    public class Bar : Component
    {
        private string m_strText = string.Empty;
        private CustomBarControl m_barControl;

        public string Text { get { return m_strText; } set { m_strText = value; } }

        /// <summary>The control showing the bar; null until the bar is placed on a form.</summary>
        public CustomBarControl BarControl { get { return m_barControl; } }

        protected virtual void OnBarChanged()
        {
        }
    }
}
