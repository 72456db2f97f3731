/*
 * Delegate for video request events that carry RequestVideoEventArgs.
 */
namespace EvroTro.PCM.Utils
{
    public delegate void RequestVideoEventHandler(object sender, RequestVideoEventArgs e);
}
