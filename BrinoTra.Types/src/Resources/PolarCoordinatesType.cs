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
    public class PolarCoordinatesType
    {
        private double distanceField;
        private double angleInRadiansField;

        [XmlAttribute]
        public double Distance
        {
            get => distanceField;
            set => distanceField = value;
        }

        [XmlAttribute]
        public double AngleInRadians
        {
            get => angleInRadiansField;
            set => angleInRadiansField = value;
        }
    }
}
