using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace BrinoTra.Types.Resources
{
    [Serializable]
    [GeneratedCode("xsd", "2.0.50727.42")]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://www.clean-power.com/schemas/SolarObstructions.xsd")]
    [DebuggerStepThrough]
    public class SolarObstructionType
    {
        private double azimuthAngleField;
        private double elevationAngleField;

        public double AzimuthAngle
        {
            get => azimuthAngleField;
            set => azimuthAngleField = value;
        }

        public double ElevationAngle
        {
            get => elevationAngleField;
            set => elevationAngleField = value;
        }
    }
}
