/*
 * Kinds of change to a voice message; Delete is zero and is the default value.
 */
namespace EvroTro.PCM.Utils
{
   public enum VoiceMessageOperation
   {
      Delete,
      New,
      Modify
   }
}
