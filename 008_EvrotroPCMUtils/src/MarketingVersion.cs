/// <summary>
/// Supplies one fixed marketing version label shared by the assemblies.
/// </summary>
internal static class MarketingVersion
{
    /// <summary>
    /// Returns the Marketing Version for the assemblies.
    /// </summary>
    public static string MarketingVersionString => "Elderix 15";
}
