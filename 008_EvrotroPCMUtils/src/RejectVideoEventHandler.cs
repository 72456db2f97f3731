/*
 * Delegate for video rejection events that carry RejectVideoEventArgs.
 */
namespace EvroTro.PCM.Utils
{
    public delegate void RejectVideoEventHandler(object sender, RejectVideoEventArgs e);
}
