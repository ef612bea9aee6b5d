/*
 * Holds derate factors and bounds as compile-time constants, so callers get the values baked in at
 * build time.
 */
namespace BrinoTra.Plugin.Types
{
    /// <summary>
    /// Container for the default derate functions.
    /// </summary>
    public static class DerateDefaults
    {
        public const double DeratePVModule = 0.95;
        public const double DerateInverter = 0.92;
        public const double DerateMismatch = 0.98;
        public const double DerateDiodes   = 0.995;
        public const double DerateDCWiring = 0.98;
        public const double DerateACWiring = 0.99;
        public const double DerateSoiling  = 0.95;
        public const double DerateAvailability = 0.98;
        public const double DerateTracking = 1.0;
        public const double DerateAge = 1.0;
        public const double CostDefault = 0.05;
        /// <summary>
        /// The product of the ten component factors above is about 0.7698, which rounds to this
        /// 0.77.
        /// </summary>
        public const double DerateDefault = 0.77;
        /// <summary>
        /// DerateMinimum and DerateMaximum bound derates to the range 0.1 through 1.0.
        /// </summary>
        public const double DerateMinimum = 0.1;
        public const double DerateMaximum = 1.0;
        public const double DCRateDefault = 10;
        public const double DCRateMinimum = 0.00999;
        /// <summary>
        /// Using double.MaxValue leaves the DC rate effectively unbounded above.
        /// </summary>
        public const double DCRateMaximum = double.MaxValue;
    }
}
