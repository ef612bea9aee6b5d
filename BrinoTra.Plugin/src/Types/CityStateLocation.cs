using System;
using System.Xml.Serialization;

namespace BrinoTra.Plugin.Types
{
    /// <summary>
    /// Location named by city, state and country on top of latitude and longitude; the
    /// parameterless constructor is kept for XML deserialization.
    /// </summary>
    [Serializable]
    [XmlType(TypeName = "CityStateLocationType", Namespace = "http://schemas.brinotra.com/templateReference/1.2")]
    [XmlInclude(typeof(CodedLocation))]
    public class CityStateLocation : ExactLocation
    {
        public CityStateLocation() { }

        /// <summary>
        /// Initializes a new instance of the "CityStateLocation" class
        /// </summary>
        /// <param name="city">The City</param>
        /// <param name="state">The US State or Country</param>
        /// <param name="country">The Country</param>
        /// <param name="latitude">The latitude of the location</param>
        /// <param name="longitude">The longitude of the location</param>
        public CityStateLocation(string city, string state, string country, double latitude, double longitude) : base(latitude, longitude)
        {
            // A lone "-" in any part is stored as an empty string, so ToString can yield ", " when
            // city and state were both given as "-".
            City = city == "-" ? string.Empty : city;
            State = state == "-" ? string.Empty : state;
            Country = country == "-" ? string.Empty : country;
        }

        public string City { get; set; }
        public string State { get; set; }

        public string Country { get; set; }

        public override string ToString()
        {
            return $@"{City}, {State}";
        }
    }
}
