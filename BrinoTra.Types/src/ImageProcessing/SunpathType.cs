/*
 * Lists four sun path kinds, one of which is Off.
 */
namespace BrinoTra.Types.ImageProcessing {
    public enum SunpathType {
        DomeUnit,
        Template,
        Lanlevio,
        Off,
    };
}
