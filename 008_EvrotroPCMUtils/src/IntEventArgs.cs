/*
 * Delegate for events whose data is an IntEventArgs, called with the raising object as sender.
 */
namespace EvroTro.PCM.Utils
{
   public delegate void IntEventHandler( object sender, IntEventArgs e );
}
