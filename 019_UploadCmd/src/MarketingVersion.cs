static class MarketingVersion
{
 
		public static string MarketingVersionString
		{ 
            get {

                string marketingVersion = "Elderix 15";
                return marketingVersion;
            } 
        }

}
