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
    public class HalfHourDataType
    {
        private SampleHourType sampleHourField;
        private int maxValueField;
        private double valueField;

        public SampleHourType SampleHour
        {
            get => sampleHourField;
            set => sampleHourField = value;
        }

        public int MaxValue
        {
            get => maxValueField;
            set => maxValueField = value;
        }

        public double Value
        {
            get => valueField;
            set => valueField = value;
        }
    }
}
