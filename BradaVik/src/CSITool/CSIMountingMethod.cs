/*
 * The average standoff between the modules and the roof, widest first. The values index
 * CSIMountingMethodStrings.Options, and Upload sends the member name as the mounting query value.
 */
using System.Xml.Serialization;

namespace BradaVik.CSITool
{
    [XmlType(TypeName = "CSIMountingMethod", Namespace = "http://schemas.example/templateReference/1.2")]
    public enum CSIMountingMethod
    {
        OverSixInchAverageStandoff = 0,
        OverThreeToSixInchAverageStandoff,
        OverOneToThreeInchAverageStandoff,
        OverZeroToOneInchAverageStandoff,
        ZeroInchAverageStandoff
    }
}
