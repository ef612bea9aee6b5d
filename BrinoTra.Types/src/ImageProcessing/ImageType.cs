/*
 * Lists the four image kinds known to the image-processing namespace.
 */
namespace BrinoTra.Types.ImageProcessing {
    public enum ImageType {
        Fisheye,
        Rectilinear,
        Lanlevio,
        MemoryMapped,
    };
}
