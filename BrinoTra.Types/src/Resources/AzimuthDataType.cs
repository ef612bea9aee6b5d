using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace BrinoTra.Types.Resources
{
    [GeneratedCode("xsd", "2.0.50727.42")]
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.brinotra.com/templateReference/1.0")]
    public class AzimuthDataType
    {
        private float azimuthAngleField;
        private float altitudeAngleField;

        public float AzimuthAngle
        {
            get => azimuthAngleField;
            set => azimuthAngleField = value;
        }

        public float AltitudeAngle
        {
            get => altitudeAngleField;
            set => altitudeAngleField = value;
        }
    }
}
