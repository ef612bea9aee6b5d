namespace BrinoTra.Types.PVWatts
{
    /// <summary>
    /// Sun position and day length for one moment at one place, as computed by
    /// PVWattsHelper.DetermineSolarPosition
    /// </summary>
    public class SunData
    {
        /// <summary>
        /// Sun azimuth in radians, measured east from north (south is pi)
        /// </summary>
        public double Azimuth { get; set; }
        /// <summary>
        /// Sun zenith angle in radians, from the refraction corrected elevation
        /// </summary>
        public double Zenith { get; set; }
        /// <summary>
        /// Sun elevation above the horizon in radians, corrected for refraction
        /// </summary>
        public double Elevation { get; set; }
        /// <summary>
        /// Sunrise in hours of local standard time; may fall below 0
        /// </summary>
        public double Sunrise { get; set; }
        /// <summary>
        /// Sunset in hours of local standard time; may fall above 24
        /// </summary>
        public double Sunset { get; set; }
        /// <summary>
        /// True solar time in hours
        /// </summary>
        public double TrueSolarTime { get; set; }
    }
}
