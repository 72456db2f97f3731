/*
 * Delegate for video termination events that carry TerminateVideoEventArgs.
 */
namespace EvroTro.PCM.Utils
{
    public delegate void TerminateVideoEventHandler(object sender, TerminateVideoEventArgs e);
}
