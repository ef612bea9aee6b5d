/*
 * Northern or southern hemisphere, written to XML under the type name HemisphereType.
 */
namespace BrinoTra.Types.Serialization {
    [System.Serializable()]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName = "HemisphereType", Namespace = "http://schemas.brinotra.com/templateReference/1.2")]
    public enum Hemisphere {
        Northern,
        Southern,
    };
}
