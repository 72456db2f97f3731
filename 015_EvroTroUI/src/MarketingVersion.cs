/// <summary>
/// Supplies the fixed version text that the About dialog shows first.
/// </summary>
internal static class MarketingVersion
{
	#region "Marketing version (AboutBox, etc)"

	public static string MarketingVersionString {
		get { return "EvroTro 15"; }
	}
	#endregion
}
