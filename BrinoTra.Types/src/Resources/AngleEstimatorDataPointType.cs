using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace BrinoTra.Types.Resources
{
    [Serializable]
    [XmlType(Namespace = "http://schemas.brinotra.com/templateReference/1.0")]
    [GeneratedCode("xsd", "2.0.50727.42")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class AngleEstimatorDataPointType
    {
        private int azimuthAngleField;
        private int altitudeAngleField;
        private OffsetFactor offsetField;

        public int AzimuthAngle
        {
            get => azimuthAngleField;
            set => azimuthAngleField = value;
        }

        public int AltitudeAngle
        {
            get => altitudeAngleField;
            set => altitudeAngleField = value;
        }

        public OffsetFactor Offset
        {
            get => offsetField;
            set => offsetField = value;
        }
    }
}
