using System;
using System.Globalization;
using System.Xml.Serialization;
using BrinoTra.Plugin.Types;
using BrinoTra.Types.Resources;

namespace BrinoTra.Types.Serialization
{

    /// <summary>
    /// Allows each individual month of calculation information to potentially be its own
    /// data type.
    /// </summary>
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ColumnSingleMonthDataString))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ColumnSingleMonthDataDouble))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ColumnSingleMonthDataFraction))]
    [Serializable]
    [XmlType(TypeName = XmlTypeNames.ColumnSingleMonthData, Namespace = XmlTypeNames.SchemaUrl)]
    public class ColumnSingleMonthData
    {
        /// <summary>
        /// Constructor. Used when deserializing the CalculationData.
        /// </summary>
        protected ColumnSingleMonthData()
        {
        }

        /// <summary>
        /// Subclasses hold the value. XmlInclude on this class lets a
        /// List&lt;ColumnSingleMonthData&gt; serialize them.
        /// </summary>
        protected ColumnSingleMonthData(Plugin.Types.Month month)
        {
            Month = month;
        }

        public Plugin.Types.Month Month { get; set; }
    }

    /// <summary>
    /// Holds (and formats) a column value of type <c>double</c>.  This type should be
    /// used only when the value is an absolute.  A fraction should be used when the value is a percentage or other
    /// dimensionless value.
    /// </summary>
    [XmlType(TypeName = XmlTypeNames.ColumnSingleMonthDataDoubleType, Namespace = XmlTypeNames.SchemaUrl)]
    public class ColumnSingleMonthDataDouble : ColumnSingleMonthData, ICloneable
    {
        /// <summary>
        /// Constructor.  Used when de-serializing the CalculationData from an xml file
        /// </summary>
        public ColumnSingleMonthDataDouble()
        {
        }

        public ColumnSingleMonthDataDouble(Plugin.Types.Month month, double value, ColumnValueDataType dataType, string formatString) : base(month)
        {
            Value = value;
            DataType = dataType;
            FormatString = formatString;
        }

        public double Value { get; set; }

        [XmlAttribute]
        public ColumnValueDataType DataType { get; set; }

        /// <summary>
        /// Gets or sets the format string to be used when formatting column output.
        /// </summary>
        /// <value>
        /// The format string.
        /// </value>
        public string FormatString { get; set; }


        /// <summary>
        /// Output follows the current culture. Example: 0.253 as PercentValue shows 25.3%, and
        /// 1234.5 by default shows "1,234.50" in an English culture.
        /// </summary>
        public override string ToString()
        {
            if (String.IsNullOrEmpty(FormatString))
            {
                switch (DataType)
                {
                    case ColumnValueDataType.PercentValue:
                        return Value.ToString(@"p1", CultureInfo.CurrentCulture);
                    case ColumnValueDataType.DollarValue:
                        return Value.ToString(@"c", CultureInfo.CurrentCulture);
                    default:
                        return Value.ToString(@"n2", CultureInfo.CurrentCulture);
                }
            }
            // A set FormatString overrides the DataType formatting.
            return Value.ToString(FormatString, CultureInfo.CurrentCulture);
        }

        public object Clone()
        {
            return new ColumnSingleMonthDataDouble(Month, Value, DataType, FormatString);
        }
    }

    [XmlType(TypeName = XmlTypeNames.ColumnSingleMonthDataStringType, Namespace = XmlTypeNames.SchemaUrl)]
    public class ColumnSingleMonthDataString : ColumnSingleMonthData, ICloneable
    {
        /// <summary>
        /// Constructor.  used when deserializing the calculation data from an xml file
        /// </summary>
        public ColumnSingleMonthDataString()
        {
        }

        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="month"> month to create instance for </param>
        /// <param name="value"> value for this instance </param>
        public ColumnSingleMonthDataString(Plugin.Types.Month month, string value) : base(month)
        {
            Value = value;
        }

        public string Value { get; set; }

        /// <summary>
        /// Returns null when Value is null.
        /// </summary>
        public override string ToString()
        {
            return Value;
        }

        public object Clone()
        {
            return new ColumnSingleMonthDataString(Month, Value);
        }
    }
}
