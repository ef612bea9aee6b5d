/*
 * Holds a year of hourly weather records under a WdfHeader. Records are either read from a binary
 * stream or built from the per-month values in DailyWeatherData. When they are built, each day's
 * insolation is spread over its hours by sun elevation, and temperature follows a linear profile
 * between the daily low and high. Loading needs a seekable stream and disposes it afterwards. The
 * temperature extremes scan every record and convert the stored tenths to whole units.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Reflection;
using BrinoTra.Types.NasaWeather;
using BrinoTra.Types.PVWatts;
using BrinoTra.Types.Serialization;

namespace BrinoTra.Types.WdfFile
{
	public class WdfFile
	{
		/// <summary>
		/// 365 days times 24 hours. This is only the list's initial capacity, not a limit.
		/// </summary>
		private const int WdfdSetCount = 8760;
		/// <summary>
		/// Month lengths for a non-leap year. Together with the fixed year 2005 below, they yield
		/// exactly 8760 generated records.
		/// </summary>
		public readonly static int[] Nday = {31,28,31,30,31,30,31,31,30,31,30,31};

		public WdfHeader Header { get; set; }

		private readonly List<WdfDSet> _dataValues = new List<WdfDSet>(WdfdSetCount);
		public List<WdfDSet> Data => _dataValues;

		public static WdfFile CreateFromNASAData(double latitude, double longitude)
		{
			DailyWeatherData data = NasaWeather.NasaWeather.GetData(latitude, longitude);
			return CreateFromDailyData(data);
		}

		/// <summary>
		/// Create a WDF file from daily weather data, interpolating temperatures and insolation values
		/// </summary>
		public static WdfFile CreateFromDailyData(DailyWeatherData dailyWeatherData)
		{
			WdfFile wdfFile = new WdfFile();
			wdfFile.Header = new WdfHeader();
			// Indexes 0 and 1 of DirectNormalInsolation hold latitude and longitude, so every
			// per-month array is read at monthNumber + 2. These casts drop the fractional part of
			// each coordinate.
			int latitude = (int) dailyWeatherData.DirectNormalInsolation[0];
			int longitude = (int) dailyWeatherData.DirectNormalInsolation[1];
			wdfFile.Header.Latitude = MakeLatitudeType(latitude);
			wdfFile.Header.Longitude = MakeLongitudeType(longitude);
			wdfFile.Header.Source = "NASA SSE";
			// The division is truncated toward zero. For example, a longitude of -97 gives -6.47,
			// which is stored as -6.
			wdfFile.Header.TimeZone = (int)(longitude / 15.0);
			for(int monthNumber = 0; monthNumber < 12; monthNumber++)
			{
				for (int day = 0; day < Nday[monthNumber]; day++)
				{
					var wdfDSets = new WdfDSet[24];
					var date = new DateTime(2005, monthNumber + 1, day + 1);
					var solarPercent = InsolationPercent(date, latitude, longitude);
					for (int hour = 0; hour < 24; hour++)
					{
						var dset = new WdfDSet();
						wdfDSets[hour] = dset;
						dset.Albedo = (short)0;
						// Temperature is stored in tenths and rounded with the default to-even
						// rule, unlike the other fields. For example, 23.45 becomes 234.5 and then
						// 234.
						dset.AmbientDryBulbTemp = (short)(Math.Round(InterpolateTemperature(
							hour, 
							dailyWeatherData.MaximumTemperature[monthNumber + 2],
							dailyWeatherData.MinimumTemperature[monthNumber + 2]) * 10.0));
						date = new DateTime(2005, monthNumber + 1, day + 1, hour, 0, 0);
						dset.Date = date;
						// The day's value is multiplied by 1000 and by the hour's share. For
						// example, 4.2 with a share of 0.1 gives 420.
						dset.DiffuseRadiation = (short)Math.Round(dailyWeatherData.DiffuseInsolation[monthNumber + 2] * 1000 * solarPercent[hour], MidpointRounding.AwayFromZero);
						dset.DirectRadiation = (short)Math.Round(dailyWeatherData.DirectNormalInsolation[monthNumber + 2] * 1000 * solarPercent[hour], MidpointRounding.AwayFromZero);
						// Wind speed is stored in tenths, so 3.25 becomes 33.
						dset.WindSpeed = (short)Math.Round(dailyWeatherData.WindSpeed[monthNumber + 2] * 10, MidpointRounding.AwayFromZero);
						wdfFile.Data.Add(dset);
					}
				}
			}

			return wdfFile;
		}

		public static LongitudeType MakeLongitudeType(double longitude)
		{
			var result = new LongitudeType()
			{
				Direction = longitude >= 0 ? LongitudeDirection.E : LongitudeDirection.W,
			};
			double absLong = Math.Abs(longitude);
			int degrees = (int) absLong;
			result.Degrees = degrees;
			// Example: -97.5 gives direction W, degrees 97 and minutes round(0.5 times 60) = 30.
			result.Minutes = (int)Math.Round((absLong - degrees) * 60, MidpointRounding.AwayFromZero);
			return result;
		}

		public static LatitudeType MakeLatitudeType(double latitude)
		{
			// This uses the same split as MakeLongitudeType. Zero counts as north.
			var result = new LatitudeType()
			{
				Direction = latitude >= 0 ? LatitudeDirection.N : LatitudeDirection.S,
			};
			double absLat = Math.Abs(latitude);
			int degrees = (int)absLat;
			result.Degrees = degrees;
			result.Minutes = (int)Math.Round((absLat - degrees) * 60, MidpointRounding.AwayFromZero);
			return result;
		}

		/// <summary>
		/// Get an array of doubles totaling 1.0 representing the percentage of solar
		/// insolation that falls on each hour of the day on the given date
		/// </summary>
		public static double[] InsolationPercent(DateTime dateTime, double latitude, double longitude)
		{
			// Each whole hour is weighted by the sun's elevation. Hours with the sun at or below
			// the horizon keep a weight of 0.
			var insols = new double[24];
			for (int hour = 0; hour < 24; hour++)
			{
				var sunData = PVWattsHelper.DetermineSolarPosition(
					dateTime.Year,
					dateTime.Month,
					dateTime.Day,
					hour,
					0,
					latitude, longitude,
					longitude / 15.0);
				if (sunData.Elevation > 0)
				{
					insols[hour] = sunData.Elevation;
				}
			}

			double total = 0;
			foreach (double insol in insols)
			{
				total += insol;
			}

			var result = new double[24];
			for (int i = 0; i < 24; i++)
			{
				// Example: if the elevations sum to 400 and noon has 40, then noon's share is 0.1.
				// If the sun never rises, the total is 0 and every share becomes NaN.
				result[i] = insols[i] / total;
			}

			return result;
		}

		/// <summary>
		/// Gets a temperature for a given hour presuming a linear temperature profile 
		/// beginning at low temp at 4:00 am.
		/// </summary>
		public static double InterpolateTemperature(int hour, double high, double low)
		{
			if (hour >= 24)
			{
				throw new ArgumentOutOfRangeException("hour must be from 0 to 24");
			}
			if (hour == 4) return low;
			if (hour == 16) return high;
			// The rise from 4 to 16 and the fall from 16 to 4 the next day both span 12 hours, so
			// one slope serves both. Example with high 20 and low 8: the slope is 1, hour 10 gives
			// 14, hour 20 gives 16 and hour 0 gives 12.
			double tempDelta = (high - low) / 12;
			if (hour > 4 && hour < 16) return low + (hour - 4) * tempDelta;
			if (hour > 16) return high - ((hour - 16) * tempDelta);
			// Hours before 4 continue the evening fall. Hour 0 matches what hour 24 would give.
			return low + ((4 - hour) * tempDelta);
		}

		public static WdfFile Load(string wmoNumber)
		{
			WbanManager.GetAllWeatherStations();
			// The stream may be null. The overload handles that case and disposes any stream it
			// reads.
			using (Stream wdfStream = WbanManager.GetWdfStream(wmoNumber))
			{
				return Load(wmoNumber, wdfStream);
			}
		}

		public static WdfFile Load(string wmoNumber, Stream fileStream)
		{
			WdfFile result = new WdfFile();
            // When no stream exists, the embedded index is searched line by line for "old,new"
            // pairs. The first line whose first column matches supplies a replacement number and a
            // new stream.
            if (fileStream == null)
            {
                // Check to see if this is legacy WDF number that we have a new replacement for
                using (StreamReader reader = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream("BrinoTra.Types.Resources.wban2wmoIndex.txt")))
                {
                    string wban2wmoTranslationTxt = reader.ReadToEnd();
                    var lines = wban2wmoTranslationTxt.Split(new[] {'\n', '\r'}, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string line in lines)
                    {
                        var translation = line.Split(',');
                        if (translation[0].Equals(wmoNumber))
                        {
                            wmoNumber = translation[1];
                            fileStream = WbanManager.GetWdfStream(wmoNumber);
                            break;
                        }
                    }
                }
			}

			// If the stream is still null, the error is logged and the exception carries the
			// number, which is the replaced one when a translation line matched.
			if(fileStream == null)
			{
				Logger.LogMessage("[WdfFile.Load] Invalid WMO number: " + wmoNumber);
				throw new WeatherDataNotAvailableException(wmoNumber);
			}

			result.Header = WdfHeader.ReadFromStream(fileStream);
			// Records are read until at most one byte remains, so a single trailing byte is
			// ignored. A truncated record makes BinaryReader throw at the end of the stream.
			while (fileStream.Position < fileStream.Length - 1)
			{
				WdfDSet data = WdfDSet.ReadFromStream(fileStream);
				result._dataValues.Add(data);
			}

			// This method disposes the stream even when the caller supplied it.
			fileStream.Dispose();

			return result;
		}

		public double LowestTemperature
		{
			get
			{
				// With no records, the property returns double.MaxValue.
				double result = double.MaxValue;
				foreach (var record in Data)
				{
					double tempCelsius = record.AmbientDryBulbTemp / 10.0;
					if (tempCelsius < result)
					{
						result = tempCelsius;
					}
				}

				return result;
			}
		}

		public double HighestTemperature
		{
			get
			{
				// With no records, the property returns double.MinValue.
				double result = double.MinValue;
				foreach (var record in Data)
				{
					double tempCelsius = record.AmbientDryBulbTemp / 10.0;
					if (tempCelsius > result)
					{
						result = tempCelsius;
					}
				}

				return result;
			}
		}

		public override string ToString()
		{
			return Header != null? Header.ToString() : "WdfFile";
		}
	}

}
