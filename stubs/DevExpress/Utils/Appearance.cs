/*
 * Stand-in for DevExpress.Utils' appearance settings (DevExpress is not served): the back colour,
 * fore colour, font and text options a control takes from its Appearance. Setting a colour or font turns on
 * its Use flag, as in DevExpress; every change raises Changed, on which the owning control
 * applies the settings to the plain WinForms control beneath it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public enum VertAlignment
    {
        Default,
        Top,
        Center,
        Bottom
    }

    public enum HorzAlignment
    {
        Default,
        Near,
        Center,
        Far
    }

    public enum WordWrap
    {
        Default,
        Wrap,
        NoWrap
    }

    public class AppearanceOptions
    {
        private bool m_bUseBackColor;
        private bool m_bUseFont;
        private bool m_bUseTextOptions;
        private bool m_bUseImage;
        private bool m_bUseForeColor;

        internal event EventHandler Changed;

        public bool UseBackColor { get { return m_bUseBackColor; } set { m_bUseBackColor = value; OnChanged(); } }
        public bool UseFont { get { return m_bUseFont; } set { m_bUseFont = value; OnChanged(); } }
        public bool UseTextOptions { get { return m_bUseTextOptions; } set { m_bUseTextOptions = value; OnChanged(); } }
        public bool UseImage { get { return m_bUseImage; } set { m_bUseImage = value; OnChanged(); } }
        public bool UseForeColor { get { return m_bUseForeColor; } set { m_bUseForeColor = value; OnChanged(); } }

        private void OnChanged()
        {
            if (Changed != null)
                Changed(this, EventArgs.Empty);
        }
    }

    public class TextOptions
    {
        private VertAlignment m_eVAlignment = VertAlignment.Default;
        private WordWrap m_eWordWrap = WordWrap.Default;
        private HorzAlignment m_eHAlignment = HorzAlignment.Default;

        internal event EventHandler Changed;

        public VertAlignment VAlignment { get { return m_eVAlignment; } set { m_eVAlignment = value; OnChanged(); } }
        public WordWrap WordWrap { get { return m_eWordWrap; } set { m_eWordWrap = value; OnChanged(); } }
        public HorzAlignment HAlignment { get { return m_eHAlignment; } set { m_eHAlignment = value; OnChanged(); } }

        private void OnChanged()
        {
            if (Changed != null)
                Changed(this, EventArgs.Empty);
        }
    }

    /// <summary>The graphics that a custom-draw event paints on.</summary>
    public class GraphicsCache
    {
        private readonly Graphics m_graphics;

        public GraphicsCache(Graphics graphics)
        {
            m_graphics = graphics;
        }

        public Graphics Graphics { get { return m_graphics; } }
    }

    public class AppearanceObject
    {
        private Color m_clrBack = Color.Empty;
        private Color m_clrFore = Color.Empty;
        private Font m_font;
        private readonly AppearanceOptions m_options = new AppearanceOptions();
        private readonly TextOptions m_textOptions = new TextOptions();

        public event EventHandler Changed;

        public AppearanceObject()
        {
            m_options.Changed += delegate { OnChanged(); };
            m_textOptions.Changed += delegate { m_options.UseTextOptions = true; };
        }

        public Color BackColor
        {
            get { return m_clrBack; }
            set { m_clrBack = value; m_options.UseBackColor = true; }
        }

        public Color ForeColor
        {
            get { return m_clrFore; }
            set { m_clrFore = value; m_options.UseForeColor = true; }
        }

        public Font Font
        {
            get { return m_font; }
            set { m_font = value; m_options.UseFont = true; }
        }

        public AppearanceOptions Options { get { return m_options; } }

        public TextOptions TextOptions { get { return m_textOptions; } }

        public void DrawBackground(GraphicsCache cache, Rectangle bounds)
        {
            using (Brush brush = new SolidBrush(m_clrBack.IsEmpty ? SystemColors.Window : m_clrBack))
                cache.Graphics.FillRectangle(brush, bounds);
        }

        public void DrawString(GraphicsCache cache, string text, Rectangle bounds)
        {
            TextRenderer.DrawText(cache.Graphics, text, m_font ?? SystemFonts.DefaultFont, bounds,
                m_clrFore.IsEmpty ? SystemColors.WindowText : m_clrFore, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
        }

        private void OnChanged()
        {
            if (Changed != null)
                Changed(this, EventArgs.Empty);
        }
    }
}
