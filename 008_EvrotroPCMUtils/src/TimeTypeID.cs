/*
 * Kinds of time period: Unknown is zero, then OnHours, OffHours, Holiday and Custom.
 */
namespace EvroTro.PCM.Utils
{
   public enum TimeTypeID
   {
      Unknown,
      OnHours,
      OffHours,
      Holiday,
      Custom
   }
}
