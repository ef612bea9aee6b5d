/*
 * Fixed, one-axis or two-axis tilt, written to XML under the type name TiltModeType.
 */
namespace BrinoTra.Types.Serialization {

    [System.Xml.Serialization.XmlTypeAttribute(TypeName = "TiltModeType", Namespace = "http://schemas.brinotra.com/templateReference/1.2")]
    public enum TiltMode {

        /// <remarks/>
        Fixed,

        /// <remarks/>
        OneAxis,

        /// <remarks/>
        TwoAxis,
    };

}
