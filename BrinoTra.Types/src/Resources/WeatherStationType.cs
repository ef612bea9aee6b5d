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
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class WeatherStationType : PhysicalLocationType
    {
        private string wbanNumberField;
        private double elevationField;

        public string WbanNumber
        {
            get => wbanNumberField;
            set => wbanNumberField = value;
        }

        public double Elevation
        {
            get => elevationField;
            set => elevationField = value;
        }
    }
}
