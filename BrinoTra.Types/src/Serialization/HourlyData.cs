using System;
using BrinoTra.Plugin.Types;
using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;
using BrinoTra.Types.Resources;

namespace BrinoTra.Types.Serialization
{
    /// <summary>
    /// Energy and radiation figures for one hour. Both half-hour samples must be set before any
    /// derived property or Clone is used.
    /// </summary>
    [Serializable]
    [XmlType(TypeName = XmlTypeNames.HourDataType, Namespace = XmlTypeNames.SchemaUrl)]
    public class HourlyData : ICloneable
    {
        /// <summary>
        ///     Gets or sets the half hour percentage at the start of the hour.
        /// </summary>
        /// <value>The half hour percentage at the start of the hour.</value>
        public HalfHourPercentage UnobstructedPercentAtHour { get; set; }

        /// <summary>
        ///     Gets or sets the half hour percentage at the half hour past the start of the hour.
        /// </summary>
        /// <value>The half hour percentage at the half hour past the start of the hour.</value>
        public HalfHourPercentage UnobstructedPercentAtHalfPast { get; set; }

        /// <summary>
        ///     Gets or sets up the solar radiation.
        /// </summary>
        /// <value>The solar radiation.</value>
        public double SolarRadiation { get; set; }

        /// <summary>
        ///     Gets or sets up the diffuse solar radiation.
        /// </summary>
        /// <value>The diffuse solar radiation.</value>
        public double DiffuseSolarRadiation { get; set; }

        /// <summary>
        ///     Gets or sets up the AC energy.
        /// </summary>
        /// <value>The AC energy.</value>
        public double ACEnergy { get; set; }

        /// <summary>
        ///     Gets or sets up the diffuse AC energy.
        /// </summary>
        /// <value>The diffuse AC energy.</value>
        public double DiffuseACEnergy { get; set; }

        /// <summary>
        ///     Gets or sets up the ideal solar radiation.
        /// </summary>
        /// <value>The ideal solar radiation.</value>
        public double IdealSolarRadiation { get; set; }

        /// <summary>
        ///     Gets or sets up the ideal AC energy.
        /// </summary>
        /// <value>The ideal AC energy.</value>
        public double IdealACEnergy { get; set; }

        /// <summary>
        /// The unshaded AC energy
        /// </summary>
        /// <param name="shadeMitigation">If deciduous trees with shade mitigation</param>
        /// <returns></returns>
        public double UnshadedACEnergy(ShadeMitigationType shadeMitigation)
        {
            // Example: an unshaded factor of 0.8 with ACEnergy 2 and DiffuseACEnergy 0.5 gives
            // 1.6, or 1.7 once the diffuse share is added.
            var unshadedFactor = UnshadedFactor;
            if (shadeMitigation != ShadeMitigationType.None)
            {
                unshadedFactor = AddShadeMitigationFactor(unshadedFactor);
            }

            var result = ACEnergy * unshadedFactor;

            // When enabled, the shaded fraction still produces its diffuse share, so the shade
            // loss is only the direct part.
            if (UserConfiguration.GetSingleton().EnableShadedDiffuseProduction)
            {
                result += DiffuseACEnergy * (1 - unshadedFactor);
            }

            return result;
        }

        /// <summary>
        /// Ratio of exposed to maximum exposure over the hour. Example: (0.3 + 0.5) / (0.5 + 0.5) =
        /// 0.8.
        /// </summary>
        [XmlIgnore]
        private double UnshadedFactor
        {
            get
            {
                var hourlyMaxSolarValue = HourlyMaxSolarValue;
                var hourlySolarValue = HourlySolarValue;
                var result = 0.0;
                // A near-zero maximum, such as at night, gives 0 instead of dividing by zero.
                if (hourlyMaxSolarValue > 1e-5)
                {
                    result = hourlySolarValue / hourlyMaxSolarValue;
                }

                return result;
            }
        }

        [XmlIgnore]
        public double HourlyMaxSolarValue
        {
            get
            {
                var result = 0.0;

                // A negative half-hour value is skipped, so it counts as 0 in the hourly sum.
                if (UnobstructedPercentAtHour.MaxSolarValue >= 0)
                {
                    result += UnobstructedPercentAtHour.MaxSolarValue;
                }

                if (UnobstructedPercentAtHalfPast.MaxSolarValue >= 0)
                {
                    result += UnobstructedPercentAtHalfPast.MaxSolarValue;
                }

                return result;
            }
        }

        [XmlIgnore]
        public double HourlySolarValue
        {
            get
            {
                var result = 0.0;

                if (UnobstructedPercentAtHour.SolarValue >= 0)
                {
                    result += UnobstructedPercentAtHour.SolarValue;
                }

                if (UnobstructedPercentAtHalfPast.SolarValue >= 0)
                {
                    result += UnobstructedPercentAtHalfPast.SolarValue;
                }

                return result;
            }
        }

        /// <summary>
        /// Recovers 33% of the shaded part. Example: an unshaded factor of 0.4 gives 1 - 0.6 * 0.67
        /// = 0.598.
        /// </summary>
        private static double AddShadeMitigationFactor(double unshadedFactor)
        {
            return 1 - ((1 - unshadedFactor) * (1 - 0.33));
        }

        [XmlIgnore]
        public double UnshadedSolarRadiation
        {
            get
            {
                var unshadedFactor = UnshadedFactor;

                var result = SolarRadiation * unshadedFactor;

                if (UserConfiguration.GetSingleton().EnableShadedDiffuseProduction)
                {
                    result += DiffuseSolarRadiation * (1 - unshadedFactor);
                }

                return result;
            }
        }

        [XmlIgnore]
        public double UnshadedDeciduousSolarRadiation
        {
            get
            {
                var hourlyMaxSolarValue = HourlyMaxSolarValue;
                // Deciduous values are summed as they are and divided by the same hourly maximum
                // as the plain factor.
                var hourlyDeciduousSolarValue = UnobstructedPercentAtHour.DeciduousValue
                                               + UnobstructedPercentAtHalfPast.DeciduousValue;
                var deciduousUnshadedFactor = hourlyMaxSolarValue < 1e-5
                    ? 0.0
                    : hourlyDeciduousSolarValue / hourlyMaxSolarValue;

                var result = SolarRadiation * deciduousUnshadedFactor;

                if (UserConfiguration.GetSingleton().EnableShadedDiffuseProduction)
                {
                    result += DiffuseSolarRadiation * (1 - deciduousUnshadedFactor);
                }

                return result;
            }
        }

        [XmlIgnore]
        public double UnshadedIdealSolarRadiation
        {
            get
            {
                var unshadedFactor = UnshadedFactor;

                var result = IdealSolarRadiation * unshadedFactor;

                if (UserConfiguration.GetSingleton().EnableShadedDiffuseProduction)
                {
                    result += DiffuseSolarRadiation * (1 - unshadedFactor);
                }

                return result;
            }
        }

        /// <summary>
        ///     Clones this instance.
        /// </summary>
        /// <returns>creates a deep copy of this data.</returns>
        public object Clone()
        {
            // Deep copy: both half-hour samples are cloned, so edits to the copy leave this hour
            // untouched.
            return new HourlyData
            {
                UnobstructedPercentAtHalfPast =
                    (HalfHourPercentage) UnobstructedPercentAtHalfPast.Clone(),
                UnobstructedPercentAtHour =
                    (HalfHourPercentage) UnobstructedPercentAtHour.Clone(),
                SolarRadiation = SolarRadiation,
                ACEnergy = ACEnergy,
                DiffuseSolarRadiation = DiffuseSolarRadiation,
                DiffuseACEnergy = DiffuseACEnergy,
                IdealSolarRadiation = IdealSolarRadiation,
                IdealACEnergy = IdealACEnergy,
            };
        }
    }
}
