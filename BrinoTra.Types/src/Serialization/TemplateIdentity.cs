namespace BrinoTra.Types.Serialization {
    /// <remarks/>
    [System.Serializable()]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName = "LatitudeType", Namespace = "http://schemas.brinotra.com/templateReference/1.2")]
    public enum TemplateIdentity {
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("None")]
        None,
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Latitude 18_25")]
        Latitude18_25,
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Latitude 25_31")]
        Latitude25_31,
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Latitude 31_37")]
        Latitude31_37,
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Latitude 37_43")]
        Latitude37_43,
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Latitude 43_49")]
        Latitude43_49,
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Latitude 54_56")]
        Latitude54_56,
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Latitude 57_59")]
        Latitude57_59,
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Latitude 60_62")]
        Latitude60_62,
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Latitude 63_65")]
        Latitude63_65,
    };
}
