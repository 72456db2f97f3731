/*
 * Delegate that receives VersionMismatchResponseTerminateEventArgs together with the sender.
 */
namespace EvroTro.PCM.Utils
{
    public delegate void VersionMismatchResponseTerminateEventHandler(object sender, VersionMismatchResponseTerminateEventArgs e);
}
