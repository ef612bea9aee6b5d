namespace BrinoTra.Types.Resources {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.brinotra.com/templateReference/1.0")]
    public enum AngleEstimationSchemeType {
        
        /// <remarks/>
        Default,
        
        /// <remarks/>
        Reverse,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.brinotra.com/templateReference/1.0")]
    public enum HemisphereType {
        
        /// <remarks/>
        Northern,
        
        /// <remarks/>
        Southern,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.brinotra.com/templateReference/1.0")]
    public enum LatitudeType {
        
        /// <remarks/>
        None,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Latitude 8_12")]
        Latitude8_12,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Latitude 12_16")]
        Latitude12_16,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Latitude 16_20")]
        Latitude16_20,
        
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
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.brinotra.com/templateReference/1.0")]
    public enum LocationInputType {
        
        /// <remarks/>
        LatLong,
        
        /// <remarks/>
        ZipCode,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.brinotra.com/templateReference/1.0")]
    public enum MonthType {
        
        /// <remarks/>
        January,
        
        /// <remarks/>
        February,
        
        /// <remarks/>
        March,
        
        /// <remarks/>
        April,
        
        /// <remarks/>
        May,
        
        /// <remarks/>
        June,
        
        /// <remarks/>
        July,
        
        /// <remarks/>
        August,
        
        /// <remarks/>
        September,
        
        /// <remarks/>
        October,
        
        /// <remarks/>
        November,
        
        /// <remarks/>
        December,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.brinotra.com/templateReference/1.0")]
    public enum OffsetReferenceType {
        
        /// <remarks/>
        Origin,

        /// <remarks/>
        Level,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.brinotra.com/templateReference/1.0")]
    public enum PurposeType {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Solar Industry")]
        SolarIndustry,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Ecological Studies")]
        EcologicalStudies,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.brinotra.com/templateReference/1.0")]
    public enum TiltModeType {
        
        /// <remarks/>
        Fixed,
        
        /// <remarks/>
        OneAxis,
        
        /// <remarks/>
        TwoAxis,
    }
}
