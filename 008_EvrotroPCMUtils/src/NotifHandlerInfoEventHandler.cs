/*
 * Delegate for events that carry NotifHandlerInfoEventArgs, together with the sender.
 */
namespace EvroTro.PCM.Utils
{
   public delegate void NotifHandlerInfoEventHandler( object sender, NotifHandlerInfoEventArgs e );
}
