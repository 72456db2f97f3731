/*
 * The Windows calls, structures and message values that the UI parts use: window and client
 * rectangles, painting, regions, posted and sent messages, the desktop window manager (glass) and
 * the few helpers built on them.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace EvroTro.UI
{
    public static class Win32
    {
        #region Enums

        public enum WindowsMessages
        {
            WM_SETCURSOR = 0x0020,
            WM_SETTINGCHANGE = 0x001A,
            WM_WINDOWPOSCHANGING = 0x0046,
            WM_NCCALCSIZE = 0x0083,
            WM_NCHITTEST = 0x0084,
            WM_NCPAINT = 0x0085,
            WM_NCACTIVATE = 0x0086,
            WM_NCUAHDRAWCAPTION = 0x00AE,
            WM_NCUAHDRAWFRAME = 0x00AF,
            WM_NCMOUSEMOVE = 0x00A0,
            WM_NCLBUTTONDOWN = 0x00A1,
            WM_PAINT = 0x000F,
            WM_ERASEBKGND = 0x0014,
            WM_SYSCOMMAND = 0x0112,
            WM_PASTE = 0x0302,
            WM_THEMECHANGED = 0x031A,
            WM_DWMCOMPOSITIONCHANGED = 0x031E,
            WM_PRINTCLIENT = 0x0318,
            WM_APP = 0x8000,

            NCLBUTTONDOWN = 0x00A1,
            NCRBUTTONDOWN = 0x00A4,
            NCMBUTTONDOWN = 0x00A7,
            LBUTTONDOWN = 0x0201,
            RBUTTONDOWN = 0x0204,
            MBUTTONDOWN = 0x0207,

            WM_ACTIVATE = 0x0006,
            WM_MOUSEACTIVATE = 0x0021,
            WM_GETMINMAXINFO = 0x0024,
            WM_NCRBUTTONDOWN = 0x00A4,
            WM_NCMBUTTONDOWN = 0x00A7,
            WM_LBUTTONDOWN = 0x0201,
            WM_RBUTTONDOWN = 0x0204,
            WM_MBUTTONDOWN = 0x0207
        }

        public enum HitTestCodes
        {
            HTCLIENT = 1,
            HTCAPTION = 2,
            HTHSCROLL = 6,
            HTVSCROLL = 7,
            HTMINBUTTON = 8,
            HTMAXBUTTON = 9,
            HTTOP = 12,
            HTTOPLEFT = 13,
            HTTOPRIGHT = 14,
            HTBOTTOMRIGHT = 17,
            HTCLOSE = 20,
            HTHELP = 21
        }

        public enum SystemCommands
        {
            SC_MINIMIZE = 0xF020,
            SC_MAXIMIZE = 0xF030,
            SC_MAXIMIZE2 = 0xF032,
            SC_CLOSE = 0xF060,
            SC_RESTORE = 0xF120,
            SC_RESTORE2 = 0xF122,
            SC_CONTEXTHELP = 0xF180,
            SC_SEPARATOR = 0xF00F
        }

        [Flags]
        public enum DeviceContextValues : uint
        {
            DCX_WINDOW = 0x00000001,
            DCX_CACHE = 0x00000002,
            DCX_CLIPSIBLINGS = 0x00000010,
            DCX_USESTYLE = 0x00010000
        }

        [Flags]
        public enum WindowExStyles : uint
        {
            WS_EX_TOPMOST = 0x00000008
        }

        public enum RegionCombineMode
        {
            RGN_DIFF = 4
        }

        [Flags]
        public enum SWP : uint
        {
            SWP_NOMOVE = 0x0002
        }

        #endregion

        #region Structures

        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;

            public int Width { get { return right - left; } }
            public int Height { get { return bottom - top; } }

            public Rectangle Rectangle
            {
                get { return Rectangle.FromLTRB(left, top, right, bottom); }
                set
                {
                    left = value.Left;
                    top = value.Top;
                    right = value.Right;
                    bottom = value.Bottom;
                }
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct POINT
        {
            public int x;
            public int y;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct MINMAXINFO
        {
            public POINT ptReserved;
            public POINT ptMaxSize;
            public POINT ptMaxPosition;
            public POINT ptMinTrackSize;
            public POINT ptMaxTrackSize;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct MARGINS
        {
            public int Left;
            public int Right;
            public int Top;
            public int Bottom;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct WINDOWPOS
        {
            public IntPtr hwnd;
            public IntPtr hwndInsertAfter;
            public int x;
            public int y;
            public int cx;
            public int cy;
            public uint flags;

            public Rectangle Rectangle
            {
                get { return new Rectangle(x, y, cx, cy); }
                set
                {
                    x = value.X;
                    y = value.Y;
                    cx = value.Width;
                    cy = value.Height;
                }
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct NCCALCSIZE_PARAMS
        {
            public RECT rectProposed;
            public RECT rectBeforeMove;
            public RECT rectClientBeforeMove;
            public IntPtr lppos;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct PAINTSTRUCT
        {
            public IntPtr hdc;
            public int fErase;
            public RECT rcPaint;
            public int fRestore;
            public int fIncUpdate;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public byte[] rgbReserved;
        }

        #endregion

        #region Windows functions

        [DllImport("kernel32.dll")]
        private static extern uint GetCurrentThreadId();

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool PostThreadMessage(uint idThread, WindowsMessages msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        public static extern bool PostMessage(HandleRef hWnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(HandleRef hWnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        public static extern bool IsWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern IntPtr GetActiveWindow();

        [DllImport("user32.dll")]
        public static extern IntPtr GetFocus();

        [DllImport("user32.dll")]
        public static extern int GetWindowTextLength(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern bool GetWindowRect(IntPtr hWnd, out RECT lpRect);

        [DllImport("user32.dll")]
        public static extern bool GetClientRect(IntPtr hWnd, out RECT lpRect);

        [DllImport("user32.dll")]
        public static extern bool ClientToScreen(IntPtr hWnd, ref POINT lpPoint);

        [DllImport("user32.dll")]
        public static extern bool MoveWindow(IntPtr hWnd, int x, int y, int nWidth, int nHeight, bool bRepaint);

        [DllImport("user32.dll")]
        public static extern int GetSystemMetrics(int nIndex);

        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        private static extern bool InvalidateRect(IntPtr hWnd, IntPtr lpRect, bool bErase);

        [DllImport("user32.dll")]
        public static extern int GetUpdateRect(IntPtr hWnd, ref RECT lpRect, bool bErase);

        [DllImport("user32.dll")]
        public static extern IntPtr BeginPaint(IntPtr hWnd, ref PAINTSTRUCT lpPaint);

        [DllImport("user32.dll")]
        public static extern bool EndPaint(IntPtr hWnd, ref PAINTSTRUCT lpPaint);

        [DllImport("user32.dll")]
        public static extern IntPtr GetDCEx(IntPtr hWnd, IntPtr hrgnClip, uint flags);

        [DllImport("user32.dll")]
        public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateRectRgnIndirect(ref RECT lprc);

        [DllImport("gdi32.dll")]
        public static extern int CombineRgn(IntPtr hrgnDest, IntPtr hrgnSrc1, IntPtr hrgnSrc2, RegionCombineMode fnCombineMode);

        [DllImport("gdi32.dll")]
        public static extern bool RectInRegion(IntPtr hrgn, ref RECT lprc);

        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);

        [DllImport("dwmapi.dll")]
        private static extern int DwmIsCompositionEnabled(out bool pfEnabled);

        [DllImport("dwmapi.dll")]
        private static extern int DwmExtendFrameIntoClientArea(IntPtr hWnd, ref MARGINS pMarInset);

        [DllImport("dwmapi.dll")]
        private static extern bool DwmDefWindowProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam, out IntPtr plResult);

        private const int GWL_EXSTYLE = -20;

        #endregion

        #region Helpers

        /// <summary>The Windows id of the calling thread, for PostThreadMessage.</summary>
        public static uint CurrentThreadID
        {
            get { return GetCurrentThreadId(); }
        }

        /// <summary>The active window of the calling thread's queue, or zero.</summary>
        public static IntPtr ActiveWindow
        {
            get { return GetActiveWindow(); }
        }

        /// <summary>Whether the desktop window manager composes the screen (glass); false where it is absent.</summary>
        public static bool IsDWMCompositionEnabled
        {
            get
            {
                bool bEnabled = false;
                try
                {
                    DwmIsCompositionEnabled(out bEnabled);
                }
                catch (DllNotFoundException)
                {
                }
                catch (EntryPointNotFoundException)
                {
                }
                return bEnabled;
            }
        }

        /// <summary>Lets the desktop window manager answer a message first (caption buttons on glass).</summary>
        public static void CallDwmBase(ref Message m)
        {
            IntPtr result;
            DwmDefWindowProc(m.HWnd, m.Msg, m.WParam, m.LParam, out result);
            m.Result = result;
        }

        /// <summary>Extends the glass frame into the client area by the margins, when glass is on.</summary>
        public static void ExtendGlassIntoClientArea(Form form, MARGINS margins)
        {
            if (IsDWMCompositionEnabled)
            {
                DwmExtendFrameIntoClientArea(form.Handle, ref margins);
            }
        }

        /// <summary>Returns the frame to its own width, when glass is on.</summary>
        public static void DontExtendGlassIntoClientArea(Form form)
        {
            ExtendGlassIntoClientArea(form, new MARGINS());
        }

        /// <summary>The window's client rectangle (client coordinates).</summary>
        public static Rectangle GetClientRectangle(IntPtr hWnd)
        {
            RECT rc;
            GetClientRect(hWnd, out rc);
            return rc.Rectangle;
        }

        /// <summary>The window's rectangle in screen coordinates, frame included.</summary>
        public static Rectangle GetBounds(IntPtr hWnd)
        {
            RECT rc;
            GetWindowRect(hWnd, out rc);
            return rc.Rectangle;
        }

        public static WindowExStyles GetExStyle(IntPtr hWnd)
        {
            return (WindowExStyles)GetWindowLong(hWnd, GWL_EXSTYLE);
        }

        /// <summary>Marks the whole window for repainting.</summary>
        public static void Invalidate(IntPtr hWnd)
        {
            InvalidateRect(hWnd, IntPtr.Zero, true);
        }

        /// <summary>
        /// The form's title bar in client coordinates, without the caption buttons at its right end.
        /// </summary>
        public static Rectangle GetTitleBarRectMinusCaptionButtons(Form form)
        {
            Rectangle rc = form.RectangleToClient(form.Bounds);
            int nButtons = 0;
            if (form.ControlBox)
            {
                nButtons = 1;
                if (form.MaximizeBox || form.MinimizeBox)
                    nButtons += 2;
            }
            rc.Width -= nButtons * SystemInformation.CaptionButtonSize.Width;
            rc.Height = SystemInformation.CaptionHeight;
            return rc;
        }

        /// <summary>
        /// Draws caption text with a soft light halo around it, as text on glass is drawn.
        /// </summary>
        public static void DrawGlowingText(Graphics g, string text, Font font, Rectangle bounds, Color color, TextFormatFlags flags)
        {
            Color glow = Color.White;
            for (int dx = -1; dx <= 1; dx++)
            {
                for (int dy = -1; dy <= 1; dy++)
                {
                    if (dx != 0 || dy != 0)
                    {
                        Rectangle rc = bounds;
                        rc.Offset(dx, dy);
                        TextRenderer.DrawText(g, text, font, rc, glow, flags);
                    }
                }
            }
            TextRenderer.DrawText(g, text, font, bounds, color, flags);
        }

        #endregion
    }
}
