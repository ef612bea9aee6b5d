/*
 * Holds one month's ratio of two numbers for a summary column, serializable as XML, and renders it
 * as percentage text. The three-argument constructor sets the percent data type and a one-decimal
 * percent format. ToString divides on each call. Clone rebuilds through that constructor, so a
 * clone always gets the percent type and the p1 format, whatever the source held.
 */
using System;
using System.Globalization;
using System.Xml.Serialization;
using BrinoTra.Plugin.Types;


namespace BrinoTra.Types.Serialization
{
    /// <summary>
    /// Holds data for monthly summary column which is part of the summary display
    /// </summary>
    [XmlType(TypeName = "ColumnSingleMonthDataPercentType", Namespace = "http://schemas.brinotra.com/templateReference/1.2")]
    public class ColumnSingleMonthDataFraction : ColumnSingleMonthData, ICloneable
    {
        public ColumnSingleMonthDataFraction()
        {
        }

        public ColumnSingleMonthDataFraction(Month month, double numerator, double denominator)
            : base(month)
        {
            Numerator = numerator;
            Denominator = denominator;
            DataType = ColumnValueDataType.PercentValue;
            FormatString = "p1";
        }

        public double Numerator { get; set; }

        public double Denominator { get; set; }

        [XmlAttribute]
        public ColumnValueDataType DataType { get; set; }

        public string FormatString { get; set; }

        public override string ToString()
        {
            // A denominator within 1e-5 of zero is replaced by 0/1 on the object itself, so later
            // reads of Numerator and Denominator see the reset values. For example, 3 over
            // 0.000001 shows as zero percent.
            if (Math.Abs(Denominator) < 1e-5)
            {
                Numerator = 0.0;
                Denominator = 1.0;
            }
            // Format p1 multiplies by 100 and keeps one decimal, so 0.1234 shows as 12.3 with the
            // current culture's percent sign.
            return (Numerator / Denominator).ToString(FormatString, CultureInfo.CurrentCulture);
        }

        public object Clone()
        {
            return new ColumnSingleMonthDataFraction(Month, Numerator, Denominator);
        }
    }
}
