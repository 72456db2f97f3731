/*
 * Delegate for events that carry a NotifyCompleteConfTransferEventArgs, together with the sender.
 */
namespace EvroTro.PCM.Utils
{
    public delegate void NotifyCompleteConfTransferEventHandler( object sender, NotifyCompleteConfTransferEventArgs e );
}
