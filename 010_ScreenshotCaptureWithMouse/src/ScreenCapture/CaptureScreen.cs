/*
 * Captures screen areas or application windows as bitmaps, stamps a logo centred at the top and
 * draws the mouse cursor where it is. Screen rectangles are copied with GDI BitBlt from the
 * desktop DC. Application windows are copied with CopyFromScreen, and areas covered by windows
 * above the target are painted gray. If that set of covering windows changes during the copy, the
 * frame is discarded. Static fields are shared by every capture: EvrotroLogo must be set before
 * any capture, bShowEvrotroLogo turns the stamp on or off, and DPIX and DPIY, when positive,
 * override the Graphics DPI.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;
using ST.PInvoke;
using System.Runtime.InteropServices;
using CalleLioPresenter.Snap;
using ScreenshotCaptureWithMouse;

namespace ScreenshotCaptureWithMouse.ScreenCapture
{
    class CaptureScreen
    {
        /// <summary>
        /// Must be non-null before any capture, because DrawGarrafenLogo reads its size even when
        /// bShowEvrotroLogo is false.
        /// </summary>
        public static Bitmap EvrotroLogo = null;
        public static bool bShowEvrotroLogo = true; 
        
        /// <summary>
        /// Zero or a negative value means the DPI of the Graphics being drawn on is used instead.
        /// </summary>
        public static int DPIX = 0;
        public static int DPIY = 0;

        /// <summary>
        /// Takes x and y in desktop coordinates. It BitBlts the area into a compatible bitmap
        /// selected into a memory DC, then copies that into a managed Bitmap. It returns null when
        /// CreateCompatibleBitmap fails, for example for a zero width. The screen DC is released in
        /// both cases.
        /// </summary>
        private static Bitmap CaptureRect(int x, int y, int width, int height)
        {
            IntPtr hWnd = USER32.GetDesktopWindow();
            IntPtr hDc = USER32.GetDC(hWnd);
            IntPtr hDCDest = GDI32.CreateCompatibleBitmap(hDc, width, height);

            Bitmap bitmap = null;
            if (hDCDest != IntPtr.Zero)
            {
                IntPtr hMemDC = GDI32.CreateCompatibleDC(hDc);
                IntPtr hOld = GDI32.SelectObject(hMemDC, hDCDest);
                GDI32.BitBlt(hMemDC, 0, 0, width, height, hDc, x, y, GDI32.SRCCOPY);
                bitmap = Image.FromHbitmap(hDCDest);
                // The previous object is selected back before DeleteObject, because GDI cannot
                // delete a bitmap while it is still selected into a DC.
                GDI32.SelectObject(hMemDC, hOld);
                GDI32.DeleteDC(hMemDC);
                GDI32.DeleteObject(hDCDest);
            }
            USER32.ReleaseDC(hWnd, hDc);
            GC.Collect();
            return bitmap;
        }
        /// <summary>
        /// Redraws the image at the same size onto a new 32bpp ARGB bitmap. The caller owns the
        /// result, and the source is not disposed.
        /// </summary>
        public static Bitmap ConvertTo32bpp(Image img)
        {
            var bmp = new Bitmap(img.Width, img.Height,
                                 PixelFormat.Format32bppArgb);
            using (var gr = Graphics.FromImage(bmp))
            {
                gr.DrawImage(img, new Rectangle(0, 0, img.Width, img.Height));
            }
            return bmp;
        }


        /// <summary>
        /// On success, x and y receive the top-left corner of the cursor image, which is the
        /// pointer position minus the hotspot. For example, a pointer at (500, 300) with a hotspot
        /// of (10, 5) gives (490, 295). It returns null and leaves x and y unchanged when the
        /// cursor is not showing or either call fails.
        /// </summary>
        private static Bitmap CaptureCursor(ref int x, ref int y)
        {
            Bitmap bitmap = null;
            USER32.CURSORINFO pci;
            pci = new USER32.CURSORINFO();
            pci.cbSize = Marshal.SizeOf(pci);
            if (USER32.GetCursorInfo(out pci))
            {
                if (pci.flags == USER32.CURSOR_SHOWING)
                {
                    USER32.ICONINFO icInfo;
                    if (USER32.GetIconInfo(pci.hCursor, out icInfo))
                    {
                        x = pci.ptScreenPos.x - icInfo.xHotspot;
                        y = pci.ptScreenPos.y - icInfo.yHotspot;
                        Icon icon = Icon.FromHandle(pci.hCursor);
                        bitmap = icon.ToBitmap();
                        icon.Dispose();
                        // GetIconInfo creates new mask and colour bitmaps that the caller must
                        // delete, or GDI handles leak.
                        GDI32.DeleteObject(icInfo.hbmMask);
                        GDI32.DeleteObject(icInfo.hbmColor);
                        GC.Collect();
                    }
                }
            }
            return bitmap;
        }

        /// <summary>
        /// Returns null when the screen copy fails. The logo is drawn before the cursor, so the
        /// cursor appears on top of it.
        /// </summary>
        public static Bitmap CaptureRectWithCursor(int x, int y, int width, int height)
        {
            int mouseX = 0;
            int mouseY = 0;
            Bitmap bitmap = CaptureRect(x, y, width, height);

            if (bitmap == null)
                return null;
            Bitmap cursor = CaptureCursor(ref mouseX, ref mouseY);

            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                DrawGarrafenLogo(graphics, x, y, width, height);
                
                // Draw Mouse to Snapshot
                if (mouseX >= x && mouseY >= y && mouseX <= x + width && mouseY <= y + height && cursor != null)
                {
                    Rectangle r = new Rectangle(mouseX - x, mouseY - y, cursor.Width, cursor.Height);
                    graphics.DrawImage(cursor, r);
                    graphics.Flush();
                }
                graphics.Flush();
            }
            if (cursor != null)
                cursor.Dispose();

            return bitmap;
        }
        /// <summary>
        /// Takes bounds in screen coordinates. It returns null when the windows covering the target
        /// change during the copy. startPause is set only when some window covers the target;
        /// otherwise it keeps the caller's value.
        /// </summary>
        public static Bitmap CaptureAppRectWithCursor(IntPtr hWnd, Rectangle bounds, ref bool startPause)
        {
            Bitmap bitmap = new Bitmap(bounds.Width, bounds.Height, PixelFormat.Format32bppRgb);

            bool isObscured = true;
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                //First take the screenshot of the current app for those windows which are over it
                //This will include those windows which are window-minimized over the current application window, which might be restorable or not

                isObscured = true;

                // get the ZOrder to check whether the zorder of widnows are changed because of opening/closing other windows while capturing the window image or not
                List<Rectangle> zOrderRectsBeforeCapturing = EnumMainWindows.GetZOrderRects(hWnd, bounds);

                // draw those overlapped windows into background in gray and take the screenshot current window image
                for (int i = 0; i < zOrderRectsBeforeCapturing.Count; i++)
                {
                    graphics.FillRectangle(Brushes.DarkGray, zOrderRectsBeforeCapturing[i]);
                }

                // CopyFromScreen fills the whole bitmap, covering the gray painted just before.
                // The gray that stays in the final image comes from the second fill after the
                // check.
                graphics.CopyFromScreen(new Point(bounds.Left, bounds.Top), Point.Empty, bounds.Size);

                DrawGarrafenLogo(graphics, bounds.X, bounds.Y, bounds.Width, bounds.Height);

                // if there are windows right over this window
                if (zOrderRectsBeforeCapturing.Count > 0)
                {
                    // get the ZOrder to check whether the zorder of widnows are changed because of opening/closing other windows while capturing the window image or not
                    List<Rectangle> zOrderRectsAfterCapturing = EnumMainWindows.GetZOrderRects(hWnd, bounds);

					// check whether the zorder of windows are changed because of opening/closing while taking the window image
                    // if the zorder is changed, the captured screenshot window is changed and we should take the image again
                    if (zOrderRectsAfterCapturing.Count == zOrderRectsBeforeCapturing.Count)
                    {
                        // Compares both lists in order by position and size. isObscured stays true
                        // only when the counts match and every rectangle is unchanged; it is the
                        // flag that keeps the frame.
                        for (int i = 0; i < zOrderRectsAfterCapturing.Count; i++)
                        {
                            if (zOrderRectsAfterCapturing[i].X == zOrderRectsBeforeCapturing[i].X
                                && zOrderRectsAfterCapturing[i].Y == zOrderRectsBeforeCapturing[i].Y
                                && zOrderRectsAfterCapturing[i].Width == zOrderRectsBeforeCapturing[i].Width
                                && zOrderRectsAfterCapturing[i].Height == zOrderRectsBeforeCapturing[i].Height)
                                continue;
                            isObscured = false;
                            break;
                        }
                    }
                    else
                    {
                        isObscured = false;
                    }

                    if (isObscured == true)
                    {
                        // redraw those overlapped windows again 
                        for (int i = 0; i < zOrderRectsAfterCapturing.Count; i++)
                        {
                            graphics.FillRectangle(Brushes.DarkGray, zOrderRectsAfterCapturing[i]);
                        }
                        // The covering rectangles are bounds-relative, since they are painted
                        // directly onto the bitmap. startPause becomes true when they hide all of
                        // bounds.
                        startPause = IsAppNotDisplayedOnScreen(bounds, zOrderRectsAfterCapturing, graphics);
                    }
                    else
                    {
                        startPause = IsAppNotDisplayedOnScreen(bounds, zOrderRectsAfterCapturing, graphics);
                        graphics.Dispose();
                        bitmap.Dispose();
                        return null;
                    }
                }
            }

            //Adds mouse to the image.
            int x = 0;
            int y = 0;
            Bitmap cursor = CaptureCursor(ref x, ref y);

            // The same inclusive inside test as for screen rectangles decides whether the cursor
            // is drawn. The cursor bitmap is disposed on every path that created it.
            if (cursor != null && x >= bounds.X && y >= bounds.Y && x <= bounds.Right && y <= bounds.Bottom && bitmap != null)
            {
                if (bitmap != null)
                {
                    Rectangle r = new Rectangle(x - bounds.X, y - bounds.Y, cursor.Width, cursor.Height);
                    using (Graphics g = Graphics.FromImage(bitmap))
                    {
                        g.DrawImage(cursor, r);
                        g.Flush();
                        cursor.Dispose();
                    }
                    return bitmap;
                }
                else
                {
                    bitmap.SetResolution(70, 70);
                }
                return bitmap;
            }
            if (cursor != null)
                cursor.Dispose();
            return bitmap;
        }

        /// <summary>
        /// Returns true when bounds is empty or when the covering rectangles hide all of it. Each
        /// rectangle is moved from bounds-relative to screen coordinates before being removed from
        /// the region. For example, bounds (100, 100, 400, 300) and one rectangle (0, 0, 400, 300)
        /// leave an empty region, so the result is true. Despite its name, visible holds that
        /// emptiness.
        /// </summary>
        public static bool IsAppNotDisplayedOnScreen(Rectangle bounds, List<Rectangle> rectList, Graphics g)
        {
            if (bounds.Width == 0 || bounds.Height == 0)
                return true;

            bool visible = false;
            using (Region region = new Region(bounds))
            {
                for (int i = 0; i < rectList.Count; i++)
                {
                    region.Exclude(new Rectangle(rectList[i].X + bounds.X,
                                                        rectList[i].Y + bounds.Y,
                                                        rectList[i].Width,
                                                        rectList[i].Height));
                }
                visible = region.IsEmpty(g);
            }

            return visible;

        }

        /// <summary>
        /// Scales the logo by DPI / 100 and centres it at the top edge of the bitmap. For example,
        /// at 96 DPI a 200×50 logo becomes 192×48, and on an 800-wide capture it starts at 400 - 96
        /// = 304.
        /// </summary>
        private static void DrawGarrafenLogo(Graphics g, int x, int y, int width, int height)
        {
            float dpix = DPIX>0 ? DPIX : g.DpiX;
            float dpiy = DPIY>0 ? DPIY : g.DpiY;

            int w = (int)((dpix / 100.0) * (CaptureScreen.EvrotroLogo.Width));
            int h = (int)((dpiy / 100.0) * (CaptureScreen.EvrotroLogo.Height));

            if (!bShowEvrotroLogo) return;

            Rectangle rect = new Rectangle(new Point(width / 2 - w / 2, 0), new Size(w, h));
            g.DrawImage(CaptureScreen.EvrotroLogo, rect);
        }
    }
}
