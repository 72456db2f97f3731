/*
 * Delegate for LabledNumberRecEventArgs events; it takes the sender and the arguments.
 */
namespace EvroTro.PCM.Utils
{
    public delegate void LabledNumberRecHandler( object sender, LabledNumberRecEventArgs e );
}
