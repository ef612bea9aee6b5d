/*
 * The CSI incentive scheme. Upload writes the member name, EPBB or PBI, into the calculator query.
 */
using System;
using System.Xml.Serialization;

namespace BradaVik.CSITool
{
    [Serializable]
    [XmlType(TypeName = "CSIIncentiveType", Namespace = "http://schemas.example/templateReference/1.2")]
    public enum CSIIncentiveType
    {
        EPBB = 0,
        PBI
    }
}
