namespace BrinoTra.Types.Serialization {
    /// <remarks/>
    [System.Serializable()]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName = "WellKnownTiltUseType", Namespace = "http://schemas.brinotra.com/templateReference/1.2")]
    public enum WellKnownTiltUse {
        /// <remarks/>
        Normal,
        /// <remarks/>
        UseLatitude,
        /// <remarks/>
        UseEcological,
    };
}
