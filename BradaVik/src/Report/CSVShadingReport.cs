using BrinoTra.Types.Interfaces;
using BrinoTra.Types.Serialization;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Forms = BrinoTra.Forms;

namespace BradaVik.Report
{
  /// <summary>
  /// CSV shading report
  /// </summary>
  public class CSVShadingReport
  {
    #region Private data
    private StringBuilder _reportData;
    #endregion Private data

    /// <summary>
    /// Create the report
    /// </summary>
    /// <param name="report">Report data to be used</param>
    /// <returns>True if success, false if there was a problem</returns>
    public bool CreateReport(IProvideReportData report)
    {
      RoofImage image = null;
      foreach (KeyValuePair<string, IProvideImageData> keyImagePair in report.Images)
      {
        // The first image supplies the month and sample-hour column headings and the daylight
        // table, so every image is assumed to share its month and hour layout.
        image = (RoofImage)keyImagePair.Value;

        // Only need one to get started
        break;
      }

      if (null != image)
      {
        _reportData = new StringBuilder();

        // Write data to the report - build the header first
        StringBuilder headerReportLine = new StringBuilder();
        headerReportLine.AppendLine(Forms.Resources.TextMessages.SunExposureData);
        headerReportLine.AppendLine(Forms.Resources.TextMessages.ReportTitle + "," + report.Title);
        // Commas separate the fields, so decimal values are formatted in the invariant culture;
        // a comma decimal separator would split one value across two columns.
        headerReportLine.AppendLine(Forms.Resources.TextMessages.ReportDate + "," + report.ReportDate.ToString(CultureInfo.CurrentCulture));
        headerReportLine.AppendLine(Forms.Resources.TextMessages.Latitude + "," + report.Location.Latitude.ToString(CultureInfo.InvariantCulture));
        headerReportLine.AppendLine(Forms.Resources.TextMessages.Longitude + "," + report.Location.Longitude.ToString(CultureInfo.InvariantCulture));
        headerReportLine.AppendLine(Forms.Resources.TextMessages.MagneticDeclination + "," + report.InvariantDeclination);
        headerReportLine.AppendLine(Forms.Resources.TextMessages.NumberOfImages + "," + report.Images.Count.ToString(CultureInfo.CurrentCulture));
        headerReportLine.AppendLine(); //adds a return between this and the next line of text
        headerReportLine.AppendLine(Forms.Resources.TextMessages.ValuesAreInPercentsAndRa);
        headerReportLine.AppendLine(Forms.Resources.TextMessages.HoursAreInLocalSolarTime);
        _reportData.AppendLine(headerReportLine.ToString());

        // Write the sample hours out, starting with the month
        StringBuilder sampleHourData = new StringBuilder();
        // The format string is the resource text itself, so any braces in it are read as format
        // items.
        sampleHourData.AppendFormat(CultureInfo.CurrentCulture, Forms.Resources.TextMessages.Month);
        foreach (MonthData month in image.MonthDataCollection)
        {
          foreach (HourlyData hour in month.HourData)
          {
            sampleHourData.AppendFormat(CultureInfo.CurrentCulture, ",{0},{1}", hour.UnobstructedPercentAtHour.SampleHour, hour.UnobstructedPercentAtHalfPast.SampleHour);
          }

          // Only the first month's sample hours are needed for the column headings; each hour adds
          // two columns, on the hour and at half past.
          break;
        }

        int imageIndex = 0;

        // Now write out the image data
        foreach (KeyValuePair<string, IProvideImageData> keyImagePair in report.Images)
        {
          // Numbering starts at 1 in the file, while ImagePageInfo is given a zero-based index and
          // adds one.
          imageIndex++;
          RoofImage roofImage = (RoofImage)keyImagePair.Value;

          StringBuilder organizerLine = new StringBuilder();
          organizerLine.Append(Forms.Resources.TextMessages.ImageLayoutNumber);
          organizerLine.AppendFormat("{0}", imageIndex);

          _reportData.AppendLine(organizerLine.ToString());

          // Add the header
          _reportData.AppendLine(sampleHourData.ToString());

          foreach (MonthData month in roofImage.MonthDataCollection)
          {
            StringBuilder monthLine = new StringBuilder();
            monthLine.AppendFormat("{0}", month.Month);

            foreach (HourlyData htr in month.HourData)
            {
              // A zero or negative maximum means no sun is possible in that slot, so it is written
              // as 0 rather than dividing by zero. For example, a solar value of 3 against a
              // maximum of 4 gives 75.
              double hourValue = htr.UnobstructedPercentAtHour.MaxSolarValue <= 0 ? 0 : (htr.UnobstructedPercentAtHour.SolarValue / htr.UnobstructedPercentAtHour.MaxSolarValue) * 100;
              double halfPastValue = htr.UnobstructedPercentAtHalfPast.MaxSolarValue <= 0 ? 0 : (htr.UnobstructedPercentAtHalfPast.SolarValue / htr.UnobstructedPercentAtHalfPast.MaxSolarValue) * 100;
              // The doubles use the invariant culture and carry full precision, such as
              // 33.3333333333333.
              monthLine.AppendFormat(CultureInfo.InvariantCulture, ",{0},{1}", hourValue, halfPastValue);
            }

            _reportData.AppendLine(monthLine.ToString());
          }
        }

        // Display the daylight values
        _reportData.AppendLine(Forms.Resources.TextMessages.DaylightHours);
        _reportData.AppendLine(sampleHourData.ToString());

        foreach (MonthData month in image.MonthDataCollection)
        {
          StringBuilder monthLine = new StringBuilder();
          monthLine.AppendFormat("{0}", month.Month);
          foreach (HourlyData htr in month.HourData)
          {
            // A slot counts as daylight (1) whenever any sun is possible there, whatever the
            // shading. The test uses only the first image.
            int hourDaylightVisible = htr.UnobstructedPercentAtHour.MaxSolarValue <= 0 ? 0 : 1;
            int halfDaylightVisible = htr.UnobstructedPercentAtHalfPast.MaxSolarValue <= 0 ? 0 : 1;
            monthLine.AppendFormat(",{0},{1}", hourDaylightVisible, halfDaylightVisible);
          }

          _reportData.AppendLine(monthLine.ToString());
        }
      }

      // Whitespace-only text counts as failure, but the header lines alone always make the text
      // non-empty once an image exists.
      return null != _reportData && false == string.IsNullOrWhiteSpace(_reportData.ToString());
    }

    /// <summary>
    /// Save the report to the specified file name
    /// </summary>
    /// <param name="fileName">Name of report generation file</param>
    /// <param name="errorMessage">Message to show to user if a problem</param>
    /// <returns>True if success, false if there was a problem</returns>
    public bool Save(string fileName, out string errorMessage)
    {
      errorMessage = string.Empty;
      try
      {
        // FileMode.Create overwrites an existing file. Calling this before a successful
        // CreateReport leaves _reportData null, and the exception is caught and returned as the
        // message.
        using (FileStream fStream = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.None))
        using (StreamWriter writer = new StreamWriter(fStream))
        {
          writer.Write(_reportData.ToString());
          writer.Close();
        }
      }
      catch (Exception ex)
      {
        errorMessage = ex.Message;
        return false;
      }

      return true;
    }
  }
}
