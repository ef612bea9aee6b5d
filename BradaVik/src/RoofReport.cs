/*
 * Manages one solar site report: a set of roof designs held in numbered slots with one current
 * slot, a string-keyed dictionary of survey images, weather settings, and report metadata such as
 * paths, location, units and customer data. Most setters set IsDirty, and many per-design
 * properties and equipment methods forward to the design in the current slot. Weather data is
 * chosen by WeatherDataSource through the WeatherStation getter and WeatherData. Extreme
 * temperatures and hourly temperature tables are looked up or computed from a PVWatts hourly run.
 * After XML deserialization, including the round trip inside Clone, FixUpReferences must run to
 * link designs and surveys back to the report. Survey add, rename and delete methods keep the
 * design-side survey keys matched to the Surveys dictionary. A report-level store of multi-design
 * inverters is kept matched to the inverter Guid lists held by each design.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using BradaVik.CSITool;
using BrinoTra.Plugin.Interfaces;
using BrinoTra.Plugin.Types;
using BrinoTra.Types;
using BrinoTra.Types.ColumnCalculations;
using static BrinoTra.Types.GeneralHelpers;
using BrinoTra.Types.ImageProcessing;
using BrinoTra.Types.Interfaces;
using BrinoTra.Types.PVWatts;
using BrinoTra.Types.Resources;
using BrinoTra.Types.Serialization;
using BrinoTra.Types.WdfFile;
using PanelLocation = BrinoTra.Plugin.Types.PanelLocation;

namespace BradaVik
{
    /// <summary>
    /// Serialized with XmlSerializer, both for saving and inside Clone. Members marked XmlIgnore
    /// are left out of that round trip and must be rebuilt or copied after it.
    /// </summary>
    [Serializable]
    public class RoofReport : IProvideReportData, IReport, IWeatherData, ICloneable, IDisposable
    {
        #region Constructors and Destructors

        /// <summary>
        /// Builds a report with one empty design in slot 0. XmlSerializer also runs this
        /// constructor, so a deserialized report starts from these defaults, and serialized values
        /// then replace them.
        /// </summary>
        public RoofReport()
        {
            RoofDesign roofDesign = new RoofDesign { Report = this };
            ReportDate = DateTime.Now;

            _currentDesignIndex = 0;
            // Filling slot 0 here lets CurrentRoofDesign and the forwarding properties work as
            // soon as the object exists.
            _roofDesigns[_currentDesignIndex] = roofDesign;

            // Units start from the user database setting. Later changes go through the
            // MeasurementUnits setter.
            _measurementUnits = UserConfigDb.UseMetricUnits ? MeasurementUnits.Meters : MeasurementUnits.Feet;
            
            // The customer's ideal azimuth and tilt start as the user configuration's ideal values
            // and can be overwritten afterwards.
            var tempConfig = UserConfiguration.GetSingleton();
            CustomerIdealAzimuth = tempConfig.IdealAzimuth;
            CustomerIdealTiltAngle = tempConfig.IdealTilt;
        }

        #endregion

        #region Fields and Constants

        /// <summary>
        /// Set by Dispose(bool), so a second call, or the finalizer after an explicit Dispose, does
        /// nothing.
        /// </summary>
        private bool _alreadyDisposed;

        /// <summary>
        /// Used until ElectricCost is set or a saved value is loaded.
        /// </summary>
        private double _electricCost = 0.15;

        /// <summary>
        /// Weather file cache. For the EnergyPlus source, WeatherData reuses it only while its
        /// header WMO matches the station's. The other sources replace it on every call.
        /// </summary>
        private WdfFile _weatherData;

        /// <summary>
        /// Slots are addressed by design index and may be null after DeleteDesign. Loops over
        /// designs check for null slots.
        /// </summary>
        private readonly RoofDesigns _roofDesigns = new RoofDesigns();

        /// <summary>
        /// Slot index read by CurrentRoofDesign, DerateSettings, SystemLosses, WindowedAccess,
        /// WorkspaceboundsInCm and the equipment methods.
        /// </summary>
        private int _currentDesignIndex;

        /// <summary>
        /// Filled lazily by the WeatherStation getter, or set directly through its setter.
        /// </summary>
        private WeatherStation _weatherStation;

        private ExtremeTemperatures _extremeTemperatures;

        private string _fullFilepath;

        private string _fullPDFPath;

        private string _fullCSVPath;

        private string _title;

        private TemplateInfo _templateInfo;

        private ExactLocation _location;

        /// <summary>
        /// Declination stored as a culture-invariant string. DeclinationData parses it or fills it.
        /// </summary>
        private string _invariantDeclination;

        private Company _company;

        private AngleEstimationScheme _angleEstimationScheme;

        /// <summary>
        /// While true, setting DerateSettings or SystemLosses copies the new value to every other
        /// design.
        /// </summary>
        private bool _combineDesignOutput;

        private ReportType _reportType;

        private bool _isDirty;

        private MeasurementUnits _measurementUnits;

        private CustomerInfo _customerInfo;

        private Image _barChartImage;

        private SerialDictionary<Guid, InverterCharacteristics> _multiDesignInverters;

        /// <summary>
        /// Placeholder station with Unknown names and zero values. Returned when the source is not
        /// an EnergyPlus station or no nearby station is found.
        /// </summary>
        private readonly WeatherStation _dummyWeatherStation = new WeatherStation(TextMessages.Unknown, TextMessages.Unknown, TextMessages.Unknown, 0, 0, "0", 0, TextMessages.Unknown);

        /// <summary>
        /// Filled on the first Location read, and filled again on later reads while the provider
        /// yields no plugins.
        /// </summary>
        private readonly List<SPFALocationPlugin> _locationPlugins = new List<SPFALocationPlugin>();

        // The map to survey locations and data
        private readonly SerialDictionary<string, RoofImage> _surveys = new SerialDictionary<string, RoofImage>();

        #endregion

        #region Properties
        public bool ShadeDistanceReport { get; set; }

        #region IReport Properties
        /// <summary>
        /// Not serialized, so a deserialized or cloned report starts at slot 0 from the
        /// constructor. The setter neither checks the slot nor creates a design;
        /// SwitchOrCreateNewDesign does that.
        /// </summary>
        [XmlIgnore]
        public int CurrentDesignIndex
        {
            get { return _currentDesignIndex; }
            set { _currentDesignIndex = value; }
        }

        IDesign IReport.CurrentRoofDesign => CurrentRoofDesign;

        [XmlIgnore]
        public RoofDesign CurrentRoofDesign
        {
            // Returns whatever the current slot holds, including null if that slot has been
            // emptied.
            get { return _roofDesigns[_currentDesignIndex]; }
        }

        /// <summary>
        /// Makes a deep copy by serializing this report to XML in memory and reading it back. Every
        /// serialized member is a fresh object, and every XmlIgnore member takes its constructor or
        /// default value.
        /// </summary>
        public object Clone()
        {
            RoofReport returnObject;
            // RoofImage and ExtremeTemperatures are registered as extra types so the serializer
            // accepts them inside the report's members.
            Type[] extraTypes = { typeof(RoofImage), typeof(ExtremeTemperatures) };
            var serializer = new XmlSerializer(typeof(RoofReport), extraTypes);
            using (var ms = new MemoryStream())
            {
                serializer.Serialize(ms, this);
                // Rewinds the stream so deserialization reads from the start of what was just
                // written.
                ms.Position = 0;
                returnObject = (RoofReport)serializer.Deserialize(ms);
            }

            // The deserialized designs and surveys have no link back to their report until
            // FixUpReferences sets it.
            returnObject.FixUpReferences();
            // IsDirty is XmlIgnore, so the clone would otherwise start clean.
            returnObject.IsDirty = IsDirty;
            return returnObject;
        }

        public double CustomerIdealTiltAngle { get; set; }

        public double CustomerIdealAzimuth { get; set; }

        public string Version { get; set; }

        public WeatherDataSource WeatherDataSource { get; set; }

        public DailyWeatherData UserProvidedDailyWeatherData { get; set; }

        public string UserProvidedDataDescription { get; set; }

        /// <summary>
        /// For any source other than an EnergyPlus station, the getter stores and returns the
        /// placeholder. For the EnergyPlus source, the closest station to Location is found on the
        /// first read and cached. If none is found, the placeholder is cached and returned instead.
        /// </summary>
        public WeatherStation WeatherStation
        {
            get
            {
                if (WeatherDataSource != WeatherDataSource.EnergyPlusWeatherStation)
                {
                    _weatherStation = _dummyWeatherStation;
                    return _weatherStation;
                }
                if (_weatherStation == null)
                {
                    // Picks the closest station to the current Location, which may run the
                    // Location fallback logic.
                    _weatherStation = WbanManager.DetermineClosestStation(Location);
                    if (_weatherStation == null)
                    {
                        _weatherStation = _dummyWeatherStation;
                        return _dummyWeatherStation;
                    }
                }
                return _weatherStation;
            }
            set
            {
                _weatherStation = value;
                // Only the setter marks the report dirty. The lazy fill in the getter does not.
                IsDirty = true;
            }
        }

        /// <summary>
        /// Returns weather data for the given source, which is often this report. An EnergyPlus
        /// station file is loaded by WMO number and reused while the number matches. NASA data is
        /// rebuilt from latitude and longitude on every call. The UserProvided case, and any
        /// unlisted source value, builds a file from the supplied daily data.
        /// </summary>
        public WdfFile WeatherData(IWeatherData iWeatherData)
        {
            switch (iWeatherData.WeatherDataSource)
            {
                case WeatherDataSource.EnergyPlusWeatherStation:
                    {
                        var wmoNumber = iWeatherData.WeatherStation.WmoNumber;
                        // Reloads when there is no cached file, when its header has no WMO, or
                        // when the station's WMO differs from the cached one, for example after
                        // the station setter picks another station.
                        if ((_weatherData == null) || (_weatherData.Header.WMO == null) || (!_weatherData.Header.WMO.Equals(wmoNumber)))
                        {
                            _weatherData = WdfFile.Load(wmoNumber);
                        }
                        return _weatherData;
                    }
                case WeatherDataSource.NASASSE:
                    var latitude = iWeatherData.Location.Latitude;
                    var longitude = iWeatherData.Location.Longitude;
                    // No cache check here, so each call creates a new NASA-based file.
                    _weatherData = WdfFile.CreateFromNASAData(latitude, longitude);
                    return _weatherData;
                case WeatherDataSource.UserProvided:
                default:
                    // The default label shares this branch, so an unrecognized source is treated
                    // as user-provided daily data.
                    _weatherData = WdfFile.CreateFromDailyData(iWeatherData.UserProvidedDailyWeatherData);
                    return _weatherData;
            }
        }

        /// <summary>
        /// Never returns null: an empty ExtremeTemperatures is created on first read.
        /// FixUpReferences uses its IsInitialized flag to decide whether to compute real values.
        /// </summary>
        public ExtremeTemperatures ExtremeTemperatures
        {
            get
            {
                if (_extremeTemperatures == null)
                {
                    _extremeTemperatures = new ExtremeTemperatures();
                }

                return _extremeTemperatures;
            }
            set { _extremeTemperatures = value; }
        }

        /// <summary>
        /// Tries the cheapest source first. For an EnergyPlus station it uses the extremes stored
        /// for its WMO number, then the station's yearly table. Other sources, and a station with
        /// neither, fall through to a PVWatts run on the full weather data.
        /// </summary>
        public ExtremeTemperatures ExtractExtremeTemperatures(IWeatherData iWeatherData)
        {
            if (iWeatherData.WeatherDataSource == WeatherDataSource.EnergyPlusWeatherStation)
            {
                var cachedTemps = WeatherStation.GetExtremeTemperatures(iWeatherData.WeatherStation.WmoNumber);
                if (cachedTemps != null)
                {
                    return cachedTemps;
                } else if (iWeatherData.WeatherStation.YearlyTemperature != null)
                {
                    // Reduces the station's existing 12 by 24 table without loading weather data.
                    return ExtractExtremeTemperatures(iWeatherData.WeatherStation.YearlyTemperature);
                }
            }
            {
                // Fallback block. Loading or building weather data and then running PVWatts makes
                // this the slowest path.
                var weatherData = WeatherData(iWeatherData);
                return ExtractExtremeTemperatures(ExtractYearlyTemperatures(weatherData));
            }
        }

        /// <summary>
        /// Runs an hourly PVWatts calculation at a fixed 0 degree tilt and 180 degree azimuth with
        /// the current design's module type. Only the temperature table from the out parameter is
        /// kept. Callers read that table as 12 months of 24 hourly values.
        /// </summary>
        private double[][] ExtractYearlyTemperatures(WdfFile weatherData)
        {
            var roofDesign = CurrentRoofDesign;

            PVWattsCalculator.ClearDataCache();
                
            double[][] temperatures;

            PVWattsCalculator.CalculateHourly(weatherData,
                1000,
                DerateDefaults.DerateDefault,
                TiltMode.Fixed,
                0 /* Tilt Angle */,
                180 /* Azimuth Angle */,
                roofDesign.ModuleType,
                out temperatures);
            return temperatures;
        }

        /// <summary>
        /// Finds the lowest and highest value across 12 months of 24 hours. For example, a table
        /// whose values run from -5 to 31 gives Min -5 and Max 31. Override is false because the
        /// values are calculated rather than entered.
        /// </summary>
        private static ExtremeTemperatures ExtractExtremeTemperatures(double[][] yearlyTemperatures)
        {
            var returnObject = new ExtremeTemperatures {Override = false};

            double min = double.MaxValue;
            double max = double.MinValue;
            for (int i = 0; i < 12; i++)
            {
                for (int j = 0; j < 24; j++)
                {
                    var temp = yearlyTemperatures[i][j];
                    if (temp < min)
                    { min = temp; }
                    if (temp > max)
                    { max = temp; }
                }
            }
            // A bound still at its starting sentinel means no comparison succeeded, for example
            // when every entry is NaN. In that case 0 is stored instead of an extreme double
            // value.
            returnObject.MinTemperatureInC = min >= double.MaxValue ? 0d : min;
            returnObject.MaxTemperatureInC = max <= double.MinValue ? 0d : max;
            return returnObject;
        }

        public double MilesFromSite { get; set; }

        [XmlIgnore]
        public double KilometersFromSite
        {
            // Only MilesFromSite is serialized. Kilometres are converted with a factor of 1.609
            // each way: 10 miles reads as 16.09 km, and setting 16.09 km stores 10 miles.
            get { return 1.609 * MilesFromSite; }
            set { MilesFromSite = value / 1.609; }
        }

        public double ElectricCost
        {
            get { return _electricCost; }
            set { _electricCost = value; }
        }

        /// <summary>
        /// Null-aware comparison: null to null is unchanged, null to any string is a change, and a
        /// string to null is a change because Equals(null) is false. Strings are compared by exact
        /// value.
        /// </summary>
        private static bool NameChanged(string oldName, string newName)
        {
            return (oldName == null) ? (newName != null) : (!oldName.Equals(newName));
        }

        public string FullFilepath
        {
            get { return _fullFilepath; }
            set
            {
                // Unlike the PDF and CSV paths, this setter marks the report dirty even when the
                // same path is assigned again.
                _fullFilepath = value;
                IsDirty = true;
            }
        }

        public string FullPDFPath
        {
            get { return _fullPDFPath; }
            set
            {
                // Assigning the current path again leaves the report clean.
                if (NameChanged(_fullPDFPath, value))
                {
                    _fullPDFPath = value;
                    IsDirty = true;
                }
            }
        }

        public string FullCSVPath
        {
            get { return _fullCSVPath; }
            set
            {
                if (NameChanged(_fullCSVPath, value))
                {
                    _fullCSVPath = value;
                    IsDirty = true;
                }
            }
        }

        public string Title
        {
            get { return _title; }
            set
            {
                // Marks dirty even when the title does not change.
                IsDirty = true;
                _title = value;
            }
        }

        public TemplateInfo TemplateInfo
        {
            get
            {
                // Built lazily from the hemisphere of the location. A negative latitude gives
                // Southern; zero or positive gives Northern.
                if ((_templateInfo == null) && (Location != null))
                {
                    _templateInfo = new TemplateInfo(
                        TemplateIdentity.None,
                        Location.Latitude < 0 ? Hemisphere.Southern : Hemisphere.Northern,
                        Purpose.SolarIndustry);
                }

                return _templateInfo;
            }
            set
            {
                IsDirty = true;
                _templateInfo = value;
            }
        }

        public DeciduousShadeAreaInfo DeciduousShadeAreaInfo { get; set; }

        /// <summary>
        /// On first read, and again after Location has been set to null, the location is rebuilt. A
        /// coded location from the plugin named by the configuration's input type is tried first.
        /// If that yields nothing, the configuration's default latitude and longitude are used.
        /// </summary>
        public ExactLocation Location
        {
            get
            {
                // The plugin list is only gathered while it is empty, so the provider is queried
                // once unless it returns no plugins.
                if (_locationPlugins.Count == 0)
                {
                    // Grab all plugins the first time
                    SPFAPluginProvider.ForEachLocationPlugin(plugin =>
                    {
                        _locationPlugins.Add(plugin);
                        return true;    // keep looping
                    });
                }

                if (_location == null)
                {
                    var config = UserConfiguration.GetSingleton();
                    // Get the starting location from the Coded Location plugins, then the user configuration file
                    if (!string.IsNullOrEmpty(config.LocationCode) && !string.IsNullOrEmpty(config.LocationInputType))
                    {
                        foreach (var plugin in _locationPlugins)
                        {
                            // The loop does not stop at the first match, so if several plugins
                            // share the configured name, the last one's result is used.
                            if (plugin.GetLocationName.Equals(config.LocationInputType))
                            {
                                _location = plugin.GetCodedLocation(config.LocationCode);
                            }
                        }
                    }
                    if (_location == null)
                    {
                        double latitude = config.DefaultLatitude;
                        double longitude = config.DefaultLongitude;
                        // City, state and country-like fields are null; only coordinates are known
                        // here.
                        _location = new CityStateLocation(null, null, null, latitude, longitude);
                    }
                }
                return _location;
            }
            set { 
                IsDirty = true;
                _location = value; 
            }
        }

        /// <summary>
        /// Serialized under the element name Declination, so the XML name differs from the property
        /// name.
        /// </summary>
        [XmlElement("Declination")]
        public string InvariantDeclination
        {
            get { return _invariantDeclination; }
            set
            {
                _invariantDeclination = value;
                IsDirty = true;
            }
        }

        /// <summary>
        /// Parses the stored declination string when possible. Otherwise it computes the
        /// declination for today at the current location and caches it as the stored string. That
        /// caching does not mark the report dirty, and later reads parse it instead of recomputing.
        /// </summary>
        [XmlIgnore]
        public DeclinationData DeclinationData
        {
            get
            {
                DeclinationData returnObject;

                if (DeclinationData.TryParse(_invariantDeclination, out returnObject))
                {
                    return returnObject;
                }

                if (Location != null)
                {
                    // Uses today's date, so a report first computed on different days can get
                    // different values.
                    DeclinationData calculatedData = Geomag70.GetDeclination(DateTime.Now, Location.Latitude, Location.Longitude);
                    if (calculatedData != null)
                    {
                        _invariantDeclination = calculatedData.ToInvariantString();
                        return calculatedData;
                    }
                }
                return null;
            }

            set
            {
                // A null assignment is ignored and leaves the stored declination in place.
                if (value != null)
                {
                    _invariantDeclination = value.ToInvariantString();
                    IsDirty = true;
                }
            }
        }

        public DateTime ReportDate { get; set; }

        public string Notes { get; set; }

        public Company Company {
            // Lazily takes the user configuration's company on first read, unless one has been set
            // or loaded.
            get { return _company ?? (_company = UserConfiguration.GetSingleton().Company); }
            set { _company = value; }
        }

        /// <summary>
        /// Not serialized on the report; the value lives on the current design. The setter writes
        /// only the current design unless CombineDesignOutput is on.
        /// </summary>
        [XmlIgnore]
        public DerateSettings DerateSettings
        {
            get { return _roofDesigns[_currentDesignIndex].DerateSettings; }

            set
            {
                _roofDesigns[_currentDesignIndex].DerateSettings = value;
                IsDirty = true;
                if (_combineDesignOutput)
                {
                    PropogateCurrentDerateSettings();
                }
            }
        }

        /// <summary>
        /// Same pattern as DerateSettings: the value belongs to the current design and is pushed to
        /// the others while designs are combined.
        /// </summary>
        [XmlIgnore]
        public SystemLosses SystemLosses
        {
            get { return _roofDesigns[_currentDesignIndex].SystemLosses; }

            set
            {
                _roofDesigns[_currentDesignIndex].SystemLosses = value;
                IsDirty = true;
                if (_combineDesignOutput)
                {
                    PropogateCurrentSystemLossSettings();
                }
            }
        }

        /// <summary>
        /// Per-design value with no propagation, even while CombineDesignOutput is on.
        /// </summary>
        [XmlIgnore]
        public WindowedAccess WindowedAccess
        {
            get { return _roofDesigns[_currentDesignIndex].WindowedAccess; }

            set
            {
                _roofDesigns[_currentDesignIndex].WindowedAccess = value;
                IsDirty = true;
            }
        }

        /// <summary>
        /// Changing the scheme does not mark the report dirty.
        /// </summary>
        public AngleEstimationScheme AngleEstimationScheme
        {
            get { return _angleEstimationScheme; }
            set { _angleEstimationScheme = value; }
        }

        /// <summary>
        /// Turning this on immediately copies the current design's derate and system-loss settings
        /// onto every other design. Turning it off leaves each design with whatever it currently
        /// holds.
        /// </summary>
        public bool CombineDesignOutput
        {
            get { return _combineDesignOutput; }
            set
            {
                IsDirty = true;
                _combineDesignOutput = value;
                if (_combineDesignOutput)
                {
                    PropogateCurrentDerateSettings();
                    PropogateCurrentSystemLossSettings();
                }
            }
        }

        /// <summary>
        /// Does nothing if the current design has no derate settings. Null slots and the current
        /// design are skipped, and each other design receives its own Clone, so no two designs
        /// share one settings object.
        /// </summary>
        private void PropogateCurrentDerateSettings()
        {
            var currentDesign = CurrentRoofDesign;
            var currentDerateSettings = currentDesign.DerateSettings;
            if (currentDerateSettings != null)
            {
                foreach (var design in RoofDesigns)
                {
                    if (design == null) { continue; }
                    if (currentDesign.Equals(design)) { continue; }

                    design.DerateSettings = (DerateSettings)currentDerateSettings.Clone();
                }
            }
        }

        /// <summary>
        /// Same rules as derate propagation, applied to SystemLosses.
        /// </summary>
        private void PropogateCurrentSystemLossSettings()
        {
            var currentDesign = CurrentRoofDesign;
            var currentSystemLosses = currentDesign.SystemLosses;
            if (currentSystemLosses != null)
            {
                foreach (var design in RoofDesigns)
                {
                    if (design == null) { continue; }
                    if (currentDesign.Equals(design)) { continue; }

                    design.SystemLosses = (SystemLosses)currentSystemLosses.Clone();
                }
            }
        }

        /// <summary>
        /// The getter returns a new array built from the slot collection. The setter, used when
        /// loading, copies the given array into slots 0 through its length minus 1 and leaves
        /// higher slots untouched.
        /// </summary>
        public RoofDesign[] RoofDesigns
        {
            get { 
                return _roofDesigns.ToArray();
            }
            set {
                for (int i = 0; i < value.Count(); i++)
                {
                    _roofDesigns[i] = value[i];
                }
            }
        }

        public ReportType ReportType
        {
            get
            {
                // Reports loaded without a type get a "PV" type on first read.
                if (_reportType == null)
                {
                    _reportType = new ReportType("PV");
                }
                return _reportType;
            }
            set { _reportType = value; }
        }

        /// <summary>
        /// Not serialized. Set by most setters and by the design, survey and equipment methods;
        /// cleared only by whoever assigns false.
        /// </summary>
        [XmlIgnore]
        public bool IsDirty
        {
            get { return _isDirty; }
            set { _isDirty = value; }
        }

        /// <summary>
        /// Whether or not to use CSI to generate output
        /// </summary>
        public bool UseCSI { get; set; }

        /// <summary>
        /// The data collected to generate CSI forms
        /// </summary>
        public CSIReportData CSIReportData { get; set; }

        /// <summary>
        /// Whether or not to reload all images
        /// </summary>
        [XmlIgnore]
        public bool ReanalyzeImages { get; set; }

        [XmlIgnore]
        public List<PluginPageDescription> PluginPages { get; set; }

        #endregion

        #endregion

        /// <summary>
        /// Required after deserialization. It snapshots the surveys, computes extreme temperatures
        /// for reports saved without them, and relinks each design to this report. It then relinks
        /// each survey and fixes its shade-distance references, and sizes the rectilinear view from
        /// the first survey's saved image.
        /// </summary>
        public void FixUpReferences()
        {
            var measurementUnitsDetermined = false;

            // ATTENTION: Copy the collection because not all values may be present.
            var surveys = new List<RoofImage>();
            foreach (var entry in Surveys)
            {
                surveys.Add(entry.Value);
            }

            // Keep old reports from not loading
            if (!ExtremeTemperatures.IsInitialized)
            {
                // May load weather data or run a PVWatts calculation, through the same lookup
                // order as ExtractExtremeTemperatures.
                ExtremeTemperatures = ExtractExtremeTemperatures(this);
            }

            foreach (var design in _roofDesigns)
            {
                if (design != null)
                {
                    // The back reference is set before the design's own fix-up, so that fix-up can
                    // reach the report.
                    design.Report = this;
                    design.FixUpReferences(this);
                }
            }

            foreach (var image in surveys)
            {
                image.Report = this;

                // Fix broken shade distance references
                image.ShadeDistanceInfo.FixUpReferences();

                // Only the first survey in enumeration order is examined. If it has no saved
                // rectilinear image, the dimensions are not set from any other survey.
                if (!measurementUnitsDetermined)
                {
                    measurementUnitsDetermined = true;
                    // Set the dimensions for fixing up the survey
                    var rectData = image.RectilinearData;
                    if (rectData != null && rectData.SavedRectilinearImage != null)
                    {
                        var testImage = rectData.SavedRectilinearImage.GetImage();
                        if (testImage != null)
                        {
                            // The location's latitude is passed along with the image.
                            Rectilinear.SetRectilinearDimensions(testImage, Location.Latitude);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Brings each design into line with the configuration's choice between system losses and
        /// derate settings. A design already in the target form stops the loop, so designs in later
        /// slots are not visited in that call.
        /// </summary>
        public void FixUpSystemLosses()
        {
            if (UserConfiguration.GetSingleton().UseSystemLosses)
            {
                // With system losses enabled, each visited design gets default system losses if it
                // has none, has its mismatch updated from its base equipment, and then has its
                // derate settings cleared.
                foreach (var design in _roofDesigns)
                {
                    if (design == null) continue;
                    // Make sure using derate settings is off
                    if (design.DerateSettings == null)
                    { break; }
                    // Now make sure settings are defaulted correctly
                    if (design.SystemLosses == null)
                    {
                        design.SystemLosses = SystemLosses.DefaultCategoriesClass;
                    }
                    design.SystemLosses.UpdateMismatch(design.BaseEquipment);
                    // Clearing derate settings is what makes a later call stop at this design.
                    design.DerateSettings = null;
                }
            }
            else
            {
                // With system losses disabled, each visited design gets the default derate
                // settings until the first design that already has derate settings.
                foreach (var design in _roofDesigns)
                {
                    if (design == null) continue;
                    // Make sure not using derate settings is off
                    if (design.DerateSettings != null)
                    { break; }
                    // Now make sure settings are defaulted correctly
                    design.DerateSettings = DerateSettings.DefaultDerateSettings;
                }
            }
        }

        #region IReport implementation

        /// <summary>
        /// Null when the location is not a CodedLocation, for example the default CityStateLocation
        /// fallback.
        /// </summary>
        CodedLocation IReport.CodedLocation => Location as CodedLocation;

        /// <summary>
        /// Counts the active surveys of the current design only.
        /// </summary>
        int IReport.TraceCount => CurrentRoofDesign.ActiveSurveys.Count;

        /// <summary>
        /// Builds a new array on each read from the current design's active surveys, leaving out
        /// null entries.
        /// </summary>
        ITrace[] IReport.Traces
        {
            get
            {
                var traces = new List<ITrace>();
                foreach (var tr in CurrentRoofDesign.ActiveSurveys)
                {
                    ITrace trace = tr.Value;    // RoofImage implements ITrace so this cast succeeds
                    if (trace != null)
                    {
                        traces.Add(trace);
                    }
                }

                return traces.ToArray();
            }
        }

        /// <summary>
        /// The localized name of the report type.
        /// </summary>
        string IReport.ReportType => ReportType != null ? ReportType.LocalizedTypeName : "[None]";

        /// <summary>
        /// Returns 24 hourly mean temperatures for one month from the station's yearly table. A
        /// missing table is first computed from weather data and stored on the station. If
        /// computing fails, a table of zeros is stored, so later calls return zeros instead of
        /// retrying.
        /// </summary>
        public double[] HourlyMeanAmbientDryBulbTemperature(Month month)
        {
            if (WeatherStation.YearlyTemperature == null)
            {
                // Attempt to *create* the data based on the weather data
                var weatherData = WeatherData(this);
                if (weatherData != null)
                {
                    try
                    {
                        var temperatures = ExtractYearlyTemperatures(weatherData);
                        WeatherStation.YearlyTemperature = temperatures;
                        // The month is cast to int to index the 12-row table.
                        return WeatherStation.YearlyTemperature[(int)month];
                    }
                    catch (Exception e)
                    {
                        // The error is logged and execution falls through to the zero-table
                        // fallback below.
                        Logger.LogException("Error trying to generate MeanAmbientDryBulbTemperature.  Will return null.", e);
                    }
                }
            }

            if (WeatherStation.YearlyTemperature == null)
            {
                // Twelve months of 24 hourly zeros.
                double[][] temperatures = new double[12][];
                for (var i = 0; i < temperatures.Length; i++)
                    temperatures[i] = new double[24];
                WeatherStation.YearlyTemperature = temperatures;
            }
            return WeatherStation.YearlyTemperature[(int)month];
        }

        /// <summary>
        /// Reads one month of the current design's aggregate actual-unshaded column. It returns 0
        /// when that month's data is missing or is not a single double value.
        /// </summary>
        double IReport.GetAggregateActualUnshadedSunHours(Month month)
        {
            var monthData = CurrentRoofDesign.GetAggregateColumnDataById(
                ActualUnshadedSolarRadiationCalculation.ColumnId).GetMonthData(month) as ColumnSingleMonthDataDouble;

            return monthData?.Value ?? 0;
        }

        /// <summary>
        /// Same as the unshaded case, using the shaded column.
        /// </summary>
        double IReport.GetAggregateActualShadedSunHours(Month month)
        {
            var monthData = CurrentRoofDesign.GetAggregateColumnDataById(
                ActualShadedSolarRadiationCalculation.ColumnId).GetMonthData(month) as ColumnSingleMonthDataDouble;

            return monthData?.Value ?? 0;
        }

        /// <summary>
        /// Finds the current design's aggregate column with the given id. It returns one string per
        /// month, followed by whichever of the three summary lines are present, or null when no
        /// column has that id.
        /// </summary>
        List<string> IReport.GetColumnDataById(Guid id)
        {
            foreach (var data in CurrentRoofDesign.AggregateColumnData)
            {
                if (data.ColumnId == id)
                {
                    var returnList = new List<string>();

                    foreach (var month in data.Data)
                    {
                        returnList.Add(month.ToString());
                    }

                    if (data.SummaryLine1 != null) returnList.Add(data.SummaryLine1.ToString());
                    if (data.SummaryLine2 != null) returnList.Add(data.SummaryLine2.Value);
                    if (data.SummaryLine3 != null) returnList.Add(data.SummaryLine3.Value);

                    return returnList;
                }
            }

            return null;
        }
        #endregion

        /// <summary>
        /// Rebuilt on each read. Column data from all non-null designs is grouped by column id, and
        /// each group is merged by that column's registered calculation. Ids with no registered
        /// calculation are dropped from the result.
        /// </summary>
        [XmlIgnore]
        public List<ColumnData> AggregateColumnData
        {
            get
            {
                var columns = new Dictionary<Guid, List<ColumnData>>();
                var returnData = new List<ColumnData>();

                WindowedAccess legacyWindowedAccess = null;

                foreach (var roofDesign in RoofDesigns)
                {
                    if (roofDesign != null)
                    {
                        // The first non-null design's windowed access is passed to every merge,
                        // whatever design each column came from.
                        if (legacyWindowedAccess == null)
                        {
                            legacyWindowedAccess = roofDesign.WindowedAccess;
                        }

                        var roofDesignColumnData = roofDesign.AggregateColumnData;
                        if (roofDesignColumnData != null)
                        {
                            foreach (var data in roofDesignColumnData)
                            {
                                if (columns.ContainsKey(data.ColumnId))
                                {
                                    columns[data.ColumnId].Add(data);
                                }
                                else
                                {
                                    var list = new List<ColumnData> { data };
                                    columns.Add(data.ColumnId, list);
                                }
                            }
                        }
                    }
                }
                // Output order follows the dictionary's enumeration of column ids.
                foreach (var kvp in columns)
                {
                    // kvp.Key = the ID of the column
                    // kvp.Value = A list of the column data
                    var columnDataList = kvp.Value;
                    var calculation = CalculationManager.GetCalculationById(kvp.Key);
                    if (calculation != null)
                    {
                        var roofDesignAggregated = calculation.CombineColumnData(
                            legacyWindowedAccess, columnDataList.ToArray(), ColumnCombineType.Default);
                        returnData.Add(roofDesignAggregated);
                    }
                }

                return returnData;
            }
        }

        /// <summary>
        /// Averages the altitude angle at each azimuth across all surveys. With two surveys whose
        /// altitudes at one azimuth are 10 and 20, the entry is 15. Each survey's collection is
        /// matched by position to RoofImage.AzimuthAngles and must not be longer than that list.
        /// </summary>
        [XmlIgnore]
        public AzimuthData[] AverageAzimuthDataCollection
        {
            get
            {
                var averageAngles = RoofImage.AzimuthAngles;

                var returnData = new AzimuthData[averageAngles.Length];
                for (int i = 0; i < returnData.Length; i++)
                {
                    var ad = new AzimuthData(averageAngles[i], 0);
                    returnData[i] = ad;
                }

                // Now combine them
                int countImages = _surveys.Count;
                foreach (var image in _surveys)
                {
                    var ri = image.Value;
                    for (int i = 0; i < ri.AzimuthDataCollection.Count; i++)
                    {
                        var ad = ri.AzimuthDataCollection[i];
                        returnData[i].AltitudeAngle += ad.AltitudeAngle;
                    }
                }

                // And average them
                foreach (var ad in returnData)
                {
                    // Divides by the number of surveys, including surveys that contributed fewer
                    // entries.
                    ad.AltitudeAngle /= countImages;
                }

                return returnData;
            }
        }

        /// <summary>
        /// Returns null when the current slot is empty.
        /// </summary>
        public string GetColumnDataString(Guid columnId, Month month)
        {
            if (CurrentRoofDesign != null)
            {
                return CurrentRoofDesign.GetColumnDataString(columnId, month);
            }
            return null;
        }

        public MeasurementUnits MeasurementUnits
        {
            get { return _measurementUnits; }
            // Changing units marks the report dirty.
            set
            {
                IsDirty = true;
                _measurementUnits = value;
            }
        }

        #region Multi-Designs

        /// <summary>
        /// Makes newIndex the current design, creating an empty design there first if the slot is
        /// empty. The previous design's equipment is read before switching, so the previous slot
        /// must hold a design. A new or existing design without an inverter or panel template
        /// inherits the one from the design being left.
        /// </summary>
        public void SwitchOrCreateNewDesign(int newIndex)
        {
            var oldEquipment = _roofDesigns[_currentDesignIndex].BaseEquipment;

            // Only an empty slot gets a new design; an existing design at newIndex is reused
            // unchanged.
            if (_roofDesigns[newIndex] == null)
            {
                var designToAdd = new RoofDesign
                {
                    Report = this
                };

                _roofDesigns[newIndex] = designToAdd;
                IsDirty = true;
            }

            _currentDesignIndex = newIndex;

            var newBaseEquipment = _roofDesigns[_currentDesignIndex].BaseEquipment;

            // Templates are copied only when missing, so a design that already has templates keeps
            // them.
            if (newBaseEquipment.InverterTemplate == null)
            {
                newBaseEquipment.InverterTemplate = oldEquipment.InverterTemplate;
                IsDirty = true;
            }

            if (newBaseEquipment.PanelTemplate == null)
            {
                newBaseEquipment.PanelTemplate = oldEquipment.PanelTemplate;
                IsDirty = true;
            }
        }

        /// <summary>
        /// Disposes the design and empties its slot; an empty slot is ignored. If no design
        /// remains, a fresh one is created in slot 0 and made current. Otherwise the current index
        /// is decremented when it equals the length of the design array.
        /// </summary>
        public void DeleteDesign(int indexToDelete)
        {
            var design = _roofDesigns[indexToDelete];

            if (design == null)
            {
                return;
            }

            design.Dispose();

            _roofDesigns[indexToDelete] = null;

            // Are there any designs?
            bool noDesigns = true;
            // Stops at the first remaining design.
            foreach (var roofDesign in _roofDesigns)
            {
                if (roofDesign != null)
                {
                    noDesigns = false;
                    break;
                }
            }

            // If we don't have any designs, we need to create an empty one
            if (noDesigns)
            {
                var designToAdd = new RoofDesign
                {
                    Report = this
                };

                _currentDesignIndex = 0;
                _roofDesigns[_currentDesignIndex] = designToAdd;
            }
            // If there are other designs left, move to one of the left if this is the last design
            else if (_currentDesignIndex == _roofDesigns.ToArray().Count())
            {
                _currentDesignIndex--;
            }

            IsDirty = true;
        }

        #endregion

        #region Serialized data

        /// <summary>
        /// The setter disposes every current survey, clears the dictionary, and then stores a Clone
        /// of each incoming image. The caller's image objects are not stored, and the old images
        /// must not be used afterwards.
        /// </summary>
        public SerialDictionary<string, RoofImage> Surveys
        {
            get { return _surveys; }
            set
            {
                // Clear out all data first
                foreach (var item in _surveys)
                {
                    item.Value.Dispose();
                }
                _surveys.Clear();

                // Now copy over the data from the new value
                foreach (var image in value)
                {
                    _surveys.Add(image.Key, (RoofImage)image.Value.Clone());
                }
            }
        }

        /// <summary>
        /// A new dictionary on each read, holding the same survey objects viewed as
        /// IProvideImageData. Adding to or removing from it does not change Surveys.
        /// </summary>
        [XmlIgnore]
        public Dictionary<string, IProvideImageData> Images
        {
            get
            {
                var dict = new Dictionary<string, IProvideImageData>();
                foreach (var kvp in _surveys)
                {
                    dict.Add(kvp.Key, kvp.Value);
                }
                return dict;
            }
        }

        #endregion

        #region Equipment Properties
        /// <summary>
        /// Move to a new, added inverter string
        /// </summary>
        /// <param name="inverterString">The inverter string to add modules to</param>
        /// <param name="selectedPanels">The modules to add in the correct order</param>
        public void MoveToNewInverterString(InverterString inverterString, IEnumerable<PanelLocation> selectedPanels)
        {
            // The panels are passed on in the order given, which the existing comment above
            // describes as significant.
            CurrentRoofDesign.EquipmentCollection.MoveToInverterString(inverterString, selectedPanels);
            IsDirty = true;
        }

        public void RemoveInverter(Guid inverterGuid)
        {
            // Guid.Empty removes every inverter in the current design rather than one.
            if (inverterGuid == Guid.Empty)
            {
                _roofDesigns[_currentDesignIndex].EquipmentCollection.RemoveAllInverters();
            }
            else
            {
                _roofDesigns[_currentDesignIndex].EquipmentCollection.RemoveInverter(inverterGuid);
            }

            IsDirty = true;
        }

        /// <summary>
        /// Flattens the strings of every inverter in the current design into a new list.
        /// </summary>
        [XmlIgnore]
        public IEnumerable<InverterString> InverterStringList => CurrentRoofDesign.AllInverters.SelectMany(
            inverterCharacteristics => inverterCharacteristics.InverterStrings).ToList();

        #endregion

        /// <summary>
        /// Sixty hertz until set or loaded.
        /// </summary>
        private GridFrequencyMask _gridFrequency = GridFrequencyMask.SixtyHertz;
        public GridFrequencyMask GridFrequency
        {
            get { return _gridFrequency; }
            set { _gridFrequency = value; IsDirty = true; }
        }

        /// <summary>
        /// 240 until set or loaded.
        /// </summary>
        private int _acOutputVoltage = 240;
        public int AcOutputVoltage
        {
            get { return _acOutputVoltage; }
            set { _acOutputVoltage = value; IsDirty = true; }
        }

        // Configuration/customer info
        public CustomerInfo CustomerInfo
        {
            get
            {
                return _customerInfo ?? (_customerInfo = new CustomerInfo());
            }
            set { _customerInfo = value; }
        }

        /// <summary>
        /// Returns the current design's saved workspace bounds when it has solar target data.
        /// Otherwise the default is 40 by 20 in feet mode, or the same values times 0.3048 (about
        /// 12.19 by 6.10) in metric mode. The setter does nothing without solar target data.
        /// </summary>
        [XmlIgnore]
        public RectangleF WorkspaceboundsInCm
        {
            get
            {
                if (_roofDesigns[_currentDesignIndex].SolarTargetSaveData != null)
                {
                    return _roofDesigns[_currentDesignIndex].SolarTargetSaveData.WorkspaceBoundsInCmUnits;
                }

                if (MeasurementUnits == MeasurementUnits.Feet)
                {
                    return new RectangleF(0, 0, 40, 20);
                }
                else
                {
                    return new RectangleF(0, 0, 40 * 0.3048F, 20 * 0.3048F);
                }
            }
            set
            {
                if (_roofDesigns[_currentDesignIndex].SolarTargetSaveData != null)
                {
                    _roofDesigns[_currentDesignIndex].SolarTargetSaveData.WorkspaceBoundsInCmUnits = value;
                }
            }
        }

        /// <summary>
        /// Not serialized. The report owns the image: assigning a new one disposes the previous
        /// one, and Dispose releases the last.
        /// </summary>
        [XmlIgnore]
        public Image BarChartImage
        {
            get { return _barChartImage; }
            set
            {
                if (_barChartImage != null)
                    _barChartImage.Dispose();

                _barChartImage = value;
            }
        }

        public bool ValidationError { get; set; }

        [XmlIgnore]
        public bool ConvertedSunpathTemplates { get; set; }

        /// <summary>
        /// Asks the slot collection for the next free design index.
        /// </summary>
        [XmlIgnore]
        public int GetNextAvailableDesignIndex => _roofDesigns.GetNextAvailableIndex;

        public void RestringInverters(int stringsPerInverter, int modulesPerString)
        {
            // Works on the current design only.
            _roofDesigns[_currentDesignIndex].EquipmentCollection.RestringInverters(stringsPerInverter, modulesPerString);
            IsDirty = true;
        }

        /// <summary>
        /// True as soon as any survey has a distance obstruction region with a distance greater
        /// than zero. Surveys with no shade distance info or regions are skipped.
        /// </summary>
        [XmlIgnore]
        public bool HasAdjustableImage
        {
            get
            {
                bool hasAdjustableImage = false;
                foreach (var image in Surveys)
                {
                    var roofImage = image.Value;
                    if (roofImage?.ShadeDistanceInfo?.DistanceObstructionRegions != null)
                    {
                        foreach (var region in roofImage.ShadeDistanceInfo.DistanceObstructionRegions)
                        {
                            if (region.Distance > 0)
                            {
                                hasAdjustableImage = true;
                                break;
                            }
                        } // End of Region foreach
                    } // End of valid data test

                    // Stops the outer loop once the inner loop has found a region.
                    if (hasAdjustableImage) break;
                } // End of image foreach

                return hasAdjustableImage;
            }
        }

        public void AddInverter(InverterCharacteristics inverter)
        {
            _roofDesigns[_currentDesignIndex].EquipmentCollection.AddInverter(inverter);
            IsDirty = true;
        }

        public void AddInverterString(Guid inverterGuid)
        {
            _roofDesigns[_currentDesignIndex].EquipmentCollection.AddInverterString(inverterGuid);
            IsDirty = true;
        }

        public void RemoveInverterString(Guid inverterStringGuid)
        {
            _roofDesigns[_currentDesignIndex].EquipmentCollection.RemoveInverterString(inverterStringGuid);
            IsDirty = true;
        }

        #region Copy and Paste
        /// <summary>
        /// Replaces the design at newIndex with a copy of the design at sourceIndex and returns the
        /// copy's base save data. It returns null without changes when both indexes are the same or
        /// the target slot is empty. It also returns null when the target is not the current
        /// design.
        /// </summary>
        public BaseSaveData CopyDesign(int sourceIndex, int newIndex)
        {
            if (sourceIndex == newIndex)
            {
                return null;
            }

            if (_roofDesigns[newIndex] == null)
            {
                return null;
            }

            // Are we copying to a different design?  Only the active design can be modified
            if (newIndex != _currentDesignIndex)
            {
                return null;
            }

            // The old target design is disposed before being replaced.
            _roofDesigns[newIndex].Dispose();

            var design = (RoofDesign)_roofDesigns[sourceIndex].Clone();

            // For example, a source named "East" gives a copy named "East copy".
            string copyDesignName = string.Format("{0} {1}", design.DesignName, "copy");
            design.DesignName = copyDesignName;

            // See if the new design has no panel location, or if they are inferred
            if (!design.DisableModuleLayout)
            {
                // Generate brand-new Guid-linked equipment for the new design
                var selectedPanels = design.SolarTargetSaveData.PanelLocations;
                // With module layout on, the copied equipment gets new Guids tied to the copied
                // panel locations, so the copy does not share equipment Guids with its source.
                design.EquipmentCollection.RegenerateEquipmentGuids(selectedPanels);
            }

            _roofDesigns[newIndex] = design;

            IsDirty = true;

            return design.BaseSaveData;
        }
        #endregion

        /// <summary>
        /// Reads tilt, azimuth and tilt mode from the current design's analysis settings. It then
        /// asks the sun-path generator for a template built for that view, the location and the
        /// weather data.
        /// </summary>
        public TemplateReference GetTemplateReference(ImageType viewMode)
        {
            var analysisSettings = CurrentRoofDesign.AnalysisSettings;
            double tilt = analysisSettings.Tilt;
            WellKnownTiltUse wellKnownTiltUse = analysisSettings.WellKnownTiltUse;
            TiltMode tiltMode = analysisSettings.TiltMode;
            double azimuth = analysisSettings.Azimuth;

            if (WeatherStation == null)
            {
                return null;
            }
            // May load or build weather data, depending on WeatherDataSource.
            var weatherData = WeatherData(this);

            // At this point there should be a local file to load
            return SunPathGenerator.GetTemplateReference(viewMode, Location, weatherData, tiltMode, 
                wellKnownTiltUse, tilt, azimuth).SunpathTemplate;
        }

        public void ModifyInverter(Guid inverterGuid, InverterCharacteristics newInverterInfo)
        {
            CurrentRoofDesign.EquipmentCollection.ModifyInverter(inverterGuid, newInverterInfo);
            IsDirty = true;
        }

        #region IDisposable Support

        /// <summary>
        /// Dispose(false) only sets the disposed flag. Surveys, designs and the chart image are
        /// released only by an explicit Dispose().
        /// </summary>
        ~RoofReport()
        {
            // Finalizer calls Dispose(false)
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            // The finalizer is not needed once resources have been released.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases surveys, then designs, then the chart image, and finally records that disposal
        /// has happened.
        /// </summary>
        private void Dispose(bool isDisposing)
        {
            if (_alreadyDisposed) return;

            if (isDisposing)
            {
                foreach (var item in _surveys)
                {
                    item.Value.Dispose();
                }

                if (_roofDesigns != null)
                {
                    _roofDesigns.Dispose();
                }

                if (BarChartImage != null)
                {
                    BarChartImage.Dispose();
                    BarChartImage = null;
                }
            }
            _alreadyDisposed = true;
        }
        #endregion  // End of IDisposable Support

        #region Multi-Design

        /// <summary>
        /// Delegates the lookup to the slot collection.
        /// </summary>
        public int GetDesignIndex(RoofDesign roofDesign)
        {
            return _roofDesigns.GetIndex(roofDesign);
        }

        #endregion  // End of Multi-design support

        /// <summary>
        /// Report-wide store of inverters shared between designs, keyed by inverter Guid. Each
        /// design lists the Guids it uses in its BaseEquipment.MultiDesignInverters. Created
        /// lazily, so it is never null when read.
        /// </summary>
        public SerialDictionary<Guid, InverterCharacteristics> MultiDesignInverters
        {
            get
            {
                if (_multiDesignInverters == null)
                {
                    _multiDesignInverters = new SerialDictionary<Guid, InverterCharacteristics>();
                }
                return _multiDesignInverters;
            }
            set { _multiDesignInverters = value; }
        }

        /// <summary>
        /// Promotes an inverter to the shared store, marking its display data as multi-design. The
        /// first design that holds it as a single-design inverter has it reclassified. The Guid is
        /// added to the current design's list if missing. Repeating the call adds no duplicates.
        /// </summary>
        public void ReclassifyAsMultiDesignInverter(InverterCharacteristics inverter)
        {
            if (!MultiDesignInverters.ContainsKey(inverter.Guid))
            {
                if (inverter.InverterDisplayData == null)
                {
                    inverter.InverterDisplayData = new InverterDisplayData();
                }
                inverter.InverterDisplayData.MultiDesignInverter = true;
                MultiDesignInverters.Add(inverter.Guid, inverter);
            }

            foreach (var design in RoofDesigns)
            {
                if ((design != null) && design.BaseEquipment.HasSingleDesignInverter(inverter.Guid))
                {
                    design.BaseEquipment.ReclassifyInverterAsMultiDesign(inverter.Guid);
                    // Only the first design holding it as a single-design inverter is converted.
                    break;
                }
            }

            if (!CurrentRoofDesign.BaseEquipment.MultiDesignInverters.Contains(inverter.Guid))
            {
                CurrentRoofDesign.BaseEquipment.MultiDesignInverters.Add(inverter.Guid);
            }

            IsDirty = true;
        }

        /// <summary>
        /// Cleans up the shared store. Empty strings are pruned from every stored inverter. An
        /// inverter referenced by no design is dropped, and one referenced by exactly one design is
        /// moved back into that design as a single-design inverter. Inverters referenced by two or
        /// more designs stay shared.
        /// </summary>
        public void ReclassifySingleMultiDesignInverters()
        {
            var invertersToRemove = new List<InverterCharacteristics>();
            // Maps each inverter to the one design index that references it.
            var invertersToMove = new Dictionary<InverterCharacteristics, int>();
            foreach (var inverter in MultiDesignInverters.Values)
            {
                RemoveEmptyStrings(inverter);

                var inverterReferences = FindInverterReferences(inverter);
                switch (inverterReferences.Count)
                {
                    case 0:
                        invertersToRemove.Add(inverter);
                        IsDirty = true;
                        break;
                    case 1: // Only one reference, move it
                        invertersToMove.Add(inverter, inverterReferences[0]);
                        IsDirty = true;
                        break;
                }
            }

            // Removal is deferred until after the loop, because removing entries from
            // MultiDesignInverters while enumerating its Values would throw.
            foreach (var inverter in invertersToRemove)
            {
                MultiDesignInverters.Remove(inverter.Guid);
            }

            foreach (var kvpInverter in invertersToMove)
            {
                var inverter = kvpInverter.Key;
                MultiDesignInverters.Remove(inverter.Guid);
                var index = kvpInverter.Value;
                // The design takes the inverter back before its Guid is stripped from every
                // design's shared list.
                _roofDesigns[index].BaseEquipment.ReclassifyInverterAsSingleDesign(inverter);
                RemoveMultiDesignInverterReference(inverter.Guid);
            }
        }

        /// <summary>
        /// Removes the Guid from each design's list of multi-design inverters.
        /// </summary>
        private void RemoveMultiDesignInverterReference(Guid guid)
        {
            var designs = _roofDesigns.ToArray();
            foreach (var design in designs)
            {
                if (design.BaseEquipment.MultiDesignInverters.Contains(guid))
                {
                    design.BaseEquipment.MultiDesignInverters.Remove(guid);
                }
            }
        }

        /// <summary>
        /// Returns the distinct positions, in the design array, of designs whose multi-design list
        /// contains this inverter's Guid.
        /// </summary>
        private List<int> FindInverterReferences(InverterCharacteristics inverter)
        {
            var refList = new List<int>();
            var stringRefCount = new Dictionary<Guid, int>();
            foreach (var inverterString in inverter.InverterStrings)
            {
                stringRefCount.Add(inverterString.Guid, 0);
            }

            var designs = _roofDesigns.ToArray();

            for (var i = 0; i < designs.Length; i++)
            {
                foreach (var ininv in designs[i].BaseEquipment.MultiDesignInverters)
                {
                    if ((inverter.Guid == ininv) &&
                        !refList.Contains(i))
                        refList.Add(i);
                }
            }
            return refList;
        }

        /// <summary>
        /// Drops strings with no modules. They are collected first so the inverter's string
        /// collection is not changed while it is being enumerated.
        /// </summary>
        private static void RemoveEmptyStrings(InverterCharacteristics inverter)
        {
            var stringsToRemove = new List<InverterString>();
            foreach (var str in inverter.InverterStrings)
            {
                if (str.ModulesInString.Count == 0)
                {
                    stringsToRemove.Add(str);
                }
            }
            foreach (var str in stringsToRemove)
            {
                inverter.InverterStrings.Remove(str);
            }
        }

        /// <summary>
        /// Returns null when the Guid is not in the store. A stored inverter without display data
        /// gets new display data marked as multi-design.
        /// </summary>
        public InverterCharacteristics GetMultiDesignInverter(Guid inverterGuid)
        {
            if (MultiDesignInverters.ContainsKey(inverterGuid))
            {
                var inverter = MultiDesignInverters[inverterGuid];
                if (inverter.InverterDisplayData == null)
                {
                    inverter.InverterDisplayData = new InverterDisplayData {MultiDesignInverter = true};
                }

                return inverter;
            }

            return null;
        }

        #region Survey Manager, ATTENTION: based on Thinner XML

        /// <summary>
        /// Renames a survey key in the other designs after Surveys has been re-keyed. It acts only
        /// when the keys differ and the old key is no longer in Surveys. The current design is not
        /// changed here.
        /// </summary>
        public void UpdateSurveyReferences(string oldKey, string newKey)
        {
            if (!oldKey.Equals(newKey) && !Surveys.ContainsKey(oldKey))
            {
                //Fix designs
                foreach (var design in RoofDesigns)
                {
                    if (!CurrentRoofDesign.Equals(design))
                    {
                        // A design without module layout has its survey places on its system
                        // picture, not on a solar target.
                        if (design.DisableModuleLayout)
                        {
                            var points = design.SystemPictureLayout?.LayoutDataPoints;
                            // The point moves to the new key only if it was found under the old
                            // key and that entry was removed.
                            if (points != null && points.TryGetValue(oldKey, out var point) && points.Remove(oldKey))
                                points.Add(newKey, point);
                            continue;
                        }
                        // A linear scan checks the key before the indexer reads the value.
                        bool found = false;
                        var unusedKeys = design.SolarTargetSaveData.SurveyLocations;

                        foreach (var keyvalue in unusedKeys)
                        {
                            if (keyvalue.Key.Equals(oldKey))
                            {
                                found = true;
                                break;
                            }
                        }
                        // The location value is re-added under the new key once the old entry has
                        // been removed.
                        if (found)
                        {
                            var value = unusedKeys[oldKey];
                            if (unusedKeys.Remove(oldKey))
                                unusedKeys.Add(newKey, value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns false for a null, empty or unknown key. Otherwise it removes the key from the
        /// designs' survey locations, disposes the image, removes it from Surveys, and marks the
        /// report dirty.
        /// </summary>
        public bool SurveyManagerDelete(string key)
        {
            if (!string.IsNullOrEmpty(key) && Surveys.ContainsKey(key))
            {
                RemoveAllSurveyReferences(key);

                Surveys[key].Dispose();
                Surveys.Remove(key);

                IsDirty = true;

                return true;
            }
            return false;
        }

        private void RemoveAllSurveyReferences(string key)
        {
            foreach (var design in RoofDesigns)
            {
                // A design without module layout has no solar target; its ActiveSurveys drops
                // the name of a deleted survey.
                if (design.DisableModuleLayout)
                    continue;
                // Removes the key from this design's solar target survey locations when it is
                // present.
                bool found = false;
                var unusedKeys = design.SolarTargetSaveData.SurveyLocations;

                foreach (var keyvalue in unusedKeys)
                {
                    if (keyvalue.Key.Equals(key))
                    {
                        found = true;
                        break;
                    }
                }
                if (found)
                {
                    unusedKeys.Remove(key);
                }
            }
        }

        /// <summary>
        /// True when any design's base save data reports the survey key as used.
        /// </summary>
        public bool SurveyReferencedInAnyDesign(string key)
        {
            foreach (var design in RoofDesigns)
            {
                if (design.BaseSaveData.IsSurveyUsed(key))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Adds a survey under a unique key and returns that key, or an empty string for a null
        /// image. The image's own key is tried first. If it is taken, numbered keys starting at 2
        /// are tried: with "Roof" and "Roof2" taken, the survey is stored as "Roof3".
        /// </summary>
        public string SurveyManagerAdd(RoofImage roofImage)
        {
            string key = string.Empty;

            if (roofImage != null)
            {
                string procKey = roofImage.Key;
                int index = 1;
                while (Surveys.ContainsKey(procKey))
                {
                    // The pre-increment makes the first numbered candidate the key plus 2. The
                    // search gives up with an empty string once the counter passes 1,000,000.
                    procKey = roofImage.Key + ++index;
                    if (index > 1000000) return string.Empty; //error
                }

                Surveys.Add(procKey, roofImage);
                key = procKey;

                // The image is renamed only when a numbered key was used, so its Key matches its
                // dictionary key.
                if (index > 1)
                    roofImage.Key = procKey;

                IsDirty = true;
            }
            return key;
        }

        #endregion

    }
}
