/*
 * Configured phone kinds: Null is zero, then the hardware types in order, from 1 to 11.
 */
namespace EvroTro.PCM.Utils
{
   public enum STConfigPhoneType
   {
      Null,
      Polycom,
      Broadcom,
      Analog,
      TypeS1,
      TypeS2,
      TypeS6,
      TypeS1A,
      TypeSBB,
      TypeS0,
      TypeS12,
      TypeSEV
   }
}
