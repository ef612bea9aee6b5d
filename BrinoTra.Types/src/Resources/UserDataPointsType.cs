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
    public class UserDataPointsType
    {
        private OffsetFactor levelOffsetField;
        private OffsetFactor compassOffsetField;
        private OffsetFactor[] dataPointOffsetField;

        public OffsetFactor LevelOffset
        {
            get => levelOffsetField;
            set => levelOffsetField = value;
        }

        public OffsetFactor CompassOffset
        {
            get => compassOffsetField;
            set => compassOffsetField = value;
        }

        [XmlElement("DataPointOffset")]
        public OffsetFactor[] DataPointOffset
        {
            get => dataPointOffsetField;
            set => dataPointOffsetField = value;
        }
    }
}
