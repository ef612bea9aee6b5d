using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace BrinoTra.Types.Resources
{
    [Serializable]
    [DesignerCategory("code")]
    [GeneratedCode("xsd", "2.0.50727.42")]
    [DebuggerStepThrough]
    [XmlType(Namespace = "http://schemas.brinotra.com/templateReference/1.0")]
    public class AngleEstimatorTemplateReferenceType : BaseTemplateReferenceType
    {
        private AngleEstimatorDataPointType[] angleEstimatorDataPointsField;

        [XmlArrayItem("AngleEstimatorDataPoint", IsNullable = false)]
        public AngleEstimatorDataPointType[] AngleEstimatorDataPoints
        {
            get => angleEstimatorDataPointsField;
            set => angleEstimatorDataPointsField = value;
        }
    }
}
