/*
 * Delegate type for handlers that receive one string, named guid.
 */
namespace EvroTro.PCM.Utils
{
	public delegate void CallGuildChangedEventHandler( string guid );
}
