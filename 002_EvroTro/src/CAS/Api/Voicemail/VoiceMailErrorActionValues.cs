/*
 * String values naming the two voicemail transfer directions.
 */
using Jayrock.Json;

namespace EvroTro.CAS.Api.Voicemail
{
   public static class VoiceMailErrorActionValues
   {
      public const string Download = "download";
      public const string Upload = "upload";
   }
}
