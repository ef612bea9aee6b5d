using System;
using System.Xml.Serialization;

namespace BrinoTra.Plugin.Types
{
    /// <summary>
    /// Base for points given by latitude and longitude in degrees, with great-circle distances
    /// between them.
    /// </summary>
    [Serializable]
    [XmlType(TypeName = "ExactLocationType", Namespace = "http://schemas.brinotra.com/templateReference/1.2")]
    [XmlInclude(typeof(CityStateLocation))]
    [XmlInclude(typeof(CodedLocation))]
    public abstract class ExactLocation : ICloneable
    {
        protected ExactLocation() { }

        /// <summary>
        /// Initializes a new instance of the "ExactLocation" class
        /// </summary>
        /// <param name="latitude">The latitude of the location</param>
        /// <param name="longitude">The longitude of the location</param>
        protected ExactLocation(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }
        public double Longitude { get; set; }

        /// <summary>
        /// Rounded factor, so kilometer values are approximate.
        /// </summary>
        public const double Miles2Km = 1.609;

        public double MilesFrom(ExactLocation location)
        {
            var returnValue = MilesBetweenLocations(this, location);
            return returnValue;
        }

        public double KilometersFrom(ExactLocation location)
        {
            var returnValue = MilesBetweenLocations(this, location);
            return Miles2Km * returnValue;
        }

        /// <summary>
        /// Provides the distance in miles between point A and point B
        /// </summary>
        /// <param name="locationA">The First Exact Location</param>
        /// <param name="locationB">The Second Exact Location</param>
        /// <returns>Miles Between Point A and Point B</returns>
        public static double MilesBetweenLocations(ExactLocation locationA, ExactLocation locationB)
        {
            const double radiusOfEarthInMiles = 3963.0;

            if (locationA == null || locationB == null)
            {
                // A missing location counts as infinitely far, so nearest-location searches skip
                // it rather than fail.
                return double.MaxValue;
            }

            // 0.0000001 is what we stop at (10^-7) - see https://gis.stackexchange.com/questions/8650/measuring-accuracy-of-latitude-and-longitude
            var isSameLocation = Math.Abs(locationA.Latitude - locationB.Latitude) < 1e-07 && Math.Abs(locationA.Longitude - locationB.Longitude) < 1e-07;
            // Points within 1e-7 degrees on both axes count as the same, which also avoids Acos
            // error close to 1.
            if (isSameLocation)
            {
                return 0.0;
            }
            var latitudeAInRads = locationA.Latitude * Math.PI / 180.0;
            var longitudeAInRads = locationA.Longitude * Math.PI / 180.0;
            var latitudeBInRads = locationB.Latitude * Math.PI / 180.0;
            var longitudeBInRads = locationB.Longitude * Math.PI / 180.0;
            var term = Math.Sin(latitudeAInRads) * Math.Sin(latitudeBInRads) + Math.Cos(latitudeAInRads) * Math.Cos(latitudeBInRads) * Math.Cos(longitudeBInRads - longitudeAInRads);
            // Spherical law of cosines; rounding can push the term just above 1, which the clamp
            // stops from turning into NaN. Example: 1 degree of latitude apart gives 3963 ×
            // 0.017453 ≈ 69.2 miles.
            var returnValue = radiusOfEarthInMiles * Math.Acos(Math.Min(term, 1.0));
            return returnValue;
        }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
