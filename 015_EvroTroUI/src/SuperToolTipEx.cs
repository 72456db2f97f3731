/*
 * Makes super tooltips clickable: for super tooltips ToolTipControllerEx creates a
 * SuperToolTipWindowEx, which answers the non-client hit test with the client-area code, and
 * relays that window's MouseClick to its own MouseClick event. Plain tooltips still use the base
 * window and never raise the event.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using System.Drawing.Imaging;
using DevExpress.Utils.Win;


namespace EvroTro.UI
{
    /// <summary>
    /// A derived type from SuperToolTipWindow. It must be derived only for 
    /// the purposes of handling the click event.
    /// </summary>
    public class SuperToolTipWindowEx : SuperToolTipWindow
    {
        public SuperToolTipWindowEx(SuperToolTip container, bool dropShadow)
            : base(container, dropShadow)
        {
        }

        protected override void WndProc(ref Message m)
        {
            // The base handler runs first so that, for WM_NCHITTEST only, its result is
            // overwritten; all other messages keep the base result.
            base.WndProc(ref m);

            switch ((Win32.WindowsMessages)m.Msg)
            {
                case Win32.WindowsMessages.WM_NCHITTEST:
                    m.Result = (IntPtr)Win32.HitTestCodes.HTCLIENT;
                    break;
            }
        }
    }

    /// <summary>
    /// Used for client area tooltips that require click handling also.
    /// It has the same functionality as the base class, only a new
    /// "MouseClick" event is introduced rest remains the same.
    /// </summary>
    public class ToolTipControllerEx : ToolTipController
    {
        /// <summary>
        /// Delegate behind the MouseClick event; Window_MouseClick invokes it.
        /// </summary>
        private MouseEventHandler _MouseClick;

        public event MouseEventHandler MouseClick
        {
            add { _MouseClick += value; }
            remove { _MouseClick -= value; }
        }

        public ToolTipControllerEx()
            : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The base constructor runs implicitly; container.Add registers this component with the
        /// container, and a null container throws a NullReferenceException.
        /// </summary>
        public ToolTipControllerEx(IContainer container)
        {
            container.Add(this);
            InitializeComponent();
        }

        protected override ToolTipControllerBaseWindow CreateToolWindow()
        {
            // Each new super tooltip window is subscribed to Window_MouseClick, so clicks reach
            // subscribers whichever window is currently shown.
            if (GetUseSuperTips(CurrentShowArgs))
            {
                SuperToolTipWindowEx window = new SuperToolTipWindowEx(SuperTooltip, ShowShadow);
                window.MouseClick += new MouseEventHandler(Window_MouseClick);
                return window;
            }
            return base.CreateToolWindow();
        }

        private void Window_MouseClick(object sender, MouseEventArgs e)
        {
            // With no subscribers the click is dropped; the sender passed on is the tooltip
            // window, not the controller.
            if (_MouseClick != null)
                _MouseClick(sender, e);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
        }
        #endregion
    }
}
