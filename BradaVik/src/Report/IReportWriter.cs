namespace BradaVik.Report
{
    /// <summary>
    /// Interface for a writer that lays out report pages.
    /// </summary>
    public interface IReportWriter
    {
        /// <summary>
        /// The page info supplies the title and settings for the new page.
        /// </summary>
        void StartNewPage(BaseReportPageInfo baseReportPageInfo);
    }
}
