/*
 * Events that can be given a sound, numbered 0 to 12 in order of declaration, as the trailing
 * comments show. The values are implicit, so inserting a member anywhere but the end would shift
 * every later number and any value stored under it.
 */
namespace EvroTro.PCM.Utils
{
   public enum SoundEvent
   {
      IncomingInternalCall,         // 0
      IncomingExternalCall,         // 1
      IncomingIM,                   // 2
      NewMessage,                   // 3
      QueueMonAlert,                // 4
      XMonAlert,                    // 5
      AMonAlert,                    // 6
      BCAMonAlert,                  // 7
      ECCIncomingVoice,             // 8
      ECCIncomingChat,              // 9
      ECCIncomingEmail,             // 10
      ECCIncomingVoiceNonACD,       // 11
      ECCOutboundVoice              // 12, Out route for ACD Outbound Campaign. 
   }
}
