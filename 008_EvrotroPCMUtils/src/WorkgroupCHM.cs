/*
 * Workgroup modes with the same names and values as TimeTypeID, from Unknown 0 to Custom 4.
 */
namespace EvroTro.PCM.Utils
{
   public enum WorkgroupCHM
   {
      Unknown,
      OnHours,
      OffHours,
      Holiday,
      Custom
   }
}
