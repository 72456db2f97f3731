using System.Windows.Forms;

namespace EvroTro.UI
{
    public delegate void TipSizeEventHandler( object sender, TipSizeEventArgs e );

    public delegate void TipStringEventHandler( object sender, TipStringEventArgs e );
}
