/*
 * Stand-in for DevExpress.XtraBars' bar items (DevExpress is not served): an item (button, check
 * item, sub-menu) is shown through links on bars and in popup menus; a click on a link clicks the
 * item, which toggles a check item or a check-style button first, then raises the item's and its
 * manager's ItemClick. A link shows its item in the paint style it is given (UserPaintStyle, when
 * UserDefine says so) or else the item's own.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars.Controls;

namespace DevExpress.XtraBars
{
    public enum BarItemPaintStyle
    {
        Standard,
        Caption,
        CaptionInMenu,
        CaptionGlyph
    }

    [Flags]
    public enum BarLinkUserDefines
    {
        None = 0,
        Caption = 1,
        Glyph = 2,
        PaintStyle = 4,
        Width = 8
    }

    public enum BarItemVisibility
    {
        Always,
        Never,
        OnlyInCustomizing,
        OnlyInRuntime
    }

    public enum BarButtonStyle
    {
        Default,
        Check,
        DropDown,
        CheckDropDown
    }

    public enum BarDockStyle
    {
        None,
        Left,
        Top,
        Right,
        Bottom,
        Standalone
    }

    public class ItemClickEventArgs : EventArgs
    {
        private readonly BarItem m_item;
        private readonly BarItemLink m_link;

        public ItemClickEventArgs(BarItem item, BarItemLink link)
        {
            m_item = item;
            m_link = link;
        }

        public BarItem Item { get { return m_item; } }
        public BarItemLink Link { get { return m_link; } }
    }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public class BarItem : Component
    {
        private string m_strCaption = string.Empty;
        private string m_strName = string.Empty;
        private Image m_glyph;
        private int m_nId = -1;
        private BarItemPaintStyle m_ePaintStyle = BarItemPaintStyle.Standard;
        private SuperToolTip m_superTip;
        private BarItemVisibility m_eVisibility = BarItemVisibility.Always;
        private bool m_bEnabled = true;
        private BarManager m_manager;
        private readonly BarItemLinkCollection m_links = new BarItemLinkCollection();

        public event ItemClickEventHandler ItemClick;

        /// <summary>Raised when something the item's links show changes.</summary>
        internal event EventHandler Changed;

        public string Caption { get { return m_strCaption; } set { m_strCaption = value ?? string.Empty; OnChanged(); } }
        public string Name { get { return m_strName; } set { m_strName = value; } }
        public Image Glyph { get { return m_glyph; } set { m_glyph = value; OnChanged(); } }
        public int Id { get { return m_nId; } set { m_nId = value; } }
        public BarItemPaintStyle PaintStyle { get { return m_ePaintStyle; } set { m_ePaintStyle = value; OnChanged(); } }
        public SuperToolTip SuperTip { get { return m_superTip; } set { m_superTip = value; } }
        public BarItemVisibility Visibility { get { return m_eVisibility; } set { m_eVisibility = value; OnChanged(); } }
        public bool Enabled { get { return m_bEnabled; } set { m_bEnabled = value; OnChanged(); } }
        public BarManager Manager { get { return m_manager; } set { m_manager = value; } }

        /// <summary>The links that show the item, on bars and in menus.</summary>
        public BarItemLinkCollection Links { get { return m_links; } }

        public void PerformClick()
        {
            OnClick(null);
        }

        internal virtual void OnClick(BarItemLink link)
        {
            if (!m_bEnabled)
                return;
            ItemClickEventArgs e = new ItemClickEventArgs(this, link);
            if (ItemClick != null)
                ItemClick(this, e);
            if (m_manager != null)
                m_manager.RaiseItemClick(e);
        }

        protected void OnChanged()
        {
            if (Changed != null)
                Changed(this, EventArgs.Empty);
        }
    }

    public class BarButtonItem : BarItem
    {
        private BarButtonStyle m_eButtonStyle = BarButtonStyle.Default;
        private bool m_bDown;

        public BarButtonStyle ButtonStyle { get { return m_eButtonStyle; } set { m_eButtonStyle = value; OnChanged(); } }

        /// <summary>Whether a check-style button is pressed in.</summary>
        public bool Down { get { return m_bDown; } set { m_bDown = value; OnChanged(); } }

        internal override void OnClick(BarItemLink link)
        {
            if (Enabled && (m_eButtonStyle == BarButtonStyle.Check || m_eButtonStyle == BarButtonStyle.CheckDropDown))
                Down = !m_bDown;
            base.OnClick(link);
        }
    }

    public class BarCheckItem : BarItem
    {
        private bool m_bChecked;

        public bool Checked { get { return m_bChecked; } set { m_bChecked = value; OnChanged(); } }

        internal override void OnClick(BarItemLink link)
        {
            if (Enabled)
                Checked = !m_bChecked;
            base.OnClick(link);
        }
    }

    /// <summary>An item that opens a menu of its own links.</summary>
    public class BarSubItem : BarItem
    {
        private readonly LinksInfo m_linksPersistInfo = new LinksInfo();

        public LinksInfo LinksPersistInfo { get { return m_linksPersistInfo; } }

        /// <summary>A sub-menu opens rather than clicks.</summary>
        internal override void OnClick(BarItemLink link)
        {
        }
    }

    /// <summary>An item to link in a menu, and whether a group begins with it.</summary>
    public class LinkPersistInfo
    {
        private readonly BarItem m_item;
        private readonly bool m_bBeginGroup;

        public LinkPersistInfo(BarItem item)
            : this(item, false)
        {
        }

        public LinkPersistInfo(BarItem item, bool beginGroup)
        {
            m_item = item;
            m_bBeginGroup = beginGroup;
        }

        public BarItem Item { get { return m_item; } }
        public bool BeginGroup { get { return m_bBeginGroup; } }
    }

    /// <summary>The links of a menu, kept as the items to link; each makes a link of its item.</summary>
    public class LinksInfo : Collection<LinkPersistInfo>
    {
        private readonly BarItemLinkCollection m_links = new BarItemLinkCollection();

        public void AddRange(LinkPersistInfo[] infos)
        {
            foreach (LinkPersistInfo info in infos)
                Add(info);
        }

        /// <summary>The links made of the items.</summary>
        internal BarItemLinkCollection Links { get { return m_links; } }

        protected override void InsertItem(int index, LinkPersistInfo item)
        {
            base.InsertItem(index, item);
            BarItemLink link = m_links.Add(item.Item);
            link.BeginGroup = item.BeginGroup;
        }
    }

    public class BarItemLinkCollection : Collection<BarItemLink>
    {
        /// <summary>Raised when a link is added, removed or changed.</summary>
        internal event EventHandler Changed;

        /// <summary>Links the item here, and returns the new link.</summary>
        public BarItemLink Add(BarItem item)
        {
            BarItemLink link = new BarItemLink(item);
            Add(link);
            return link;
        }

        protected override void InsertItem(int index, BarItemLink item)
        {
            base.InsertItem(index, item);
            if (item.Item != null && item.Item.Links != this)
            {
                item.Item.Links.Add(item);
                item.Item.Changed += Link_Changed;
            }
            item.Changed += Link_Changed;
            Link_Changed(this, EventArgs.Empty);
        }

        protected override void RemoveItem(int index)
        {
            BarItemLink link = this[index];
            base.RemoveItem(index);
            if (link.Item != null && link.Item.Links != this)
            {
                link.Item.Links.Remove(link);
                link.Item.Changed -= Link_Changed;
            }
            link.Changed -= Link_Changed;
            Link_Changed(this, EventArgs.Empty);
        }

        protected override void ClearItems()
        {
            while (Count > 0)
                RemoveItem(Count - 1);
        }

        private void Link_Changed(object sender, EventArgs e)
        {
            if (Changed != null)
                Changed(this, EventArgs.Empty);
        }
    }

    /// <summary>The place where a form's bars dock.</summary>
    public class BarDockControl : Control
    {
        public BarDockControl()
        {
            Size = Size.Empty;
        }
    }

    public class BarConstants
    {
        private int m_nBarButtonArrowWidth = 12;

        /// <summary>The width of the arrow that marks a sub-menu.</summary>
        public int BarButtonArrowWidth { get { return m_nBarButtonArrowWidth; } set { m_nBarButtonArrowWidth = value; } }
    }

    public class BarManagerDrawParameters
    {
        private readonly BarConstants m_constants = new BarConstants();

        public BarConstants Constants { get { return m_constants; } }
    }
}
