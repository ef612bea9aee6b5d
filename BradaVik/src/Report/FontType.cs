/*
 * Font choices for IGenerateReport's MeasureTextHeight and WriteText; WriteText uses Default when
 * the font is omitted.
 */
namespace BradaVik.Report
{
    public enum FontType
    {
        Default = 0,
        Bold,
        Title,
        ColumnHeader,
        ColumnFont,
    }
}
