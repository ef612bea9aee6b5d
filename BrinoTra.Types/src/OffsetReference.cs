/*
 * Two reference choices for offsets: Origin and Level.
 */
namespace BrinoTra.Types {
    public enum OffsetReference {
        Origin,
        Level
    };
}
