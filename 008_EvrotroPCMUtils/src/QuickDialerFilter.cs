namespace EvroTro.PCM.Utils
{
   public enum QuickDialerFilter
   {
      Default,
      JustPhoneNumbers,
      PersonalAssistants,
      Notification,
      CallForwarding,
      FindMe,
      OfficeAnywhere,
      BuddyLinkable,
      DefaultNoSpeedDial,           // it's Default, w/o any speed dials of daily dials
      DefaultNoIM,                  // it's Default, w/o any IM Targets
      Extensions,
      Mailboxes,                    // Same as Extensions, but includes mailboxes
      MailboxesAndAllDLs,           // Same as Extensions, but includes mailboxes and ALL_DLs
      UserExtensions,               // valid as BLF, but does *not* include mailboxes, ATs, or park/place ext
      JustIMAddress,                // Just what it says. If there isn't an IM target for the contact, this
                                    // filter does nothing.
      PhoneNumberAndUserExt,
      ParkableExtensions,           // User exts like Users, but AT and PlaceAndPark exts are valid as well

      // The names that callers of other versions give these values.
      None = Default,
      NoFilter = Default,
      MatchAny = Default,

      // Names of other versions for filters this version lacks.
      Invalid = -1

   }
}
