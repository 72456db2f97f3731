using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;


namespace EvroTro.UI
{
    public class ListViewDoubleBuffered : ListView
    {
        private const int WM_PRINTCLIENT = 0x318;

        Bitmap m_bmpOffscreenBuffer;
        Brush m_backBrush;
        Color m_lastBackColor;
        private System.ComponentModel.IContainer components;

        public ListViewDoubleBuffered()
        {
            InitializeComponent();
        }

        protected override void WndProc(ref Message message)
        {
            bool bDone = true;
            Win32.WindowsMessages winMsg = (Win32.WindowsMessages)message.Msg;
            switch (winMsg)
            {
                //The purpose of all this extra code is simply to optimize the control's behavior by implementing double buffering.
                //This is not strictly necessary to accomplish our goals, but the resulting behavior would look much less smooth.
                //We're using the m_bmpOffscreenBuffer class-level variable as the image that the ListView gets drawn into first.
                //We're using the DefWindProc API function to efficiently paint the ListView into the image via the image's HDC.
                //We're then drawing the completed image to the ListView as a part of the m_PaintSTRUCT.
                //This accomplishes the behavior of drawing to an off-screen buffer to reduce the effect of rapidly changing or repainting a complex control.
                case Win32.WindowsMessages.WM_PAINT:
                    {
                        //first make sure that the ListView's dimensions are >0, because otherwise doing the double-buffering is overkill
                        if (ClientSize.Width > 0 && ClientSize.Height > 0)
                        {
                            //check to see if we need or can use our off-screen buffer
                            if (m_bmpOffscreenBuffer == null || m_bmpOffscreenBuffer.Width != ClientRectangle.Width || m_bmpOffscreenBuffer.Height != ClientSize.Height)
                            {
                                if (m_bmpOffscreenBuffer != null)
                                {
                                    m_bmpOffscreenBuffer.Dispose();
                                }

                                m_bmpOffscreenBuffer = new Bitmap(ClientSize.Width, ClientSize.Height);
                            }

                            Graphics bmGraphics = Graphics.FromImage(m_bmpOffscreenBuffer);

                            using (bmGraphics)
                            {
                                Win32.RECT updateRect = new Win32.RECT();
                                //without an update region the default handling takes over
                                if (Win32.GetUpdateRect(message.HWnd, ref updateRect, false) != 0)
                                {
                                    if (View == View.List || View == View.SmallIcon)
                                    {
                                        if (updateRect.left > 0)
                                        {
                                            Win32.Invalidate(message.HWnd);
                                        }
                                    }

                                    Win32.PAINTSTRUCT ps = new Win32.PAINTSTRUCT();
                                    IntPtr dc = Win32.BeginPaint(message.HWnd, ref ps);

                                    using (Graphics realGraphics = Graphics.FromHdc(dc))
                                    {
                                        //set the background color of our bitmap by creating a brush
                                        if (m_lastBackColor != BackColor || m_backBrush == null)
                                        {
                                            if (m_backBrush != null) m_backBrush.Dispose();

                                            m_backBrush = new SolidBrush(BackColor);
                                            m_lastBackColor = BackColor;
                                        }

                                        bmGraphics.FillRectangle(m_backBrush, bmGraphics.ClipBounds);
                                        IntPtr hdc = bmGraphics.GetHdc();

                                        Message m = Message.Create(Handle, WM_PRINTCLIENT, hdc, IntPtr.Zero);
                                        DefWndProc(ref m);
                                        bmGraphics.ReleaseHdc(hdc);

                                        realGraphics.DrawImage(m_bmpOffscreenBuffer, 0, 0);
                                    }

                                    Win32.EndPaint(message.HWnd, ref ps);
                                    bDone = false;
                                }
                            }
                        }
                    }
                    break;
                //By overriding this method, we can say, Do nothing, when the ERASEBKGND is arriving to be painted.
                //That way, we avoid accidentally trying to clear the background over an already displayed list,
                //therefore preventing potential screen flicker.
                case Win32.WindowsMessages.WM_ERASEBKGND:
                    {
                        //first make sure that the ListView's dimensions are >0, because otherwise doing the double-buffering is overkill
                        if (ClientSize.Width > 0 && ClientSize.Height > 0)
                        {
                            //The default "do nothing" override
                            bDone = false;
                        }
                    }
                    break;
            }
            if (bDone == true)      // Need default handling if conditions not met above
                base.WndProc(ref message);
        }

        /// <summary>
        /// delete the brush since its not managed.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            if (disposing && (m_backBrush != null))
            {
                m_backBrush.Dispose();
                m_backBrush = null;
            }

            if (disposing && (m_bmpOffscreenBuffer != null))
            {
                m_bmpOffscreenBuffer.Dispose();
                m_bmpOffscreenBuffer = null;
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ListViewDoubleBuffered
            // 
            this.ResumeLayout(false);
        }
        #endregion
    }
}
