/*
 * Stand-in for the windows DevExpress.Utils shows tooltips in (DevExpress is not served): a
 * borderless, topmost window that does not take the focus, and the super tip window that lays
 * out and paints a SuperToolTip's items one under the other (titles in bold, images left of their
 * text, separators as lines).
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DevExpress.Utils.Win
{
    public class ToolTipControllerBaseWindow : Form
    {
        private const int CS_DROPSHADOW = 0x00020000;
        private readonly bool m_bDropShadow;

        public ToolTipControllerBaseWindow(bool dropShadow)
        {
            m_bDropShadow = dropShadow;
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            TopMost = true;
            BackColor = SystemColors.Info;
            ForeColor = SystemColors.InfoText;
        }

        protected override bool ShowWithoutActivation
        {
            get { return true; }
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                if (m_bDropShadow)
                    cp.ClassStyle |= CS_DROPSHADOW;
                return cp;
            }
        }

        /// <summary>The size the tip needs.</summary>
        protected virtual Size CalcTipSize(Graphics g)
        {
            return Size.Empty;
        }

        internal void ShowAt(Point ptScreen, ToolTipLocation location, int nRoundRadius)
        {
            using (Graphics g = CreateGraphics())
            {
                Size = CalcTipSize(g);
            }
            if (location == ToolTipLocation.BottomCenter)
                ptScreen.X -= Width / 2;
            Location = ptScreen;
            if (nRoundRadius > 0)
            {
                using (GraphicsPath path = new GraphicsPath())
                {
                    int d = 2 * nRoundRadius;
                    path.AddArc(0, 0, d, d, 180, 90);
                    path.AddArc(Width - d, 0, d, d, 270, 90);
                    path.AddArc(Width - d, Height - d, d, d, 0, 90);
                    path.AddArc(0, Height - d, d, d, 90, 90);
                    path.CloseFigure();
                    Region = new Region(path);
                }
            }
            Show();
        }
    }

    public class SuperToolTipWindow : ToolTipControllerBaseWindow
    {
        private const int ItemMargin = 6;
        private const int SeparatorHeight = 9;
        private const int MaxTextWidth = 300;
        private readonly SuperToolTip m_superTip;

        public SuperToolTipWindow(SuperToolTip container, bool dropShadow)
            : base(dropShadow)
        {
            m_superTip = container;
        }

        private Font ItemFont(BaseToolTipItem item)
        {
            return item is ToolTipTitleItem ? new Font(Font, FontStyle.Bold) : new Font(Font, FontStyle.Regular);
        }

        private static Image ItemImage(ToolTipItem item)
        {
            return item.Appearance.Options.UseImage ? item.Image : null;
        }

        private Size ItemSize(Graphics g, BaseToolTipItem baseItem)
        {
            ToolTipItem item = baseItem as ToolTipItem;
            if (item == null)
                return new Size(0, SeparatorHeight);
            using (Font font = ItemFont(item))
            {
                Size sizeText = TextRenderer.MeasureText(g, item.Text, font, new Size(MaxTextWidth, Int32.MaxValue), TextFormatFlags.WordBreak);
                Image img = ItemImage(item);
                int nWidth = item.LeftIndent + sizeText.Width + (img == null ? 0 : img.Width + ItemMargin);
                int nHeight = Math.Max(sizeText.Height, img == null ? 0 : img.Height);
                return new Size(nWidth, nHeight);
            }
        }

        protected override Size CalcTipSize(Graphics g)
        {
            Size size = new Size(0, ItemMargin);
            if (m_superTip != null)
            {
                foreach (BaseToolTipItem item in m_superTip.Items)
                {
                    Size sizeItem = ItemSize(g, item);
                    size.Width = Math.Max(size.Width, sizeItem.Width);
                    size.Height += sizeItem.Height + ItemMargin;
                }
            }
            size.Width += 2 * ItemMargin;
            return size;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (m_superTip == null)
                return;

            int y = ItemMargin;
            foreach (BaseToolTipItem baseItem in m_superTip.Items)
            {
                Size sizeItem = ItemSize(e.Graphics, baseItem);
                ToolTipItem item = baseItem as ToolTipItem;
                if (item == null)
                {
                    int yLine = y + SeparatorHeight / 2;
                    e.Graphics.DrawLine(SystemPens.ControlDark, ItemMargin, yLine, Width - ItemMargin, yLine);
                }
                else
                {
                    int x = ItemMargin + item.LeftIndent;
                    Image img = ItemImage(item);
                    if (img != null)
                    {
                        e.Graphics.DrawImage(img, x, y, img.Width, img.Height);
                        x += img.Width + ItemMargin;
                    }
                    using (Font font = ItemFont(item))
                    {
                        TextRenderer.DrawText(e.Graphics, item.Text, font,
                            new Rectangle(x, y, Width - x - ItemMargin, sizeItem.Height), ForeColor, TextFormatFlags.WordBreak);
                    }
                }
                y += sizeItem.Height + ItemMargin;
            }
            e.Graphics.DrawRectangle(SystemPens.ControlDark, 0, 0, Width - 1, Height - 1);
        }
    }
}
