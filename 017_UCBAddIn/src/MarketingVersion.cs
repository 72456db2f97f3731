using System.Runtime.CompilerServices;

internal static class MarketingVersion
{    
    public static string MarketingVersionString
    {
        // Change this string each time that U-cB is rebranded
        get { return "Elderix 15"; } 
    }
}
