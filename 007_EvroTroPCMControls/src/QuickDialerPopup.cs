/*
 * A resizable drop-down that hosts one control and is not meant to take activation. It puts a size
 * grip in its enlarged bottom padding and keeps the hosted control sized to fill the popup inside
 * that padding. The Show overloads record the requested point in m_ptShow before opening, and
 * WndProc moves every later position change back to it. If the popup is shown through another Show
 * form, m_ptShow keeps its last value, which is Point.Empty at first. WndProc also limits mouse
 * activation, turns the bottom-right corner into a resize border, applies MinimumSize and
 * MaximumSize while resizing, and passes activation back if the popup gets it anyway.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.InteropServices;

using static EvroTro.UI.Win32;

namespace EvroTro.PCM.Controls
{
    //======================================================================
    //
    public class QuickDialerPopup : ToolStripDropDown
    {
        /// <summary>
        /// Extended window style that keeps the popup from becoming the active window when clicked;
        /// CreateParams adds it.
        /// </summary>
        private const int WS_EX_NOACTIVATE = 0x08000000;
        /// <summary>
        /// Return value for WM_MOUSEACTIVATE: the click is processed but the window is not
        /// activated.
        /// </summary>
        private const int MA_NOACTIVATE = 3;
        /// <summary>
        /// Return value for WM_MOUSEACTIVATE: the window is not activated and the mouse message is
        /// discarded.
        /// </summary>
        private const int MA_NOACTIVATEANDEAT = 4;

        private string m_sName;

        //======================================================================
        //
        public QuickDialerPopup()
        {
            // Hosts no control, so the ToolStripControlHost property returns null and OnResize
            // skips sizing the host.
            InitializeComponent();

        }
        //======================================================================
        //
        public QuickDialerPopup(Control content, string sName)
        {
            InitializeComponent();

            m_sName = sName;

            // Increase padding so we can grab it with the grip below.
            Padding p = Padding;
            // The extra bottom padding, one scroll-bar width, is also the side of the corner
            // square that WM_NCHITTEST treats as the resize grip.
            p.Bottom += SystemInformation.VerticalScrollBarWidth;
            Padding = p;

            ToolStripControlHost host = new ToolStripControlHost(content, sName);

            this.ResizeRedraw = true;
            // With AutoSize off, the popup keeps its set or dragged size, and OnResize sizes the
            // host to match.
            this.AutoSize = false;
            host.AutoSize = false;
            this.AllowTransparency = false;

            this.Items.Add(host);

        }
        //======================================================================
        //
        public void Show(int x, int y)
        {
            // Stored before base.Show because the WM_WINDOWPOSCHANGING handling during the show
            // reads m_ptShow.
            m_ptShow = new Point(x,y);
            base.Show(x, y);
        }

        //======================================================================
        //
        public void Show(Point pt)
        {
            m_ptShow = pt;
            base.Show(pt);
        }

        //======================================================================
        //
        protected override void OnOpened(EventArgs e)
        {
            // Under Mono's Windows Forms a drop-down that shows takes the keyboard (its internal KeyboardActive); as on
            // Windows, this popup, which is not activated, leaves it with the control that shows it.
            typeof(ToolStrip).GetProperty("KeyboardActive", BindingFlags.Instance | BindingFlags.NonPublic)?.SetValue(this, false);
            // Mono scales the hosted control by its font once it shows, past the host's bounds: it fills the host, as on Windows.
            ToolStripControlHost.Control.Bounds = ToolStripControlHost.Bounds;
            base.OnOpened(e);
        }

        //======================================================================
        //
        protected override void OnResize(EventArgs e)
        {
            // For example, with Padding 1 on each side and Bottom 18, a 200x150 popup gives the
            // host 198x131.
            ToolStripControlHost host = this.ToolStripControlHost;
            if (host != null)
            {
                Size sz = this.Size;
                sz.Width -= (Padding.Left + Padding.Right);
                sz.Height -= (Padding.Top + Padding.Bottom);
                host.Size = sz;
            }
            base.OnResize(e);
        }

        //======================================================================
        //
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Stays false if visual styles are off or the renderer throws; either way the classic
            // size grip is drawn instead.
            bool bDrawn = false;
            try
            {
                if (Application.RenderWithVisualStyles)
                {
                    System.Windows.Forms.VisualStyles.VisualStyleRenderer renderer = new System.Windows.Forms.VisualStyles.VisualStyleRenderer(System.Windows.Forms.VisualStyles.VisualStyleElement.Status.Gripper.Normal);
                    if (renderer != null)
                    {
                        // The grip is a fixed 16x16 square in the bottom-right client corner,
                        // while the hit test uses Padding.Bottom as its size.
                        renderer.DrawBackground(e.Graphics, new Rectangle(this.ClientSize.Width - 16, this.ClientSize.Height - 16, 16, 16));
                        bDrawn = true;
                    }
                }
            }
            catch
            {
            }

            if (!bDrawn)
            {
                ControlPaint.DrawSizeGrip(e.Graphics, this.BackColor, new Rectangle(this.ClientSize.Width - 16, this.ClientSize.Height - 16, 16, 16));
            }
        }
        #region Private Properties

        //======================================================================
        //
        internal ToolStripControlHost ToolStripControlHost
        {
            get
            {
                // The host added by the constructor is item 0; this is null when there are no
                // items or the first item is not a control host.
                if (Items.Count > 0)
                    return Items[0] as ToolStripControlHost;
                else
                    return null;
            }
        }

        //======================================================================
        //
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ExStyle |= WS_EX_NOACTIVATE;
                return cp;
            }
        }

        #endregion

        #region Private Instance Variables


        //======================================================================
        //
        protected override void WndProc(ref Message m)
        {
            bool bCallBase = true;

            if (m.Msg == (int)WindowsMessages.WM_MOUSEACTIVATE)
            {
                // The low word of lParam carries the hit-test code of the point that was clicked.
                HitTestCodes hit = (HitTestCodes)(m.LParam.ToInt32() & 0xffff);

                if ((hit == HitTestCodes.HTHSCROLL) || (hit == HitTestCodes.HTVSCROLL) ||
                    (hit == HitTestCodes.HTBOTTOMRIGHT))
                {
                    // Clicks on scroll bars or the grip still scroll or resize, but the popup is
                    // not activated; any other click is discarded without activation.
                    m.Result = new IntPtr(MA_NOACTIVATE);
                }
                else
                {
                    m.Result = new IntPtr(MA_NOACTIVATEANDEAT);
                }

                // Base is skipped so default handling cannot replace the result set above.
                bCallBase = false;
            }

            if (bCallBase)
            {
                base.WndProc(ref m);
            }


            // Runs after base so these cases can adjust or override what base produced, for
            // example the hit-test result.
            switch (m.Msg)
            {
                case (int)WindowsMessages.WM_WINDOWPOSCHANGING:
                    {
                        // Keep the popup exactly where the caller asked to show it,
                        // even if that is partly off the screen.
                        WINDOWPOS wp = (WINDOWPOS)Marshal.PtrToStructure(m.LParam, typeof(WINDOWPOS));
                        // Only the position is replaced; size changes pass through, so resizing
                        // with the grip still works.
                        wp.x = m_ptShow.X;
                        wp.y = m_ptShow.Y;
                        Marshal.StructureToPtr(wp, m.LParam, true);

                    }
                    break;
                case (int)WindowsMessages.WM_NCHITTEST:
                    {
                        HitTestCodes hit = (HitTestCodes)m.Result.ToInt32();
                        // Point(int) splits lParam into signed low and high words, so screen
                        // coordinates left of or above the primary monitor stay negative.
                        Point pt = PointToClient(new Point(unchecked((int)m.LParam.ToInt64())));

                        // If we are on teh resized window, force the resize cursor
                        if (hit == HitTestCodes.HTCLIENT && pt.X >= this.ClientSize.Width - this.Padding.Bottom && pt.Y >= this.ClientSize.Height - this.Padding.Bottom)
                        {
                            m.Result = (IntPtr)HitTestCodes.HTBOTTOMRIGHT;
                        }
                    }
                    break;
                case (int)WindowsMessages.WM_GETMINMAXINFO:
                    {
                        // An empty size means no limit, so the structure is only rewritten when at
                        // least one limit is set.
                        if (!MinimumSize.IsEmpty || !MaximumSize.IsEmpty)
                        {
                            MINMAXINFO mmi = ((MINMAXINFO)Marshal.PtrToStructure(m.LParam, typeof(MINMAXINFO)));
                            if (!MinimumSize.IsEmpty)
                            {
                                mmi.ptMinTrackSize.x = MinimumSize.Width;
                                mmi.ptMinTrackSize.y = MinimumSize.Height;
                            }
                            if (!MaximumSize.IsEmpty)
                            {
                                mmi.ptMaxTrackSize.x = MaximumSize.Width;
                                mmi.ptMaxTrackSize.y = MaximumSize.Height;
                            }
                            // Written back so the system's drag-resize stops at these limits.
                            Marshal.StructureToPtr(mmi, m.LParam, false);
                        }
                    }
                    break;
                case (int)WindowsMessages.WM_ACTIVATE:
                    {
                        // For WM_ACTIVATE, lParam is the handle of the window losing activation.
                        if (m.WParam.ToInt32() != 0) // If we are being activated, hand activation back to the previous form
                        {
                            // FromHandle gives null for windows this application's Windows Forms
                            // does not own, and then nothing is done.
                            Control ctlFocus = Control.FromHandle(m.LParam);
                            if (null != ctlFocus)
                            {
                                Form frmTopLevel = ctlFocus as Form;
                                if (null != frmTopLevel)
                                {
                                    // Only a Form is reactivated; if the window losing activation
                                    // is some other control, the popup stays active.
                                    frmTopLevel.Activate();
                                }
                            }
                        }
                    }
                    break;
            }
        }
        #endregion

        #region Private Methods

        //======================================================================
        //
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) { components.Dispose(); }
            base.Dispose(disposing);
        }

        private IContainer components = null;
        /// <summary>
        /// Screen point from the latest Show(x, y) or Show(Point) call, enforced on every
        /// WM_WINDOWPOSCHANGING.
        /// </summary>
        private Point m_ptShow = Point.Empty;
        //======================================================================
        //
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // QuickDialerPopup
            // 
            this.MaximumSize = new System.Drawing.Size(800, 800);
            this.MinimumSize = new System.Drawing.Size(100, 100);
            this.Size = new System.Drawing.Size(100, 100);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
