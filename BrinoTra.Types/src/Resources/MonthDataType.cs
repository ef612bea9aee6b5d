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
    public class MonthDataType
    {
        private MonthType monthField;
        private HourlyDataType[] hourDataField;

        public MonthType Month
        {
            get => monthField;
            set => monthField = value;
        }

        [XmlElement("HourData")]
        public HourlyDataType[] HourData
        {
            get => hourDataField;
            set => hourDataField = value;
        }
    }
}
