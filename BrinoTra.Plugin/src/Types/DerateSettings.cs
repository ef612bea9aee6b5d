using System;
using System.Xml.Serialization;

namespace BrinoTra.Plugin.Types
{
    /// <summary>
    /// Managed the derateable preferences for this report.
    /// </summary>
    [Serializable]
    [XmlType(TypeName = "DerateSettingsType",
        Namespace = SerializationConstants.TemplateReferenceNamespace)]
    public class DerateSettings : ICloneable
    {
        #region Constructor
        /// <summary>
        /// Construct a new instance of DerateSettings.
        /// </summary>
        public DerateSettings()
        {

        }

        /// <summary>
        /// Construct a new instance of DerateSettings.
        /// </summary>
        public DerateSettings(bool useInverter, bool useSystem, bool useComponents, double systemDerate,
            double deratePVModule, double derateInverter, double derateMismatch, double derateDiodes,
            double derateDCWiring, double derateACWiring, double derateSoiling,
            double derateAvailability, double derateTracking, double derateAge)
        {
            UseInverter = useInverter;
            UseSystem = useSystem;
            UseComponents = useComponents;
            SystemDerate = systemDerate;
            DeratePVModule = deratePVModule;
            DerateInverter = derateInverter;
            DerateMismatch = derateMismatch;
            DerateDiodes = derateDiodes;
            DerateDCWiring = derateDCWiring;
            DerateACWiring = derateACWiring;
            DerateSoiling = derateSoiling;
            DerateAvailability = derateAvailability;
            DerateTracking = derateTracking;
            DerateAge = derateAge;
        }

        /// <summary>
        /// Clone this DerateSettings instance.
        /// </summary>
        public object Clone()
        {
            var derateSettings = new DerateSettings(UseInverter, UseSystem, UseComponents, SystemDerate, DeratePVModule, DerateInverter,
                DerateMismatch, DerateDiodes, DerateDCWiring, DerateACWiring, DerateSoiling, DerateAvailability, DerateTracking, DerateAge);
            return derateSettings;
        }

        /// <summary>
        /// Indicates whether this instance uses the inverter derate.
        /// </summary>
        public bool UseInverter { get; set; }

        /// <summary>
        /// Indicates whether this instance uses the system derate.
        /// </summary>
        public bool UseSystem { get; set; }

        /// <summary>
        /// Indicates whether this instance uses the component derates.
        /// </summary>
        public bool UseComponents { get; set; }

        /// <summary>
        /// The system derate.
        /// </summary>
        public double SystemDerate { get; set; }

        /// <summary>
        /// The PV Module derate.
        /// </summary>
        public double DeratePVModule { get; set; }

        /// <summary>
        /// The inverter derate.
        /// </summary>
        public double DerateInverter { get; set; }

        /// <summary>
        /// The mismatch derate.
        /// </summary>
        public double DerateMismatch { get; set; }

        /// <summary>
        /// The diodes derate.
        /// </summary>
        public double DerateDiodes
        {
            get
            {
                // A stored value within ±0.001 of zero is treated as unset, for example a settings
                // file that lacks this element, and is replaced by 0.995 on the first read. A true
                // zero derate cannot be kept.
                if (IsNearZero(_derateDiodes, 0.001))
                {
                    _derateDiodes = DefaultDiodes;
                }
                return _derateDiodes;
            }
            set { _derateDiodes = value; }
        }
        private double _derateDiodes;

        /// <summary>
        /// The DC Wiring derate.
        /// </summary>
        public double DerateDCWiring
        {
            get
            {
                // Same near-zero rule as the diodes derate; the default is 0.98.
                if (IsNearZero(_derateDcWiring, 0.001))
                {
                    _derateDcWiring = DefaultDcWiring;
                }
                return _derateDcWiring;
            }
            set { _derateDcWiring = value; }
        }
        private double _derateDcWiring;

        /// <summary>
        /// The AC Wiring derate.
        /// </summary>
        public double DerateACWiring { get; set; }

        /// <summary>
        /// The Soiling derate.
        /// </summary>
        public double DerateSoiling { get; set; }

        /// <summary>
        /// The Availability derate.
        /// </summary>
        public double DerateAvailability { get; set; }

        /// <summary>
        /// The Tracking derate.
        /// </summary>
        public double DerateTracking { get; set; }

        /// <summary>
        /// The age derate.
        /// </summary>
        public double DerateAge { get; set; }

        private static bool IsNearZero(double valueToCheck, double d)
        {
            // The tolerance sign is ignored, so a negative d gives the same band.
            var diff = Math.Abs(d);
            var negativeDiff = -diff;
            return valueToCheck >= negativeDiff && valueToCheck <= diff;
        }
        #endregion

        #region Attributes
        /// <summary>
        /// Default derate setting.
        /// </summary>
        [XmlIgnore]
        public static DerateSettings DefaultDerateSettings
        {
            get
            {
                DerateSettings derateSettings = new DerateSettings();
                SetDefaultComponentValues(derateSettings);
                derateSettings.UseSystem = true;
                // To set the default values for an inverter nonusual derate.
                derateSettings.SystemDerate = derateSettings.DerateInverter;
                return derateSettings;
            }
        }

        /// <summary>
        /// Return the derate with the selected settings.
        /// </summary>
        [XmlIgnore]
        public double SelectedDerate
        {
            get
            {
                // Priority is components, then inverter, then system. UseSystem is never read
                // here, so it only matters when the other two flags are off.
                if (UseComponents)
                    return CalculateComponents;
                if (UseInverter)
                    return DerateInverter;
                return SystemDerate;
            }
        }

        private double CalculateComponents
        {
            // This is a product of all ten factors. With the defaults it is about 0.99 × 1.0 ×
            // 0.98 × 0.98 × 0.995 × 0.92 × 0.98 × 0.95 × 0.95 × 1.0 ≈ 0.770.
            get { return DeratePVModule * DerateInverter * DerateMismatch * DerateDiodes * DerateDCWiring * DerateACWiring *
                    DerateSoiling * DerateAvailability * DerateTracking * DerateAge; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Apply the method to the input derate setting.
        /// </summary>
        public static void SetDefaultComponentValues(DerateSettings derateSettings)
        {
            derateSettings.DerateACWiring = DefaultAcWiring;
            derateSettings.DerateAge = DefaultAge;
            derateSettings.DerateAvailability = DefaultAvailabilty;
            derateSettings.DerateDCWiring = DefaultDcWiring;
            derateSettings.DerateDiodes = DefaultDiodes;
            derateSettings.DerateInverter = DefaultInverter;
            derateSettings.DerateMismatch = DefaultMismatch;
            derateSettings.DeratePVModule = DefaultPVModule;
            derateSettings.DerateSoiling = DefaultSoiling;
            derateSettings.DerateTracking = DefaultTracking;
        }

        /// <summary>
        /// Set all defaults derate
        /// </summary>
        public void SetAllcomponents(DerateSettings derateSettings)
        {
            // The flags and SystemDerate are not copied. Diodes and DC wiring are read through
            // their getters, so a zero on the source arrives as the default.
            DerateACWiring = derateSettings.DerateACWiring;
            DerateAge = derateSettings.DerateAge;
            DerateAvailability = derateSettings.DerateAvailability;
            DerateDCWiring = derateSettings.DerateDCWiring;
            DerateDiodes = derateSettings.DerateDiodes;
            DerateInverter = derateSettings.DerateInverter;
            DerateMismatch = derateSettings.DerateMismatch;
            DeratePVModule = derateSettings.DeratePVModule;
            DerateSoiling = derateSettings.DerateSoiling;
            DerateTracking = derateSettings.DerateTracking;
        }
        
        private const double DefaultAcWiring = 0.99;
        private const double DefaultAge = 1.0;
        private const double DefaultAvailabilty = 0.98;
        private const double DefaultDcWiring = 0.98;
        private const double DefaultDiodes = 0.995;
        private const double DefaultInverter = 0.92;
        private const double DefaultMismatch = 0.98;
        private const double DefaultPVModule = 0.95;
        private const double DefaultSoiling = 0.95;
        private const double DefaultTracking = 1.0;

        #endregion
    }
}
