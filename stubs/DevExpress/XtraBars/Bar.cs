/*
 * Stand-in for DevExpress.XtraBars' Bar, BarManager and BarItemLink (DevExpress is not served):
 * a bar is a component with a caption that shows its links in a bar control once it is placed
 * on a form, and tells derived bars through OnBarChanged when that control changes; a link
 * knows where it is drawn in the control that shows it. The manager keeps a form's items and
 * bars: each bar it keeps is placed on its form, docked, once the form is set and the manager set
 * up; a click on any of its items raises its ItemClick.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraBars.Controls;

namespace DevExpress.XtraBars
{
    public class BarManager : Component, ISupportInitialize
    {
        private Control m_form;
        private readonly Collection<BarDockControl> m_dockControls = new Collection<BarDockControl>();
        private readonly BarManagerItems m_items;
        private readonly BarManagerBars m_bars;
        private readonly BarManagerDrawParameters m_drawParameters = new BarManagerDrawParameters();
        private int m_nMaxItemId;
        private bool m_bInitializing;

        public event ItemClickEventHandler ItemClick;

        public BarManager()
        {
            m_items = new BarManagerItems(this);
            m_bars = new BarManagerBars(this);
        }

        public BarManager(IContainer container)
            : this()
        {
            container.Add(this);
        }

        /// <summary>The form whose bars the manager keeps; each bar is shown docked on it.</summary>
        public Control Form
        {
            get { return m_form; }
            set
            {
                m_form = value;
                PlaceBars();
            }
        }

        public Collection<BarDockControl> DockControls { get { return m_dockControls; } }

        public BarManagerItems Items { get { return m_items; } }

        public BarManagerBars Bars { get { return m_bars; } }

        public int MaxItemId { get { return m_nMaxItemId; } set { m_nMaxItemId = value; } }

        public BarManagerDrawParameters DrawParameters { get { return m_drawParameters; } }

        /// <summary>Finishes setting up now: the bars are placed on the form.</summary>
        public void ForceInitialize()
        {
            PlaceBars();
        }

        void ISupportInitialize.BeginInit()
        {
            m_bInitializing = true;
        }

        void ISupportInitialize.EndInit()
        {
            m_bInitializing = false;
            OnEndInit();
        }

        protected virtual void OnEndInit()
        {
            PlaceBars();
        }

        internal void PlaceBars()
        {
            if (m_bInitializing || m_form == null)
                return;
            foreach (Bar bar in m_bars)
            {
                if (bar.BarControl != null)
                    continue;
                CustomBarControl barControl = new CustomBarControl(bar);
                switch (bar.DockStyle)
                {
                    case BarDockStyle.Bottom: barControl.Dock = DockStyle.Bottom; break;
                    case BarDockStyle.Left: barControl.Dock = DockStyle.Left; break;
                    case BarDockStyle.Right: barControl.Dock = DockStyle.Right; break;
                    default: barControl.Dock = DockStyle.Top; break;
                }
                m_form.Controls.Add(barControl);
                bar.SetBarControl(barControl);
            }
        }

        internal void RaiseItemClick(ItemClickEventArgs e)
        {
            if (ItemClick != null)
                ItemClick(this, e);
        }
    }

    public class BarManagerItems : Collection<BarItem>
    {
        private readonly BarManager m_manager;

        internal BarManagerItems(BarManager manager)
        {
            m_manager = manager;
        }

        public void AddRange(BarItem[] items)
        {
            foreach (BarItem item in items)
                Add(item);
        }

        protected override void InsertItem(int index, BarItem item)
        {
            base.InsertItem(index, item);
            item.Manager = m_manager;
        }
    }

    public class BarManagerBars : Collection<Bar>
    {
        private readonly BarManager m_manager;

        internal BarManagerBars(BarManager manager)
        {
            m_manager = manager;
        }

        protected override void InsertItem(int index, Bar item)
        {
            base.InsertItem(index, item);
            item.Manager = m_manager;
            m_manager.PlaceBars();
        }
    }

    public class BarItemLink
    {
        private Rectangle m_rcBounds;
        private readonly BarItem m_item;
        private bool m_bVisible = true;
        private bool m_bBeginGroup;
        private BarLinkUserDefines m_eUserDefine = BarLinkUserDefines.None;
        private BarItemPaintStyle m_eUserPaintStyle = BarItemPaintStyle.Standard;
        private CustomLinksControl m_control;

        /// <summary>Raised when something the link shows changes.</summary>
        internal event System.EventHandler Changed;

        public BarItemLink()
        {
        }

        public BarItemLink(BarItem item)
        {
            m_item = item;
        }

        /// <summary>Where the link is drawn, in client coordinates of the control showing it.</summary>
        public Rectangle Bounds { get { return m_rcBounds; } set { m_rcBounds = value; } }

        public BarItem Item { get { return m_item; } }
        public bool Visible { get { return m_bVisible; } set { m_bVisible = value; OnChanged(); } }
        public bool BeginGroup { get { return m_bBeginGroup; } set { m_bBeginGroup = value; OnChanged(); } }
        public BarLinkUserDefines UserDefine { get { return m_eUserDefine; } set { m_eUserDefine = value; OnChanged(); } }
        public BarItemPaintStyle UserPaintStyle { get { return m_eUserPaintStyle; } set { m_eUserPaintStyle = value; OnChanged(); } }

        /// <summary>The item's own paint style.</summary>
        public BarItemPaintStyle PaintStyle { get { return m_item == null ? BarItemPaintStyle.Standard : m_item.PaintStyle; } }

        /// <summary>The paint style the link is drawn in.</summary>
        internal BarItemPaintStyle ShownPaintStyle
        {
            get { return (m_eUserDefine & BarLinkUserDefines.PaintStyle) == BarLinkUserDefines.PaintStyle ? m_eUserPaintStyle : PaintStyle; }
        }

        public string Caption { get { return m_item == null ? string.Empty : m_item.Caption; } }

        /// <summary>Where the link is drawn on the screen; empty while no control shows it.</summary>
        public Rectangle ScreenBounds
        {
            get { return m_control == null || !m_control.IsHandleCreated ? Rectangle.Empty : m_control.RectangleToScreen(m_rcBounds); }
        }

        /// <summary>The control showing the link.</summary>
        internal CustomLinksControl Control { get { return m_control; } set { m_control = value; } }

        private void OnChanged()
        {
            if (Changed != null)
                Changed(this, System.EventArgs.Empty);
        }
    }

    public class Bar : Component
    {
        private string m_strText = string.Empty;
        private CustomBarControl m_barControl;

        private BarManager m_manager;
        private BarDockStyle m_eDockStyle = BarDockStyle.Top;
        private readonly BarItemLinkCollection m_itemLinks = new BarItemLinkCollection();
        private int m_nLockUpdate;

        public Bar()
        {
            m_itemLinks.Changed += delegate
            {
                if (m_nLockUpdate == 0 && m_barControl != null)
                    m_barControl.UpdateLinks();
            };
        }

        public string Text { get { return m_strText; } set { m_strText = value; } }

        /// <summary>The control showing the bar; null until the bar is placed on a form.</summary>
        public CustomBarControl BarControl { get { return m_barControl; } }

        /// <summary>The manager that keeps the bar (set when it is added to the manager's Bars).</summary>
        public BarManager Manager { get { return m_manager; } internal set { m_manager = value; } }

        /// <summary>The side of the form the bar docks on.</summary>
        public BarDockStyle DockStyle { get { return m_eDockStyle; } set { m_eDockStyle = value; } }

        public BarItemLinkCollection ItemLinks { get { return m_itemLinks; } }

        /// <summary>Links the item at the bar's end; returns the new link.</summary>
        public BarItemLink AddItem(BarItem item)
        {
            return m_itemLinks.Add(item);
        }

        public void ClearLinks()
        {
            m_itemLinks.Clear();
        }

        public void BeginUpdate()
        {
            m_nLockUpdate++;
        }

        public void EndUpdate()
        {
            if (--m_nLockUpdate == 0 && m_barControl != null)
                m_barControl.UpdateLinks();
        }

        internal void SetBarControl(CustomBarControl barControl)
        {
            m_barControl = barControl;
            OnBarChanged();
        }

        protected virtual void OnBarChanged()
        {
        }
    }
}
