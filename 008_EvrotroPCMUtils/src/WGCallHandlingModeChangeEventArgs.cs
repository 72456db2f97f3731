/*
 * Delegate for call-handling mode changes that carry WGCallHandlingModeChangeEventArgs.
 */
namespace EvroTro.PCM.Utils
{
   public delegate void WGCallHandlingModeChangeEventHandler( object sender, WGCallHandlingModeChangeEventArgs e );
}
