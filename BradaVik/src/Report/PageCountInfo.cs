namespace BradaVik.Report
{
  /// <summary>
  /// Holds page count information for a report, including summary pages/
  /// pages per image
  /// </summary>
  public class PageCountInfo
  {
    /// <summary>
    /// Gets or sets total page counts in report
    /// </summary>
    public int TotalPages { get; set; }

    /// <summary>
    /// Gets or sets summary pages for report
    /// </summary>
    public int SummaryPages { get; set; }

    /// <summary>
    /// Gets or sets pages per image for report (sun scales/jumbo layouts
    /// will have more pages per image than others)
    /// </summary>
    public int PagesPerImage { get; set; }
  }
}
