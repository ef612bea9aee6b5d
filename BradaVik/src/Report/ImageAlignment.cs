namespace BradaVik.Report
{
    /// <summary>
    /// Specify the alignment of an image relative to the remaining drawing
    /// capability on the current page.
    /// </summary>
    public enum ImageAlignment
    {
        /// <summary>
        /// Put the image on the left of the page wherein the left margin is taken as x = 0
        /// </summary>
        Default = 0,

        /// <summary>
        /// Horizontally center the image between the left and right margins.
        /// </summary>
        Center
    }
}
