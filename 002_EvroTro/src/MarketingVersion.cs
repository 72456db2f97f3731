/// <summary>
/// Marketing name for the version
/// </summary>
internal static class MarketingVersion
{
	/// <summary>
	/// Fixed label built into the code; every read returns the same string.
	/// </summary>
	public static string MarketingVersionString { get { return "Elderix 15"; } }
}
