/*
 * Kinds of instant-messaging server; Unknown is zero, so an unset value reads as Unknown.
 */
namespace EvroTro.PCM.Utils
{
   public enum IMServerType
   {
      Unknown,
      IM_OCS2007,
      IM_LCS2005,
      IM_EDIAL,
      IM_CUSTOM,
      IM_EYEBALL,
      IM_LYNC2010
   }
}
