/*
 * Longitude direction, either E or W; unlike the latitude enum, it has no Serializable attribute.
 */
namespace BrinoTra.Types.WdfFile {

    public enum LongitudeDirection {
        E,
        W
    };

}
