/*
 * Delegate that receives QueryContinueCallActionEventArgs together with the sender.
 */
namespace EvroTro.PCM.Utils
{
    public delegate void QueryContinueCallActionEventHandler( object sender, QueryContinueCallActionEventArgs e );
}
