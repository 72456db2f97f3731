/*
 * Stand-in for DevExpress.Utils' super tooltips (DevExpress is not served): a SuperToolTip is a
 * list of title, text and separator items; a ToolTipController shows one in a borderless
 * topmost window, either when the mouse rests on a control it was set for (InitialDelay), or at a
 * point on ShowHint, and hides it when the mouse leaves, on HideHint or after AutoPopDelay.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.Win;

namespace DevExpress.Utils
{
    public enum ToolTipType
    {
        Default,
        Standard,
        SuperTip
    }

    public enum ToolTipLocation
    {
        Default,
        BottomCenter
    }

    public class BaseToolTipItem
    {
    }

    public class ToolTipItem : BaseToolTipItem
    {
        private readonly AppearanceObject m_appearance = new AppearanceObject();
        private string m_strText = String.Empty;
        private Image m_image;
        private int m_nLeftIndent;

        public AppearanceObject Appearance { get { return m_appearance; } }
        public string Text { get { return m_strText; } set { m_strText = value; } }
        public Image Image { get { return m_image; } set { m_image = value; } }
        public int LeftIndent { get { return m_nLeftIndent; } set { m_nLeftIndent = value; } }
    }

    public class ToolTipTitleItem : ToolTipItem
    {
    }

    public class ToolTipSeparatorItem : BaseToolTipItem
    {
    }

    public class ToolTipItemCollection : Collection<BaseToolTipItem>
    {
        /// <summary>Adds an item showing the text, and returns it.</summary>
        public ToolTipItem Add(string text)
        {
            ToolTipItem item = new ToolTipItem();
            item.Text = text;
            Add(item);
            return item;
        }
    }

    public class SuperToolTip
    {
        private readonly ToolTipItemCollection m_items = new ToolTipItemCollection();

        public ToolTipItemCollection Items { get { return m_items; } }
    }

    public class ToolTipControllerShowEventArgs : EventArgs
    {
        private SuperToolTip m_superTip;
        private ToolTipType m_eToolTipType = ToolTipType.Default;
        private ToolTipLocation m_eToolTipLocation = ToolTipLocation.Default;

        public SuperToolTip SuperTip { get { return m_superTip; } set { m_superTip = value; } }
        public ToolTipType ToolTipType { get { return m_eToolTipType; } set { m_eToolTipType = value; } }
        public ToolTipLocation ToolTipLocation { get { return m_eToolTipLocation; } set { m_eToolTipLocation = value; } }
    }

    public class ToolTipController : Component
    {
        private readonly Dictionary<Control, SuperToolTip> m_superTips = new Dictionary<Control, SuperToolTip>();
        private readonly Timer m_timerShow = new Timer();
        private readonly Timer m_timerHide = new Timer();
        private Control m_controlHovered;
        private ToolTipControllerShowEventArgs m_currentShowArgs;
        private ToolTipControllerBaseWindow m_window;

        private int m_nAutoPopDelay = 5000;
        private int m_nInitialDelay = 500;
        private bool m_bRounded;
        private int m_nRoundRadius = 7;
        private bool m_bShowBeak;
        private bool m_bShowShadow = true;
        private ToolTipType m_eToolTipType = ToolTipType.Default;

        public ToolTipController()
        {
            m_timerShow.Tick += TimerShow_Tick;
            m_timerHide.Tick += delegate { HideHint(); };
        }

        public int AutoPopDelay { get { return m_nAutoPopDelay; } set { m_nAutoPopDelay = value; } }
        public int InitialDelay { get { return m_nInitialDelay; } set { m_nInitialDelay = value; } }
        public bool Rounded { get { return m_bRounded; } set { m_bRounded = value; } }
        public int RoundRadius { get { return m_nRoundRadius; } set { m_nRoundRadius = value; } }
        public bool ShowBeak { get { return m_bShowBeak; } set { m_bShowBeak = value; } }
        public bool ShowShadow { get { return m_bShowShadow; } set { m_bShowShadow = value; } }
        public ToolTipType ToolTipType { get { return m_eToolTipType; } set { m_eToolTipType = value; } }

        /// <summary>The arguments of the tip shown last.</summary>
        protected ToolTipControllerShowEventArgs CurrentShowArgs { get { return m_currentShowArgs; } }

        /// <summary>The super tip shown last.</summary>
        protected SuperToolTip SuperTooltip
        {
            get { return m_currentShowArgs == null ? null : m_currentShowArgs.SuperTip; }
        }

        /// <summary>Sets (or, with null, clears) the tip shown when the mouse rests on the control.</summary>
        public void SetSuperTip(Control control, SuperToolTip superTip)
        {
            if (!m_superTips.ContainsKey(control))
            {
                control.MouseEnter += Control_MouseEnter;
                control.MouseLeave += Control_MouseLeave;
            }
            m_superTips[control] = superTip;
        }

        private void Control_MouseEnter(object sender, EventArgs e)
        {
            m_controlHovered = (Control)sender;
            m_timerShow.Interval = Math.Max(1, m_nInitialDelay);
            m_timerShow.Start();
        }

        private void Control_MouseLeave(object sender, EventArgs e)
        {
            m_timerShow.Stop();
            m_controlHovered = null;
            HideHint();
        }

        private void TimerShow_Tick(object sender, EventArgs e)
        {
            m_timerShow.Stop();
            SuperToolTip superTip;
            if (m_controlHovered != null && m_superTips.TryGetValue(m_controlHovered, out superTip) && superTip != null)
            {
                ToolTipControllerShowEventArgs args = new ToolTipControllerShowEventArgs();
                args.SuperTip = superTip;
                args.ToolTipType = m_eToolTipType;
                Point pt = Control.MousePosition;
                pt.Y += Cursor.Current == null ? 16 : Cursor.Current.Size.Height;
                ShowHint(args, pt);
            }
        }

        protected bool GetUseSuperTips(ToolTipControllerShowEventArgs args)
        {
            return args != null && args.ToolTipType != ToolTipType.Standard &&
                args.SuperTip != null && args.SuperTip.Items.Count > 0;
        }

        protected virtual ToolTipControllerBaseWindow CreateToolWindow()
        {
            return new SuperToolTipWindow(SuperTooltip, ShowShadow);
        }

        /// <summary>Shows the super tip of the arguments at the point (screen coordinates).</summary>
        public void ShowHint(ToolTipControllerShowEventArgs args, Point ptScreen)
        {
            HideHint();
            if (!GetUseSuperTips(args))
                return;
            m_currentShowArgs = args;
            m_window = CreateToolWindow();
            m_window.ShowAt(ptScreen, args.ToolTipLocation, m_bRounded ? m_nRoundRadius : 0);
            if (m_nAutoPopDelay > 0 && m_nAutoPopDelay < Int32.MaxValue)
            {
                m_timerHide.Interval = m_nAutoPopDelay;
                m_timerHide.Start();
            }
        }

        public void HideHint()
        {
            m_timerHide.Stop();
            if (m_window != null)
            {
                m_window.Dispose();
                m_window = null;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                HideHint();
                m_timerShow.Dispose();
                m_timerHide.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
