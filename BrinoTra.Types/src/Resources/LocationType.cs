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
    [XmlType(Namespace = "http://schemas.brinotra.com/templateReference/1.0")]
    [DesignerCategory("code")]
    public class LocationType
    {
        private double xField;
        private double yField;

        public double X
        {
            get => xField;
            set => xField = value;
        }

        public double Y
        {
            get => yField;
            set => yField = value;
        }
    }
}
