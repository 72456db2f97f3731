/*
 * SMDI user kinds with explicit values: Null 0, Regular 1, ExternalVoiceMail 2.
 */
namespace EvroTro.PCM.Utils
{
   public enum SMDIUserType
   {
      Null = 0,
      Regular = 0x01,
      ExternalVoiceMail = 0x02
   }
}
