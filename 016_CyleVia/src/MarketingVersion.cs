/// <summary>
/// Returns a fixed product label string for display.
/// </summary>
static internal class MarketingVersion
{
    public static string MarketingVersionString
    {
        get { return "EvroTro 15"; }
    }
}
