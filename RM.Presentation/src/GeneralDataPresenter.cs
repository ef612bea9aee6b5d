/*
 * Binds the general-data view of a roof report to that report and to the location plugins. The
 * constructor copies the report's values into the view. It then builds the location method list,
 * which holds a latitude/longitude entry followed by one entry per plugin, and restores the saved
 * location, weather source and extreme temperatures. User events (index or lat/long changes,
 * plugin callbacks, weather source or temperature override changes) update _location,
 * _declination, _selectedWeatherStation and _extremeTemperatures. UpdateLocation then validates
 * and UpdateLocationView redraws. The presenter passes itself as IWeatherData to
 * ExtractExtremeTemperatures, so station and location must be set before temperatures are
 * re-extracted. Reading GeneralReturnData collects the edits and also saves user configuration.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Threading;
using DevExpress.XtraEditors;
using BradaVik;
using BradaVik.CSITool;
using BrinoTra.Plugin.Interfaces;
using BrinoTra.Plugin.Types;
using BrinoTra.Types;
using static BrinoTra.Types.GeneralHelpers;
using BrinoTra.Types.Interfaces;
using BrinoTra.Types.NasaWeather;
using BrinoTra.Types.PVWatts;
using BrinoTra.Types.Serialization;
using BrinoTra.Forms.Resources;

namespace RM.Presentation {
    /// <summary>
    /// Implements IWeatherData so that ExtractExtremeTemperatures(this) reads the weather source,
    /// station, location and user data as this presenter currently holds them.
    /// </summary>
    public class GeneralDataPresenter : IWeatherData {
        #region Data Members
        /// <summary>
        /// True only while SetLocationEntryType pushes a saved code into a plugin, so that
        /// LocationUpdateDelegate ignores any callback raised by that assignment instead of
        /// resetting the station and temperature override.
        /// </summary>
        private bool _ignoreEvent;

        ///<summary>
        /// The view that I'm binding to.
        ///</summary>
        private readonly IGeneralDataView _view;

        ///<summary>
        /// The report data to work with.
        ///</summary>
        private readonly IProvideReportData _reportData;

        /// <summary>
        /// The current location.
        /// </summary>
        private CodedLocation _location;

        /// <summary>
        /// The declination for the location.
        /// </summary>
        private DeclinationData _declination;

        /// <summary>
        /// The currently selected weather station (null if weather source is not balanced database).
        /// </summary>
        private WeatherStation _selectedWeatherStation;

        /// <summary>
        /// The currently selected temperature data (will never be null).
        /// </summary>
        private ExtremeTemperatures _extremeTemperatures;

        /// <summary>
        /// Holds location list box entry data.  Null object is always first (lat/long entry).
        /// </summary>
        private readonly List<LocationListBoxEntries> _comboBoxEntries;

        /// <summary>
        /// The currently selected index.  Will never be less than 0.
        /// </summary>
        private int _selectedLocationIndex;

        //The CSI tool
        private readonly CSITool _csiTool;
        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="view">view to bind to.</param>
        /// <param name="reportData">that provided the data to fill in the controls.</param>
        public GeneralDataPresenter(IGeneralDataView view, IProvideReportData reportData) {
            // Index i in this list matches index i of the view's location method combo box, and
            // index 0 is always the latitude/longitude entry with no plugin or panel.
            _comboBoxEntries = new List<LocationListBoxEntries>();

            _view = view;
            _reportData = reportData;
            // The cast requires the supplied report data to be a RoofReport, and an
            // InvalidCastException is thrown otherwise; title, notes, CSI data, weather data and
            // customer info are read from it.
            RoofReport roofReport = (RoofReport)_reportData;
            view.ReportDate = _reportData.ReportDate;
            view.ReportName = roofReport.Title;
            view.Notes = roofReport.Notes;
            _csiTool = new CSITool();
            //Set up cached location choices
            _comboBoxEntries.Clear();
            // Entry 0 has only a display string, which is why LocationPlugin and
            // SetLocationEntryType treat index 0 as the lat/long case and start plugin searches at
            // 1.
            LocationListBoxEntries entry = new LocationListBoxEntries();
            entry.EntryString = TextMessages.LatitudeLongitude;
            _comboBoxEntries.Add(entry);     //always add regardless
            // The strings are collected in the same order as _comboBoxEntries, so the combo box
            // indexes line up with the entry list.
            List<string> comboEntryStrings = new List<string>(new[] { entry.EntryString });
            // Each location plugin supplies its input panel and receives LocationUpdateDelegate as
            // the callback for locations it resolves, and returning true from the lambda keeps the
            // iteration going over all plugins.
            SPFAPluginProvider.ForEachLocationPlugin(plugin => {
                                                                   PanelControl panel = plugin.GetLocationPanel(LocationUpdateDelegate);
                                                                   entry = new LocationListBoxEntries();
                                                                   entry.EntryString = plugin.GetPluginName;
                                                                   entry.Plugin = plugin;
                                                                   entry.Panel = panel;
                                                                   _comboBoxEntries.Add(entry);
                                                                   comboEntryStrings.Add(entry.EntryString);
                                                                   return true;        //keep iterating
                                                               }
                );
            view.RefillLocationMethodComboBox(comboEntryStrings.ToArray());

            view.UtilityVoltage = reportData.AcOutputVoltage;
            view.GridFrequency = reportData.GridFrequency;
            view.ElectricCost = (decimal)reportData.ElectricCost;
            // When the report uses CSI, the utility list is refilled before the saved utility type
            // is selected, so the saved value is among the listed choices; otherwise the CSI
            // option is hidden.
            if (roofReport.UseCSI) {
                view.UseCsi = true;
                //process
                UpdateCSIUtilityComboBox();
                CSIReportData csiReportData = roofReport.CSIReportData;

                view.CSIUtilityType = csiReportData.UtilityType;
                view.CSICustomerType = csiReportData.CustomerType;
                view.CSIIncentiveType = csiReportData.IncentiveType;
                view.MountingMethod = csiReportData.MountingMethod;
            } else {
                view.UseCsiVisible = false;
            }
            // The as cast yields null when the report's location is not a CodedLocation, and that
            // null sends construction into the branch that builds a lat/long location.
            _location = roofReport.Location as CodedLocation;

            view.WeatherDataSource = roofReport.WeatherDataSource;
            // These assignments must run before SetLocationEntryType below, because that call
            // reaches UpdateLocationView, which dereferences _extremeTemperatures. Only the
            // EnergyPlus branch, which also takes any unknown source through default, keeps a
            // weather station; NASA and user-provided sources leave it null.
            switch (view.WeatherDataSource) {
                case WeatherDataSource.NASASSE:
                    _selectedWeatherStation = null;
                    _extremeTemperatures = roofReport.ExtremeTemperatures;
                    break;
                case WeatherDataSource.EnergyPlusWeatherStation:
                default:
                    _selectedWeatherStation = roofReport.WeatherStation.DeepCopy();
                    _extremeTemperatures = roofReport.ExtremeTemperatures;
                    break;
                case WeatherDataSource.UserProvided:
                    _selectedWeatherStation = null;
                    _extremeTemperatures = roofReport.ExtremeTemperatures;
                    // For user-provided data the daily values and description are also put into
                    // the view, and UpdateLocationView later shows that description as the weather
                    // information.
                    view.UserProvidedDailyWeatherData = roofReport.UserProvidedDailyWeatherData;
                    view.UserProvidedDataDescription = roofReport.UserProvidedDataDescription;

                    break;
            }
            // A stored coded location selects the combo entry whose text contains its CodeType.
            // For a plugin entry the code is pushed into the plugin and validated, so any error
            // marker appears at load time.
            if (_location != null) {
                UpdateDeclination(_location);
                SetLocationEntryType(_location.CodeType);
                //Check the code
                if (_selectedLocationIndex > 0) {
                    ILocationPlugin plugin = LocationPlugin(_selectedLocationIndex);
                    if (plugin != null) {
                        plugin.LocationCode = _location.Code;
                        ValidateLocation();
                    }
                }
            } else {
                // Without a stored coded location, one is built from the report's plain latitude
                // and longitude. The input method last saved in user configuration picks the combo
                // entry, and index 0 is used if no entry text contains it.
                _location = new CodedLocation(null, "Latitude/Longitude", null, null, null, reportData.Location.Latitude, reportData.Location.Longitude);
                UpdateDeclination(_location);
                string locationTypeStr = UserConfiguration.GetSingleton().LocationInputType;
                SetLocationEntryType(locationTypeStr);
            }

            //Update all the controls
            view.MeasurementUnits = roofReport.MeasurementUnits;
            // The cost label uses the current culture's currency symbol, so a "$" symbol gives
            // "($/" followed by the kWh text and ")".
            NumberFormatInfo format = Thread.CurrentThread.CurrentCulture.NumberFormat;
            view.CostUnitLabel = "(" + format.CurrencySymbol + "/" + TextMessages.kWh + ")";
            view.CustomerInfo = roofReport.CustomerInfo;
            // This final refresh runs after the units and customer info are set and redraws
            // everything for the chosen entry, even though SetLocationEntryType above already
            // refreshed once.
            UpdateLocation(_selectedLocationIndex);
        }

        //Gets the declination data for the specified location.
        private void UpdateDeclination(ExactLocation location) {
            // A null location clears the declination, which UpdateLocationView then shows as an
            // empty message.
            if (location == null) {
                _declination = null;
                return;
            }
            // The declination is computed for today's date, so the same coordinates can give a
            // slightly different value on another day.
            _declination = Geomag70.GetDeclination(DateTime.Now, location.Latitude, location.Longitude);
        }

        /// <summary>
        /// Gets the current code location.
        /// </summary>
        public CodedLocation CodedLocation { get { return _location; } }

        /// <summary>
        /// Gets a value indicating whether this is a valid CSI location.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance is CSI location; otherwise, <c>false</c>.
        /// </value>
        public bool IsCSILocation { get { return _csiTool.IsCSILocation(_location); } }

        /// <summary>
        /// Gets a GeneralReturnData object that represents the data
        /// </summary>
        public GeneralReturnData GeneralReturnData {
            get {
                // Reading this property has side effects: it writes the view's temperatures into
                // _extremeTemperatures, saves the user configuration, sets
                // UserConfigDb.UtilityVoltage and clears the PVWatts cache.
                GeneralReturnData roofReport = new GeneralReturnData();

                roofReport.ReportDate = _view.ReportDate;
                roofReport.ReportName = _view.ReportName;
                roofReport.Notes = _view.Notes;

                // The view's min/max boxes hold Fahrenheit when the report uses Feet and Celsius
                // otherwise, so the values are written into the matching pair of fields.
                if (_reportData.MeasurementUnits == MeasurementUnits.Feet) {
                    _extremeTemperatures.MinTemperatureInF = _view.MinTemperature;
                    _extremeTemperatures.MaxTemperatureInF = _view.MaxTemperature;
                } else {
                    _extremeTemperatures.MinTemperatureInC = _view.MinTemperature;
                    _extremeTemperatures.MaxTemperatureInC = _view.MaxTemperature;
                }
                // The returned object receives the result of Clone rather than the presenter's own
                // temperature instance.
                roofReport.ExtremeTemperatures = (ExtremeTemperatures)_extremeTemperatures.Clone();

                roofReport.WeatherStation = _selectedWeatherStation;
                roofReport.WeatherDataSource = _view.WeatherDataSource;

                roofReport.UserProvidedDailyWeatherData = _view.UserProvidedDailyWeatherData;
                roofReport.UserProvidedDataDescription = _view.UserProvidedDataDescription;

                roofReport.CodedLocation = _location;
                roofReport.UtilityCost = _view.ElectricCost;
                roofReport.GridFrequency = _view.GridFrequency;
                roofReport.UtilityVoltage = _view.UtilityVoltage;
                // The report type is "CSI" with a new CSIReportData built from the view, or "PV"
                // otherwise, in which case CSIReportData is left unset.
                if (_view.UseCsi) {
                    roofReport.ReportType = new ReportType("CSI");
                    roofReport.UseCSI = true;
                    CSIReportData csiData = new CSIReportData();
                    csiData.CustomerType = _view.CSICustomerType;
                    csiData.UtilityType = _view.CSIUtilityType;
                    csiData.IncentiveType = _view.CSIIncentiveType;
                    csiData.MountingMethod = _view.MountingMethod;
                    roofReport.CSIReportData = csiData;
                }
                else {
                    roofReport.ReportType = new ReportType("PV");
                }
                //Update the configuration file.
                UserConfiguration config = UserConfiguration.GetSingleton();
                // This range check only guards the list lookup; when a location exists, the
                // entries below overwrite LocationInputType.
                if (_selectedLocationIndex >= 0 && _selectedLocationIndex < _comboBoxEntries.Count) {
                    config.LocationInputType = _comboBoxEntries[_selectedLocationIndex].EntryString;
                }
                if (_location != null) {
                    config.LocationCode = _location.Code;
                    // Index 0 stores the lat/long text as the input type, while a plugin index
                    // stores the location's CodeType, which SetLocationEntryType(string) later
                    // matches against entry text by Contains. Both paths also store the
                    // coordinates as the default latitude and longitude.
                    if (_selectedLocationIndex == 0) {
                        config.LocationInputType = TextMessages.LatitudeLongitude;
                        config.DefaultLatitude = _location.Latitude;
                        config.DefaultLongitude = _location.Longitude;
                    } else if (_selectedLocationIndex != -1) {
                        config.LocationInputType = _location.CodeType;
                        config.DefaultLatitude = _location.Latitude;
                        config.DefaultLongitude = _location.Longitude;
                        config.LocationCode = _location.Code;
                    }
                }
                config.Save();
                roofReport.CustomerInfo = _view.CustomerInfo;
                // The utility voltage is also kept in UserConfigDb, and the PVWatts cache is
                // cleared so later calculations do not reuse data computed for the previous
                // settings.
                UserConfigDb.UtilityVoltage = _view.UtilityVoltage;
                PVWattsCalculator.ClearDataCache();
                return roofReport;
            }
        }

        /// <summary>
        /// The combo box selection index changed.
        /// </summary>
        /// <param name="index">index of the new selection</param>
        public void LocationIndexChanged(int index) {
            // Switching entries selects and resolves the new location first, then picks the
            // station closest to that location, and finally validates and redraws.
            SetLocationEntryType(index);
            ResetToClosestWeatherStation();
            UpdateLocation(index);
        }

        /// <summary>
        /// The latitude/longitude text changed.
        /// </summary>
        public void LatitudeLongitudeChanged() {
            // Editing coordinates hides the CSI option and drops any manual temperature override.
            // A user-chosen station (Override set) is kept, and otherwise the closest station is
            // picked after the coordinates validate. typing=true leaves the latitude/longitude
            // boxes as typed.
            _view.UseCsiVisible = false;
            _extremeTemperatures.Override = false;
            if (ValidateLatLong()) {
                if (_selectedWeatherStation == null || !_selectedWeatherStation.Override) {
                    ResetToClosestWeatherStation();
                }
                UpdateLocationView(true);
            }
        }

        /// <summary>
        /// Something in location changed (index or lat/lon).
        /// </summary>
        /// <param name="selectedLocationIndex">new index</param>
        private void UpdateLocation(int selectedLocationIndex) {
            // The validation result is ignored here; validation only sets error markers and
            // possibly _location, and the view is redrawn whether or not the input was valid.
            ValidateLocation(selectedLocationIndex);

            UpdateLocationView();
        }

        /// <summary>
        /// Update the view.
        /// </summary>
        /// <param name="typing">true while the user types the latitude/longitude, whose boxes then keep what is typed.</param>
        private void UpdateLocationView(bool typing = false) {
            //Update declination
            if (_declination == null) {
                // Both the declination and the location messages are cleared when no value is
                // known.
                _view.MsgDeclination = string.Empty;
            } else {
                _view.MsgDeclination = _declination.ToCurrentCultureString();
            }

            //Update the location declination text
            if (_location == null) {
                _view.MsgCityAndState = string.Empty;
                _view.MsgLatitude = string.Empty;
                _view.MsgLongitude = string.Empty;
                _view.MsgWeatherDataInformation = TextMessages.NotConfigured;
                // Without a location, the method returns before the weather information and
                // temperatures are recalculated, so those controls keep their earlier values.
                return;
            } else {
                // City and state are shown only when both are present. Otherwise the lat/long text
                // is shown, as for every location built by ValidateLatLong, which leaves city and
                // state empty.
                _view.MsgCityAndState = (String.IsNullOrEmpty(_location.City) || string.IsNullOrEmpty(_location.State)) ? TextMessages.LatLongSpecified
                                            : string.Format(CultureInfo.CurrentCulture, "{0}, {1}", _location.City, _location.State);
                // The "0.####" format keeps at most four decimals and drops trailing zeros, so
                // 37.774929 becomes "37.7749" and 12.5 becomes "12.5".
                string latitude = _location.Latitude.ToString("0.####", CultureInfo.CurrentCulture);
                string longitude = _location.Longitude.ToString("0.####", CultureInfo.CurrentCulture);
                _view.MsgLatitude = latitude;
                _view.MsgLongitude = longitude;
                // While typing, the latitude and longitude boxes are not rewritten, so
                // reformatting does not interfere with the user's input; only the read-only labels
                // change.
                if (!typing) {
                    _view.Latitude = latitude;
                    _view.Longitude = longitude;
                }
            }

            RoofReport reportData = (RoofReport)_reportData;
            switch (_view.WeatherDataSource) {
                case WeatherDataSource.EnergyPlusWeatherStation:
                    if (_selectedWeatherStation != null) {
                        double distance;
                        string distanceStr;
                        string elevationStr;
                        // Distance and elevation follow UserConfigDb.UseMetricUnits rather than
                        // the report's MeasurementUnits. Distance uses two decimals and elevation
                        // none, so 12.3456 km shows as "12.35" and 123.6 m as "124" in a culture
                        // using "." as the decimal separator.
                        if (UserConfigDb.UseMetricUnits) {
                            distance = _selectedWeatherStation.KilometersFrom(_location);
                            distanceStr = distance.ToString("n2", CultureInfo.CurrentCulture) + " " + TextMessages.Kilometers;
                            elevationStr = _selectedWeatherStation.ElevationMetric.ToString("n0", CultureInfo.CurrentCulture) + " " + TextMessages.Meters;
                        } else {
                            distance = _selectedWeatherStation.MilesFrom(_location);
                            distanceStr = distance.ToString("n2", CultureInfo.CurrentCulture) + " " + TextMessages.Miles;
                            elevationStr = _selectedWeatherStation.ElevationEnglish.ToString("n0", CultureInfo.CurrentCulture) + " " + TextMessages.Feet;
                        }
                        StringBuilder status;
                        // A station chosen by the user instead of the closest one gets an extra
                        // first line marking the override.
                        if (_selectedWeatherStation.Override) {
                            status = new StringBuilder(string.Format("(Override closest station){0}", Environment.NewLine));
                        } else {
                            status = new StringBuilder(string.Empty);
                        }
                        // The text is built as city, state and country on the first line, followed
                        // by lines for elevation, distance, latitude and longitude, and source.
                        status.AppendFormat(CultureInfo.CurrentCulture,
                            "{0}, {1}, {2}" + Environment.NewLine + TextMessages.Elevation + " {3}" + Environment.NewLine + TextMessages.DistanceWC + " {4}" + Environment.NewLine +
                            TextMessages.Lat + " {5}" + "  " + TextMessages.Long + " {6}" + Environment.NewLine + TextMessages.SourceWC + " {7}",
                            _selectedWeatherStation.City, _selectedWeatherStation.State, _selectedWeatherStation.Country, elevationStr, distanceStr,
                            _selectedWeatherStation.Latitude.ToString("n2", CultureInfo.CurrentCulture),
                            _selectedWeatherStation.Longitude.ToString("n2", CultureInfo.CurrentCulture),
                            _selectedWeatherStation.Source);
                        _view.MsgWeatherDataInformation = status.ToString();
                    } else {
                        _view.MsgWeatherDataInformation = TextMessages.NotConfigured;
                    }
                    break;
                case WeatherDataSource.NASASSE:
                    // For NASA SSE data the description text comes from NasaWeather for the
                    // current location rather than from a station.
                    string status2 = NasaWeather.WeatherDataSourceText(_location);
                    _view.MsgWeatherDataInformation = status2;
                    break;
                case WeatherDataSource.UserProvided:
                    _view.MsgWeatherDataInformation = _view.UserProvidedDataDescription;
                    break;
            }
            double minimum, maximum;
            // Unless the user has overridden them, temperatures are re-extracted from the current
            // weather data on every redraw, and a manual override keeps the user's values.
            if (!_extremeTemperatures.Override) {
                _extremeTemperatures = reportData.ExtractExtremeTemperatures(this);
            }
            // The displayed pair follows the report's MeasurementUnits, Fahrenheit for Feet and
            // Celsius otherwise, matching how GeneralReturnData reads the boxes back.
            if (reportData.MeasurementUnits == MeasurementUnits.Feet) {
                minimum = _extremeTemperatures.MinTemperatureInF;
                maximum = _extremeTemperatures.MaxTemperatureInF;
            } else {
                minimum = _extremeTemperatures.MinTemperatureInC;
                maximum = _extremeTemperatures.MaxTemperatureInC;
            }
            _view.MaxTemperature = maximum;
            _view.MinTemperature = minimum;
            _view.ExtremeTemperatureOverride = _extremeTemperatures.Override;
        }

        /// <summary>
        /// Location plugin for index.
        /// </summary>
        /// <param name="selectedLocationIndex">index of plugin</param>
        /// <returns>plugin for index</returns>
        private ILocationPlugin LocationPlugin(int selectedLocationIndex) {
            // The method returns the plugin of the entry at the given index for 1 up to Count-1.
            // It returns null for index 0 (lat/long), for negative indexes and for indexes past
            // the end.
            ILocationPlugin selectedPlugin = null;
            if (selectedLocationIndex > 0) {
                for (int i = 1; i < _comboBoxEntries.Count; i++) {
                    if (i == selectedLocationIndex) {
                        //return plugin
                        selectedPlugin = _comboBoxEntries[i].Plugin;
                        break;
                    }
                }
            }
            return selectedPlugin;
        }

        /// <summary>
        /// Resets the _selectedWeatherStation to closest weather station.
        /// </summary>
        private void ResetToClosestWeatherStation() {            
            // If no closest station is found, the current station and temperatures stay unchanged.
            // When one is found, the station is assigned before extraction because
            // ExtractExtremeTemperatures reads it back through this presenter.
            WeatherStation closestStation = WbanManager.DetermineClosestStation(_location);
            if (closestStation != null) {
                _selectedWeatherStation = closestStation;
                _extremeTemperatures = _reportData.ExtractExtremeTemperatures(this);
            }
        }

        /// <summary>
        /// Validates the location.
        /// </summary>
        public bool ValidateLocation() {
            return ValidateLocation(_selectedLocationIndex);
        }

        /// <summary>
        /// Validates the location.
        /// </summary>
        /// <param name="selectedLocationIndex">index of what's selected.</param>
        private bool ValidateLocation(int selectedLocationIndex) {
            // Old location errors are cleared first. When the code is invalid, or valid but no
            // location is set, the selected plugin's input control gets a "specify a location"
            // error; the lat/long entry has no plugin and reports through its own boxes.
            _view.ErrorLocationClear();
            bool valid = ValidateLocationCode(selectedLocationIndex);
            if (!valid || _location == null) {
                ILocationPlugin selectedPlugin = LocationPlugin(selectedLocationIndex);
                if (selectedPlugin != null) {
                    _view.SetErrorLocation(selectedPlugin.LocationControl, TextMessages.SpecifyALocation);
                }
            }
            return valid;
        }

        /// <summary>
        /// Validates the code for the location.
        /// </summary>
        /// <param name="selectedLocationIndex">index of what's selected.</param>
        private bool ValidateLocationCode(int selectedLocationIndex) {
            ILocationPlugin selectedPlugin;

            // Index 0 validates the lat/long boxes and any index above 0 validates the plugin's
            // code. Any other index, or a plugin index with no plugin, is invalid.
            if (selectedLocationIndex == 0) {
                return ValidateLatLong();
            }
            if (selectedLocationIndex > 0) {
                selectedPlugin = LocationPlugin(selectedLocationIndex);
                if (selectedPlugin != null) {
                    return ValidatePluginCode(selectedPlugin);
                }
            }
            return false;
        }


        /// <summary>
        /// An empty code only sets an error marker and leaves _location as it was. A code that the
        /// plugin cannot resolve clears _location and _declination, and a resolved code replaces
        /// both and returns true.
        /// </summary>
        private bool ValidatePluginCode(ILocationPlugin plugin) {
            bool valid = false;
            string code = plugin.LocationCode;
            if (!string.IsNullOrEmpty(code)) {
                CodedLocation possibleLocation = plugin.GetCodedLocation(code);
                if (possibleLocation == null) {
                    _location = null;
                    _declination = null;
                    // The CSI utility list is refreshed here, but with _location now null it does
                    // nothing.
                    UpdateCSIUtilityComboBox();
                } else {
                    _location = possibleLocation;
                    UpdateDeclination(_location);
                    valid = true;

                    // The CSI option is made visible only when the resolved location's State is
                    // exactly "CA", and its utility list is then refilled for the new code.
                    if (_location.State.Equals("CA")) {
                        _view.UseCsiVisible = true;
                        UpdateCSIUtilityComboBox();
                    }

                }
            } else {
                _view.SetErrorLocation(plugin.LocationControl, TextMessages.SpecifyALocation);
            }
            return valid;
        }

        /// <summary>
        /// Validates the latitude/longitude.  Sets _location if valid.
        /// </summary>
        /// <returns>false if invalid, true if valid.</returns>
        private bool ValidateLatLong() {
            // The result is true only when message stays empty. An out-of-range or unparsable
            // value, or a pair for which no declination can be computed, produces the pair error.
            string message = string.Empty;
            _view.ErrorLatLongClear();
            string latitudeText = _view.Latitude;
            string longitudeText = _view.Longitude;
            // Each box is checked against its own range and reports through its own error setter;
            // latitude is limited to -90..90 and longitude to -180..180, so "-95" fails as less
            // than -90.
            bool validLatitude = CheckDouble(new Message(_view.ErrorLatitude), latitudeText, -90, 90, TextMessages.LatitudeLC);
            bool validLongitude = CheckDouble(new Message(_view.ErrorLongitude), longitudeText, -180, 180, TextMessages.LongitudeLC);

            if (validLatitude && validLongitude) {
                //Lat long provided and valid.
                double latitude = double.Parse(latitudeText, CultureInfo.CurrentCulture);
                double longitude = double.Parse(longitudeText, CultureInfo.CurrentCulture);
                // The declination is assigned before it is checked, so a failed lookup also leaves
                // _declination null.
                _declination = Geomag70.GetDeclination(DateTime.Now, latitude, longitude);
                if (_declination == null) {
                    message = TextMessages.LatitudeLongitudePairIs;
                } else {
                    // The previous location's code is carried into the new lat/long location, and
                    // the new location has empty city and state.
                    string code = _location != null ? _location.Code : null;
                    CityStateLocation loc = new CityStateLocation(string.Empty, string.Empty, string.Empty, latitude, longitude);
                    _location = new CodedLocation(code, "Latitude/Longitude", loc);
                    UpdateCSIUtilityComboBox();
                }
            } else {
                message = TextMessages.LatitudeLongitudePairIs;
            }
            
            if (!string.IsNullOrEmpty(message)) {
                // The combined pair error is shown on the latitude box, even when only the
                // longitude was wrong.
                _view.ErrorLatitude(message);
            }
            return message == string.Empty;
        }

        /// <summary>
        /// Checks to see if the specified box has a valid double value
        /// </summary>
        /// <param name="errorMessage">
        /// A function that returns void to which an error message is passed should one of the conditions fail
        /// </param>
        /// <param name="txtValue">Text to parse into a double.</param>
        /// <param name="minValue">Minimum value the double should have</param>
        /// <param name="maxValue">Maximum value the double should have</param>
        /// <param name="fieldName">Name of the field that Error Message should bet set to if the function was to fail.</param>
        private static bool CheckDouble(Message errorMessage, string txtValue, double minValue, double maxValue, string fieldName) {
            double doubleValue;
            // NumberStyles.Float accepts surrounding whitespace, a leading sign, a decimal point
            // and an exponent but no thousands separators, so "1,000" fails in a culture where ","
            // groups thousands.
            if (!double.TryParse(txtValue, NumberStyles.Float, CultureInfo.CurrentCulture, out doubleValue)) {
                errorMessage.Invoke(string.Format(CultureInfo.CurrentCulture, TextMessages.ParIsInvalid, fieldName));
                return false;
            }
            string errorMsg;
            // Passing double.MinValue as minValue disables the lower bound check, and passing
            // double.MaxValue as maxValue disables the upper one.
            if (Math.Abs(minValue - double.MinValue) > .00001 && doubleValue < minValue) {
                errorMsg = string.Format(CultureInfo.CurrentCulture, TextMessages.ValueCannotBeLessThan, minValue.ToString(CultureInfo.CurrentCulture));
                errorMessage.Invoke(errorMsg);
                return false;
            }
            if (Math.Abs(maxValue - double.MaxValue) > .00001 && doubleValue > maxValue) {
                errorMsg = string.Format(CultureInfo.CurrentCulture, TextMessages.ValueCannotBeGreaterThan, maxValue.ToString(CultureInfo.CurrentCulture));
                errorMessage.Invoke(errorMsg);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Set the index for location entry based on including localized string.
        /// </summary>
        /// <param name="localizedType">contains string to look for</param>
        private void SetLocationEntryType(string localizedType) {
            // The first entry whose display text contains the given string is chosen, and index 0
            // is used when none matches.
            for (int i = 0; i < _comboBoxEntries.Count; i++) {
                string locEntryTypeText = _comboBoxEntries[i].EntryString;
                if (locEntryTypeText != null && locEntryTypeText.Contains(localizedType)) {
                    SetLocationEntryType(i);
                    return;
                }
            }
            SetLocationEntryType(0);
        }

        /// <summary>
        /// Sets the current location panel.
        /// </summary>
        /// <param name="index">index of location entry.</param>
        private void SetLocationEntryType(int index) {
            // The index is stored before anything else, so every path ends with UpdateLocation for
            // this index, including the case where a plugin cannot resolve the replayed code.
            _selectedLocationIndex = index;
            if (index == 0) {
                _view.SetLocationPanel(null);
                _view.LocationFinderIndex = index;
            } else {
                for (int i = 1; i < _comboBoxEntries.Count; i++) {
                    LocationListBoxEntries entry = _comboBoxEntries[i];
                    if (i == index) {
                        PanelControl control = entry.Panel;
                        _view.SetLocationPanel(control);
                        //Replay last zip code saved in config.
                        string locCode;
                        // The code replayed into the plugin is the current location's code, or the
                        // code saved in user configuration when there is none.
                        if (_location == null || string.IsNullOrEmpty(_location.Code)) {
                            locCode = UserConfiguration.GetSingleton().LocationCode;
                        } else {
                            locCode = _location.Code;
                        }
                        _ignoreEvent = true;
                        entry.Plugin.LocationCode = locCode;
                        _ignoreEvent = false;
                        // The location, declination, CSI list and finder index are updated only if
                        // the plugin resolves the code; otherwise the previous _location stays.
                        CodedLocation loc = entry.Plugin.GetCodedLocation(locCode);
                        if (loc != null) {
                            _location = loc;
                            UpdateDeclination(_location);
                            UpdateCSIUtilityComboBox();
                            _view.LocationFinderIndex = i;
                        }
                        break;
                    }
                }
            }
            UpdateLocation(_selectedLocationIndex);
        }

        /// <summary>
        /// The location has been updated.
        /// </summary>
        /// <param name="loc">location update to.</param>
        private void LocationUpdateDelegate(CodedLocation loc) {
            // Callbacks raised while SetLocationEntryType pushes a code into the plugin are
            // ignored.
            if (_ignoreEvent) {
                return;
            }
            // A new location from a plugin hides the CSI option, drops the temperature override
            // and switches to the closest station; the station is assigned before extraction,
            // because ResetToClosestWeatherStation needs _location to be set first.
            _view.UseCsiVisible = false;
            _location = loc;
            UpdateDeclination(_location);
            _extremeTemperatures.Override = false;
            ResetToClosestWeatherStation();
            UpdateLocation(_selectedLocationIndex);
        }

        /// <summary>
        /// Open the weather station window
        /// </summary>
        public bool OpenWeatherStationSelectionWindow() {
            // The view receives the current location and station to offer a choice, and null means
            // the user made none, so the method returns false.
            WeatherStation newStation = _view.GetUserSelectedWeatherStation(_location, _selectedWeatherStation);
            if (newStation != null) {
                _selectedWeatherStation = newStation.DeepCopy();
                _extremeTemperatures = _reportData.ExtractExtremeTemperatures(this);

                WeatherStation closestStation = WbanManager.DetermineClosestStation(_location);
                if (closestStation != null) {
                    // The Override flag records whether the chosen station differs by WMO number
                    // from the closest one. LatitudeLongitudeChanged keeps an overriding station,
                    // and UpdateLocationView labels it.
                    _selectedWeatherStation.Override = !_selectedWeatherStation.WmoNumber.Equals(closestStation.WmoNumber);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Updates the CSI utility combo box.
        /// </summary>
        public void UpdateCSIUtilityComboBox() {
            CodedLocation loc = _location;
            // The utility list is refilled only when CSI is in use, the location is coded by zip
            // code and that zip is supported. Undefined always comes first, followed by the
            // utilities known for the zip.
            if (loc != null && _view.UseCsi) {
                if (loc.CodeType.Equals("ZipCode")) {
                    string zipCode = loc.Code;
                    if (CSIUtilityZipManager.IsSupportedZipCode(zipCode)) {
                        // The current selection is read before the refill and written back
                        // afterwards, so refilling the list keeps the previous choice.
                        CSIUtilityType curUtilityType = _view.CSIUtilityType;
                        var curUtilityTypes = new List<CSIUtilityType> { CSIUtilityType.Undefined };
                        List<CSIUtilityType> zipUtilityTypes;
                        if (CSIUtilityZipManager.TryGetUtilities(zipCode, out zipUtilityTypes)) {
                            curUtilityTypes.AddRange(zipUtilityTypes);
                        }
                        _view.InitCSIUtilityTypes(curUtilityTypes);
                        _view.CSIUtilityType = curUtilityType;
                    }
                }
            }
        }

        /// <summary>
        /// Overrides the temperature state.
        /// </summary>
        /// <param name="state">if set to <c>true</c> controls are enabled to allow the user to input their own temps.</param>
        public void OverrideTemperature(bool state) {
            // Turning the override on only sets the flag, so the view's values are kept. Turning
            // it off reloads the real data and redraws, and turning it off when it is already off
            // does nothing.
            if (state) {
                _extremeTemperatures.Override = true;
            } else {
                //Going from true to false - override results with real data.
                if (_extremeTemperatures.Override) {
                    _extremeTemperatures = _reportData.ExtractExtremeTemperatures(this);
                    UpdateLocation(_selectedLocationIndex);
                }
            }
        }

        /// <summary>
        /// The weather data source changed.
        /// </summary>
        public void WeatherDataSourceChanged() {
            // Temperatures are reloaded before the redraw, so the view shows values for the newly
            // chosen source.
            _extremeTemperatures = _reportData.ExtractExtremeTemperatures(this);
            UpdateLocation(_selectedLocationIndex);
        }

        /// <summary>
        /// Gets the weather data source.
        /// </summary>
        public WeatherDataSource WeatherDataSource { get { return _view.WeatherDataSource; } }

        /// <summary>
        /// Gets the weather station.
        /// </summary>
        public WeatherStation WeatherStation { get { return _selectedWeatherStation; } }

        /// <summary>
        /// Gets the location.
        /// </summary>
        public ExactLocation Location { get { return _location; } }

        /// <summary>
        /// Gets the user provided daily weather data.
        /// </summary>
        public DailyWeatherData UserProvidedDailyWeatherData { get { return _view.UserProvidedDailyWeatherData; } }

        /// <summary>
        /// Gets the user provided data description.
        /// </summary>
        public string UserProvidedDataDescription { get { return _view.UserProvidedDataDescription; } }

        /// <summary>
        /// Gets the extreme temperatures.
        /// </summary>
        public ExtremeTemperatures ExtremeTemperatures { get { return _extremeTemperatures; } }

        /// <summary>
        /// Wraps a view error setter such as ErrorLatitude, so CheckDouble can report to whichever
        /// box it is checking.
        /// </summary>
        private delegate void Message(string msg);
    }
}
