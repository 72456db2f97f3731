namespace EvroTro.PCM.Utils
{
   public enum IMPresenceState
   {
      Unknown,
      Offline,
      Online,
      Away,
      Idle,
      Busy,
      BeRightBack,
      OnThePhone,
      InAMeeting,
      DND,
      Active,

      // The name that callers of other versions give this value.
      Null = Unknown
   }
}
