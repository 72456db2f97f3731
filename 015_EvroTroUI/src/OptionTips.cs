using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraBars;

namespace EvroTro.UI
{
    public delegate void TipSizeEventHandler( object sender, TipSizeEventArgs e );

    public delegate void TipStringEventHandler( object sender, TipStringEventArgs e );

    /// <summary>
    /// Asks for the tip of a bar item link: its text, whether the handler draws it itself, and how
    /// often (in milliseconds; zero for never) it is to be asked again while the tip shows.
    /// </summary>
    public class TipStringEventArgs : System.EventArgs
    {
        private BarItemLink m_link;
        private string m_strTipText = System.String.Empty;
        private bool m_bOwnerDraw;
        private int m_nUpdateInterval;

        public TipStringEventArgs( BarItemLink link )
        {
            m_link = link;
        }

        public BarItemLink Link { get { return m_link; } }
        public string TipText { get { return m_strTipText; } set { m_strTipText = value; } }
        public bool OwnerDraw { get { return m_bOwnerDraw; } set { m_bOwnerDraw = value; } }
        public int UpdateInterval { get { return m_nUpdateInterval; } set { m_nUpdateInterval = value; } }
    }

    /// <summary>
    /// Asks for the size of an owner-drawn tip; Size starts as the size proposed for it.
    /// </summary>
    public class TipSizeEventArgs : System.EventArgs
    {
        private BarItemLink m_link;
        private Size m_size;

        public TipSizeEventArgs( BarItemLink link, Size size )
        {
            m_link = link;
            m_size = size;
        }

        public BarItemLink Link { get { return m_link; } }
        public Size Size { get { return m_size; } set { m_size = value; } }
    }
}
