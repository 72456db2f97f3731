/*
 * Privacy modes: None is zero, AutoAdd is 1 and Prompt is 2.
 */
namespace EvroTro.PCM.Utils
{
   public enum PrivacySettings
   {
      None,
      AutoAdd,
      Prompt
   }
}
