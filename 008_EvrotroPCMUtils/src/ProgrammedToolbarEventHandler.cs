/*
 * Delegate for toolbar events, called with the sender and a ProgrammedToolbarEventArgs.
 */
namespace EvroTro.PCM.Utils
{
   public delegate void ProgrammedToolbarEventHandler( object sender, ProgrammedToolbarEventArgs e );
}
