using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace BrinoTra.Types.Resources
{
    [Serializable]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.brinotra.com/templateReference/1.0")]
    [DebuggerStepThrough]
    [GeneratedCode("xsd", "2.0.50727.42")]
    public class SizeType
    {
        private double widthField;
        private double heightField;

        public double Width
        {
            get => widthField;
            set => widthField = value;
        }

        public double Height
        {
            get => heightField;
            set => heightField = value;
        }
    }
}
