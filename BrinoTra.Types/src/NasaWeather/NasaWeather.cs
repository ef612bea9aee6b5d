using System;
using System.Globalization;
using System.IO;
using System.Net;
using BrinoTra.Plugin.Types;
using BrinoTra.Types.Serialization;

namespace BrinoTra.Types.NasaWeather {
    /// <summary>
    /// Client of NASA's surface meteorology web data: monthly averages of daily values for a point.
    /// </summary>
    public static class NasaWeather {
        /// <summary>
        /// Climatology service (setting NasaWeatherUrl). GetData adds the parameters, the point and
        /// format=CSV to the query.
        /// </summary>
        private static string BaseAddress => Properties.Settings.Default.NasaWeatherUrl;

        /// <summary>
        /// Service parameter names, in NasaDataType order. Insolation comes in kWh/m²/day,
        /// temperatures in °C and wind speed in m/s.
        /// </summary>
        private static readonly string[] ParameterNames = {
            "ALLSKY_SFC_SW_DNI",
            "ALLSKY_SFC_SW_DIFF",
            "T2M_MAX",
            "T2M_MIN",
            "WS10M"
        };

        /// <summary>
        /// Each array holds the latitude at [0], the longitude at [1] and January to December at
        /// [2..13]. The response is CSV; the rows read are "PARAMETER,JAN,...,DEC[,ANN]" whose first
        /// field is one of ParameterNames, and all other lines (the header block) are skipped.
        /// </summary>
        public static DailyWeatherData GetData(double latitude, double longitude) {
            string url = string.Format(CultureInfo.InvariantCulture,
                "{0}?parameters={1}&community=RE&longitude={2}&latitude={3}&format=CSV",
                BaseAddress, string.Join(",", ParameterNames), longitude, latitude);

            string text;
            WebRequest request = WebRequest.Create(new Uri(url));
            using (WebResponse response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream())) {
                text = reader.ReadToEnd();
            }

            var data = new double[ParameterNames.Length][];
            foreach (string line in text.Split(new[] {'\n', '\r'}, StringSplitOptions.RemoveEmptyEntries)) {
                string[] fields = line.Split(',');
                int type = Array.IndexOf(ParameterNames, fields[0].Trim());
                if (type < 0)
                    continue;

                var values = new double[14];
                values[0] = latitude;
                values[1] = longitude;
                for (int month = 0; month < 12; month++)
                    values[month + 2] = double.Parse(fields[month + 1], CultureInfo.InvariantCulture);
                data[type] = values;
            }

            return new DailyWeatherData {
                DirectNormalInsolation = data[(int)NasaDataType.DirectNormalRadiation],
                DiffuseInsolation = data[(int)NasaDataType.DiffuseRadiation],
                MaximumTemperature = data[(int)NasaDataType.MaxTemperature],
                MinimumTemperature = data[(int)NasaDataType.MinTemperature],
                WindSpeed = data[(int)NasaDataType.WindSpeed]
            };
        }

        /// <summary>
        /// Describes the source of the data GetData returns for the location.
        /// </summary>
        public static string WeatherDataSourceText(ExactLocation location) {
            return string.Format(CultureInfo.CurrentCulture, "NASA SSE monthly averages, Lat {0:n2}  Long {1:n2}",
                location.Latitude, location.Longitude);
        }
    }
}
