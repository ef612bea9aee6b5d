using System;
using System.Xml.Serialization;

namespace BrinoTra.Plugin.Types
{
    /// <summary>
    /// Encapsulates a CityStateLocation with its ZIP or ICAO code.
    /// </summary>
    [Serializable]
    [XmlType(TypeName = "CodedLocationType",
        Namespace = SerializationConstants.TemplateReferenceNamespace)]
    public class CodedLocation : CityStateLocation
    {
        /// <summary>
        /// Construct a new coded location instance.
        /// </summary>
        public CodedLocation() { }

        /// <summary>
        /// Construct a new coded location instance.
        /// </summary>
        /// <param name="code">The code for this location.</param>
        /// <param name="codeType">The code type.</param>
        public CodedLocation(string code, string codeType, string city, string state, 
            string country, double latitude, double longitude) : 
            base(city, state, country, latitude, longitude)
        {
            Code = code;
            CodeType = codeType;
        }

        /// <summary>
        ///  Construct a new coded location instance.
        /// </summary>
        /// <param name="code">The code for this location.</param>
        /// <param name="codeType">The code type.</param>
        /// <param name="loc">The CityStateLocation instance for this location.</param>
        public CodedLocation(string code, string codeType, CityStateLocation loc) : 
            base(loc.City, loc.State, loc.Country, loc.Latitude, loc.Longitude)
        {
            Code = code;
            CodeType = codeType;
        }

        /// <summary>
        /// Gets or sets the ZIP or ICAO code for this location.
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Gets or sets the code type of this location.
        /// </summary>
        /// <remarks>
        /// Currently either ZIP or ICAO. We are not certain outside the United States that ICAO codes are
        /// valid in all locales. Before ZIP codes were in place ICAO codes with 0 replacing the "KXXX"
        ///  formatted code were used for city-state locations.
        /// </remarks>
        public string CodeType { get; set; }
    }
}
