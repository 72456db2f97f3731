/*
 * Stand-in for DevExpress.XtraBars.Controls' link controls (DevExpress is not served): the plain
 * controls that show a bar's or a popup menu's links and find the link under a screen point.
 * A bar control lays its links out in a row, each drawn in its paint style (image, caption or
 * both); a menu's control lays them out in a column, image and caption, with a check mark for a
 * checked item, an arrow for a sub-menu and a line before each group. A left click on a link
 * clicks its item (closing the menu it is in), or opens a sub-menu's links beside it; resting the
 * mouse on a link shows its item's super tip.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraBars.Controls
{
    public class CustomLinksControl : Control
    {
        private const int GlyphSize = 16;
        private const int ItemPadding = 4;
        private const int GroupGap = 5;

        private readonly List<BarItemLink> m_visibleLinks = new List<BarItemLink>();
        private readonly ToolTip m_toolTip = new ToolTip();
        private BarItemLink m_linkTip;
        private CustomLinksControl m_menuOpener;
        private int m_nArrowWidth = new BarConstants().BarButtonArrowWidth;

        public CustomLinksControl()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            BackColor = SystemColors.Menu;
        }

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

        /// <summary>Links in a row (a bar) rather than in a column (a menu).</summary>
        protected virtual bool Horizontal { get { return false; } }

        /// <summary>Takes the manager's drawing constants (the sub-menu arrow's width).</summary>
        internal void SetManager(BarManager manager)
        {
            if (manager != null)
                m_nArrowWidth = manager.DrawParameters.Constants.BarButtonArrowWidth;
        }

        /// <summary>Shows the links given, laid out anew.</summary>
        internal void SetLinks(IEnumerable<BarItemLink> links)
        {
            foreach (BarItemLink link in m_visibleLinks)
            {
                if (link.Control == this)
                    link.Control = null;
            }
            m_visibleLinks.Clear();
            foreach (BarItemLink link in links)
            {
                if (link.Visible && link.Item != null && link.Item.Visibility != BarItemVisibility.Never)
                {
                    link.Control = this;
                    m_visibleLinks.Add(link);
                }
            }
            LayoutLinks();
        }

        private bool ShowsGlyph(BarItemLink link)
        {
            if (!Horizontal)
                return true;
            return link.ShownPaintStyle != BarItemPaintStyle.Caption && link.Item.Glyph != null;
        }

        private bool ShowsCaption(BarItemLink link)
        {
            if (!Horizontal)
                return true;
            BarItemPaintStyle eStyle = link.ShownPaintStyle;
            return eStyle == BarItemPaintStyle.Caption || eStyle == BarItemPaintStyle.CaptionGlyph || link.Item.Glyph == null;
        }

        private void LayoutLinks()
        {
            int nPos = 0;
            int nBreadth = GlyphSize + 2 * ItemPadding;
            int nMenuWidth = 0;
            foreach (BarItemLink link in m_visibleLinks)
            {
                if (link.BeginGroup && nPos > 0)
                    nPos += GroupGap;
                int nLength = ItemPadding;
                if (ShowsGlyph(link))
                    nLength += GlyphSize + ItemPadding;
                if (ShowsCaption(link))
                    nLength += TextRenderer.MeasureText(link.Caption, Font).Width + ItemPadding;
                if (Horizontal)
                {
                    link.Bounds = new Rectangle(nPos, 0, nLength, nBreadth);
                    nPos += nLength;
                }
                else
                {
                    nMenuWidth = Math.Max(nMenuWidth, nLength + m_nArrowWidth);
                    link.Bounds = new Rectangle(0, nPos, 0, nBreadth);
                    nPos += nBreadth;
                }
            }
            if (Horizontal)
            {
                Height = nBreadth;
            }
            else
            {
                foreach (BarItemLink link in m_visibleLinks)
                    link.Bounds = new Rectangle(0, link.Bounds.Top, nMenuWidth, nBreadth);
                Size = new Size(Math.Max(nMenuWidth, 60), Math.Max(nPos, nBreadth));
            }
            Invalidate();
        }

        private static bool IsChecked(BarItem item)
        {
            BarCheckItem checkItem = item as BarCheckItem;
            if (checkItem != null)
                return checkItem.Checked;
            BarButtonItem buttonItem = item as BarButtonItem;
            return buttonItem != null && buttonItem.Down;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            foreach (BarItemLink link in m_visibleLinks)
            {
                Rectangle rc = link.Bounds;
                if (link.BeginGroup && m_visibleLinks.IndexOf(link) > 0)
                {
                    if (Horizontal)
                        e.Graphics.DrawLine(SystemPens.ControlDark, rc.Left - GroupGap / 2 - 1, rc.Top + 2, rc.Left - GroupGap / 2 - 1, rc.Bottom - 2);
                    else
                        e.Graphics.DrawLine(SystemPens.ControlDark, rc.Left + 2, rc.Top - GroupGap / 2 - 1, rc.Right - 2, rc.Top - GroupGap / 2 - 1);
                }
                if (IsChecked(link.Item))
                    ControlPaint.DrawBorder3D(e.Graphics, rc, Border3DStyle.SunkenOuter);
                int nX = rc.Left + ItemPadding;
                if (ShowsGlyph(link))
                {
                    if (link.Item.Glyph != null)
                        e.Graphics.DrawImage(link.Item.Glyph, new Rectangle(nX, rc.Top + ItemPadding, GlyphSize, GlyphSize));
                    else if (IsChecked(link.Item))
                        TextRenderer.DrawText(e.Graphics, "\u2713", Font, new Rectangle(nX, rc.Top, GlyphSize, rc.Height), ForeColor, TextFormatFlags.VerticalCenter);
                    nX += GlyphSize + ItemPadding;
                }
                if (ShowsCaption(link))
                {
                    TextRenderer.DrawText(e.Graphics, link.Caption, Font, new Rectangle(nX, rc.Top, rc.Right - nX, rc.Height),
                        link.Item.Enabled ? ForeColor : SystemColors.GrayText, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
                }
                if (!Horizontal && link.Item is BarSubItem)
                {
                    TextRenderer.DrawText(e.Graphics, "\u25B8", Font, new Rectangle(rc.Right - m_nArrowWidth, rc.Top, m_nArrowWidth, rc.Height),
                        ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter);
                }
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button != MouseButtons.Left)
                return;
            BarItemLink link = GetLinkByPoint(PointToScreen(e.Location));
            if (link == null || !link.Item.Enabled)
                return;
            BarSubItem subItem = link.Item as BarSubItem;
            if (subItem != null)
            {
                ShowSubMenu(subItem, link);
                return;
            }
            CloseMenus();
            link.Item.OnClick(link);
        }

        /// <summary>Opens the sub-menu's links in a drop-down beside its link.</summary>
        private void ShowSubMenu(BarSubItem subItem, BarItemLink link)
        {
            CustomLinksControl subControl = new CustomLinksControl();
            subControl.Font = Font;
            subControl.m_nArrowWidth = m_nArrowWidth;
            subControl.m_menuOpener = this;
            subControl.SetLinks(subItem.LinksPersistInfo.Links);
            ToolStripControlHost host = new ToolStripControlHost(subControl);
            host.Margin = Padding.Empty;
            host.Padding = Padding.Empty;
            ToolStripDropDown dropDown = new ToolStripDropDown();
            dropDown.Padding = Padding.Empty;
            dropDown.Items.Add(host);
            dropDown.Closed += delegate { dropDown.BeginInvoke(new MethodInvoker(dropDown.Dispose)); };
            dropDown.Show(PointToScreen(new Point(link.Bounds.Right, link.Bounds.Top)));
        }

        /// <summary>Closes the menu the control is in, and the menus that opened it.</summary>
        private void CloseMenus()
        {
            for (Control c = Parent; c != null; c = c.Parent)
            {
                ToolStripDropDown dropDown = c as ToolStripDropDown;
                if (dropDown != null)
                {
                    dropDown.Close();
                    break;
                }
            }
            if (m_menuOpener != null)
                m_menuOpener.CloseMenus();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            BarItemLink link = GetLinkByPoint(PointToScreen(e.Location));
            if (link == m_linkTip)
                return;
            m_linkTip = link;
            m_toolTip.SetToolTip(this, link == null || link.Item.SuperTip == null ? string.Empty : TipText(link.Item.SuperTip));
        }

        private static string TipText(SuperToolTip superTip)
        {
            StringBuilder sb = new StringBuilder();
            foreach (BaseToolTipItem item in superTip.Items)
            {
                ToolTipItem textItem = item as ToolTipItem;
                if (textItem == null)
                    continue;
                if (sb.Length > 0)
                    sb.Append(Environment.NewLine);
                sb.Append(textItem.Text);
            }
            return sb.ToString();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                m_toolTip.Dispose();
            base.Dispose(disposing);
        }
    }

    public class CustomBarControl : CustomLinksControl
    {
        private readonly Bar m_bar;

        public CustomBarControl()
        {
        }

        /// <summary>The control showing the bar's links.</summary>
        internal CustomBarControl(Bar bar)
        {
            m_bar = bar;
            BackColor = SystemColors.Control;
            SetManager(bar.Manager);
            UpdateLinks();
        }

        protected override bool Horizontal { get { return true; } }

        /// <summary>Shows the bar's links as they are now.</summary>
        internal void UpdateLinks()
        {
            if (m_bar != null)
                SetLinks(m_bar.ItemLinks);
        }
    }
}
