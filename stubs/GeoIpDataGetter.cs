// Stand-in for the geo-IP lookup service, which tells the country of the user's IP address.
// This stand-in asks no server: it answers with the country of this machine's regional settings.

using System;
using System.Globalization;

namespace Common.Tools
{
    /// <summary>
    /// The user's country as a two-letter ISO code, here taken from the machine's regional
    /// settings; empty when they name no country (the invariant culture).
    /// </summary>
    public class GeoIpDataGetter
    {
        private const string InvariantRegionName = "IV";

        public static GeoIpDataGetter Instance { get; } = new GeoIpDataGetter();

        public string CurrentCountry
        {
            get
            {
                try
                {
                    string country = RegionInfo.CurrentRegion.TwoLetterISORegionName;
                    return string.Equals(country, InvariantRegionName, StringComparison.OrdinalIgnoreCase)
                        ? string.Empty
                        : country;
                }
                catch (ArgumentException)
                {
                    return string.Empty;
                }
            }
        }
    }
}
