/*
 * Delegate that receives RecordFileDoneEventArgs together with the sender.
 */
namespace EvroTro.PCM.Utils
{
   public delegate void RecordFileDoneEventHandler( object sender, RecordFileDoneEventArgs e );
}
