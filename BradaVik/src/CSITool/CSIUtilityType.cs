/*
 * The serving utility. Undefined marks both "no selection" and a utility ID in UtilityZIP.xml that
 * is not recognised.
 */
using System.Xml.Serialization;

namespace BradaVik.CSITool
{
    [XmlType(TypeName = "CSIUtilityType", Namespace = "http://schemas.example/templateReference/1.2")]
    public enum CSIUtilityType
    {
        Undefined = 0,
        PG_AND_E,
        SCE,
        SDG_AND_E
    }
}
