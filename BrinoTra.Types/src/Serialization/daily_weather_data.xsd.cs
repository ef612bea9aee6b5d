/*
 * Holds daily arrays of direct normal and diffuse insolation, minimum and maximum temperature, and
 * wind speed for XML serialization. It also scans the two temperature arrays for their extremes.
 * Each extreme property walks its array on every read, and nothing is cached.
 */
using System;
using System.Xml.Serialization;

namespace BrinoTra.Types.Serialization
{
    [Serializable]
    [XmlType(TypeName = "DailyWeatherDataType", Namespace = "http://schemas.brinotra.com/templateReference/1.2")]
    public class DailyWeatherData
    {        
        public double[] DirectNormalInsolation { get; set; }

        public double[] DiffuseInsolation { get; set; }

        public double[] MinimumTemperature { get; set; }

        public double[] MaximumTemperature { get; set; }

        public double[] WindSpeed { get; set; }

        public double LowestTemperature
        {
            get
            {
                // Starts at double.MaxValue, so the first element always replaces it. A null or
                // empty array returns that sentinel unchanged, which callers must read as no data.
                // NaN entries never pass the comparison and are skipped. Example: {3, -2, 5} gives
                // -2.
                double lowestTemperature = double.MaxValue;
                if (MinimumTemperature != null)
                {
                    foreach (double temperature in MinimumTemperature)
                    {
                        if (temperature < lowestTemperature)
                        {
                            lowestTemperature = temperature;
                        }
                    }
                }
                return lowestTemperature;
            }
        }

        public double HighestTemperature
        {
            get
            {
                // Mirrors the lowest-temperature scan but starts at double.MinValue, which is
                // returned for a null or empty array. Example: {3, -2, 5} gives 5.
                double highestTemperature = double.MinValue;
                if (MaximumTemperature != null)
                {
                    foreach (double temperature in MaximumTemperature)
                    {
                        if (temperature > highestTemperature)
                        {
                            highestTemperature = temperature;
                        }
                    }
                }
                return highestTemperature;
            }
        }
    }
}
