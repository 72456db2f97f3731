/*
 * Agent status codes: LoggedOut 0, LoggedInSome 1, LoggedInAll 2, Released 4, InWrapUp 8.
 */
namespace EvroTro.PCM.Utils
{
   public enum WGCCAgentStatus
   {
      LoggedOut = 0,
      LoggedInSome = 1,
      LoggedInAll = 2,
      Released = 4,
      InWrapUp = 8,
   }
}
