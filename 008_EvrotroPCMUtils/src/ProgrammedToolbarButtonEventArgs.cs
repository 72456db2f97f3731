/*
 * Delegate for toolbar button events, called with the sender and a
 * ProgrammedToolbarButtonEventArgs.
 */
namespace EvroTro.PCM.Utils
{
   public delegate void ProgrammedToolbarButtonEventHandler( object sender, ProgrammedToolbarButtonEventArgs e );
}
