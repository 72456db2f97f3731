/*
 * Mailbox fill levels; Unknown is zero, so an unset value reads as Unknown.
 */
namespace EvroTro.PCM.Utils
{
   public enum MailboxFullness
   {
      Unknown,
      OK,
      AlmostFull,
      Full,
      ZeroLengthMailbox
   }
}
