/*
 * Message categories: no messages, all messages, or urgent messages only, numbered 0 to 2.
 */
namespace EvroTro.PCM.Utils
{
   public enum MessageType
   {
      NoMsg,
      AllMsgs,
      UrgentMsgs
   }
}
