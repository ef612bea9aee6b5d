using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml.Serialization;

using BrinoTra.Plugin.Interfaces;
using BrinoTra.Plugin.Resources;

namespace BrinoTra.Plugin.Types
{

    [Serializable]
    [XmlType(TypeName = "InverterCharacteristicsType", Namespace = "http://schemas.brinotra.example/templateReference/1.2")]
    public class InverterCharacteristics : IEquipmentCharacteristics, ICloneable, IComparable
    {
        #region Constant Value(s)

        /// <summary>
        /// The maximum wattage for microinverters.
        /// </summary>
        public const int MaxMicroinverterWatts = 500;

        #endregion // Constant Value(s)

        #region Private Members

        private List<InverterString> _inverterStrings = new List<InverterString>();

        #endregion // Private Members

        /// <summary>
        /// Constructor
        /// </summary>
        public InverterCharacteristics()
        {
            // Every new instance gets a fresh guid, and strings and names start as empty strings
            // rather than null so that the name checks and Equals calls don't throw.
            Guid = Guid.NewGuid();
            Manufacturer = string.Empty;
            Model = string.Empty;
            HasMeter = true;
        }

        #region Data Members

        /// <summary>
        /// Guid of the equipment.
        /// </summary>
        public Guid Guid { get; set; }

        /// <summary>
        /// Manufacturer of the equipment.
        /// </summary>
        public string Manufacturer { get; set; }

        /// <summary>
        /// ID of the equipment manufacturer
        /// </summary>
        public int ManufacturerId { get; set; }

        /// <summary>
        /// Model name of the equipment.
        /// </summary>
        public string Model { get; set; }

        /// <summary>
        /// ID of the equipment model.
        /// </summary>
        public int ModelId { get; set; }

        /// <summary>
        /// Determines if the manufacturer and model are non-empty strings.
        /// </summary>
        [XmlIgnore] public bool HasValidName => !string.IsNullOrWhiteSpace(Manufacturer) && !string.IsNullOrWhiteSpace(Model);

        /// <summary>
        /// Gets the full name of the equipment.
        /// </summary>
        [XmlIgnore] public string FullName => string.Format("{0} {1}", Manufacturer, Model);

        #endregion // Data Members

        #region Public Methods

        /// <summary>
        /// Makes an inverter of the specified characteristics a template (a clone with its guid set to empty).
        /// </summary>
        /// <param name="inverterCharacteristics">Inverter bring turned into a template.</param>
        /// <returns>Clone of the inverter.</returns>
        public static InverterCharacteristics MakeTemplate(InverterCharacteristics inverterCharacteristics)
        {
            // Clone deep-copies the strings, so clearing them on the template leaves the source
            // inverter's strings untouched.
            var templateInverter = (InverterCharacteristics)inverterCharacteristics.Clone();

            // An empty guid marks the copy as a template rather than a placed inverter.
            templateInverter.Guid = Guid.Empty;
            templateInverter.InverterStrings.Clear();
            templateInverter.InverterDisplayData = null;

            return templateInverter;
        }

        /// <summary>
        /// Determines if the set of inverters only has a single unique type.
        /// </summary>
        /// <param name="inverters">Set of inverters.</param>
        /// <returns>Boolean indicating if the set of inverters only has a single unique type.</returns>
        public static bool IsSingleInverterType(IEnumerable<InverterCharacteristics> inverters)
        {
            // An empty sequence or a single inverter counts as one type. Names are compared
            // ordinally and are case-sensitive.
            InverterCharacteristics prevInverter = null;

            foreach (var inverter in inverters)
            {
                if (prevInverter == null)
                {
                    prevInverter = inverter;
                }
                else if (!prevInverter.Manufacturer.Equals(inverter.Manufacturer) || !prevInverter.Model.Equals(inverter.Model))
                {
                    return false;
                }
            }

            return true;
        }

        #endregion // Public Methods

        /// <summary>
        /// De-rate of the inverter.
        /// </summary>
        public double DeRate { get; set; }

        /// <summary>
        /// Rating of the inverter.
        /// </summary>
        public double Rating { get; set; }

        /// <summary>
        /// Number of DC Inputs for the inverter.
        /// </summary>
        public int DCInputCount { get; set; }

        /// <summary>
        /// Minimum operating voltage of the inverter.
        /// </summary>
        public double MinOperatingVoltage { get; set; }

        /// <summary>
        /// Maximum operating voltage of the inverter.
        /// </summary>
        public double MaxOperatingVoltage { get; set; }

        /// <summary>
        /// Maximum DC voltage of the inverter.
        /// </summary>
        public double MaxDCVoltage { get; set; }

        /// <summary>
        /// Maximum DC current of the inverter.
        /// </summary>
        public double MaxDCCurrent { get; set; }

        /// <summary>
        /// Minimum AC Operating Range of the inverter.
        /// </summary>
        public double MinACOperatingRange { get; set; }

        /// <summary>
        /// Maximum AC Operating Range of the inverter.
        /// </summary>
        public double MaxACOperatingRange { get; set; }

        /// <summary>
        /// The grid frequency of the inverter.
        /// </summary>
        public GridFrequencyMask GridFrequencyMask { get; set; }

        /// <summary>
        /// Boolean indicating if the inverter uses 50hz grids.
        /// </summary>
        public bool FiftyHertz => (GridFrequencyMask & GridFrequencyMask.FiftyHertz) != 0;

        /// <summary>
        /// Boolean indicating if the inverter uses 60hz grids.
        /// </summary>
        public bool SixtyHertz => (GridFrequencyMask & GridFrequencyMask.SixtyHertz) != 0;

        public static InverterCharacteristics ParseData(string manufacturerName, int manufacturerId, string data)
        {
            InverterCharacteristics inverter = null;

            // Empty fields are dropped, so the record must contain exactly 12 non-empty
            // pipe-separated fields. Otherwise null is returned.
            string[] components = data.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);

            if (components.Length == 12)
            {
                inverter = new InverterCharacteristics();

                inverter.Manufacturer = manufacturerName;
                inverter.ManufacturerId = manufacturerId;
                inverter.Model = components[0];
                // Numbers are parsed with the invariant culture to match FormatData, so records
                // read the same whatever the machine's locale. A malformed number throws
                // FormatException.
                inverter.ModelId = int.Parse(components[1], CultureInfo.InvariantCulture);
                inverter.DeRate = double.Parse(components[2], CultureInfo.InvariantCulture);
                inverter.Rating = double.Parse(components[3], CultureInfo.InvariantCulture);
                inverter.DCInputCount = int.Parse(components[4], CultureInfo.InvariantCulture);
                inverter.MinOperatingVoltage = double.Parse(components[5], CultureInfo.InvariantCulture);
                inverter.MaxOperatingVoltage = double.Parse(components[6], CultureInfo.InvariantCulture);
                inverter.MaxDCVoltage = double.Parse(components[7], CultureInfo.InvariantCulture);
                inverter.MaxDCCurrent = double.Parse(components[8], CultureInfo.InvariantCulture);
                inverter.MinACOperatingRange = double.Parse(components[9], CultureInfo.InvariantCulture);
                inverter.MaxACOperatingRange = double.Parse(components[10], CultureInfo.InvariantCulture);
                // The stored integer is cast straight to the flag mask, so 50 Hz and 60 Hz support
                // can be combined in one field.
                inverter.GridFrequencyMask = (GridFrequencyMask)int.Parse(components[11], CultureInfo.InvariantCulture);
            }

            return inverter;
        }

        /// <summary>
        /// Writes fields in the same order ParseData reads them, without the manufacturer, which
        /// ParseData takes as separate arguments. Doubles keep at most four decimal places.
        /// </summary>
        public string FormatData => string.Format(
            "{0}|{1}|{2}|{3}|{4}|{5}|{6}|{7}|{8}|{9}|{10}|{11}",
            Model,
            ModelId.ToString(CultureInfo.InvariantCulture),
            DeRate.ToString("0.####", CultureInfo.InvariantCulture),
            Rating.ToString("0.####", CultureInfo.InvariantCulture),
            DCInputCount.ToString(CultureInfo.InvariantCulture),
            MinOperatingVoltage.ToString("0.####", CultureInfo.InvariantCulture),
            MaxOperatingVoltage.ToString("0.####", CultureInfo.InvariantCulture),
            MaxDCVoltage.ToString("0.####", CultureInfo.InvariantCulture),
            MaxDCCurrent.ToString("0.####", CultureInfo.InvariantCulture),
            MinACOperatingRange.ToString("0.####", CultureInfo.InvariantCulture),
            MaxACOperatingRange.ToString("0.####", CultureInfo.InvariantCulture),
            ((int)GridFrequencyMask).ToString(CultureInfo.InvariantCulture));

        /// <summary>
        /// Checks if all values are in range, so string calculations can be done.
        /// </summary>
        public bool CanDoStringCalculations => !string.IsNullOrEmpty(Manufacturer) &&
                                               !string.IsNullOrEmpty(Model) &&
                                               DeRate > 0.001 &&
                                               DeRate <= 1 &&
                                               Rating > 0.001 &&
                                               MinOperatingVoltage > 0.001 &&
                                               MaxOperatingVoltage > 0.001 &&
                                               MaxDCVoltage > 0.001 &&
                                               MaxDCCurrent > 0.001 &&
                                               MinACOperatingRange > 0.001 &&
                                               MinACOperatingRange < 20000 &&   // max analytics bin values
                                               MaxACOperatingRange > MinACOperatingRange &&
                                               (int)GridFrequencyMask > 0;

        #region ICloneable Implementation

        /// <summary>
        /// Creates a deep-copy of this InverterCharacteristics object.
        /// </summary>
        /// <returns>Cloned copy of this InverterCharacteristics object.</returns>
        public object Clone()
        {
            // MemberwiseClone copies value fields and shares references. The string list is
            // replaced below so the copy owns its own strings, but InverterDisplayData is still
            // the same object.
            var newInverterCharacteristics = (InverterCharacteristics)MemberwiseClone();

            // do deep copies of lists
            newInverterCharacteristics._inverterStrings = new List<InverterString>();
            foreach (InverterString inverterString in _inverterStrings)
            {
                newInverterCharacteristics._inverterStrings.Add((InverterString)inverterString.Clone());
            }

            return newInverterCharacteristics;
        }

        #endregion // ICloneable Implementation

        #region Overrides

        /// <summary>
        /// Overrides the base class ToString.
        /// </summary>
        /// <returns>Value of the object as represented by a string.</returns>
        public override string ToString()
        {
            if (string.IsNullOrEmpty(Manufacturer) || string.IsNullOrEmpty(Model))
            {
                return string.Empty;
            }

            // Index is zero-based, so it is shown as a one-based number.
            var returnStr = string.Format("{0} {1}: {2} {3}", TextMessages.Inverter, Index + 1, Manufacturer, Model);

            if (InverterDisplayData != null && InverterDisplayData.MultiDesignInverter)
            {
                returnStr = string.Format("[{0}] {1}", "Multi-Design", returnStr);
            }

            return returnStr;
        }

        /// <summary>
        /// Gets the string that represents the inverter without the index.
        /// </summary>
        public string ToStringNoIndex
        {
            get
            {
                if (string.IsNullOrEmpty(Manufacturer) || string.IsNullOrEmpty(Model))
                {
                    return string.Empty;
                }

                var returnStr = string.Format("{0} {1}", Manufacturer, Model);

                if (InverterDisplayData != null && InverterDisplayData.MultiDesignInverter)
                {
                    returnStr = string.Format("[{0}] {1}", "Multi-Design", returnStr);
                }

                return returnStr;
            }
        }

        #endregion // Overrides

        #region IComparable Implementation

        public int CompareTo(object obj)
        {
            // obj must be a non-null InverterCharacteristics. Otherwise the cast or the FullName
            // access throws. The ordering is ordinal by "Manufacturer Model".
            var inverter = (InverterCharacteristics)obj;

            var name = inverter.FullName;
            return string.CompareOrdinal(FullName, name);
        }

        #endregion IComparable Implementation

        /// <summary>
        /// Short name of the inverter.
        /// </summary>
        public string ShortName => string.Format("Inverter {0}", Index + 1);

        /// <summary>
        /// Index of this inverter.
        /// </summary>
        [XmlIgnore] public int Index { get; set; }

        /// <summary>
        /// List of inverter strings that this inverter supplies 
        /// </summary>
        public List<InverterString> InverterStrings
        {
            get => _inverterStrings;

            set
            {
                // Each assigned string is cloned, so the caller's list and items are never shared
                // with this inverter. The getter, by contrast, returns the live list.
                _inverterStrings = new List<InverterString>();
                if (value != null)
                {
                    foreach (var inverterString in value)
                    {
                        _inverterStrings.Add((InverterString)inverterString.Clone());
                    }
                }
            }
        }

        /// <summary>
        /// Gets a copy of the default inverter characteristics.
        /// </summary>
        public static InverterCharacteristics DefaultInverter =>
            new InverterCharacteristics
            {
                DeRate = 0.92,
                Rating = 3200,
                DCInputCount = 1,
                MinOperatingVoltage = 250,
                MaxOperatingVoltage = 500,
                MaxDCVoltage = 600,
                MaxDCCurrent = 15,
                MinACOperatingRange = 180,
                MaxACOperatingRange = 260,
                GridFrequencyMask = GridFrequencyMask.SixtyHertz,
                HasMeter = true
            };

        /// <summary>
        /// Reports if the inverter has a meter on it.
        /// </summary>
        public bool HasMeter { get; set; }

        /// <summary>
        /// Updates the guid and the inverter string references.
        /// </summary>
        /// <param name="newGuid">New guid.</param>
        public void UpdateGuidAndReferences(Guid newGuid)
        {
            Guid = newGuid;

            // correct inverter string references
            foreach (var inverterString in _inverterStrings)
            {
                // Every string stores its owner's guid, so the strings must follow a guid change
                // to stay linked to this inverter.
                inverterString.InverterGuid = newGuid;
            }
        }

        /// <summary>
        /// Gets the maximum modules per inverter string.
        /// </summary>
        /// <param name="iTemperature">Ambient temperature.</param>
        /// <param name="panelCharacteristics">Characteristics of the panel.</param>
        /// <returns>The maximum number of modules than can go through the string.</returns>
        public int MaximumModulesPerString(ITemperature iTemperature, PanelCharacteristics panelCharacteristics)
        {
            // account for temperature
            var adjustedMaximumVoltage = panelCharacteristics.AdjustedMaximumVoltage(iTemperature);

            // if it's zero, return zero
            if (Math.Abs(adjustedMaximumVoltage) < 0.0001)
            {
                return 0;
            }

            // see how many modules can fit into one inverter string
            var maxModulesFromVoltage = (int)(MaxDCVoltage / adjustedMaximumVoltage);
            // A string must also fit within the inverter's power rating, so the voltage limit is
            // capped by the power limit from MaxModulesPerInverter.
            var maximumModulesPerInverter = MaxModulesPerInverter(panelCharacteristics);

            return maxModulesFromVoltage <= maximumModulesPerInverter ? maxModulesFromVoltage : maximumModulesPerInverter;
        }

        /// <summary>
        /// Gets the maximum number of modules per inverter.
        /// </summary>
        /// <param name="panelCharacteristics">Characteristics of the module.</param>
        public int MaxModulesPerInverter(PanelCharacteristics panelCharacteristics)
        {
            if (panelCharacteristics == null)
            {
                return 0;
            }

            // if it's zero, return zero
            if (Math.Abs(panelCharacteristics.STCRating) < 0.0001)
            {
                return 0;
            }

            // Truncates toward zero, so the panel total stays at or below the rating. For example,
            // 3200 W / 250 W = 12.8, which gives 12 modules.
            return (int)(Rating / panelCharacteristics.STCRating);
        }

        /// <summary>
        /// Gets the minimum that can fit in a string with the inverter and module.
        /// </summary>
        /// <param name="iTemperature">Ambient temperature.</param>
        /// <param name="panelCharacteristics">Characteristics of the panel.</param>
        /// <returns>Minimum that can fit in a string with the inverter and module.</returns>
        public int MinimumModulesPerString(ITemperature iTemperature, PanelCharacteristics panelCharacteristics)
        {
            var extremeHighTemperature = panelCharacteristics.AdjustedMinimumVoltage(iTemperature);

            // zero check
            if (Math.Abs(extremeHighTemperature) < 0.0001)
            {
                return 0;
            }

            // account for the case when module voltage is greater than inverter min voltage
            var minModules = 0;
            // When a single module's hot-temperature voltage already meets the minimum operating
            // voltage, one module per string is enough.
            if (MinOperatingVoltage > extremeHighTemperature)
            {
                // Ceiling gives the fewest modules that reach the minimum operating voltage at the
                // hot-temperature voltage, and one more module is added on top. For example, 250 V
                // / 30 V = 8.33, which rounds up to 9, plus 1 gives 10.
                minModules = (int)Math.Ceiling(MinOperatingVoltage / extremeHighTemperature) + 1;
            }
            else if (MinOperatingVoltage <= extremeHighTemperature)
            {
                minModules = 1;
            }

            return minModules;
        }

        /// <summary>
        /// Gets the maximum number of strings that can be used with this inverter.
        /// </summary>
        /// <param name="iTemperature">Ambient temperature.</param>
        /// <param name="panelCharacteristics">Characteristics of the module being used.</param>
        /// <param name="stringAutofillStrategy">Autofill strategy.</param>
        /// <returns>Maximum number of strings for the inverter.</returns>
        public int MaximumStrings(ITemperature iTemperature, PanelCharacteristics panelCharacteristics, StringAutofillStrategy stringAutofillStrategy)
        {
            int modulesPerString;

            // get the amount of modules that will be used for each string from the autofill strategy
            if (stringAutofillStrategy == StringAutofillStrategy.Min)
            {
                modulesPerString = MinimumModulesPerString(iTemperature, panelCharacteristics);
            }
            else
            {
                modulesPerString = MaximumModulesPerString(iTemperature, panelCharacteristics);
            }

            return MaximumStrings(panelCharacteristics, modulesPerString);
        }

        /// <summary>
        /// Gets the maximum number of strings that can be used with this inverter.
        /// </summary>
        /// <param name="panelCharacteristics">Characteristics of the module being used.</param>
        /// <param name="modulesPerString">Modules in each of the strings.</param>
        /// <returns>Maximum number of strings for the inverter.</returns>
        public int MaximumStrings(PanelCharacteristics panelCharacteristics, int modulesPerString)
        {
            // This is the DC wattage of one string (modules per string times the panel STC
            // rating), not a module count.
            var modulesPerInverter = modulesPerString * panelCharacteristics.STCRating;
            var maxStrings = 0;

            // When the string wattage is zero (no modules or a zero-rated panel), it returns 0
            // strings rather than dividing by zero.
            if (Math.Abs(modulesPerInverter) > 0.0001)
            {
                // Counts whole strings whose total panel wattage fits in the rating. For example,
                // 3200 W / (10 × 250 W) = 1.28, which gives 1 string. A negative rating or wattage
                // is clamped to 0 strings just below.
                maxStrings = (int)(Rating / modulesPerInverter);
                if (maxStrings < 0)
                {
                    maxStrings = 0;
                }
            }

            return maxStrings;
        }

        /// <summary>
        /// Gets or sets the inverter display data (used when calculating shading).
        /// </summary>
        [XmlIgnore] public InverterDisplayData InverterDisplayData { get; set; }

        /// <summary>
        /// Microinverter boolean if output range is between 0 and MaxMicroinverterWatts or the strings each represent only a single module.
        /// </summary>
        public bool IsMicroinverter
        {
            get
            {
                // A rating from 0 up to MaxMicroinverterWatts counts as a microinverter. So does
                // having every string hold exactly one module, which includes having no strings at
                // all.
                var strings = Rating >= 0 && Rating <= MaxMicroinverterWatts;
                var allModulesAreMicros = true;
                foreach (var inverterString in _inverterStrings)
                {
                    if (inverterString.ModulesInString.Count != 1)
                    {
                        allModulesAreMicros = false;
                        break;
                    }
                }

                return strings || allModulesAreMicros;
            }
        }

        /// <summary>
        /// Initializes this inverter with a new inverter's data.
        /// </summary>
        /// <param name="newInverter">New inverter data.</param>
        public void InitData(InverterCharacteristics newInverter)
        {
            // Copies the catalogue values only. Guid, model and manufacturer IDs, strings and
            // display data keep their current values.
            Manufacturer = newInverter.Manufacturer;
            Model = newInverter.Model;
            DeRate = newInverter.DeRate;
            Rating = newInverter.Rating;
            DCInputCount = newInverter.DCInputCount;
            MinOperatingVoltage = newInverter.MinOperatingVoltage;
            MaxOperatingVoltage = newInverter.MaxOperatingVoltage;
            MaxDCVoltage = newInverter.MaxDCVoltage;
            MaxDCCurrent = newInverter.MaxDCCurrent;
            MinACOperatingRange = newInverter.MinACOperatingRange;
            MaxACOperatingRange = newInverter.MaxACOperatingRange;
            GridFrequencyMask = newInverter.GridFrequencyMask;
            HasMeter = newInverter.HasMeter;
        }

        /// <summary>
        /// Gets design notes for the inverter.
        /// </summary>
        /// <param name="temperature">Ambient temperature.</param>
        /// <param name="measurementUnits">The selected measurement units.</param>
        /// <param name="panelCharacteristics">Panel characteristics.</param>
        public string DesignMessage(ITemperature temperature, MeasurementUnits measurementUnits, PanelCharacteristics panelCharacteristics)
        {
            var sb = new StringBuilder();

            string message;

            if (panelCharacteristics != null)
            {
                var maxModulesPerString = MaximumModulesPerString(temperature, panelCharacteristics);
                var minModulesPerString = MinimumModulesPerString(temperature, panelCharacteristics);
                var minStrings = MaximumStrings(temperature, panelCharacteristics, StringAutofillStrategy.Min);
                var maxStrings = MaximumStrings(temperature, panelCharacteristics, StringAutofillStrategy.Max);

                message = string.Format(CultureInfo.CurrentCulture, "  Max DC Power Rating: {0} watts", Rating.ToString("n1", CultureInfo.CurrentCulture));
                sb.AppendLine(message);

                // Every limit works out to one module and one string only when the rating admits a
                // single panel, which is reported as a microinverter.
                if (minStrings == 1 && maxStrings == 1 && minModulesPerString == 1 && maxModulesPerString == 1)
                {
                    message = string.Format(CultureInfo.CurrentCulture, "  {0} is a microinverter", Model);
                    sb.AppendLine(message);
                }
                else if (minModulesPerString > 0)
                {
                    // No whole string fits the rating even at the minimum length, so the module
                    // cannot be used with this inverter.
                    if (minStrings == 0)
                    {
                        message = DCVoltageOutOfRangeMessage();
                        sb.AppendLine(message);
                    }
                    else if (maxModulesPerString < minModulesPerString)
                    {
                        message = DCVoltageOutOfRangeMessage();
                        sb.AppendLine(message);
                    }
                    else
                    {
                        sb.AppendLine(string.Empty);
                        sb.AppendLine(string.Format("  Sample Configurations:"));

                        // Lists every string length in the valid voltage window. For each length
                        // it lists string counts from the most that fit the rating down to one.
                        for (int i = minModulesPerString; i <= maxModulesPerString; i++)
                        {
                            for (int maxStringCount = MaximumStrings(panelCharacteristics, i); maxStringCount >= 1; maxStringCount--)
                            {
                                if (maxStringCount == 1)
                                {
                                    message = string.Format("    Number of Strings: {0}, Modules: {1}", maxStringCount, i);
                                }
                                else
                                {
                                    message = string.Format("    Number of Strings: {0}, Modules Per String: {1}", maxStringCount, i);
                                }
                                sb.AppendLine(message);
                            }
                        }
                    }
                }
                else
                {
                    message = DCVoltageOutOfRangeMessage();
                    sb.AppendLine(message);
                }

                sb.AppendLine(string.Empty);

                message = "  Module Specifications:";
                sb.AppendLine(message);

                // The panel supplies its own temperature-adjusted voltage lines in the selected
                // units. They are indented under the heading.
                foreach (var messageLine in panelCharacteristics.VoltageRangeMessages(temperature, measurementUnits))
                {
                    sb.AppendLine("    " + messageLine);
                }

                message = string.Format("    Minimum modules per string: {0} (limited by the extreme maximum temperature + 1)", minModulesPerString);
                sb.AppendLine(message);
                message = string.Format("    Maximum modules per string: {0} (limited by the extreme minimum temperature)", maxModulesPerString);
                sb.AppendLine(message);
                message = string.Format("    Maximum number of strings using the minimum modules: {0} (limited by inverter capacity)", minStrings);
                sb.AppendLine(message);
                message = string.Format("    Maximum number of strings using the maximum modules: {0} (limited by inverter capacity)", maxStrings);
                sb.AppendLine(message);
            }
            else
            {
                message = "  Cannot calculate the inverter strings without a module.";
                sb.AppendLine(message);
            }

            return sb.ToString();
        }

        private string DCVoltageOutOfRangeMessage()
        {
            return string.Format(CultureInfo.CurrentCulture, "  {0} cannot work with the selected module because the module voltage range cannot be constrained within the inverter string operating voltage range.", Model);
        }

        /// <summary>
        /// Gets a string list that represents all the specifications for this inverter
        /// </summary>
        /// <returns>The inverter specifications in String format.</returns>
        public List<string> Specifications(PanelCharacteristics panelCharacteristics, ITemperature iTemperature,
            MeasurementUnits measurementUnits)
        {
            List<string> specifications = new List<string>();

            string message = string.Format(CultureInfo.CurrentCulture, "Max DC Power Rating: {0} watts", Rating.ToString("n1", CultureInfo.CurrentCulture));
            specifications.Add(message);

            // DeRate is a fraction, so the "p1" format shows 0.92 as 92.0 %.
            message = string.Format(CultureInfo.CurrentCulture, "Efficiency: {0}", DeRate.ToString("p1", CultureInfo.CurrentCulture));
            specifications.Add(message);

            message = string.Format(CultureInfo.CurrentCulture, "Maximum Input Voltage: {0} VDC", MaxDCVoltage.ToString("n1", CultureInfo.CurrentCulture));
            specifications.Add(message);

            message = string.Format(CultureInfo.CurrentCulture, "Maximum Input Current: {0} A", MaxDCCurrent.ToString("n1", CultureInfo.CurrentCulture));
            specifications.Add(message);

            message = string.Format(CultureInfo.CurrentCulture, "Max Operating Voltage: {0} VDC", MaxOperatingVoltage.ToString("n1", CultureInfo.CurrentCulture));
            specifications.Add(message);

            message = string.Format(CultureInfo.CurrentCulture, "Min Operating Voltage: {0} VDC", MinOperatingVoltage.ToString("n1", CultureInfo.CurrentCulture));
            specifications.Add(message);

            // AC voltages are shown with no decimals. DC values use one decimal.
            message = string.Format(CultureInfo.CurrentCulture, "Utility Voltage Range: {0} - {1} VAC",
                                    MinACOperatingRange.ToString("n0", CultureInfo.CurrentCulture),
                                    MaxACOperatingRange.ToString("n0", CultureInfo.CurrentCulture));
            specifications.Add(message);

            if (FiftyHertz && SixtyHertz)
            {
                message = string.Format(CultureInfo.CurrentCulture, "Grid Frequency: 50Hz or 60Hz");
            }
            else if (FiftyHertz)
            {
                message = string.Format(CultureInfo.CurrentCulture, "Grid Frequency: 50Hz");
            }
            else if (SixtyHertz)
            {
                message = string.Format(CultureInfo.CurrentCulture, "Grid Frequency: 60Hz");
            }
            specifications.Add(message);

            // The design notes run the string arithmetic, so they are added only when both the
            // panel and the inverter pass their range checks and a temperature is available.
            if ((panelCharacteristics != null) && (iTemperature != null) && panelCharacteristics.CanDoStringCalculations && CanDoStringCalculations)
            {
                specifications.Add(string.Empty);
                specifications.Add("Design Notes:");
                message = DesignMessage(iTemperature, measurementUnits, panelCharacteristics);
                specifications.Add(message);
            }

            return specifications;
        }
    }
}
