using System;
using System.Globalization;

namespace BrinoTra.Plugin.Types
{
    /// <summary>
    /// A Value that can be displayed as a DetailColumn (see AddDetailColumn()).
    /// </summary>
    public class ColumnValueData
    {
        public ColumnValueData(ColumnValueDataType columnValueDataType, double numerator, double denominator = 1.0)
        {
            ColumnValueDataType = columnValueDataType;
            Numerator = numerator;
            Denominator = denominator;
        }

        /// <summary>
        /// How this column and its underlying data should be treated (numeric, currency, percentage).
        /// </summary>
        public ColumnValueDataType ColumnValueDataType { get; set; }

        /// <summary>
        /// The numerator of the fraction for this column
        /// </summary>
        public double Numerator { get; set; }

        /// <summary>
        /// The denominator of the fraction for this column
        /// </summary>
        public double Denominator { get; set; }

        /// <summary>
        /// Gets the value of this ColumnValueData.  1.0 / 0.0 returns 0
        /// </summary>
        public double Value
        {
            get
            {
                // A denominator within 1e-10 of zero makes the value 0 instead of infinity or NaN;
                // reading Value also rewrites Numerator to 0 and Denominator to 1.
                if (Math.Abs(Denominator) < 1e-10)
                {
                    Numerator = 0.0;
                    Denominator = 1.0;
                }
                var returnValue = Numerator / Denominator;

                return returnValue;
            }
        }

        /// <summary>
        /// Formats Value, so calling it on a zero denominator has the same side effect as reading
        /// Value.
        /// </summary>
        public string ToString(string format, CultureInfo culture)
        {
            var returnValue = Value.ToString(format, culture);
            return returnValue;
        }
    }
}
