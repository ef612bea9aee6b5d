/*
 * Lists the PDF page sizes; Letter is 0 and therefore the default.
 */
namespace BrinoTra.Plugin.Types
{
    public enum PDFPageSize
    {
        Letter,
        Legal,
        A4
    }
}
