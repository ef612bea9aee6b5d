/*
 * Three JPEG export levels, each carrying its numeric resolution as value.
 */
namespace BrinoTra.Types {
    public enum JpegExportResolutions {
        Screen = 96,
        Better = 150,
        Print = 300
    };
}
