/*
 * Marks a point as carrying no marker, a start or an end.
 */
namespace BrinoTra.Types.Serialization {
    public enum MarkerType {
        NoMarker,
        Start,
        End,
    };
}
