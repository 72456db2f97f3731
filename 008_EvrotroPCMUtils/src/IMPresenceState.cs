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

      // The names that callers of other versions give these values.
      Null = Unknown,
      Available = Online,
      Present = Active,
      Meeting = InAMeeting
   }
}
