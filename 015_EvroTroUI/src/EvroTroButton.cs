/*
 * A borderless image button that imitates transparency. Before drawing its own picture, it
 * repaints every sibling control that lies beneath it in the parent's z-order and overlaps it, and
 * their children too, into its own surface. Mouse enter and leave set the hot flag, and callers
 * set Pressed. Either change triggers a repaint that picks the pressed, hot or normal logo, with
 * pressed taking priority. A hit-test mask region is built once from a mask bitmap and shared by
 * all instances.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace EvroTro.UI
{
    public class EvroTroButton : System.Windows.Forms.Control
    {
         public EvroTroButton()
        {
            // Not selectable, so clicking it never moves keyboard focus onto the button.
            SetStyle(ControlStyles.Selectable, false);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            InitializeComponent();
            // Double buffering hides the flicker of painting the siblings first and then the logo
            // over them.
            DoubleBuffered = true;
        }

         /// <summary>
         /// pOffset is the button's position in the sibling's coordinates. Shifting the graphics by
         /// minus that offset makes the part of the sibling under the button land at the button's
         /// origin.
         /// </summary>
         private void RenderSibling(Graphics g, Control c, Point pOffset)
         {
             Rectangle r = new Rectangle(0, 0, Width, Height);
             r.Offset(pOffset.X, pOffset.Y);

             PaintEventArgs pe = new PaintEventArgs(g, r);

             System.Drawing.Drawing2D.GraphicsState sizeState = g.Save();
             try
             {
                 sizeState = g.Save();

                 g.TranslateTransform(-pOffset.X, -pOffset.Y);

                 InvokePaint(c, pe);
             }
             finally
             {
                 g.Restore(sizeState);
             }
         }

         private void RenderChildren(Graphics g, Control parent, Point pOffset)
         {
             // Runs from the highest index down, which is the bottom of the z-order, so lower
             // controls are painted first. It stops at this button, so controls in front of it are
             // never drawn.
             for (int indx = parent.Controls.Count; indx >= 1; indx--)
             {
                 Control sibling = parent.Controls[indx - 1];

                 if (sibling.Equals(this))
                 {
                     return;
                 }

                 Rectangle rSibling = sibling.Bounds;
                 rSibling.Offset(pOffset);

                 if (Bounds.IntersectsWith(rSibling))
                 {
                     // For example, with the button at X=50, a sibling at X=30 and a zero offset,
                     // the sibling is drawn shifted left by 20.
                     Point pRenderSibling = new Point(
                             Bounds.X - sibling.Bounds.X - pOffset.X,
                             Bounds.Y - sibling.Bounds.Y - pOffset.Y
                     );

                     RenderSibling(g, sibling, pRenderSibling);
                     // Recurses into the sibling's own children, adding the sibling's location to
                     // the accumulated offset.
                     RenderChildren(g, sibling, new Point(pOffset.X + sibling.Location.X, pOffset.Y + sibling.Location.Y));
                 }
             }
         }

         protected override void OnPaintBackground(PaintEventArgs pevent)
         {
             base.OnPaintBackground(pevent);
             if (Win32.IsDWMCompositionEnabled)
             {
                 pevent.Graphics.Clear(Color.Transparent);
             }
         }

         protected override void OnPaint(PaintEventArgs pe)
         {
             RenderChildren(pe.Graphics, Parent, Point.Empty);

             Image img;
             if (m_bPressed)
             {
                 img = Properties.Resources.logo_pressed;
             }
             else if (m_bHot)
             {
                 img = Properties.Resources.logo_hot;
             }
             else
             {
                 img = Properties.Resources.logo;
             }

             // If the resource is missing, only the repainted siblings are shown.
             if (img != null)
             {
                 pe.Graphics.DrawImage(img, 0, 0, Width, Height);
                 // Disposed right after drawing, so every paint fetches the image afresh.
                 img.Dispose();
             }
         }

         protected override void OnMouseEnter(EventArgs e)
         {
             base.OnMouseEnter(e);
             m_bHot = true;
             // While pressed, the pressed image wins whatever the hot state is, so a repaint would
             // change nothing.
             if (!m_bPressed)
             {
                 Invalidate();
             }
         }

         protected override void OnMouseLeave(EventArgs e)
         {
             base.OnMouseLeave(e);
             m_bHot = false;
             if (!m_bPressed)
             {
                 Invalidate();
             }
         }

         #region Properties
        public bool Pressed
         {
             get { return m_bPressed; }
             set
             {
                 if (m_bPressed != value)
                 {
                     m_bPressed = value;
                     Invalidate();
                 }
             }
         }
         #endregion

        #region Mask
        static readonly Region msr_regionMask = CreateMaskRegion();
        internal Region GetMaskRegion(Point ptOrigin)
        {
            // Callers get their own copy, so they can translate and dispose it without changing
            // the shared static region.
            Region reg = new Region(Rectangle.Empty);
            reg.Union(msr_regionMask);
            reg.Translate(ptOrigin.X, ptOrigin.Y);
            return reg;
        }

        static Region CreateMaskRegion()
        {
            using (Bitmap bmp = Properties.Resources.logo_mask)
            {
                // Passes the colour of the top-left pixel to BitmapToRegion together with the
                // bitmap.
                return UIUtilities.BitmapToRegion(bmp, bmp.GetPixel(0, 0));
            }
        }
        #endregion

        #region Private Data
         private bool m_bHot;
         private bool m_bPressed;
         #endregion

        #region Dispose
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components;
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // EvroTroButton
            this.ResumeLayout(false);
        }
        #endregion
    }
}
