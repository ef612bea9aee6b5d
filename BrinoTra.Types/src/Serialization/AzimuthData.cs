/*
 * A serializable, cloneable pair of float azimuth and altitude angles.
 */
using System;
using System.Xml.Serialization;

namespace BrinoTra.Types.Serialization
{
    [Serializable]
    [XmlType(TypeName = XmlTypeNames.AzimuthDataType, Namespace = XmlTypeNames.SchemaUrl)]
    public class AzimuthData : ICloneable
    {
        public AzimuthData()
        {
        }

        public AzimuthData(float azimuthAngle, float altitudeAngle)
        {
            AzimuthAngle = azimuthAngle;
            AltitudeAngle = altitudeAngle;
        }

        public float AzimuthAngle { get; set; }
        public float AltitudeAngle { get; set; }

        public object Clone()
        {
            // A memberwise copy is a full copy here, since both properties are floats.
            return MemberwiseClone();
        }
    }
}
