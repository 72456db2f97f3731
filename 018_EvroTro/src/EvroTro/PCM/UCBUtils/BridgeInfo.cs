namespace EvroTro.PCM.UCBUtils
{
	/// <summary>
	/// What the conference bridge tells of itself: its numbers, web pages and access-code rules.
	/// </summary>
	public struct BridgeInfo
	{
		public string Extension;
		public string ExternalNo;
		public string Info;
		public string SysTestPage;
		public string SSOURL;
		public bool EnableWeb;
		public bool IsMultitenant;
		public bool LeaderCodeEnabled;
		public bool ParticipantCodeEnabled;
		public int ClusterPrefixLength;
		public int MinAccessCodeLength;
		public int MaxAccessCodeLength;
		public MeetingItem.MeetingType DefaultMeetingType;
	}
}
