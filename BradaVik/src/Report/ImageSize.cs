namespace BradaVik.Report
{
    /// <summary>
    /// Specify the size of the image (i.e., normal constrained to the two-thirds of the right column,
    /// or smaller constrained to one half the right column width and one-half of the normal vertical extent).
    /// </summary>
    public enum ImageSize
    {
        /// <summary>
        /// Draw the image bound to the width of the right column and the normal vertical height of the
        /// body of the report.
        /// </summary>
        Normal = 0,

        /// <summary>
        /// Draw the image at half-size within the half-sized vertical height of the body of the
        /// report and the half-sized width of the right column.
        /// </summary>
        Smaller
    }
}
