namespace EvroTro.PCM.Utils
{
   public enum WGAgentState
   {
      Null,                   // 0, before we figure out what the real value is
      LoggedOut,              // 1
      LoggedIn,               // 2
      WrapUp,                 // 3

      // The names that callers of other versions give these values.
      Unknown = Null
   }
}
