/*
 * Supplies a fixed version string through a read-only static property that returns the same
 * literal on every read.
 */
namespace PCMControls
{
    static class MarketingVersion
    {
        public static string MarketingVersionString
        {
            get
            {
                return "EvroTro 15";
            }
        }
    }
}
