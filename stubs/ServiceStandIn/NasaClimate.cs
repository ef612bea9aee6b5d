// Stands in for NASA's monthly climatology service; a plain stand-in, not NASA data. For the
// latitude it gets it answers, per month: clear-sky insolation on the 15th (a simple air-mass
// model: beam 1.353 kW/m² x 0.7^(AM^0.678), diffuse a tenth of the beam) times a fixed sky factor
// of 0.75; temperatures by latitude and season (mean 27 - 0.4|lat| °C, 0.3|lat| °C colder in
// January and warmer in July north of the equator, the other way round south of it; days 6 °C
// above and nights 6 °C below); wind a steady 4 m/s. The longitude changes nothing. Rows and
// units as the client reads them: CSV "PARAMETER,JAN,...,DEC,ANN", kWh/m²/day, °C, m/s.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Text;

namespace ServiceStandIn
{
    public static class NasaClimate
    {
        private const double SkyFactor = 0.75;
        private static readonly int[] MonthStart = { 0, 31, 59, 90, 120, 151, 181, 212, 243, 273, 304, 334 };
        private static readonly string[] Months = { "JAN", "FEB", "MAR", "APR", "MAY", "JUN", "JUL", "AUG", "SEP", "OCT", "NOV", "DEC" };
        private static readonly string[] AllParameters = { "ALLSKY_SFC_SW_DNI", "ALLSKY_SFC_SW_DIFF", "T2M_MAX", "T2M_MIN", "WS10M" };

        public static string Csv(NameValueCollection query)
        {
            double latitude = double.Parse(query["latitude"], CultureInfo.InvariantCulture);
            double longitude = double.Parse(query["longitude"], CultureInfo.InvariantCulture);
            IEnumerable<string> parameters = string.IsNullOrEmpty(query["parameters"])
                ? AllParameters
                : query["parameters"].Split(',').Where(p => AllParameters.Contains(p));

            var csv = new StringBuilder();
            csv.AppendLine("-BEGIN HEADER-");
            csv.AppendLine("Service stand-in: computed monthly averages, not NASA data");
            csv.AppendLine(string.Format(CultureInfo.InvariantCulture, "Location: latitude {0} longitude {1}", latitude, longitude));
            csv.AppendLine("-END HEADER-");
            csv.AppendLine("PARAMETER," + string.Join(",", Months) + ",ANN");
            foreach (string parameter in parameters)
            {
                double[] values = Enumerable.Range(0, 12).Select(month => Value(parameter, month, latitude)).ToArray();
                csv.AppendLine(parameter + "," + string.Join(",",
                    values.Concat(new[] { values.Average() }).Select(v => v.ToString("F2", CultureInfo.InvariantCulture))));
            }
            return csv.ToString();
        }

        private static double Value(string parameter, int month, double latitude)
        {
            switch (parameter)
            {
                case "ALLSKY_SFC_SW_DNI":
                    return Insolation(month, latitude).Item1;
                case "ALLSKY_SFC_SW_DIFF":
                    return Insolation(month, latitude).Item2;
                case "T2M_MAX":
                    return MeanTemperature(month, latitude) + 6;
                case "T2M_MIN":
                    return MeanTemperature(month, latitude) - 6;
                default:
                    return 4;
            }
        }

        /// <summary>
        /// Daily direct normal and diffuse insolation, kWh/m², on the 15th of the month: the day is
        /// summed in steps of 6 minutes of hour angle.
        /// </summary>
        private static Tuple<double, double> Insolation(int month, double latitude)
        {
            int day = MonthStart[month] + 15;
            double declination = Radians(23.45 * Math.Sin(2 * Math.PI * (284 + day) / 365.0));
            double phi = Radians(latitude);
            const double step = 0.1;
            double direct = 0, diffuse = 0;
            for (double hour = -12 + step / 2; hour < 12; hour += step)
            {
                double cosZenith = Math.Sin(phi) * Math.Sin(declination) +
                                   Math.Cos(phi) * Math.Cos(declination) * Math.Cos(Radians(15 * hour));
                if (cosZenith <= 0.01)
                    continue;
                double beam = 1.353 * Math.Pow(0.7, Math.Pow(1 / cosZenith, 0.678));
                direct += beam * step;
                diffuse += 0.1 * beam * step;
            }
            return Tuple.Create(direct * SkyFactor, diffuse * SkyFactor);
        }

        /// <summary>
        /// Coldest in January and warmest in July north of the equator, the other way round south.
        /// </summary>
        private static double MeanTemperature(int month, double latitude)
        {
            double swing = 0.3 * Math.Abs(latitude) * Math.Cos(2 * Math.PI * month / 12.0);
            return 27 - 0.4 * Math.Abs(latitude) - (latitude >= 0 ? swing : -swing);
        }

        private static double Radians(double degrees) => degrees * Math.PI / 180;
    }
}
