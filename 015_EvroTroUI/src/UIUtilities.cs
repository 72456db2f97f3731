/*
 * Helpers shared by the UI parts: placing popups inside the work area (which, next to a docked app
 * bar, includes the bar itself), centring a window on a control, measuring drawn strings, turning a
 * mask bitmap into a region, finding a tooltip's window, and the colours of a selected row.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Windows.Forms;

namespace EvroTro.UI
{
    public static class UIUtilities
    {
        #region Selection colours

        private static Color ms_clrSelection1 = SystemColors.ControlLightLight;
        private static Color ms_clrSelection2 = SystemColors.Highlight;
        private static LinearGradientMode ms_eSelectionGradientMode = LinearGradientMode.Horizontal;

        /// <summary>Start colour of the gradient a selected row is filled with.</summary>
        public static Color Selection1
        {
            get { return ms_clrSelection1; }
            set { ms_clrSelection1 = value; }
        }

        /// <summary>End colour of the gradient a selected row is filled with.</summary>
        public static Color Selection2
        {
            get { return ms_clrSelection2; }
            set { ms_clrSelection2 = value; }
        }

        public static LinearGradientMode SelectionGradientMode
        {
            get { return ms_eSelectionGradientMode; }
            set { ms_eSelectionGradientMode = value; }
        }

        #endregion

        #region Placement

        /// <summary>
        /// Moves the rectangle, keeping its size, so that it lies inside the bounds: first back from
        /// the right and bottom edges, then in from the left and top ones (a rectangle larger than
        /// the bounds keeps its left and top edges inside).
        /// </summary>
        public static Rectangle PlaceInRectangle(Rectangle rc, Rectangle rcBounds)
        {
            if (rc.Right > rcBounds.Right)
                rc.X = rcBounds.Right - rc.Width;
            if (rc.Bottom > rcBounds.Bottom)
                rc.Y = rcBounds.Bottom - rc.Height;
            if (rc.Left < rcBounds.Left)
                rc.X = rcBounds.Left;
            if (rc.Top < rcBounds.Top)
                rc.Y = rcBounds.Top;
            return rc;
        }

        /// <summary>
        /// The work area of the screen holding the rectangle; next to a docked app bar it is joined
        /// with the bar's bounds, since the bar's own popups may cover the bar.
        /// </summary>
        private static Rectangle WorkspaceUnionAppBar(Rectangle rc, IAppBar appBar)
        {
            Rectangle rcWork = Screen.FromRectangle(rc).WorkingArea;
            if (appBar != null && appBar.Edge != AppBarManager.AppBarEdge.Float)
            {
                rcWork = Rectangle.Union(rcWork, appBar.Form.Bounds);
            }
            return rcWork;
        }

        /// <summary>
        /// Places a popup's rectangle inside the work area, which includes the app bar when it is docked.
        /// </summary>
        public static Rectangle PlaceInWorkspaceUnionAppBar(Rectangle rc, IAppBar appBar)
        {
            return PlaceInRectangle(rc, WorkspaceUnionAppBar(rc, appBar));
        }

        /// <summary>
        /// Places a submenu's rectangle inside the work area (with the docked app bar) without
        /// covering its parent menu: right of the parent when it fits there, else left of it.
        /// </summary>
        public static Rectangle PlaceInWorkspaceUnionAppBarMinusRect(Rectangle rc, IAppBar appBar, Rectangle rcExclude)
        {
            Rectangle rcWork = WorkspaceUnionAppBar(rc, appBar);
            rc = PlaceInRectangle(rc, rcWork);
            if (rc.IntersectsWith(rcExclude))
            {
                if (rcExclude.Right + rc.Width <= rcWork.Right)
                    rc.X = rcExclude.Right;
                else
                    rc.X = rcExclude.Left - rc.Width;
            }
            return rc;
        }

        /// <summary>
        /// The location, in screen coordinates, that centres a window of the size on the control,
        /// kept inside the control's work area.
        /// </summary>
        public static Point CenterOnControl(Size size, Control control)
        {
            Rectangle rcControl = control.RectangleToScreen(control.ClientRectangle);
            Rectangle rc = new Rectangle(
                rcControl.Left + (rcControl.Width - size.Width) / 2,
                rcControl.Top + (rcControl.Height - size.Height) / 2,
                size.Width, size.Height);
            return PlaceInRectangle(rc, Screen.FromControl(control).WorkingArea).Location;
        }

        /// <summary>The outermost control holding the control (the control itself if it has no parent).</summary>
        public static Control FindParentControl(Control control)
        {
            while (control.Parent != null)
                control = control.Parent;
            return control;
        }

        #endregion

        #region Measuring and regions

        /// <summary>
        /// The size the string takes when drawn with Graphics.DrawString, to the pixel: measured
        /// from its character range rather than the padded MeasureString box.
        /// </summary>
        public static Size MeasureDisplayStringSize(Graphics g, string text, Font font)
        {
            if (String.IsNullOrEmpty(text))
                return Size.Empty;

            using (StringFormat format = new StringFormat())
            {
                RectangleF rcLayout = new RectangleF(0, 0, 10000, 10000);
                format.SetMeasurableCharacterRanges(new CharacterRange[] { new CharacterRange(0, text.Length) });
                Region[] regions = g.MeasureCharacterRanges(text, font, rcLayout, format);
                RectangleF rc = regions[0].GetBounds(g);
                regions[0].Dispose();
                return new Size((int)(rc.Right + 1.0f), (int)(rc.Bottom + 1.0f));
            }
        }

        /// <summary>
        /// The region covered by the bitmap's pixels of any colour but the transparent one, built
        /// from the runs of such pixels on each row.
        /// </summary>
        public static Region BitmapToRegion(Bitmap bmp, Color clrTransparent)
        {
            Region region = new Region(Rectangle.Empty);
            int nTransparent = clrTransparent.ToArgb();
            for (int y = 0; y < bmp.Height; y++)
            {
                int x = 0;
                while (x < bmp.Width)
                {
                    while (x < bmp.Width && bmp.GetPixel(x, y).ToArgb() == nTransparent)
                        x++;
                    int xStart = x;
                    while (x < bmp.Width && bmp.GetPixel(x, y).ToArgb() != nTransparent)
                        x++;
                    if (x > xStart)
                        region.Union(new Rectangle(xStart, y, x - xStart, 1));
                }
            }
            return region;
        }

        /// <summary>
        /// The native window of the tooltip (the ToolTip keeps it in a non-public Handle), or zero
        /// where the ToolTip has none.
        /// </summary>
        public static IntPtr GetToolTipHandle(ToolTip toolTip)
        {
            PropertyInfo handle = typeof(ToolTip).GetProperty("Handle", BindingFlags.Instance | BindingFlags.NonPublic);
            if (handle == null)
                return IntPtr.Zero;
            return (IntPtr)handle.GetValue(toolTip, null);
        }

        #endregion
    }
}
