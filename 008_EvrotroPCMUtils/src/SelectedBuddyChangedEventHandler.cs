/*
 * Delegate that receives SelectedBuddyChangedEventArgs together with the sender.
 */
namespace EvroTro.PCM.Utils
{
   public delegate void SelectedBuddyChangedEventHandler( object sender, SelectedBuddyChangedEventArgs e );
}
