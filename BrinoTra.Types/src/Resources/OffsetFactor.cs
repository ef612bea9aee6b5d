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
    public class OffsetFactor
    {
        private OffsetReferenceType offsetReferenceField;
        private double sizingReferenceDistanceField;
        private PolarCoordinatesType coordinatesField;

        public OffsetReferenceType OffsetReference
        {
            get => offsetReferenceField;
            set => offsetReferenceField = value;
        }

        public double SizingReferenceDistance
        {
            get => sizingReferenceDistanceField;
            set => sizingReferenceDistanceField = value;
        }

        public PolarCoordinatesType Coordinates
        {
            get => coordinatesField;
            set => coordinatesField = value;
        }
    }
}
