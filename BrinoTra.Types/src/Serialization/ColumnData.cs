using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using BrinoTra.Plugin.Types;

namespace BrinoTra.Types.Serialization
{
    /// <inheritdoc cref="ICloneable" />
    /// <summary>
    /// Information for a single column of analysis information.
    /// </summary>
    [Serializable]
    [XmlType(TypeName = XmlTypeNames.ColumnDataType, Namespace = XmlTypeNames.SchemaUrl)]
    public class ColumnData : ICloneable
    {
        /// <summary>
        /// Guid.Empty means the column has no identifier yet.
        /// </summary>
        public ColumnData()
        {
            ColumnId = Guid.Empty;
        }

        /// <summary>
        /// Special property with a string data type so the XmlSerializer doesn't bomb all the 
        /// time as it doesn't know what to do about setting it... this property just figures out
        /// how to go from/to whatever data type the ColumnId is currently defined as.
        /// </summary>
        /// <value>
        /// The column identifier for serialization only.
        /// </value>
        [XmlElement(ElementName = "ColumnId")]
        public string ColumnIdForSerializationOnly
        {
            get
            {
                // An empty id returns null, so no ColumnId element is written.
                if (ColumnId != Guid.Empty)
                {
                    return ColumnId.ToString();
                }
                else
                {
                    return null;

                }
            }
            set
            {
                // An empty id is rejected here. A value that is not a valid Guid makes the Guid
                // constructor throw FormatException.
                if (string.IsNullOrEmpty(value))
                {
                    Logger.LogError("[ColumnData::ColumnIdForSerializationOnly(setter)] Encountered a null or empty id.  Should be a guid.");
                    throw new ArgumentException("ColumnId is invalid");
                }
                else
                {
                    ColumnId = new Guid(value);
                }
            }
        }

        /// <summary>
        /// Gets the month data.
        /// </summary>
        /// <param name="month">The month.</param>
        /// <remarks>Returns <c>null</c> if the month data does not exist in this column.</remarks>
        /// <returns></returns>
        public ColumnSingleMonthData GetMonthData(Plugin.Types.Month month)
        {
            // Returns the first match. Data must not be null.
            foreach (var monthData in Data)
            {
                if (monthData.Month == month)
                {
                    return monthData;
                }
            }
            return null;
        }


        [XmlIgnore]
        public Guid ColumnId { get; set; }

        [XmlIgnore]
        public int Width { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public bool Enabled { get; set; }

        public ColumnValueDataType DataType { get; set; }

        /// <summary>
        /// Must be a list as xml serializer does not deal well with interfaces
        /// </summary>
        [XmlElement("Data")]
        public List<ColumnSingleMonthData> Data { get; set; }

        public ColumnSingleMonthDataSummaryLineDouble SummaryLine1 { get; set; }

        public ColumnSingleMonthDataSummaryLineString SummaryLine2 { get; set; }
        public ColumnSingleMonthDataSummaryLineString SummaryLine3 { get; set; }


        /// <summary>
        /// Width is copied too, even though it is not saved to XML.
        /// </summary>
        public object Clone()
        {
            return new ColumnData
            {
                ColumnId = ColumnId,
                Data = CloneList(Data),
                DataType = DataType,
                Description = Description,
                Enabled = Enabled,
                Name = Name,
                SummaryLine1 = (ColumnSingleMonthDataSummaryLineDouble) (SummaryLine1 != null ? SummaryLine1.Clone() : null),
                SummaryLine2 = (ColumnSingleMonthDataSummaryLineString) (SummaryLine2 != null ? SummaryLine2.Clone() : null),
                SummaryLine3 = (ColumnSingleMonthDataSummaryLineString) (SummaryLine3 != null ? SummaryLine3.Clone() : null),
                Width = Width
            };
        }
        /// <summary>
        /// The clone type is chosen from the first element. Every element must share that type or
        /// the cast throws InvalidCastException. If the first element is none of the three types,
        /// an empty list is returned.
        /// </summary>
        private static List<ColumnSingleMonthData> CloneList( List<ColumnSingleMonthData> data)
        {
            if (data == null)
            {
                return null;
            }
            else if (data.Count == 0)
            {
                return new List<ColumnSingleMonthData>();
            }

            var result = new List<ColumnSingleMonthData>();

            var doubleData = data[0] as ColumnSingleMonthDataDouble;
            var fractionData = data[0] as ColumnSingleMonthDataFraction;
            var stringData = data[0] as ColumnSingleMonthDataString;

            if (doubleData != null)
            {
                foreach (var rec in data)
                {
                    result.Add((ColumnSingleMonthData)((ColumnSingleMonthDataDouble) rec).Clone());
                }
            }
            else if (fractionData != null)
            {
                foreach (var rec in data)
                {
                    result.Add((ColumnSingleMonthData)((ColumnSingleMonthDataFraction) rec).Clone());
                }
            }
            else if (stringData != null)
            {
                foreach (var rec in data)
                {
                    result.Add((ColumnSingleMonthData)((ColumnSingleMonthDataString) rec).Clone());
                }
            }

            return result;
        }

    }
}
