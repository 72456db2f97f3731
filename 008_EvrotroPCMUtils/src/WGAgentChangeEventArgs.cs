/*
 * Delegate for workgroup agent changes that carry WGAgentChangeEventArgs.
 */
namespace EvroTro.PCM.Utils
{
   public delegate void WGAgentChangeEventHandler( object sender, WGAgentChangeEventArgs e );
}
