using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace BrinoTra.Types.Resources
{
    [Serializable]
    [DebuggerStepThrough]
    [XmlType(Namespace = "http://www.clean-power.com/schemas/SolarObstructions.xsd")]
    [GeneratedCode("xsd", "2.0.50727.42")]
    [DesignerCategory("code")]
    [XmlRoot("SolarObstructions", Namespace = "http://www.clean-power.com/schemas/SolarObstructions.xsd", IsNullable = false)]
    public class SolarObstructionsType
    {
        private SolarObstructionType[] solarObstructionField;

        [XmlElement("SolarObstruction")]
        public SolarObstructionType[] SolarObstruction
        {
            get => solarObstructionField;
            set => solarObstructionField = value;
        }
    }
}
