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
      Active
   }
}
