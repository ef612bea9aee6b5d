/*
 * Exception that keeps the WMO number for which no data could be found. Its message is the base
 * default.
 */
using System;

namespace BrinoTra.Types
{
	public class WeatherDataNotAvailableException : Exception
	{
		private readonly string wmoNumber;

		public WeatherDataNotAvailableException(string wmoNumber)
		{
			this.wmoNumber = wmoNumber;
		}

		public string WmoNumber => wmoNumber;
	}
}
