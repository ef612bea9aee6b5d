using System;
using System.Globalization;

namespace BradaVik.Report
{
  /// <summary>
  /// Page information for a RoofManager report title page
  /// </summary>
  public class TitlePageInfo : BaseReportPageInfo
  {
    #region Construction
    /// <summary>
    /// Initializes a new instance of the <see cref="TitlePageInfo"/> class.
    /// </summary>
    /// <param name="company">Company name/address to include in page header</param>
    public TitlePageInfo(BrinoTra.Types.Serialization.Company company)
    {
      // The header joins the company details with the report-type text; the title page has one
      // fixed title and does not override NewPageTitle.
      SetHeaderText(company, BrinoTra.Types.Resources.TextMessages.SiteReport);
      PageTitle = BrinoTra.Types.Resources.TextMessages.TitlePage;
    }
    #endregion Construction
  }

  /// <summary>
  /// Page information for a RoofManager report layout page
  /// </summary>
  public class LayoutPageInfo : BaseReportPageInfo
  {
    #region Construction
    /// <summary>
    /// Initializes a new instance of the <see cref="LayoutPageInfo"/> class.
    /// </summary>
    /// <param name="company">Company name/address to include in page header</param>
    public LayoutPageInfo(BrinoTra.Types.Serialization.Company company)
    {
      SetHeaderText(company, BrinoTra.Types.Resources.TextMessages.SystemPictureLayout);
      PageTitle = BrinoTra.Types.Resources.TextMessages.LayoutPage;
    }
    #endregion Construction
  }

  /// <summary>
  /// Page information for a RoofManager report plugin content page
  /// </summary>
  public class PluginPageInfo : BaseReportPageInfo
  {
    #region Construction
    /// <summary>
    /// Initializes a new instance of the <see cref="PluginPageInfo"/> class.
    /// </summary>
    /// <param name="company">Company name/address to include in page header</param>
    /// <param name="headerText">Text for header specific to this page (ie: "Optimizer Report")</param>
    public PluginPageInfo(BrinoTra.Types.Serialization.Company company, string headerText)
    {
      SetHeaderText(company, headerText);
      // The plugin's header text is also used as the page title, so plugin pages carry one fixed
      // title.
      PageTitle = headerText;
    }
    #endregion Construction
  }

  /// <summary>
  /// Page information for a RoofManager report summary page
  /// </summary>
  public class SummaryPageInfo : BaseReportPageInfo
  {
    #region Private data
    /// <summary>
    /// Total pages in report
    /// </summary>
    private readonly int _totalPages;
    #endregion Private data

    #region Construction
    /// <summary>
    /// Initializes a new instance of the <see cref="SummaryPageInfo"/> class.
    /// </summary>
    /// <param name="company">Company name/address to include in page header</param>
    /// <param name="totalPages">Total pages in report</param>
    public SummaryPageInfo(BrinoTra.Types.Serialization.Company company, int totalPages)
    {
      // The summary's total page count is fixed at construction, and every summary page title
      // refers to it.
      _totalPages = totalPages;
      SetHeaderText(company, BrinoTra.Types.Resources.TextMessages.SummaryReport);
    }
    #endregion Construction

    #region Properties
    /// <summary>
    /// Gets new page title for the next report page
    /// </summary>
    public override string NewPageTitle
    {
      get
      {
        // Increment page, apply page number and handle multiple page summaries
        PageNumber++;
        PageTitle = BrinoTra.Types.Resources.TextMessages.SummaryPage;
        // With a known count above one, the title reads "part N of total". With a count of 1 or
        // less, only pages after the first get a "Part N" suffix, so a summary that runs past its
        // expected length is still numbered.
        if (_totalPages > 1)
        {
          PageTitle = PageTitle + " " + string.Format(CultureInfo.CurrentCulture, BrinoTra.Types.Resources.TextMessages.PartOneOf, PageNumber, _totalPages);
        }
        else if (PageNumber > 1)
        {
          // This literal is not taken from resources, so it is not localized.
          PageTitle = PageTitle + " " + string.Format(CultureInfo.CurrentCulture, "Part {0}", PageNumber);
        }

        return PageTitle;
      }
    }

    #endregion Properties
  }

  /// <summary>
  /// Page information for a specific roof image in a RoofManager report
  /// </summary>
  public class ImagePageInfo : BaseReportPageInfo
  {
    #region Private data
    /// <summary>
    /// Index of this image in the report
    /// </summary>
    private readonly int _imageIndex;

    /// <summary>
    /// Pages on this report per image (some image types will have more than others)
    /// </summary>
    private readonly int _pagesPerImage;
    #endregion Private data

    #region Construction
    /// <summary>
    /// Initializes a new instance of the <see cref="ImagePageInfo"/> class.
    /// </summary>
    /// <param name="company">Company name/address to include in page header</param>
    /// <param name="imageIndex">Index of this image in the report</param>
    /// <param name="pagesPerImage">Total pages per image (some image types will have more than others)</param>
    public ImagePageInfo(BrinoTra.Types.Serialization.Company company, int imageIndex, int pagesPerImage)
    {
      _imageIndex = imageIndex;
      _pagesPerImage = pagesPerImage;
      SetHeaderText(company, BrinoTra.Types.Resources.TextMessages.SolarSiteAnalysisReport);
    }
    #endregion Construction

    #region Properties    
    /// <summary>
    /// Gets new page title for the next report page
    /// </summary>
    public override string NewPageTitle
    {
      get
      {
        // Increment page, apply page number and handle multiple page images
        PageNumber++;
        // Titles use a one-based trace number, so an image index of 0 appears as trace 1.
        PageTitle = string.Format(CultureInfo.CurrentCulture, BrinoTra.Types.Resources.TextMessages.TraceNumber, _imageIndex + 1);
        // Pages per image differ by image type. As with the summary, a count of 1 or less still
        // numbers any extra pages with "Part N".
        if (_pagesPerImage > 1)
        {
          PageTitle = PageTitle + " " + string.Format(CultureInfo.CurrentCulture, BrinoTra.Types.Resources.TextMessages.PartOneOf, PageNumber, _pagesPerImage);
        }
        else if (PageNumber > 1)
        {
          PageTitle = PageTitle + " " + string.Format(CultureInfo.CurrentCulture, "Part {0}", PageNumber);
        }

        return PageTitle;
      }
    }
    #endregion Properties
  }
}
