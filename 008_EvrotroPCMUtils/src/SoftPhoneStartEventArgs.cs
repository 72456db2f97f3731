/*
 * Delegate for soft-phone start events that carry SoftPhoneStartEventArgs.
 */
namespace EvroTro.PCM.Utils
{
   public delegate void SoftPhoneStartEventHandler( object sender, SoftPhoneStartEventArgs e );
}
