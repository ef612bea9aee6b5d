/*
 * Two ways of selecting a trace: by sun path or by angle.
 */
namespace BrinoTra.Types.Serialization {
    [System.Xml.Serialization.XmlTypeAttribute(TypeName = "TraceSelectionType", Namespace = "http://schemas.brinotra.com/templateReference/1.2")]
    public enum TraceSelectionType {
        Sunpath,
        Angle,
    };
}
