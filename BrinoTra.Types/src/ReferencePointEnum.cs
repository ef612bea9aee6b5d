/*
 * Four reference point kinds, including None for no reference point.
 */
namespace BrinoTra.Types {
    public enum ReferencePointEnum {
        Level,
        Compass,
        None,
        DataPoint,
    };
}
