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
    [DesignerCategory("code")]
    [DebuggerStepThrough]
    public class DataPointType
    {
        private MonthType monthField;
        private SampleHourType timeField;
        private int valueField;
        private OffsetFactor offsetField;

        public MonthType Month
        {
            get => monthField;
            set => monthField = value;
        }

        public SampleHourType Time
        {
            get => timeField;
            set => timeField = value;
        }

        public int Value
        {
            get => valueField;
            set => valueField = value;
        }

        public OffsetFactor Offset
        {
            get => offsetField;
            set => offsetField = value;
        }
    }
}
