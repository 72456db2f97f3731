/*
 * Delegate raised with a MissedCallCountChangedEventArgs when the missed-call count changes.
 */
namespace EvroTro.PCM.Utils
{
   public delegate void MissedCallCountChangedEventHandler( object sender, MissedCallCountChangedEventArgs e );
}
