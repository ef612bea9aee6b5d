using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace BrinoTra.Types.Serialization
{
    /// <summary>
    /// Analysis Settings
    /// </summary>
    [Serializable]
    [XmlType(TypeName = XmlTypeNames.AnalysisSettingsType, Namespace = XmlTypeNames.SchemaUrl)]
    [Localizable(false)]
    public class AnalysisSettings : ICloneable
    {
        public AnalysisSettings()
        {
        }

        public AnalysisSettings(TiltMode tiltMode, double tilt, WellKnownTiltUse wellKnownTiltUse, double azimuth)
        {
            TiltMode = tiltMode;
            Tilt = tilt;
            WellKnownTiltUse = wellKnownTiltUse;
            Azimuth = azimuth;
        }

        public TiltMode TiltMode { get; set; }
        public double Tilt { get; set; }
        public WellKnownTiltUse WellKnownTiltUse { get; set; }
        
        /// <summary>
        /// True South: North is 0, East is 90, West is -90, South is 180
        /// Azimuth factors, which are reduction factors, are calculated using tables based on
        /// true south, along with tables based on magnetic south.
        /// Thus there is a need to convert between true south and magnetic south.
        /// For reference, 180 degrees in BELVATEC north or bearing is south, so there is a 180 degrees difference between them.
        /// </summary>
        /// <value>The azimuth.</value>
        public double Azimuth { get; set; }

        /// <summary>
        /// Sixteen sectors of 22.5 degrees, shifted by half a sector so each name sits at its
        /// center. Example: 100 gives floor(111.25 / 22.5) = 4, so "E".
        /// </summary>
        public static string CardinalDirection(double azimuth)
        {
            string[] cardinal =
                {
                    "N",   //0
                    "NNE", //22.5
                    "NE",  //22.5 * 2
                    "ENE", //22.5 * 3
                    "E",   //22.5 * 4
                    "ESE", //22.5 * 5
                    "SE",
                    "SSE",
                    "S",
                    "SSW",
                    "SW",
                    "WSW",
                    "W",
                    "WNW",
                    "NW",
                    "NNW",
                };

            int idx = (int)Math.Floor((azimuth + 22.5 / 2) / 22.5);
            // Indices wrap around the sixteen sectors. Example: 350 gives index 16, so "N".
            idx = ((idx % 16) + 16) % 16;
            if (idx < 0 || idx > 15)
            {
                idx = 0;
            }

            return cardinal[idx];
        }

        public object Clone()
        {
            return new AnalysisSettings
            {
                Azimuth = Azimuth,
                Tilt = Tilt,
                TiltMode = TiltMode,
                WellKnownTiltUse = WellKnownTiltUse
            };
        }

        /// <summary>
        /// Returns a new instance from the user configuration on every get.
        /// </summary>
        [XmlIgnore]
        public static AnalysisSettings CreateDefault
        {
            get
            {
                var result = new AnalysisSettings();
                var singleton = UserConfiguration.GetSingleton();

                result.Azimuth = singleton.Azimuth;
                result.Tilt = singleton.TiltAngle;
                result.WellKnownTiltUse = singleton.WellKnownTiltUse;
                result.TiltMode = singleton.TiltMode;
                return result;
            }
        }
    }
}
