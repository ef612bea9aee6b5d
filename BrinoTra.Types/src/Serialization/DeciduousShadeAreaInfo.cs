/*
 * Serializable record of a first month, a last month and a transparency value, written under the
 * shared template XML namespace.
 */
using System;
using System.Xml.Serialization;


namespace BrinoTra.Types.Serialization
{
    [Serializable]
    [XmlType(TypeName = "DeciduousShadeAreaInfo", Namespace = "http://schemas.brinotra.com/templateReference/1.2")]
    public class DeciduousShadeAreaInfo
    {
        public int FirstMonth { get; set; }

        public int LastMonth { get; set; }

        public int Transparency { get; set; }
    }
}
