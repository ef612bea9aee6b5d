/*
 * The user's CSI customer category. Undefined, the zero default, means no choice has been made,
 * and the values index CSICustomerTypeStrings.Options.
 */
using BrinoTra.Types;
using System.Xml.Serialization;

namespace BradaVik.CSITool
{
    [XmlType(TypeName = "CSICustomerType", Namespace = "http://schemas.example/templateReference/1.2")]
    public enum CSICustomerType
    {
        Undefined = 0,
        Residential,
        Commercial,
        Government_Non_Profit
    }
}
