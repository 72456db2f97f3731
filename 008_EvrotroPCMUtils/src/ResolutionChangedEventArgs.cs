/*
 * Declares OnResolutionChangedEventHandler, which takes the sender and a
 * ResolutionChangedEventArgs.
 */
namespace EvroTro.PCM.Utils
{
    public delegate void OnResolutionChangedEventHandler(object sender, ResolutionChangedEventArgs e);
}
