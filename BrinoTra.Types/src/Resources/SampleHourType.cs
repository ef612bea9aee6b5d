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
    public class SampleHourType
    {
        private int hourField;
        private bool halfHourField;

        [XmlAttribute]
        public int Hour
        {
            get => hourField;
            set => hourField = value;
        }

        [XmlAttribute]
        public bool HalfHour
        {
            get => halfHourField;
            set => halfHourField = value;
        }
    }
}
