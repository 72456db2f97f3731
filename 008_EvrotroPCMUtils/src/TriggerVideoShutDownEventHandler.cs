/*
 * Delegate that takes only the sender, with no event arguments.
 */
namespace EvroTro.PCM.Utils
{
    public delegate void TriggerVideoShutDownEventHandler(object sender);
}
