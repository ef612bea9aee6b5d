/*
 * Checks weather lookups for one San Francisco location: the closest station and its weather file
 * are found, an unknown station number throws, and PVWatts output from that file is compared for
 * two orientations.
 */
using System.Linq;
using BrinoTra.Plugin.Types;
using BrinoTra.Types;
using BrinoTra.Types.PVWatts;
using BrinoTra.Types.Serialization;
using BrinoTra.Types.WdfFile;
using Xunit;

namespace SiteSurvey.Tests
{
    public class WeatherTests
    {
        private static readonly CityStateLocation SanFrancisco =
            new CityStateLocation("San Francisco", "CA", "USA", 37.77, -122.42);

        [Fact]
        public void ClosestStationAndItsWeatherFileLoad()
        {
            WeatherStation station = WbanManager.DetermineClosestStation(SanFrancisco);

            Assert.Equal("724940", station.WmoNumber);
            WdfFile weather = WdfFile.Load(station.WmoNumber);
            // One record per hour of a 365-day year, 365 × 24 = 8760.
            Assert.Equal(8760, weather.Data.Count);
            Assert.InRange(weather.Header.Latitude.ToDouble(), 37, 38);
        }

        [Fact]
        public void UnknownStationIsNotAvailable()
        {
            Assert.Throws<WeatherDataNotAvailableException>(() => WdfFile.Load("999999"));
        }

        [Fact]
        public void PVWattsHourlyProductionFavoursTheSun()
        {
            WdfFile weather = WdfFile.Load("724940");

            // Each result is 12 months by 24 hours of the day, so the sum covers 288 values per
            // orientation.
            double YearlyKwh(double tilt, double azimuth)
            {
                var hourly = PVWattsCalculator.CalculateHourly(weather, 1.0, 0.77, TiltMode.Fixed, tilt, azimuth,
                    ModuleType.Standard, out _);
                Assert.Equal(12, hourly.Length);
                Assert.All(hourly, month => Assert.Equal(24, month.Length));
                return hourly.Sum(month => month.Sum(hour => hour.ACEnergy));
            }

            double south = YearlyKwh(37, 180);
            double north = YearlyKwh(37, 0);
            Assert.InRange(south, 1000, 2200);
            // North must fall below 80% of south; for example, a south total of 1600 allows north
            // no more than 1280.
            Assert.True(north < south * 0.8, $"north {north} south {south}");
        }
    }
}
