using System;
using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;
using BrinoTra.Plugin.Types;

namespace BrinoTra.Types.Serialization
{
    /// <summary>
    /// One half-hour sun exposure sample. HourlyData treats a negative MaxSolarValue or SolarValue
    /// as no contribution.
    /// </summary>
    [Serializable]
    [XmlType(TypeName = XmlTypeNames.HalfHourPercentageType, Namespace = XmlTypeNames.SchemaUrl)]
    public class HalfHourPercentage : ICloneable
    {
        public HalfHourPercentage()
        {
        }

        public HalfHourPercentage(SampleHour sampleHour,
            double maxSolarValue, double solarValue)
        {
            SampleHour = sampleHour;
            MaxSolarValue = maxSolarValue;
            SolarValue = solarValue;
        }

        /// <summary> The sample hour that this data corresponds to </summary>
        public SampleHour SampleHour { get; set; }

        /// <summary>
        /// The element names are the saved file format. Renaming the properties keeps old files
        /// readable, but changing these names does not.
        /// </summary>
        [XmlElement("MaxValue")]
        public double MaxSolarValue { get; set; }

        [XmlElement("Value")] public double SolarValue { get; set; }

        [XmlElement("DeciduousValue")]
        public double DeciduousValue { get; set; }

        /// <summary>
        ///     Clones the half hour percentage.
        /// </summary>
        /// <returns>a newly created copy of this half hour percentage object.</returns>
        public object Clone()
        {
            // The new object reuses the same SampleHour instance rather than a copy.
            return new HalfHourPercentage(SampleHour,
                MaxSolarValue,
                SolarValue)
            {
                DeciduousValue = DeciduousValue
            };
        }
    }
}
