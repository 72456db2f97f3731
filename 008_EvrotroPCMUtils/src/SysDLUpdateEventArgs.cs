/*
 * Delegate for SysDLUpdateEventArgs events; it takes the sender and the arguments.
 */
namespace EvroTro.PCM.Utils
{
    public delegate void SysDLUpdateEventHandler( object sender, SysDLUpdateEventArgs e );
}
