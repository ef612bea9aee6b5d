using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace BrinoTra.Types.Resources
{
    [Serializable]
    [DesignerCategory("code")]
    [DebuggerStepThrough]
    [GeneratedCode("xsd", "2.0.50727.42")]
    [XmlType(Namespace = "http://schemas.brinotra.com/templateReference/1.0")]
    public class SiteDataType : PhysicalLocationType
    {
        private string zipCodeField;

        public string ZipCode
        {
            get => zipCodeField;
            set => zipCodeField = value;
        }
    }
}
