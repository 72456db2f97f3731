/*
 * Delegate for toolbar ID events, called with the sender and a ProgrammedToolbarIDEventArgs.
 */
namespace EvroTro.PCM.Utils
{
    public delegate void ProgrammedToolbarIDEventHandler( object sender, ProgrammedToolbarIDEventArgs e );
}
