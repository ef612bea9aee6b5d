using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace BrinoTra.Types.Resources
{
    [Serializable]
    [XmlType(Namespace = "http://schemas.brinotra.com/templateReference/1.0")]
    [XmlInclude(typeof(WeatherStationType))]
    [XmlInclude(typeof(SiteDataType))]
    [GeneratedCode("xsd", "2.0.50727.42")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class PhysicalLocationType
    {
        private string cityField;
        private string stateField;
        private double latitudeField;
        private bool latitudeFieldSpecified;
        private double longitudeField;
        private bool longitudeFieldSpecified;

        public string City
        {
            get => cityField;
            set => cityField = value;
        }

        public string State
        {
            get => stateField;
            set => stateField = value;
        }

        public double Latitude
        {
            get => latitudeField;
            set => latitudeField = value;
        }

        [XmlIgnore]
        public bool LatitudeSpecified
        {
            get => latitudeFieldSpecified;
            set => latitudeFieldSpecified = value;
        }

        public double Longitude
        {
            get => longitudeField;
            set => longitudeField = value;
        }

        [XmlIgnore]
        public bool LongitudeSpecified
        {
            get => longitudeFieldSpecified;
            set => longitudeFieldSpecified = value;
        }
    }
}
