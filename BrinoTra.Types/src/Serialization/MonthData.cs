/*
 * Serializable hourly data for one month, written as repeated HourData elements.
 */
using System;
using System.Collections.Generic;
using BrinoTra.Plugin.Types;
using System.Xml.Serialization;

namespace BrinoTra.Types.Serialization
{
    [Serializable]
    [XmlType(TypeName = XmlTypeNames.MonthDataType, Namespace = XmlTypeNames.SchemaUrl)]
    public class MonthData : ICloneable
    {
        public MonthData()
        {
        }

        public Month Month { get; set; }

        [XmlElement("HourData")] public HourlyData[] HourData { get; set; }

        public object Clone()
        {
            var newData = new MonthData();
            newData.Month = Month;
            var data = new List<HourlyData>();
            // Each hour is cloned, so the copy shares no HourlyData with the original. A null
            // HourData makes this loop throw.
            foreach (var hd in HourData)
            {
                data.Add((HourlyData)hd.Clone());
            }
            newData.HourData = data.ToArray();
            return newData;
        }
    }
}
