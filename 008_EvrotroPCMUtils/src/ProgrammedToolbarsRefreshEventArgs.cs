/*
 * Delegate for toolbar refresh events, called with the sender and a
 * ProgrammedToolbarsRefreshEventArgs.
 */
namespace EvroTro.PCM.Utils
{
   public delegate void ProgrammedToolbarsRefreshEventHandler( object sender, ProgrammedToolbarsRefreshEventArgs e );
}
