/*
 * Draws the tree without flicker by suppressing background erasing and rendering each paint into
 * an offscreen bitmap that is copied to the screen in one step. WM_ERASEBKGND is reported as
 * handled, and WM_PAINT has the default window procedure print the client area into the bitmap
 * through WM_PRINTCLIENT before drawing that bitmap onto the window. The bitmap is kept between
 * paints and rebuilt only when the client size changes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace EvroTro.UI
{
    public class TreeViewDoubleBuffered : TreeView
    {
        private Bitmap m_bmpOffscreenBuffer;
        private System.ComponentModel.IContainer components = null;

        public TreeViewDoubleBuffered()
        {
            InitializeComponent();
        }

        protected override void WndProc(ref Message message)
        {
            bool callDefWndProc = true;
            Win32.WindowsMessages msg = (Win32.WindowsMessages)message.Msg;

            switch (msg)
            {
                // A nonzero result tells Windows the background is already erased, so the visible
                // area is not cleared before the paint.
                case Win32.WindowsMessages.WM_ERASEBKGND:
                    message.Result = new IntPtr(1);
                    callDefWndProc = false;
                    break;
                case Win32.WindowsMessages.WM_PAINT:
                    // A resize to 200x150 from 200x100 fails the height check, so the old bitmap
                    // is disposed and a 200x150 one replaces it.
                    if (m_bmpOffscreenBuffer == null ||
                     m_bmpOffscreenBuffer.Width != this.ClientRectangle.Width ||
                     m_bmpOffscreenBuffer.Height != this.ClientSize.Height) {
                        if (m_bmpOffscreenBuffer != null)
                            m_bmpOffscreenBuffer.Dispose();
                        m_bmpOffscreenBuffer = new Bitmap(this.ClientSize.Width, this.ClientSize.Height);
                    }
                    using (Graphics g = Graphics.FromImage(m_bmpOffscreenBuffer))
                    {
                        Win32.RECT rc = new Win32.RECT();
                        // With no update region this branch is skipped, so the message still goes
                        // to the base procedure.
                        if (Win32.GetUpdateRect(message.HWnd, ref rc, false) != 0) {
                            Win32.PAINTSTRUCT ps = new Win32.PAINTSTRUCT();
                            // BeginPaint validates the update region and must be paired with
                            // EndPaint below.
                            IntPtr deviceContextHandle = Win32.BeginPaint(message.HWnd, ref ps);
                            using (Graphics graphics = Graphics.FromHdc(deviceContextHandle)) {
                                IntPtr hdc = g.GetHdc();
                                // The bitmap's device context travels as wParam, so the native
                                // control paints into the bitmap instead of the screen.
                                Message msg2 = Message.Create(this.Handle, (int)Win32.WindowsMessages.WM_PRINTCLIENT, hdc, IntPtr.Zero);
                                this.DefWndProc(ref msg2);
                                g.ReleaseHdc(hdc);
                                graphics.DrawImage(m_bmpOffscreenBuffer, 0, 0);
                            }
                            Win32.EndPaint(message.HWnd, ref ps);
                            callDefWndProc = false;
                            message.Result = IntPtr.Zero;
                        }
                    }

                    break;
            }

            // Only messages not fully handled above reach the normal TreeView processing.
            if (callDefWndProc)
                base.WndProc(ref message);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing && (m_bmpOffscreenBuffer != null))
            {
                m_bmpOffscreenBuffer.Dispose();
                m_bmpOffscreenBuffer = null;
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.ResumeLayout(false);

        }
    }
}
