/*
 * Delegate for events whose data is a StringEventArgs, called with the sender.
 */
namespace EvroTro.PCM.Utils
{
   public delegate void StringEventHandler( object sender, StringEventArgs e );
}
