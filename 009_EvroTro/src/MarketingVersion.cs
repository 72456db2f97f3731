/*
 * Exposes one fixed marketing version string through a static read-only property; nothing is
 * stored or computed.
 */
using System;

static class MarketingVersion
{
    #region Version Fields required for Marketing Messages
        /// <summary>
        /// Marketing Version for Presence Bubble Client... 
        /// </summary>
        public static string MarketingVersionString
        {
            get
            {
               return "Elderix 15";
            }
        }
    #endregion
}
