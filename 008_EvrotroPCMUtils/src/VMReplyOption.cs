/*
 * Reply choices, numbered 0 to 3: none, reply, reply to all, forward.
 */
namespace EvroTro.PCM.Utils
{
   public enum VMReplyOption
   {
      None,
      Reply,
      ReplyToAll,
      Forward
   }
}
