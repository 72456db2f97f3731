/*
 * Delegate for soft-phone mute events that carry SoftPhoneMuteEventArgs.
 */
namespace EvroTro.PCM.Utils
{
   public delegate void SoftPhoneMuteEventHandler( object sender, SoftPhoneMuteEventArgs e );
}
