/*
 * Upgrade status codes, from NoUpgrad at zero through Suggest_Moreinfo at seven.
 */
namespace EvroTro.PCM.Utils
{
   public enum UpgradStatus
   {
      NoUpgrad,
      Optional,
      Mandatory,
      Incompatible,
      NotAllowed,
      FillBit,
      Suggest,
      Suggest_Moreinfo
   }
}
