using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace BrinoTra.Types.Resources
{
    [Serializable]
    [DebuggerStepThrough]
    [XmlType(Namespace = "http://schemas.brinotra.com/templateReference/1.0")]
    [GeneratedCode("xsd", "2.0.50727.42")]
    [DesignerCategory("code")]
    public class ImageInfoType
    {
        private string imageDataField;

        public string ImageData
        {
            get => imageDataField;
            set => imageDataField = value;
        }
    }
}
