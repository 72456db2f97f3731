/*
 * Notification targets; None is 3, so a value of zero matches no member.
 */
namespace EvroTro.PCM.Utils
{
   public enum NotificationMethod
   {
      None = 3,
      PagerNumber = 1,
      PhoneNumber = 2,
   }
}
