/*
 * Collects string constants for composing or reading SDP descriptions of video sessions. They
 * cover the line prefixes (a letter and '='), the rtpmap and fmtp attribute prefixes, the media
 * and transport names, codec names, picture format names, fmtp parameter names, and the network
 * and address types.
 */
namespace EvroTro.PCM.Utils
{
	public class VideoSDPTags
	{
		public const string Protocol = "v=";
		public const string Originator = "o=";
		public const string SessionName = "s=";
		public const string ConnectionData = "c=";
		/// <summary>
		/// A bandwidth line prefix carrying the TIAS modifier. The value follows the colon.
		/// </summary>
		public const string TIAS = "b=TIAS:";
		public const string Time = "t=";
		public const string Media = "m=";
		/// <summary>
		/// Attribute prefixes. The payload type number follows the colon.
		/// </summary>
		public const string RTPMAP = "a=rtpmap:";
		public const string FMTP = "a=fmtp:";
		public const string Info = "i=";

		public const string Video = "video";
		public const string RTPAVP = "RTP/AVP";

		public const string H263 = "H263";
		public const string H263_1998 = "H263-1998";
		public const string H264 = "H264";

		public const string QCIF = "QCIF";
		public const string CIF = "CIF";
		public const string I = "I";
		public const string T = "T";
		public const string J = "J";

		public const string MaxBR = "MaxBR";
		public const string ProfileLevelID = "profile-level-id";
		public const string PacketizationMode = "packetization-mode";

		/// <summary>
		/// A separate dashed spelling of the max bitrate parameter, kept alongside MaxBR.
		/// </summary>
		public const string MaxBRwDash = "max-br";
		public const string MaxMBPS = "max-mbps";
		public const string MaxFS = "max-fs";

		/// <summary>
		/// The network type and address type used in SDP origin and connection lines.
		/// </summary>
		public const string NETWORKTYPE_IN = "IN";
		public const string IP4 = "IP4";
	}
}
