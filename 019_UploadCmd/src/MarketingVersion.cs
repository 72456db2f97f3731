/// <summary>
/// Supplies a fixed marketing version string through a read-only static property.
/// </summary>
static class MarketingVersion
{
 
		public static string MarketingVersionString
		{ 
            get { return "Elderix 15"; }
        }

}
