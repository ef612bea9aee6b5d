using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Serialization;
using BrinoTra.Plugin.Interfaces;

namespace BrinoTra.Plugin.Types
{
    /// <summary>
    /// Type for managing the data from .PAN format files.
    /// </summary>
    [Serializable]
    [XmlType(TypeName = "PanelCharacteristicsType",
        Namespace = SerializationConstants.TemplateReferenceNamespace)]
    public class PanelCharacteristics : IEquipmentCharacteristics, ICloneable, IComparable
    {
        /// <summary>
        /// Construct a new instance of PanelCharacteristics.
        /// </summary>
        public PanelCharacteristics()
        {
            // Each new instance gets its own identity; MakeTemplate clears it to Guid.Empty so
            // templates never share an identity with placed panels.
            Guid = Guid.NewGuid();
            // Empty strings, not null, so ToString, FullName and CompareTo can touch these without
            // a null check.
            Manufacturer = string.Empty;
            Model = string.Empty;
        }

        /// <summary>
        /// The unique identifier for this instance.
        /// </summary>
        public Guid Guid { get; set; }

        /// <summary>
        /// The unique identifier of the InverterStrings object that references this unique panel in the Report that contains the InverterString.
        /// </summary>
        public Guid InverterStringGuid { get; set; }

        /// <summary>
        /// The Manufacturer of the panels produced For North American markets.
        /// </summary>
        public string Manufacturer { get; set; }

        /// <summary>
        /// The index into the array of strings of manufacturer's names for this one.
        /// </summary>
        public int ManufacturerId { get; set; }

        /// <summary>
        /// Gets the manufacturer name and model separated by a space.
        /// </summary>
        [XmlIgnore]
        public string FullName => $"{Manufacturer} {Model}";

        private string _model;
        /// <summary>
        /// The model name or number of the panel.
        /// </summary>
        public string Model
        {
            get { return _model; }
            set
            {
                _model = value;
                // Pipe is the field separator in FormatData and ParseData, so a pipe left in the
                // model name would shift every later field on a round trip. A null value throws
                // here.
                if (_model.Contains("|"))
                    _model = _model.Replace('|', '-');
            }
        }

        /// <summary>
        /// The index into the array of strings of model names for this manufacturer for this one.
        /// </summary>
        public int ModelId { get; set; }

        /// <summary>
        /// Direct current power in Watts at Standard Test Conditions: 1,000 W/m^2, 25° C, and Air Mass AM 1.5
        /// </summary>
        [XmlElement("DCRate")]
        public double STCRating { get; set; }

        /// <summary>
        /// (V Mp) Loaded voltage at which maximum power is generated 
        /// (also called is Maximum Power Voltage)
        /// </summary>
        public double MPPVoltage { get; set; }

        /// <summary>
        /// (I Mp) Loaded current level that results in maximum power
        /// </summary>
        public double MPPCurrent { get; set; }

        /// <summary>
        /// (V OC) Maximum voltage across the terminals with an infinite load resistance (i.e. unloaded)
        /// </summary>
        public double Voc { get; set; }

        /// <summary>
        /// (I SC) Maximum current that occurs when the terminals are shorted
        /// </summary>
        public double Isc { get; set; }

        /// <summary>
        /// Percent change of MPP Voltage per degree Centigrade
        /// </summary>
        public double VoltageTemperatureCoefficient { get; set; }

        /// <summary>
        /// Percent change of MPP Current per degree Centigrade
        /// </summary>
        public double CurrentTemperatureCoefficient { get; set; }

        /// <summary>
        /// Percent change of MPP Power per degree Centigrade
        /// </summary>
        public double PowerTemperatureCoefficient { get; set; }

        /// <summary>
        /// Normal Operating Cell Temperature
        /// </summary>
        public double NOCT { get; set; }

        /// <summary>
        /// Extracts the meaning of the data in the pipe (“|”) delimited string obtained in the mdb Product.aux.
        /// Input example: MSX-60 315|74|60.3|17.42|3.45|21.45|4.09|-0.0034|0.00062|-0.0049|45|0.913|1.654
        /// </summary>
        /// <param name="manufacturerName">The Manufacturer of this one.</param>
        /// <param name="manufacturerId">The index into the array of strings for manufacturer's names for this one.</param>
        /// <param name="data">
        /// Delimited string as defined in the source column of the dtProduct table where ProdType=’PV’
        /// </param>
        public static PanelCharacteristics ParseData(string manufacturerName, int manufacturerId, string data)
        {
            PanelCharacteristics panelCharacteristics = null;
            // Empty entries are dropped, so an empty field between two pipes leaves fewer than 13
            // parts and the whole record is rejected rather than misread.
            var parsedData = data.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            // Anything other than exactly 13 fields returns null; callers must check for it. A
            // field that is present but not a number throws FormatException instead.
            if (parsedData.Length == 13)
            {
                panelCharacteristics = new PanelCharacteristics
                {
                    Manufacturer = manufacturerName,
                    ManufacturerId = manufacturerId,
                    Model = parsedData[0],
                    ModelId = int.Parse(parsedData[1], CultureInfo.InvariantCulture),
                    STCRating = double.Parse(parsedData[2], CultureInfo.InvariantCulture),
                    MPPVoltage = double.Parse(parsedData[3], CultureInfo.InvariantCulture),
                    MPPCurrent = double.Parse(parsedData[4], CultureInfo.InvariantCulture),
                    Voc = double.Parse(parsedData[5], CultureInfo.InvariantCulture),
                    Isc = double.Parse(parsedData[6], CultureInfo.InvariantCulture),
                    VoltageTemperatureCoefficient = double.Parse(parsedData[7], CultureInfo.InvariantCulture),
                    CurrentTemperatureCoefficient = double.Parse(parsedData[8], CultureInfo.InvariantCulture),
                    PowerTemperatureCoefficient = double.Parse(parsedData[9], CultureInfo.InvariantCulture),
                    NOCT = double.Parse(parsedData[10], CultureInfo.InvariantCulture),
                    WidthMeters = double.Parse(parsedData[11], CultureInfo.InvariantCulture),
                    HeightMeters = double.Parse(parsedData[12], CultureInfo.InvariantCulture),
                };
            }

            return panelCharacteristics;
        }

        /// <summary>
        /// Format the fields in this class into a string separated by pipes ("|").
        /// </summary>
        public string FormatData
        {
            get
            {
                // Field order must match ParseData index for index. The "#" formats print nothing
                // for zero, so a zero field becomes an empty entry that ParseData then drops, and
                // the record no longer parses.
                return string.Format("{0}|{1}|{2}|{3}|{4}|{5}|{6}|{7}|{8}|{9}|{10}|{11}|{12}",
                    Model,
                    ModelId.ToString(CultureInfo.InvariantCulture),
                    STCRating.ToString("#.#", CultureInfo.InvariantCulture),
                    MPPVoltage.ToString("#.###", CultureInfo.InvariantCulture),
                    MPPCurrent.ToString("#.###", CultureInfo.InvariantCulture),
                    Voc.ToString("#.###", CultureInfo.InvariantCulture),
                    Isc.ToString("#.###", CultureInfo.InvariantCulture),
                    VoltageTemperatureCoefficient.ToString("#.####", CultureInfo.InvariantCulture),
                    CurrentTemperatureCoefficient.ToString("#.####", CultureInfo.InvariantCulture),
                    PowerTemperatureCoefficient.ToString("#.####", CultureInfo.InvariantCulture),
                    NOCT.ToString("#.###", CultureInfo.InvariantCulture),
                    WidthMeters.ToString("#.####", CultureInfo.InvariantCulture),
                    HeightMeters.ToString("#.####", CultureInfo.InvariantCulture));
            }
        }

        private const double EPSILON = 0.0001;
        private const double TemperatureAtSTC = 25.0;

        /// <summary>
        /// Determines whether the specified values are sufficient to use in a StringValidator.IsValid function.
        /// </summary>
        public bool CanDoStringCalculations
        {
            get
            {
                // These bounds hold the sheet values to plausible ranges: voltage and power
                // coefficients must be negative, the current coefficient positive, the panel no
                // wider than tall, and the MPP point below the open circuit and short circuit
                // limits.
                return !string.IsNullOrEmpty(Manufacturer) && !string.IsNullOrEmpty(Model)
                   && STCRating > 0.001 && STCRating < 1600
                   && MPPVoltage > 0.001 && MPPVoltage < 400
                   && MPPCurrent > 0.001 && MPPCurrent < 25.0
                   && Voc > 0.001
                   && Isc > 0.001
                   && PowerTemperatureCoefficient > -1.3 && PowerTemperatureCoefficient < -0.001
                   && VoltageTemperatureCoefficient > -4.0 && VoltageTemperatureCoefficient < -0.001
                   && CurrentTemperatureCoefficient > 0.001 && CurrentTemperatureCoefficient < 3.0
                   && NOCT > 38.0 && NOCT < 65
                   && _heightMeters > 0.001 && _heightMeters < 8 && _widthMeters > 0.001 && _widthMeters < 5.0
                   && _widthMeters <= _heightMeters + 0.00001
                   && MPPVoltage < Voc && MPPCurrent < Isc;
            }
        }

        /// <summary>
        /// Calculates an adjusted maximum open circuit voltage (per panel) based upon the 
        /// temperature coefficient in percent volts per degree C for a specific minimum 
        /// temperature (expected occurrence once in 20 years).
        /// </summary>
        public double AdjustedMaximumVoltage(ITemperature iTemperature)
        {
            // Coefficient is percent per degree C. For example, Voc 21.45 V, coefficient -0.34 and
            // a minimum of -15 °C give a fraction of (-40) × -0.0034 = 0.136, so the result is
            // about 24.37 V.
            double fraction = (iTemperature.MinTemperatureInC - TemperatureAtSTC) * (VoltageTemperatureCoefficient / 100.0);
            return Voc * (1.0 + fraction);
        }

        /// <summary>
        /// Calculates a upper limit on the rated (minimum) maximum power voltage (per panel)
        /// based upon the temperature coefficient in percent volts per degree Centigrade for 
        /// a specific maximum temperature (expected occurrence once in 20 years).
        /// </summary>
        public double AdjustedMinimumVoltage(ITemperature iTemperature)
        {
            // The fixed 40 °C from CalculateOperatingTemperature is added to the ambient maximum
            // as a rise above ambient, so a 35 °C day is treated as a 75 °C cell.
            double operatingTemperature = CalculateOperatingTemperature();
            // With MPPVoltage 40 V, coefficient -0.3 and a 35 °C maximum: 40 + (35 + 40 - 25) ×
            // -0.003 × 40 = 34 V.
            return MPPVoltage + (iTemperature.MaxTemperatureInC + operatingTemperature - TemperatureAtSTC) *
                (VoltageTemperatureCoefficient / 100.0) * MPPVoltage;
        }

        /// <summary>
        /// Calculates a maximum current produced by the rack or roof mounted Photo Voltaic modules
        /// based upon the temperature coefficient in percent amps per degree Centigrade for 
        /// a specific maximum temperature (expected occurrence once in 20 years).
        /// </summary>
        public double AdjustedMaximumCurrent(double extremeMaximumAmbientTemperature)
        {
            var operatingTemperature = CalculateOperatingTemperature();
            // With Isc 5.5 A, coefficient 0.09 and a 40 °C maximum: 5.5 + (40 + 40 - 25) × 0.0009
            // × 5.5 ≈ 5.77 A.
            return Isc + (extremeMaximumAmbientTemperature + operatingTemperature - TemperatureAtSTC) *
                (CurrentTemperatureCoefficient / 100.0) * Isc;
        }

        /// <summary>
        /// Calculates the solar panel operating temperature in Centigrade.
        /// </summary>
        private double CalculateOperatingTemperature()
        {
            // This is a constant, not a model of the cell; every adjusted voltage and current uses
            // the same 40 °C rise.
            return 40.0;
        }

        private double _widthMeters;
        private double _heightMeters;
        private double _areaSquareMeters;
        private const double WidthToSqrtOfAreaRatio = 0.7701;

        /// <summary>
        /// Number of feet in one meter.
        /// </summary>
        public const float FeetPerMeter = 3.28084f;
        private const double SquareFeetPerSquareMeter = 10.7639104;

        /// <summary>
        /// Width in meters used when no width is known.
        /// </summary>
        public const double DefaultWidthMeters = 0.964;

        /// <summary>
        /// Height in meters used when no height is known.
        /// </summary>
        public const double DefaultHeightMeters = 1.626;

        /// <summary>
        /// Area in square meters used when no area is known.
        /// </summary>
        public const double DefaultAreaSquareMeters = DefaultWidthMeters * DefaultHeightMeters;

        /// <summary>
        /// Width in meters of the solar panel.
        /// </summary>
        public double WidthMeters
        {
            get
            {
                // Any width at or below 0.01 m counts as unknown. Reading it replaces both width
                // and height with the defaults, so one side missing resets the other side as well.
                if (_widthMeters <= 0.01)
                {
                    _widthMeters = DefaultWidthMeters;
                    _heightMeters = DefaultHeightMeters;
                    _areaSquareMeters = _widthMeters * _heightMeters;
                }

                return _widthMeters;
            }
            set
            {
                // The area stays width × height. While the height is still zero the area is zero
                // too, until HeightMeters is set.
                _widthMeters = value;
                _areaSquareMeters = _widthMeters * _heightMeters;
            }
        }

        /// <summary>
        /// Height in meters of the solar panel.
        /// </summary>
        public double HeightMeters
        {
            get
            {
                // This mirrors the WidthMeters getter, so reading either dimension first fills in
                // both.
                if (_heightMeters <= 0.01)
                {
                    _heightMeters = DefaultHeightMeters;
                    _widthMeters = DefaultWidthMeters;
                    _areaSquareMeters = DefaultAreaSquareMeters;
                }

                return _heightMeters;
            }
            set
            {
                _heightMeters = value;
                _areaSquareMeters = _heightMeters * _widthMeters;
            }
        }

        /// <summary>
        /// Area in square meters of the solar panel.
        /// </summary>
        public double AreaSquareMeters
        {
            // We will produce an approximation of the width and height if they
            // were not provided in the data in the .pan file.
            get
            {
                if (_areaSquareMeters <= 0.01)
                {
                    _areaSquareMeters = DefaultAreaSquareMeters;

                    // Set width and height to this same aspect ratio.
                    _widthMeters = DefaultWidthMeters;
                    _heightMeters = DefaultHeightMeters;
                }

                return _areaSquareMeters;
            }
            set
            {
                _areaSquareMeters = value;
                // The fields are replaced by a square-root estimate whenever height is unknown or
                // width is unknown. For example, an area of 1.5 m² gives a width of about
                // 1.2247 × 0.7701 ≈ 0.943 m and a height of about 1.59 m.
                if (_heightMeters <= 0.01 || _widthMeters <= 0.01)
                {
                    _widthMeters = Math.Sqrt(_areaSquareMeters) * WidthToSqrtOfAreaRatio;
                    _heightMeters = _areaSquareMeters / _widthMeters;
                }
            }
        }

        /// <summary>
        /// A shortcut to the area in .pan files oddly the units are speced in Meters, yet the output is shown in feet.
        /// </summary>
        [XmlIgnore]
        public double WidthFeet 
        {
            get { return WidthMeters * FeetPerMeter; }
            // This writes through WidthMeters, so the metre field and the area stay in step.
            set { WidthMeters = value / FeetPerMeter; }
        }

        /// <summary>
        /// A shortcut to the area in .pan files oddly the units are speced in Meters, yet the output is shown in feet.
        /// </summary>
        [XmlIgnore]
        public double HeightFeet
        {
            get { return HeightMeters * FeetPerMeter; }
            set { HeightMeters = value / FeetPerMeter; }
        }

        /// <summary>
        /// A shortcut to the area in .pan files oddly the units are speced in Meters, yet the output is shown in feet.
        /// </summary>
        [XmlIgnore]
        public double AreaSquareFeet
        {
            get { return AreaSquareMeters * SquareFeetPerSquareMeter; }
            set { AreaSquareMeters = value / SquareFeetPerSquareMeter; }
        }

        public static PanelCharacteristics MakeTemplate(PanelCharacteristics panelCharacteristics)
        {
            // The copy is shallow, but all fields are values or immutable strings, so the template
            // is fully independent.
            PanelCharacteristics tempPanel = (PanelCharacteristics)panelCharacteristics.Clone();
            // An empty Guid marks the copy as a template, not tied to any panel or inverter
            // string.
            tempPanel.Guid = System.Guid.Empty;
            tempPanel.InverterStringGuid = System.Guid.Empty;

            return tempPanel;
        }

        /// <summary>
        /// A module with all characteristics rounded up.
        /// </summary>
        /// <remarks>
        /// This is only used to initialize new default settings and should not be
        /// used for performing resource testing.
        /// </remarks>
        [XmlIgnore]
        public static PanelCharacteristics DefaultModule => new PanelCharacteristics
        {
            WidthMeters = 1.0,
            HeightMeters = 1.5,
            STCRating = 200,
            Voc = 50.0,
            Isc = 5.5,
            MPPVoltage = 40.0,
            MPPCurrent = 5.0,
            NOCT = 45.0,
            VoltageTemperatureCoefficient = -0.3,
            PowerTemperatureCoefficient = -0.5,
            CurrentTemperatureCoefficient = 0.09
        };

        /// <summary>
        /// Gets a value indicating whether or not the module has a valid manufacturer and model
        /// name.
        /// </summary>
        [XmlIgnore]
        public bool HasValidName => !(string.IsNullOrWhiteSpace(Manufacturer) || string.IsNullOrWhiteSpace(Model));

        /// <summary>
        /// Returns true if all of the specified modules are the same manufacturer and model
        /// </summary>
        public static bool IsSingleModuleType(IEnumerable<PanelCharacteristics> modules)
        {
            // A null or empty sequence, or a single module, counts as one type.
            if (modules != null)
            {
                PanelCharacteristics prevModule = null;
                foreach (var currentModule in modules)
                {
                    if (prevModule == null)
                        prevModule = currentModule;
                    else
                    {
                        // The comparison is ordinal and case-sensitive. A null Manufacturer or
                        // Model on the earlier module throws.
                        if (!prevModule.Manufacturer.Equals(currentModule.Manufacturer) || !prevModule.Model.Equals(currentModule.Model))
                            return false;
                    }
                }
            }
            return true;
        }

        #region ICloneable Members

        /// <summary>
        /// Returns a shallow copy of this instance of PanelCharacteristics.
        /// </summary>
        public object Clone() { return MemberwiseClone(); }

        #endregion

        /// <summary>
        /// A formatted name of the Manufacturer and Model.
        /// </summary>
        public override string ToString()
        {
            if (string.IsNullOrEmpty(Manufacturer) || string.IsNullOrEmpty(Model))
                return string.Empty;
            return $"{Manufacturer}, {Model}";
        }

        #region IComparable Members

        /// <summary>
        /// Compare two PanelCharacteristics objects using string comparison of the maufacturer
        /// and model.
        /// </summary>
        /// <param name="obj">An object to compare to this one.</param>
        public int CompareTo(object obj)
        {
            // Passing an obj that is not a PanelCharacteristics throws InvalidCastException. A
            // null obj throws NullReferenceException.
            string fullName = ((PanelCharacteristics)obj).FullName;
            return string.CompareOrdinal(FullName, fullName);
        }

        #endregion

        /// <summary>
        /// Initialize this instance with the values passed in witht he panel parameter.
        /// </summary>
        public void InitData(PanelCharacteristics panel)
        {
            // Guid, InverterStringGuid, ManufacturerId and ModelId are not copied, so this
            // instance keeps its own identity and lookup indexes.
            Manufacturer = panel.Manufacturer;
            Model = panel.Model;
            // Width and height pass through the getters, so an unknown size on the source arrives
            // here as the defaults.
            WidthMeters = panel.WidthMeters;
            HeightMeters = panel.HeightMeters;
            STCRating = panel.STCRating;
            MPPVoltage = panel.MPPVoltage;
            MPPCurrent = panel.MPPCurrent;
            Voc = panel.Voc;
            Isc = panel.Isc;
            VoltageTemperatureCoefficient = panel.VoltageTemperatureCoefficient;
            CurrentTemperatureCoefficient = panel.CurrentTemperatureCoefficient;
            PowerTemperatureCoefficient = panel.PowerTemperatureCoefficient;
            NOCT = panel.NOCT;
        }

        /// <summary>
        /// Formatted strings describing a pair of voltages at a low and high temperature
        /// to be added to the report at the end of the design specifications section.
        /// </summary>
        public IEnumerable<string> VoltageRangeMessages(ITemperature temperature, 
            MeasurementUnits measurementUnits)
        {
            List<string> messages = new List<string>();
            double minVoltage = AdjustedMinimumVoltage(temperature);
            double maxVoltage = AdjustedMaximumVoltage(temperature);
            string minTemperatureStr;
            string maxTemperatureStr;
            if (measurementUnits == MeasurementUnits.Feet)
            {
                minTemperatureStr = string.Format("{0} °F", temperature.MinTemperatureInF.ToString("n1"));
                maxTemperatureStr = string.Format("{0} °F", temperature.MaxTemperatureInF.ToString("n1"));
            }
            else // metric
            {
                minTemperatureStr = string.Format("{0} °C", temperature.MinTemperatureInC.ToString("n1"));
                maxTemperatureStr = string.Format("{0} °C", temperature.MaxTemperatureInC.ToString("n1"));
            }

            // The low temperature pairs with the maximum voltage and the high temperature with the
            // minimum voltage, because voltage rises as temperature falls.
            string str = string.Format(
                "Voltage at {0}: {1} V",
                minTemperatureStr,
                maxVoltage.ToString("n1"));
            messages.Add(str);
            str = string.Format(
                "Voltage at {0}: {1} V",
                maxTemperatureStr,
                minVoltage.ToString("n1"));
            messages.Add(str);
            return messages;
        }

        /// <summary>
        /// Lines of text describing the specifications of this module.
        /// </summary>
        public List<string> Specifications(ITemperature iTemperature, MeasurementUnits measurementUnits)
        {
            List<string> lines = new List<string>();
            double widthOfModule = WidthMeters;
            double heightOfModule = HeightMeters;
            string wh = "meters";
            if (measurementUnits == MeasurementUnits.Feet)
            {
                widthOfModule = WidthFeet;
                heightOfModule = HeightFeet;
                wh = "feet";
            }

            var whStr = string.Format(CultureInfo.CurrentCulture,
                "Width: {0} {2}, Height: {1} {2}",
                    widthOfModule.ToString("n1", CultureInfo.CurrentCulture),
                    heightOfModule.ToString("n1", CultureInfo.CurrentCulture),
                    wh);
            lines.Add(whStr);
            var value = string.Format(CultureInfo.CurrentCulture,
                "STC Rating: {0} watts",
                STCRating.ToString("n1", CultureInfo.CurrentCulture));
            lines.Add(value);
            value = string.Format(CultureInfo.CurrentCulture,
                "Maximum Power Voltage at STC: {0} V",
                MPPVoltage.ToString("n1", CultureInfo.CurrentCulture));
            lines.Add(value);
            value = string.Format(CultureInfo.CurrentCulture,
                "Maximum Power Current at STC: {0} A",
                MPPCurrent.ToString("n1", CultureInfo.CurrentCulture));
            lines.Add(value);
            value = string.Format(CultureInfo.CurrentCulture,
                "Open Circuit Voltage at STC: {0} V",
                Voc.ToString("n1", CultureInfo.CurrentCulture));
            lines.Add(value);
            value = string.Format(CultureInfo.CurrentCulture,
                "Short Circuit Current at STC: {0} A",
                Isc.ToString("n1", CultureInfo.CurrentCulture));
            lines.Add(value);
            value = string.Format(CultureInfo.CurrentCulture,
                "Normal Operating Cell Temperature (NOCT): {0} °C",
                NOCT.ToString("n1", CultureInfo.CurrentCulture));
            lines.Add(value);
            value = string.Format(CultureInfo.CurrentCulture,
                "Power Temperature Coefficient: {0} %/ °C",
                PowerTemperatureCoefficient.ToString("0.0###", CultureInfo.CurrentCulture));
            lines.Add(value);
            value = string.Format(CultureInfo.CurrentCulture,
                "Voltage Temperature Coefficient: {0} %/ °C",
                VoltageTemperatureCoefficient.ToString("0.0###", CultureInfo.CurrentCulture));
            lines.Add(value);
            value = string.Format(CultureInfo.CurrentCulture,
                "Current Temperature Coefficient: {0} %/ °C",
                CurrentTemperatureCoefficient.ToString("0.0###", CultureInfo.CurrentCulture));
            lines.Add(value);

            // Design notes appear only when the values pass CanDoStringCalculations, so
            // out-of-range data never yields temperature voltages.
            if (iTemperature != null && CanDoStringCalculations)
            {
                lines.Add(string.Empty);
                lines.Add("Design Notes:");
                var messages = VoltageRangeMessages(iTemperature, measurementUnits);
                foreach (var message in messages)
                {
                    string text = string.Format("  Module {0}", message);
                    lines.Add(text);
                }
            }

            return lines;
        }
    }
}
