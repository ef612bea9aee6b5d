/*
 * Abstract serializable base for a column's summary lines; it holds only a description.
 */
using System;
using System.Xml.Serialization;

namespace BrinoTra.Types.Serialization
{
    [Serializable]
    [XmlType(TypeName = "ColumnSingleMonthDataSummaryLine", Namespace = XmlTypeNames.SchemaUrl)]
    public abstract class ColumnSingleMonthDataSummaryLine
    {
        public string Description { get; set; }
    }
}
