/*
 * Holds the value of one summary line in a multi-line cell, alongside the Description inherited
 * from the base line type. The string variant carries text as it is. The double variant keeps a
 * number and turns it into display text in ToString, using FormatString when one is set and
 * otherwise a default chosen by DataType.
 */
using System;
using System.Xml.Serialization;
using BrinoTra.Plugin.Types;


namespace BrinoTra.Types.Serialization
{
    /// <summary>
    /// Holds data for a single summary line in a multi-line cell
    /// </summary>
    [Serializable]
    [XmlType(TypeName = "ColumnSingleMonthDataSummaryLineString", Namespace = "http://schemas.brinotra.com/templateReference/1.2")]
    public class ColumnSingleMonthDataSummaryLineString : ColumnSingleMonthDataSummaryLine
    {
        public string Value { get; set; }

        public object Clone()
        {
            return new ColumnSingleMonthDataSummaryLineString{Value = Value != null ? (string) Value.Clone() : null, Description = Description != null ? (string) Description.Clone() : null};
        }
    }

    /// <summary>
    /// Holds data for a single summary line in a multi-line cell
    /// </summary>
    [Serializable]
    [XmlType(TypeName = "ColumnSingleMonthDataSummaryLineDouble",
        Namespace = "http://schemas.brinotra.com/templateReference/1.2")]
    public class ColumnSingleMonthDataSummaryLineDouble : ColumnSingleMonthDataSummaryLine, ICloneable
    {
        public double Value { get; set; }
        public string FormatString { get; set; }

        public ColumnValueDataType DataType { get; set; }

        public override string ToString()
        {
            // A null or empty FormatString falls back to a default for each data type, so lines
            // built without a format still render.
            if (string.IsNullOrEmpty(FormatString))
            {
                switch (DataType)
                {
                    case ColumnValueDataType.PercentValue:
                        // p1 multiplies by 100 and keeps one decimal, so 0.125 shows as 12.5%
                        // under en-US.
                        return Value.ToString("p1", System.Globalization.CultureInfo.CurrentCulture);
                    case ColumnValueDataType.DollarValue:
                        // The currency symbol and decimals come from the current culture, so the
                        // text differs between machines.
                        return Value.ToString("c", System.Globalization.CultureInfo.CurrentCulture);
                    default:
                        // Any other data type gets two decimals with group separators, so 1234.5
                        // shows as 1,234.50 under en-US.
                        return Value.ToString("n2", System.Globalization.CultureInfo.CurrentCulture);
                }
            }
            return Value.ToString(FormatString, System.Globalization.CultureInfo.CurrentCulture);
        }

        public object Clone()
        {
            return new ColumnSingleMonthDataSummaryLineDouble{Value = Value, DataType = DataType, Description = Description != null ? (string) Description.Clone() : null};
        }
    }
}
