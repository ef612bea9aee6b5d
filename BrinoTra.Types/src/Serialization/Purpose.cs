/*
 * Two purposes serialized with spaced XML names; EcologicalStudies, for example, is written as
 * "Ecological Studies", and the ideal unshaded column is hidden for it.
 */
namespace BrinoTra.Types.Serialization {
    [System.Serializable()]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName = "PurposeType", Namespace = "http://schemas.brinotra.com/templateReference/1.2")]
    public enum Purpose {
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Solar Industry")]
        SolarIndustry,
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Ecological Studies")]
        EcologicalStudies
    };
}
