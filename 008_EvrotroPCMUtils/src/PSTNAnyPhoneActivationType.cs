/*
 * Activation modes: Null is zero, then wait for an answer, then wait for DTMF.
 */
namespace EvroTro.PCM.Utils
{
   public enum PSTNAnyPhoneActivationType
   {
      Null,
      WaitForAnswer,
      WaitForDTMF
   }
}
