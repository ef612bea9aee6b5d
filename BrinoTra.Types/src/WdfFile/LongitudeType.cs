/*
 * Holds a longitude as whole degrees, minutes and a hemisphere, and converts it to signed decimal
 * degrees, with west negative.
 */
using System;
using System.Xml.Serialization;
using System.Web.Services;

namespace BrinoTra.Types.WdfFile
{
	[Serializable]
	public class LongitudeType
	{
		public int Degrees { get; set; }

		public int Minutes {get; set; }

		public LongitudeDirection Direction { get; set; }

		/// <summary>
		/// Example: 97 degrees 15 minutes W gives 97 + 15/60 = 97.25, then negated to -97.25.
		/// </summary>
		public double ToDouble()
		{
			double byHand = Degrees + ((double)Minutes / 60.0);
			switch (Direction)
			{
				case LongitudeDirection.W:
					byHand = -1 * byHand;
					break;
			}

			return byHand;
		}
	}
}
