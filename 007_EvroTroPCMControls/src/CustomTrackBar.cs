/*
 * Draws a custom thumb on a trackbar in one case only: a Remote Desktop session on a server
 * edition of Windows 6.0 or 6.1. In that case the native paint runs first, then a pentagon thumb
 * is drawn over it at the rectangle the native control reports. The rectangle is read on demand
 * through a window message. The OS test combines the managed version number with the product type
 * from GetVersionEx, and the constructor uses the same test to turn off user painting so the
 * native control paints before the overlay.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Drawing2D;
using EvroTro.Tracing;

namespace EvroTro.PCM.Controls
{
    public class CustomTrackBar : TrackBar
    {
        /// <summary>
        /// WM_USER (0x400) plus 25 is the trackbar message that fills a RECT with the thumb bounds
        /// in client coordinates.
        /// </summary>
        private const int TBM_GETTHUMBRECT = (0x400 + 25);

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	    private struct OSVERSIONINFOEX
	    {
            /// <summary>
            /// GetVersionEx reads this size field to learn which layout it was given, so it must be
            /// set before the call.
            /// </summary>
            public int dwOSVersionInfoSize;
            public int dwMajorVersion;
            public int dwMinorVersion;
            public int dwBuildNumber;
            public int dwPlatformId;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string szCSDVersion;
            public short wServicePackMajor;
            public short wServicePackMinor;
            public short wSuiteMask;
            /// <summary>
            /// Compared with VER_NT_WORKSTATION, so any non-workstation product type counts as a
            /// server.
            /// </summary>
            public byte wProductType;
            public byte wReserved;
	    }

        [DllImport("user32.dll", EntryPoint = "SendMessageW")]
        private static extern IntPtr SendMessageRect(IntPtr hWnd, int msg, IntPtr wp, ref RECT lp);
        [DllImport("kernel32", SetLastError = true)]
        static extern bool GetVersionEx(ref OSVERSIONINFOEX osVersionInfoEx);
        private const byte VER_NT_WORKSTATION = 1;

        private struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
        }
        /// <summary>
        /// The getter never returns the stored field; it asks the native control every time, so
        /// each read costs one SendMessage.
        /// </summary>
        public Rectangle Slider
        {
            get
            {
                RECT rcThumb = new RECT();
                SendMessageRect(this.Handle, TBM_GETTHUMBRECT, IntPtr.Zero, ref rcThumb);

                // Converts edge coordinates to a size, e.g. left 10, right 20, top 5, bottom 25
                // gives a 10 by 20 rectangle at (10,5).
                return new Rectangle(
                    rcThumb.left,
                    rcThumb.top,
                    rcThumb.right - rcThumb.left,
                    rcThumb.bottom - rcThumb.top
                );
            }
            set
            {
                m_Slider = value;
                Invalidate();
            }
        }

        Rectangle m_Slider;

        public CustomTrackBar()
        {
            // On matching server systems the OS paints the control, which lets WndProc draw its
            // thumb over finished native output.
            if (IsWin2008 || IsWin2008R2)
            {
                SetStyle(ControlStyles.UserPaint, false);
            }
        }

        protected override void WndProc(ref Message m)
        {
            // The base call runs first so the native paint has completed before anything is drawn
            // on top of it.
            base.WndProc(ref m);
            const int WM_PAINT = 0x0F;

            switch (m.Msg)
            {
                case WM_PAINT:
                    if (SystemInformation.TerminalServerSession)
                    {
                        if (IsWin2008 || IsWin2008R2)
                        {
                            using (Graphics g = Graphics.FromHwnd(this.Handle))
                            {
                                Point[] points = new Point[6];
                                // Builds a thumb pointing down. With Left 10, Top 5, Width 10 and
                                // Bottom 25, the points are (15,24), (10,19), (10,5), (19,5),
                                // (19,19) and back to (15,24). The tip sits at half the width
                                // above the bottom edge.
                                points[0] = new Point(Slider.Left + (Slider.Width / 2), Slider.Bottom - 1);
                                points[1] = new Point(Slider.Left, Slider.Bottom - (Slider.Width / 2) - 1);
                                points[2] = Slider.Location;
                                points[3] = new Point(Slider.Right - 1, Slider.Top);
                                points[4] = new Point(Slider.Right - 1, Slider.Bottom - (Slider.Width / 2) - 1);
                                // Repeating the first point closes the outline.
                                points[5] = points[0];

                                GraphicsPath path = new GraphicsPath();
                                path.AddPolygon(points);

                                // A disabled thumb gets a flat light fill with a grey outline
                                // instead of the gradient.
                                if (Enabled == false)
                                {
                                    SolidBrush brush = new SolidBrush(Color.FromArgb(173, 178, 181));
                                    SolidBrush backgroundBrush = new SolidBrush(Color.FromArgb(244, 244, 244));
        
                                    Pen outline = new Pen(brush);

                                    g.FillPath(backgroundBrush, path);
                                    g.DrawPath(outline, path);

                                    outline.Dispose();
                                    backgroundBrush.Dispose();
                                    brush.Dispose();
                                }
                                else
                                {
                                    // The gradient spans the thumb rectangle diagonally from
                                    // lighter to darker grey.
                                    LinearGradientBrush brush = new LinearGradientBrush(Slider, Color.FromArgb(242, 242, 242), Color.FromArgb(212, 212, 212), LinearGradientMode.ForwardDiagonal);

                                    g.FillPath(brush, path);
                                    g.DrawPath(Pens.Gray, path);
                                    brush.Dispose();

                                }

                                // The clip is applied and immediately reset, so later drawing on g
                                // is not limited to the thumb shape.
                                Region region = new Region(path);
                                g.Clip = region;
                                g.ResetClip();

                                region.Dispose();
                                path.Dispose();
                            }
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// Calls GetVersionEx on every read. It is true only for version 6.0 with a non-workstation
        /// product type.
        /// </summary>
        private bool IsWin2008
        {
            get
            {
                try
                {
                    // Check if the OS is Vista (6.0)/2008
                    System.Version osVersion = Environment.OSVersion.Version;
	                OSVERSIONINFOEX osVersionInfoEx = new OSVERSIONINFOEX();
	                osVersionInfoEx.dwOSVersionInfoSize = Marshal.SizeOf(typeof(OSVERSIONINFOEX));

	                if (GetVersionEx(ref osVersionInfoEx))
	                {
		                byte productType = osVersionInfoEx.wProductType;
		                // The major and minor numbers come from Environment.OSVersion, while
		                // GetVersionEx only supplies the product type.
		                return ((osVersion.Major == 6)
				                && (osVersion.Minor == 0)
				                && (productType != VER_NT_WORKSTATION));
	                }

	                return false;
                }
                catch (Exception ex)
                {
                    ShoreTrace.TraceLn("[AudioControl]IsWin2008 exception: " + ex.Message);
                    return false;
                }
            }
        }
        /// <summary>
        /// Same test as IsWin2008, except it requires minor version 1. It also yields false when
        /// the native call fails or throws.
        /// </summary>
        private bool IsWin2008R2
        {
            get
            {
                try
                {
                    // Check if the OS is Windows 7 (6.1)/2008 R2
                    System.Version osVersion = Environment.OSVersion.Version;
                    OSVERSIONINFOEX osVersionInfoEx = new OSVERSIONINFOEX();
                    osVersionInfoEx.dwOSVersionInfoSize = Marshal.SizeOf(typeof(OSVERSIONINFOEX));

                    if (GetVersionEx(ref osVersionInfoEx))
                    {
                        byte productType = osVersionInfoEx.wProductType;
                        return ((osVersion.Major == 6)
                                && (osVersion.Minor == 1)
                                && (productType != VER_NT_WORKSTATION));
                    }

                    return false;
                }
                catch (Exception ex)
                {
                    ShoreTrace.TraceLn("[AudioControl]IsWin2008R2 exception: " + ex.Message);
                    return false;
                }
            }
        }
    }
}
