/*
 * Serializable plant-model settings that share one XML namespace. WindowedAccess describes a month
 * span that may wrap across the year end, plus an hour span, and renders both as text.
 * SystemLosses combines nine loss fractions multiplicatively into one total. When every category
 * is zero, it refills them lazily from the defaults or by scaling a stored total.
 * ExtremeTemperatures keeps both values in Celsius and converts to Fahrenheit on each access. Each
 * Clone builds a new instance with the same field values.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using BrinoTra.Plugin.Interfaces;

namespace BrinoTra.Plugin.Types
{
    [Serializable]
    [XmlType(TypeName = "WindowedAccessType", Namespace = "http://schemas.brinotra.com/templateReference/1.2")]
    public class WindowedAccess : ICloneable
    {
        /// <summary>
        /// These constants repeat the values the parameterless constructor and DefaultClass assign
        /// literally, so a change to the defaults must be made in all three places.
        /// </summary>
        public const Month DefaultStartMonth = Month.January;
        public const Month DefaultEndMonth = Month.December;
        public const SolarHourTime DefaultStartHour = SolarHourTime.Hour12AMto1AM;
        public const SolarHourTime DefaultEndHour = SolarHourTime.Hour11PMto12AM;

        public WindowedAccess()
        {
            StartMonth = Month.January;
            EndMonth = Month.December;
            StartHour = SolarHourTime.Hour12AMto1AM;
            EndHour = SolarHourTime.Hour11PMto12AM;
        }

        public WindowedAccess(Month startMonth, Month endMonth, SolarHourTime startHour, SolarHourTime endHour)
        {
            StartMonth = startMonth;
            EndMonth = endMonth;
            StartHour = startHour;
            EndHour = endHour;
        }

        public Month StartMonth { get; set; }

        public Month EndMonth { get; set; }

        public SolarHourTime StartHour { get; set; }

        public SolarHourTime EndHour { get; set; }

        /// <summary>
        /// Computed from the month fields and marked XmlIgnore, so it is never serialized.
        /// </summary>
        [XmlIgnore]
        public bool IsCalendarYear => StartMonth == Month.January && EndMonth == Month.December;

        [XmlIgnore]
        public bool IsFullDay => StartHour == SolarHourTime.Hour12AMto1AM && EndHour == SolarHourTime.Hour11PMto12AM;

        /// <summary>
        /// Walks forward from StartMonth to EndMonth, wrapping after December. For example,
        /// November to February yields November, December, January, February. If StartMonth equals
        /// EndMonth, it yields that one month.
        /// </summary>
        public System.Collections.Generic.IEnumerable<Month> MonthRange() 
        {
            var monthRange = new System.Collections.Generic.List<Month>();
            var iMonth = StartMonth;
            while (true)
            {
                // After December, the increment yields a value past December, which is reset to
                // January here.
                if (iMonth > Month.December)
                {
                    iMonth = Month.January;
                }

                monthRange.Add(iMonth);
                if (iMonth == EndMonth)
                {
                    break;
                }
                iMonth++;
            }
            return monthRange;
        }

        public object Clone()
        {
            return new WindowedAccess
                   {
                       StartHour = StartHour, 
                       EndHour = EndHour, 
                       StartMonth = StartMonth, 
                       EndMonth = EndMonth
                   };
        }

        public override string ToString()
        {
            var hours = new[]
            {
                "12am", "1am", "2am", "3am", "4am", "5am", "6am", "7am",
                "8am", "9am", "10am", "11am", "12pm", "1pm", "2pm", "3pm",
                "4pm", "5pm", "6pm", "7pm", "8pm", "9pm", "10pm", "11pm"
            };

            // The label shown is the hour after EndHour, so the range reads as an end time. For
            // example, EndHour Hour11PMto12AM casts to 23, the label index becomes 24, and it
            // wraps to "12am".
            var endHourIndex = (int) EndHour + 1;
            if (endHourIndex >= hours.Length)
            {
                endHourIndex = 0;
            }

            // The enum values cast to int index the 24-entry table directly. A start index of 8
            // and an end index of 16 render as "8am - 5pm".
            return $"{hours[(int)StartHour]} - {hours[endHourIndex]}";
        }

        public static WindowedAccess DefaultClass()
        {
            return new WindowedAccess(Month.January, Month.December,
                SolarHourTime.Hour12AMto1AM, SolarHourTime.Hour11PMto12AM);
        }

        /// <summary>
        /// With the defaults this returns "January - December, Entire Day". When the start and end
        /// month are equal, the month is named once.
        /// </summary>
        public string FullMessage()
        {
            var hourRange = IsFullDay ? "Entire Day" : ToString();
            var monthRange = StartMonth.Equals(EndMonth) ? $"{StartMonth}" : $@"{StartMonth} - {EndMonth}";

            return $"{monthRange}, {hourRange}";
        }

        /// <summary>
        /// Returns true if the specified month is found between the range of start month to end month (inclusive).
        /// </summary>
        /// <param name="month"></param>
        /// <returns></returns>
        public bool IsInRange(Month month)
        {
            // Rebuilds the wrapped month list on each call, so a window from November to February
            // reports January as in range.
            return MonthRange().Contains(month);
        }
    }

    [Serializable]
    [XmlType(TypeName = "SystemLossesType", Namespace = "http://schemas.brinotra.com/templateReference/1.2")]
    public class SystemLosses : ICloneable
    {
        /// <summary>
        /// A total loss fraction kept only for rescaling the categories. Its value is read only
        /// when every category combines to zero.
        /// </summary>
        private double _systemLosses;

        public const double SoilingDefault = 0.02;
        public const double SnowDefault = 0;
        public const double MismatchDefault = 0.02;
        public const double WiringDefault = 0.02;
        public const double ConnectionsDefault = 0.005;
        public const double LightInducedDegradationDefault = 0.015;
        public const double NameplateRatingDefault = 0.01;
        public const double AgeDefault = 0;
        public const double AvailabilityDefault = 0.03;

        public SystemLosses()
        {
        }

        /// <summary>
        /// With an input of 0, the change factor is 0 and every category becomes 0. The SystemLoss
        /// getter then restores the defaults on first read.
        /// </summary>
        public SystemLosses(double systemLosses)
        {
            //
            // when migrating, old DataModels will have a SystemLosses (total) value but no categories.
            // calculate the categories based on the percentage of the predefined categories
            //
            _systemLosses = systemLosses; // save for use later if needed
            SetCategoriesFromSystemLosses();
        }

        private void SetCategoriesFromSystemLosses()
        {
            // The denominator is the combined default total, about 0.1142. A stored total of
            // 0.2284 therefore gives a factor of about 2, and Soiling becomes 0.04.
            var changeFactor = _systemLosses / DefaultCategoriesClass.SystemLoss;

            // The defaults must be set before scaling, because each category is multiplied from
            // its default value. Snow and Age default to 0 and stay 0.
            SetDefaultCategories();

            Soiling = Math.Round(Soiling * changeFactor, 3);
            Snow = Math.Round(Snow * changeFactor, 3);
            Mismatch = Math.Round(Mismatch * changeFactor, 3);
            Wiring = Math.Round(Wiring * changeFactor, 3);
            Connections = Math.Round(Connections * changeFactor, 3);
            LightInducedDegradation = Math.Round(LightInducedDegradation * changeFactor, 3);
            NameplateRating = Math.Round(NameplateRating * changeFactor, 3);
            Age = Math.Round(Age * changeFactor, 3);
            Availability = Math.Round(Availability * changeFactor, 3);
        }

        public SystemLosses(double soiling, double snow, double mismatch, double wiring, double connections, double lightInducedDegradation, double nameplateRating, double age, double availability)
        {
            Soiling = soiling;
            Snow = snow;
            Mismatch = mismatch;
            Wiring = wiring;
            Connections = connections;
            LightInducedDegradation = lightInducedDegradation;
            NameplateRating = nameplateRating;
            Age = age;
            Availability = availability;
        }

        public object Clone()
        {
            // Copying _systemLosses lets the clone take the same lazy fallback as the source.
            return new SystemLosses(Soiling, Snow, Mismatch, Wiring, Connections, LightInducedDegradation, NameplateRating, Age, Availability)
                   {
                       _systemLosses = _systemLosses
                   };
        }

        /// <summary>
        /// Reading this property can change the object. If the categories combine to nearly zero,
        /// they are refilled and the total is recalculated. The setter stores only the rescaling
        /// total and leaves the categories untouched.
        /// </summary>
        public double SystemLoss
        {
            get
            {
                var returnValue = CalculateSystemLosses();

                var systemLossesCategoriesAreDefaults = Math.Abs(returnValue) < 0.00001;
                if (systemLossesCategoriesAreDefaults)
                {
                    // A zero stored total selects the plain defaults. A non-zero total selects
                    // proportional rescaling.
                    var totalSystemLossesIsZero = Math.Abs(_systemLosses) < 0.00001;

                    if (totalSystemLossesIsZero)
                    {
                        SetDefaultCategories();
                    }
                    else
                    {
                        SetCategoriesFromSystemLosses();
                    }

                    returnValue = CalculateSystemLosses();
                }

                return returnValue;
            }
            set
            {
                _systemLosses = value;
            }
        }

        private void SetDefaultCategories()
        {
            Soiling = SoilingDefault;
            Snow = SnowDefault;
            Mismatch = MismatchDefault;
            Wiring = WiringDefault;
            Connections = ConnectionsDefault;
            LightInducedDegradation = LightInducedDegradationDefault;
            NameplateRating = NameplateRatingDefault;
            Age = AgeDefault;
            Availability = AvailabilityDefault;
        }

        private double CalculateSystemLosses()
        {
            return CalculateSystemLosses(Soiling, Snow, Mismatch, Wiring, Connections, LightInducedDegradation, NameplateRating, Age, Availability);
        }

        private static double CalculateSystemLosses(double soiling, double snow, double mismatch, double wiring, double connections, double lightInducedDegradation, double nameplateRating, double age, double availability)
        {
            // Each category is a fraction of output lost, and the fractions compound. With the
            // defaults, the kept fraction is 0.98·0.98·0.98·0.995·0.985·0.99·0.97 ≈ 0.8858, so the
            // total loss is ≈ 0.1142.
            return 1 - (1 - soiling) * (1 - snow) * (1 - mismatch) * (1 - wiring) * (1 - connections) * (1 - lightInducedDegradation) * (1 - nameplateRating) * (1 - age) * (1 - availability);
        }

        /// <summary>
        /// Static and derived from the constants, so it is excluded from XML.
        /// </summary>
        [XmlIgnore]
        public static double DefaultSystemLosses => CalculateSystemLosses(SoilingDefault, SnowDefault, MismatchDefault, WiringDefault,
            ConnectionsDefault, LightInducedDegradationDefault, NameplateRatingDefault, AgeDefault, AvailabilityDefault);

        /// <summary>
        /// Returns a fresh instance on each access. Callers can modify it without affecting the
        /// defaults.
        /// </summary>
        [XmlIgnore]
        public static SystemLosses DefaultCategoriesClass => new SystemLosses(SoilingDefault, SnowDefault, MismatchDefault, WiringDefault,
            ConnectionsDefault, LightInducedDegradationDefault, NameplateRatingDefault, AgeDefault, AvailabilityDefault);

        public double Soiling { get; set; }
        public double Snow { get; set; }
        public double Mismatch { get; set; }
        public double Wiring { get; set; }
        public double Connections { get; set; }
        public double LightInducedDegradation { get; set; }
        public double NameplateRating { get; set; }
        public double Age { get; set; }
        public double Availability { get; set; }

        // xml had systemLosses and Derate but derate can be calculated on the fly as derate = (1 - systemLosses) * InverterEfficiency
        public static double CalculateDerate(double systemLosses, double inverterEfficiency)
        {
            // For example, losses of 0.1142 and an inverter efficiency of 0.96 give (1 − 0.1142) ×
            // 0.96 ≈ 0.8504.
            return (1 - systemLosses) * inverterEfficiency;
        }

        public override string ToString()
        {
            // Formats as a percentage with one decimal. Because it reads SystemLoss, it may fill
            // in the categories.
            return $"Losses: {SystemLoss:p1}";
        }

        /// <summary>
        /// A null optimizer counts as having no optimizer, so the default mismatch is returned.
        /// </summary>
        public static double DefaultMismatch(IOptimizer optimizer)
        {
            //
            // The nuance of the mismatch loss is that it needs to be zero if the user specifies ANY type of optimizer inverter
            //
            return optimizer != null && (optimizer.UseMicroinverter || optimizer.UsePVOptimizer) ? 0.0 : MismatchDefault;
        }

        /// <summary>
        /// When an optimizer is active, mismatch is forced to 0. Otherwise it is restored to the
        /// default only if it is currently 0, so a user-entered non-zero value survives an uncheck.
        /// </summary>
        public void UpdateMismatch(IOptimizer optimizer)
        {
            //
            // A function to update this object when the Optimizers check/uncheck (so it can react to changes in real time)
            //
            if (optimizer != null && (optimizer.UseMicroinverter || optimizer.UsePVOptimizer))
            {
                Mismatch = 0.0;
            }
            else if (Math.Abs(Mismatch) < 0.00001)
            {
                Mismatch = MismatchDefault;
            }
        }
    }

    [Serializable]
    [XmlType(TypeName = "ExtremeTemperaturesType", Namespace = "http://schemas.brinotra.com/templateReference/1.2")]
    public class ExtremeTemperatures : ITemperature, ICloneable
    {
        /// <summary>
        /// Both limits are held only in Celsius. The Fahrenheit properties convert on each get and
        /// set. For example, 100°C reads as 212°F, and −40 is the same on both scales.
        /// </summary>
        private double _maxTemperatureInC;
        private double _minTemperatureInC;

        public double MaxTemperatureInC
        {
            get => _maxTemperatureInC;
            set => _maxTemperatureInC = value;
        }

        public double MinTemperatureInF
        {
            get => _minTemperatureInC * 1.8 + 32.0;
            set => _minTemperatureInC = (value - 32.0) * 5.0 / 9.0;
        }

        public double MinTemperatureInC
        {
            get => _minTemperatureInC;
            set => _minTemperatureInC = value;
        }

        public double MaxTemperatureInF
        {
            get => _maxTemperatureInC * 1.8 + 32.0;
            set => _maxTemperatureInC = (value - 32.0) * 5.0 / 9.0;
        }

        public bool Override { get; set; }   // default is "off" (if "on", user has changed data).

        /// <summary>
        /// False only when Override is off and both temperatures are effectively 0, which is the
        /// state a freshly created instance starts in.
        /// </summary>
        public bool IsInitialized => Override || Math.Abs(MinTemperatureInC - MaxTemperatureInC) >= 0.00001 || Math.Abs(MinTemperatureInC) >= 0.00001;

        public override string ToString()
        {
            return $@"{MinTemperatureInF.ToString("n1")}F/{MaxTemperatureInF.ToString("n1")}F ({_minTemperatureInC.ToString("n1")}C/{_maxTemperatureInC.ToString("n1")}C){(Override ? " -- (Default Overridden)" : string.Empty)}";
        }

        /// <summary>
        /// Feet selects Fahrenheit. Any other unit selects Celsius.
        /// </summary>
        public string ToString(MeasurementUnits measurementUnits)
        {
            return measurementUnits == MeasurementUnits.Feet
                ? $"Extreme Temperatures (min/max): {MinTemperatureInF:#.#}°F/{MaxTemperatureInF:#.#}°F"
                : $"Extreme Temperatures (min/max): {MinTemperatureInC:#.#}°C/{MaxTemperatureInC:#.#}°C";
        }

        public object Clone()
        {
            // The Celsius backing fields are copied, so no Fahrenheit round-trip conversion
            // affects the clone.
            return new ExtremeTemperatures
                   {
                       MaxTemperatureInC = _maxTemperatureInC,
                       MinTemperatureInC = _minTemperatureInC,
                       Override = Override
                   };
        }
    }

    /// <summary>
    /// A class to hold various Data shown in different UX locations
    /// </summary>
    public class InverterDisplayData
    {
        /// <summary>
        /// These are plain values with no logic. They are filled in and read by other code.
        /// </summary>
        public bool MultiDesignInverter { get; set; }
        public int DesignCount { get; set; }
        public int ModulesInOtherDesigns { get; set; }
    }
}
