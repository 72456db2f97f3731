/*
 * Stand-in for DevExpress.XtraBars' PopupControl and PopupMenu (DevExpress is not served): a popup
 * that shows its links control in a drop-down window at a screen point, closes when the user
 * clicks elsewhere or on HidePopup, and raises Popup once shown and CloseUp once closed. Each
 * showing gets a new links control (SubControl); a popup menu raises BeforePopup first (which may
 * cancel the showing) and shows its links (LinksPersistInfo) in it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraBars.Controls;

namespace DevExpress.XtraBars
{
    public interface IPopup
    {
        /// <summary>The window the popup shows in.</summary>
        Control PopupForm { get; }
    }

    public class PopupControl : Component, IPopup
    {
        private ToolStripDropDown m_dropDown;
        private CustomLinksControl m_subControl;

        public event EventHandler Popup;
        public event EventHandler CloseUp;

        public PopupControl()
        {
        }

        public PopupControl(IContainer container)
        {
            container.Add(this);
        }

        /// <summary>The control showing the links while the popup is open; null otherwise.</summary>
        public CustomLinksControl SubControl { get { return m_subControl; } }

        public IPopup IPopup { get { return this; } }

        Control IPopup.PopupForm { get { return m_dropDown; } }

        /// <summary>The popup's window bounds (screen coordinates); empty when it is closed.</summary>
        public Rectangle Bounds
        {
            get { return m_dropDown == null ? Rectangle.Empty : m_dropDown.Bounds; }
        }

        public void ShowPopup(Point ptScreen)
        {
            HidePopup();
            if (!OnBeforePopup())
                return;
            m_subControl = new CustomLinksControl();
            InitLinksControl(m_subControl);
            ToolStripControlHost host = new ToolStripControlHost(m_subControl);
            host.Margin = Padding.Empty;
            host.Padding = Padding.Empty;
            m_dropDown = new ToolStripDropDown();
            m_dropDown.Padding = Padding.Empty;
            m_dropDown.Items.Add(host);
            m_dropDown.Opened += delegate { OnPopup(); };
            m_dropDown.Closed += DropDown_Closed;
            m_dropDown.Show(ptScreen);
        }

        public void HidePopup()
        {
            if (m_dropDown != null)
                m_dropDown.Close();
        }

        private void DropDown_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            ToolStripDropDown dropDown = m_dropDown;
            m_dropDown = null;
            m_subControl = null;
            OnCloseUp();
            dropDown.BeginInvoke(new MethodInvoker(dropDown.Dispose));
        }

        /// <summary>Whether the popup may show now; called before each showing.</summary>
        protected virtual bool OnBeforePopup()
        {
            return true;
        }

        /// <summary>Gives a new links control the links to show.</summary>
        protected virtual void InitLinksControl(CustomLinksControl control)
        {
        }

        protected virtual void OnPopup()
        {
            if (Popup != null)
                Popup(this, EventArgs.Empty);
        }

        protected virtual void OnCloseUp()
        {
            if (CloseUp != null)
                CloseUp(this, EventArgs.Empty);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                HidePopup();
            base.Dispose(disposing);
        }
    }

    public class PopupMenu : PopupControl, ISupportInitialize
    {
        private BarManager m_manager;
        private readonly LinksInfo m_linksPersistInfo = new LinksInfo();
        private string m_strName = string.Empty;

        public event CancelEventHandler BeforePopup;

        /// <summary>The menu's links, kept as the items to link.</summary>
        public LinksInfo LinksPersistInfo { get { return m_linksPersistInfo; } }

        public string Name { get { return m_strName; } set { m_strName = value; } }

        protected override bool OnBeforePopup()
        {
            CancelEventArgs e = new CancelEventArgs();
            if (BeforePopup != null)
                BeforePopup(this, e);
            return !e.Cancel;
        }

        protected override void InitLinksControl(CustomLinksControl control)
        {
            control.SetManager(m_manager);
            control.SetLinks(m_linksPersistInfo.Links);
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }

        public PopupMenu()
        {
        }

        public PopupMenu(BarManager manager)
        {
            m_manager = manager;
        }

        public PopupMenu(IContainer container)
            : base(container)
        {
        }

        public BarManager Manager { get { return m_manager; } set { m_manager = value; } }
    }
}
