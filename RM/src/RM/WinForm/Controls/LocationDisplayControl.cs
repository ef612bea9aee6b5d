/*
 * Shows a site's name and coordinates and a description of its weather data source in three
 * labels. Update fills the site labels from the location, then chooses the weather text by
 * WeatherDataSource. An EnergyPlus station gets a detailed station block, and a NASA or
 * user-provided source gets one descriptive line. In every one of these cases the
 * extreme-temperature text, formatted for the chosen units, follows. Any other source, or a
 * station source with no station, resets all three labels to placeholders.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using RM.NonPresenterForms;
using RM.Presentation;
using BrinoTra.Forms;
using BrinoTra.Plugin.Types;
using BrinoTra.Types;
using BrinoTra.Types.NasaWeather;
using BrinoTra.Types.Resources;
using DevExpress.XtraLayout;
using BrinoTra.Types.Serialization;

namespace RM.WinForm.Controls
{
    public partial class LocationDisplayControl : DevExpress.XtraEditors.XtraUserControl
    {
        public LocationDisplayControl()
        {
            InitializeComponent();
            InitializeDefaultDisplay();
        }

        /// <summary>
        /// Shows placeholders before any Update. It is also used by Update's fallback paths, where
        /// it overwrites the site labels that were already filled in.
        /// </summary>
        private void InitializeDefaultDisplay()
        {
            lblSiteName.Text = @"<Select a Site>";
            lblSiteLatLong.Text = string.Empty;
            lblWeatherDataInfo.Text = @"<Select a Weather Station or other weather data source>";
        }

        /// <summary>
        /// weatherData is read without a check, so it must be non-null. Its Location may be null,
        /// which leaves both site labels empty.
        /// </summary>
        public void Update(IWeatherData weatherData, MeasurementUnits measurementUnits)
        {
            SiteLocationInfo(weatherData.Location);
            var extremeTemps = weatherData.ExtremeTemperatures.ToString(measurementUnits);
            // The group caption defaults to a generic title and changes only in the station
            // branch. InitializeDefaultDisplay never resets it.
            lcgLocationInformation.Text = @"Weather Data Source";
            if (weatherData.WeatherDataSource == WeatherDataSource.EnergyPlusWeatherStation)
            {
                lcgLocationInformation.Text = @"Weather Station";
                DisplayWeatherStation(weatherData, measurementUnits, extremeTemps);
            }
            else if (weatherData.WeatherDataSource == WeatherDataSource.NASASSE)
            {
                lblWeatherDataInfo.Text = $@"{NasaWeather.WeatherDataSourceText(weatherData.Location)}{"\r\n"}{"\n"}{extremeTemps}";
            }
            else if (weatherData.WeatherDataSource == WeatherDataSource.UserProvided)
            {
                lblWeatherDataInfo.Text = $@"{weatherData.UserProvidedDataDescription}{"\r\n"}{"\n"}{extremeTemps}";
            }
            else
            {
                InitializeDefaultDisplay();
            }
        }

        /// <summary>
        /// Builds five lines: the station's place, its latitude and longitude to two decimals, its
        /// elevation, its distance from the site and the extremes text.
        /// </summary>
        private void DisplayWeatherStation(IWeatherData weatherData, MeasurementUnits measurementUnits, string extremeTemperatureText)
        {
            WeatherStation weatherStation = weatherData.WeatherStation;
            if (weatherStation != null)
            {
                string weatherStationLocation = $@"{weatherStation.City}, {weatherStation.State}, {weatherStation.Country}";
                string locationInfo = $@"{weatherStation.Latitude.ToString("0.00", CultureInfo.CurrentCulture)}{" / "}{weatherStation.Longitude.ToString("0.00", CultureInfo.CurrentCulture)}";
                string elevationAndTemperatureRangeInfo;
                string distance;
                // Only Feet selects the English elevation and miles; every other unit value
                // selects the metric elevation and kilometres.
                if (measurementUnits == MeasurementUnits.Feet)
                {
                    // "n0" rounds to a whole number with group separators; e.g. 1234.6 becomes
                    // "1,235" under en-US.
                    elevationAndTemperatureRangeInfo = $@"{TextMessages.ElevationWC}{" "}{weatherStation.ElevationEnglish.ToString("n0", CultureInfo.CurrentCulture)}{" "}{TextMessages.Feet}";
                    // "0.#" keeps at most one decimal and drops a trailing zero; e.g. 12.34
                    // becomes "12.3" and 12.0 becomes "12".
                    distance = $@"{BrinoTra.Forms.Resources.TextMessages.DistanceWC}{" "}{weatherStation.MilesFrom(weatherData.Location).ToString("0.#")}{" "}{TextMessages.Miles}";
                }
                else
                {
                    elevationAndTemperatureRangeInfo = $@"{TextMessages.ElevationWC}{" "}{weatherStation.ElevationMetric.ToString("n0", CultureInfo.CurrentCulture)}{" "}{TextMessages.Meters}";
                    distance = $@"{BrinoTra.Forms.Resources.TextMessages.DistanceWC}{" "}{weatherStation.KilometersFrom(weatherData.Location).ToString("0.#", CultureInfo.CurrentCulture)}{" "}{TextMessages.Kilometers}";
                }

                lblWeatherDataInfo.Text = $@"{weatherStationLocation}{"\n\r"}{locationInfo}{"\n\r"}{elevationAndTemperatureRangeInfo}{"\n\r"}{distance}{"\n\r"}{extremeTemperatureText}";
            }
            else
            {
                InitializeDefaultDisplay();
            }
        }

        /// <summary>
        /// A CodedLocation whose CodeType is "Latitude/Longitude" shows only a generic caption.
        /// Other coded locations show city, state and code, and a CityStateLocation shows city,
        /// state and country. Any other type, or null, clears the name.
        /// </summary>
        private void SiteLocationInfo(ExactLocation exactLocation)
        {
            if (exactLocation is CodedLocation cl)
            {
                if (cl.CodeType.Equals("Latitude/Longitude"))
                {
                    lblSiteName.Text = TextMessages.LatitudeLongitude;
                }
                else
                {
                    lblSiteName.Text = $@"{cl.City}, {cl.State} {cl.Code}";
                }
            }
            else if (exactLocation is CityStateLocation csl)
            {
                lblSiteName.Text = $@"{csl.City}, {csl.State}, {csl.Country}";
            }
            else
            {
                lblSiteName.Text = string.Empty;
            }

            if (exactLocation != null)
            {
                // "n2" gives two decimals with group separators; e.g. 40.7128 becomes "40.71".
                lblSiteLatLong.Text = $@"{exactLocation.Latitude.ToString("n2", CultureInfo.CurrentCulture)}{" / "}{exactLocation.Longitude.ToString("n2", CultureInfo.CurrentCulture)}";
            }
            else
            {
                lblSiteLatLong.Text = string.Empty;
            }
        }
    }
}
