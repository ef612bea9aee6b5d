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
    [XmlRoot("TemplateReference", Namespace = "http://schemas.brinotra.com/templateReference/1.0", IsNullable = false)]
    public class TemplateReferenceType : BaseTemplateReferenceType
    {
        private TemplateInfoType templateInfoField;
        private DataPointType[] dataPointsField;

        public TemplateInfoType TemplateInfo
        {
            get => templateInfoField;
            set => templateInfoField = value;
        }

        [XmlArrayItem("DataPoint", IsNullable = false)]
        public DataPointType[] DataPoints
        {
            get => dataPointsField;
            set => dataPointsField = value;
        }
    }
}
