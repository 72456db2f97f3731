/// <summary>
/// Exposes a fixed marketing product name as a read-only string.
/// </summary>
internal static class MarketingVersion
{
    public static string MarketingVersionString => "Elderix 15";
}
