/*
 * Three picture layouts serialized to XML, where the member names are the written values.
 */
namespace BrinoTra.Types.Serialization {
    [System.Serializable()]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName = "KnownPictureLayout", Namespace = "http://schemas.brinotra.com/templateReference/1.2")]
    public enum KnownPictureLayout {
        SinglePicture,
        FourCorner,
        Custom,
    };
}
