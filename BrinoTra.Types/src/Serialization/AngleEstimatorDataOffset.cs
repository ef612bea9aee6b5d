/*
 * A serializable data point that pairs integer azimuth and altitude angles with an offset held by
 * BaseDataOffset; AngleEstimatorTemplateReference finds these points by their angle pair.
 */
using System;
using System.Xml.Serialization;

namespace BrinoTra.Types.Serialization
{
    [Serializable]
    [XmlType(TypeName = XmlTypeNames.AngleEstimatorDataPointType, Namespace = XmlTypeNames.SchemaUrl)]

    public class AngleEstimatorDataOffset : BaseDataOffset
    {
        public AngleEstimatorDataOffset()
        {
            // Both angles start at -1 when none are given. XmlSerializer calls this constructor
            // first and then assigns the stored values.
            AzimuthAngle = -1;
            AltitudeAngle = -1;
        }

        public AngleEstimatorDataOffset(OffsetFactor offset) : base(offset)
        {
            AzimuthAngle = -1;
            AltitudeAngle = -1;
        }

        public AngleEstimatorDataOffset(int azimuthAngle, int altitudeAngle, OffsetFactor offset)
                : base(offset)
        {
            AzimuthAngle = azimuthAngle;
            AltitudeAngle = altitudeAngle;
        }

        public int AzimuthAngle { get; set; }
        public int AltitudeAngle { get; set; }
    }
}
