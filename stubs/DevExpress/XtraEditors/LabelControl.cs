/*
 * Stand-in for DevExpress.XtraEditors.LabelControl (DevExpress is not served): a plain label that
 * sizes itself as its AutoSizeMode says (to its text by default, to the wrapped text's height
 * for Vertical, not at all for None) and draws its text with the Appearance's vertical alignment
 * and horizontal alignment and wrapping (wrapped for Wrap, and by default when its height follows the text).
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraEditors
{
    public enum LabelAutoSizeMode
    {
        Default,
        Vertical,
        None
    }

    public class LabelControl : Label
    {
        private readonly AppearanceObject m_appearance = new AppearanceObject();
        private LabelAutoSizeMode m_eAutoSizeMode = LabelAutoSizeMode.Default;

        public LabelControl()
        {
            AutoSize = true;
            m_appearance.Changed += Appearance_Changed;
        }

        public AppearanceObject Appearance { get { return m_appearance; } }

        public LabelAutoSizeMode AutoSizeMode
        {
            get { return m_eAutoSizeMode; }
            set
            {
                m_eAutoSizeMode = value;
                AutoSize = value == LabelAutoSizeMode.Default;
                FitHeight();
                Invalidate();
            }
        }

        private void Appearance_Changed(object sender, EventArgs e)
        {
            if (m_appearance.Options.UseBackColor)
                BackColor = m_appearance.BackColor;
            if (m_appearance.Options.UseFont && m_appearance.Font != null)
                Font = m_appearance.Font;
            FitHeight();
            Invalidate();
        }

        private TextFormatFlags TextFlags
        {
            get
            {
                TextFormatFlags flags = TextFormatFlags.Left;
                if (m_appearance.TextOptions.HAlignment == HorzAlignment.Center)
                    flags = TextFormatFlags.HorizontalCenter;
                else if (m_appearance.TextOptions.HAlignment == HorzAlignment.Far)
                    flags = TextFormatFlags.Right;
                if (!UseMnemonic)
                    flags |= TextFormatFlags.NoPrefix;
                switch (m_appearance.TextOptions.VAlignment)
                {
                    case VertAlignment.Center:
                        flags |= TextFormatFlags.VerticalCenter;
                        break;
                    case VertAlignment.Bottom:
                        flags |= TextFormatFlags.Bottom;
                        break;
                }
                WordWrap eWrap = m_appearance.TextOptions.WordWrap;
                if (eWrap == WordWrap.Wrap || (eWrap == WordWrap.Default && m_eAutoSizeMode == LabelAutoSizeMode.Vertical))
                    flags |= TextFormatFlags.WordBreak;
                else
                    flags |= TextFormatFlags.SingleLine;
                return flags;
            }
        }

        private void FitHeight()
        {
            if (m_eAutoSizeMode == LabelAutoSizeMode.Vertical && Width > 0)
            {
                int nHeight = TextRenderer.MeasureText(Text, Font, new Size(Width, Int32.MaxValue), TextFlags).Height;
                if (nHeight != Height)
                    Height = nHeight;
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            FitHeight();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            FitHeight();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            FitHeight();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle,
                Enabled ? ForeColor : SystemColors.GrayText, TextFlags);
        }
    }
}
