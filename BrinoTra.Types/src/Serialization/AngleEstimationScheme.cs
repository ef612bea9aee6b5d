/*
 * Two angle estimation schemes for XML serialization; the explicit XML enum names keep the written
 * text fixed even if members are renamed.
 */
namespace BrinoTra.Types.Serialization {
    [System.Serializable()]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName = "AngleEstimationSchemeType", Namespace = "http://schemas.brinotra.com/templateReference/1.2")]
    public enum AngleEstimationScheme {
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Default")]
        Default,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Reverse")]
        Reverse
    };
}
