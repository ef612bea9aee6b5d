namespace BradaVik.Report
{
    /// <summary>
    /// Types
    /// </summary>
    public enum ExportReportType
    {
        /// <summary>
        /// Create as portable document format (pdf) that is viewable in acrobat reader
        /// </summary>
        PDF = 0,

        /// <summary>
        /// Create as spread comma-separated value file set that are viewable in Excel or other applications
        /// </summary>
        CSV,
        
        /// <summary>
        /// Create a portable network graphics file that is viewable in many standard image viewing applications
        /// </summary>
        Graphics
    }
}
