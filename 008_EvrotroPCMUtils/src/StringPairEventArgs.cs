/*
 * Delegate for events whose data is a StringPairEventArgs, called with the sender.
 */
namespace EvroTro.PCM.Utils
{
   public delegate void StringPairEventHandler( object sender, StringPairEventArgs e );
}
