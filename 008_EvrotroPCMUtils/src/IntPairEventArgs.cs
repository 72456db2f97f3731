/*
 * Delegate for events that carry an IntPairEventArgs, called with the raising object as sender.
 */
namespace EvroTro.PCM.Utils
{
   public delegate void IntPairEventHandler( object sender, IntPairEventArgs e );
}
