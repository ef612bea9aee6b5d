/*
 * Holds a latitude as whole degrees, minutes and a hemisphere, and converts it to signed decimal
 * degrees, with south negative.
 */
using System;
using System.Xml.Serialization;
using System.Web.Services;

namespace BrinoTra.Types.WdfFile
{
	[Serializable]
	public class LatitudeType
	{
		public int Degrees { get; set; }

		public int Minutes {get; set; }

		public LatitudeDirection Direction { get; set; }

		/// <summary>
		/// Example: 33 degrees 30 minutes S gives 33 + 30/60 = 33.5, then negated to -33.5.
		/// </summary>
		public double ToDouble()
		{
			double byHand = Degrees + ((double)Minutes / 60.0);
			switch (Direction)
			{
				case LatitudeDirection.S:
					byHand = -1 * byHand;
					break;
			}

			return byHand;
		}
	}
}
