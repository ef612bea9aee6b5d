using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace BrinoTra.Types.Resources
{
    [Serializable]
    [DebuggerStepThrough]
    [GeneratedCode("xsd", "2.0.50727.42")]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.brinotra.com/templateReference/1.0")]
    [XmlInclude(typeof(AngleEstimatorTemplateReferenceType))]
    [XmlInclude(typeof(TemplateReferenceType))]
    public abstract class BaseTemplateReferenceType
    {
        private OffsetFactor levelOffsetField;
        private int referenceDistanceField;
        private ImageInfoType imageInfoField;

        public OffsetFactor LevelOffset
        {
            get => levelOffsetField;
            set => levelOffsetField = value;
        }

        public int ReferenceDistance
        {
            get => referenceDistanceField;
            set => referenceDistanceField = value;
        }

        public ImageInfoType ImageInfo
        {
            get => imageInfoField;
            set => imageInfoField = value;
        }
    }
}
