/*
 * Builds a PDF or CSV site-assessment report from a roof report by driving an IGenerateReport
 * target through a fixed sequence of page writers. ExportReport deletes any existing output file
 * and picks the CSV or PDF generator. It then writes the cover, site information and graph pages,
 * the optional combined summary, the CSI and design pages for each design, and finally every
 * design's site surveys, closing the generator in a finally block. The page writers share instance
 * state: the report (read for the company name in every title), a page counter shown in a progress
 * form during PDF output, and a once-only flag for the site survey bookmark. Layout keeps a
 * running float of vertical space remaining: each draw call returns the height it used, and when a
 * measured table is taller than what is left, a page-header delegate starts a new page and returns
 * the fresh remaining height.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using BradaVik.CSITool;

using BrinoTra.Controls;
using BrinoTra.Plugin.Types;
using BrinoTra.Types;
using BrinoTra.Types.ColumnCalculations;
using BrinoTra.Types.Interfaces;
using BrinoTra.Types.NasaWeather;
using BrinoTra.Types.OutOfPlaceForms;
using BrinoTra.Types.Resources;
using BrinoTra.Types.Serialization;

namespace BradaVik.Report
{
    /// <summary>
    /// Keeps per-run state in fields, so one instance handles one export at a time; ExportReport
    /// resets the report, page counter and progress form on each call, but not the site survey
    /// bookmark flag.
    /// </summary>
    public class ReportWriter
    {
        /// <summary>
        /// Added to every width returned by GetColumnWidth in SelectColumnsToRender. The padded
        /// value is both stored on the ColumnData and subtracted from the page width.
        /// </summary>
        private const int ColumnPadding = 10;
        /// <summary>
        /// Limits how many non-month columns one table page holds. The month column is not counted
        /// because SelectColumnsToRender decrements the count before adding it.
        /// </summary>
        private const int MaxColumnsPerPage = 20;

        /// <summary>
        /// Counts the non-null designs when the site information page is written; it is only read
        /// on that page.
        /// </summary>
        private int _designCount;
        /// <summary>
        /// Assigned at the start of ExportReport. DrawLogoAndTitle reads its Company, so it must be
        /// set before any page writer runs.
        /// </summary>
        private RoofReport _roofReport;
        /// <summary>
        /// Reset to 1 only for PDF output. NewPage increments it for both formats, but only the PDF
        /// progress text shows it.
        /// </summary>
        private int _pageNumber;
        /// <summary>
        /// Exists only during PDF output and stays null for CSV; UpdateProcessingFormPageNumber
        /// guards every access with a generator type check.
        /// </summary>
        private ProcessingForm _processingForm;
        /// <summary>
        /// Passed only to the PDF generator's constructor; the CSV generator receives no title.
        /// </summary>
        private const string GenericTitle = "Solar Site Asssessment";
        /// <summary>
        /// Cleared after the first "Site Surveys" bookmark is written and not reset anywhere in
        /// this class, so that top-level bookmark is created at most once per instance.
        /// </summary>
        private bool _firstSiteSurvey = true;

        /// <summary>
        /// Matches the GetColumnDataString methods of report, design and image data.
        /// SelectColumnsToRender passes it to GetColumnWidth so the generator can measure the text
        /// of each column.
        /// </summary>
        public delegate string GetColumnDataStringDelegate(Guid guid, Month month);

        /// <summary>
        /// Shared signature of the three page-header methods: each starts a new page, draws a
        /// title, returns the usable height left below it, and casts pageHeaderData to the type it
        /// needs (a survey tuple, a RoofDesign, or nothing).
        /// </summary>
        private delegate float PageHeaderDelegate(IGenerateReport exportReport, object pageHeaderData, bool setBookmark = false);

        #region Report Page Generation

        /// <summary>
        /// Returns true when every page was written. It returns false when the old file cannot be
        /// removed or when any writer throws; in that case errorMessage carries the message plus
        /// stack trace and exception carries the thrown object.
        /// </summary>
        public bool ExportReport(RoofReport report, ExportReportType exportReportType, string filePath, out string errorMessage, out Exception exception)
        {
            _roofReport = report;
            errorMessage = string.Empty;
            exception = null;
            bool reportCreated = true;

            IGenerateReport exportReport = null;

            try
            {
                // An existing file is deleted first. If it still exists afterwards the method
                // returns early; that return still runs the finally block, where the generator and
                // form are both still null, so nothing is closed.
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                    if (File.Exists(filePath))
                    {
                        errorMessage = TextMessages.TheFileCannotBeWritten;
                        return false;
                    }
                }

                // Only used in the log line below.
                string basePdfFileName = Path.GetFileNameWithoutExtension(filePath);

                Logger.LogMessage("[ExportReport] Base file name: " + basePdfFileName);

                // Any export type other than CSV produces the PDF generator, including the
                // progress form.
                if (exportReportType == ExportReportType.CSV)
                {
                    exportReport = new CSVReport(filePath);
                }
                else
                {
                    exportReport = new PDFITextReport(report, filePath, GenericTitle);
                    // The form is shown and DoEvents pumps pending messages so it paints before
                    // the long synchronous write begins; the counter starts at 1 for the cover
                    // page.
                    _processingForm = new ProcessingForm("Starting PDF Creation");
                    _processingForm.Show();
                    _pageNumber = 1;
                    UpdateProcessingFormPageNumber(exportReport);
                    Application.DoEvents();
                }

                // The call order here is the page order of the output. The cover page is written
                // without NewPage, so it occupies the document's first page and the later writers
                // each open their own pages.
                Write01CoverPage(exportReport);
                Write02TitlePage(exportReport, report);
                Write03GraphPage(exportReport, report);
                // The combined summary is written once, before any per-design page, and only when
                // the report asks for combined output.
                if (report.CombineDesignOutput)
                {
                    Write04CombineDesignOutput(exportReport, report);
                }
                // Null design slots are skipped. For each remaining design, the CSI page, when
                // enabled, comes directly before that design's layout, summary and site image
                // pages.
                foreach (RoofDesign design in report.RoofDesigns)
                {
                    if (design != null)
                    {
                        if (report.UseCSI)
                        {
                            Write05CSIPage(exportReport, design);
                        }
                        Write06AllDesignPages(exportReport, design);
                    }
                }
                // Site surveys for all designs form a trailing section after every design page.
                Write07AllSiteSurveys(exportReport, report);
            }
            catch (Exception e)
            {
                // The stack trace goes both to the log and into errorMessage, so the caller can
                // show it without inspecting the exception.
                StackTrace trace = new StackTrace(e);
                Logger.LogException(string.Format(CultureInfo.InvariantCulture, "[PDFWriter - Stack trace] {0}", trace), e);
                reportCreated = false;
                string extraInformation = trace.ToString();
                errorMessage = e.Message + Environment.NewLine + extraInformation;
                exception = e;
            }
            finally
            {
                // Runs on success, failure and early return. Closing the generator completes the
                // output file, and the form is closed, disposed and cleared so a later call on
                // this instance starts without one.
                if (exportReport != null)
                {
                    exportReport.Close();
                }
                if (_processingForm != null)
                {
                    _processingForm.Close();
                    _processingForm.Dispose();
                    _processingForm = null;
                }
            }

            return reportCreated;
        }

        /// <summary>
        /// The type check is what keeps CSV runs, where _processingForm is null, from touching the
        /// form.
        /// </summary>
        private void UpdateProcessingFormPageNumber(IGenerateReport exportReport)
        {
            if (exportReport is PDFITextReport)
            {
                string proccessingName = string.Format("Writing PDF page {0}", _pageNumber);
                _processingForm.Message = proccessingName;
            }
        }

        /// <summary>
        /// For each non-null design and each of its active surveys: a header page with a bookmark,
        /// optional column tables, then the images, the optional azimuth table and the notes. When
        /// column tables are drawn, the images start on a new header page rather than below the
        /// tables.
        /// </summary>
        private void Write07AllSiteSurveys(IGenerateReport exportReport, RoofReport report)
        {
            foreach (RoofDesign design in report.RoofDesigns)
            {
                if (design != null)
                {
                    foreach (KeyValuePair<string, RoofImage> pair in design.ActiveSurveys)
                    {
                        RoofImage reportImage = pair.Value;
                        // Item1 is the survey key and Item2 the design name;
                        // DrawSiteSurveyPageHeader casts its data argument back to this exact
                        // tuple type.
                        Tuple<string, string> data = new Tuple<string, string>(reportImage.Key, design.DesignName);
                        // Only this first header of each survey sets bookmarks. Continuation
                        // headers, including those DrawColumnPages triggers through the delegate,
                        // pass no flag and add none.
                        float verticalSpaceRemaining = DrawSiteSurveyPageHeader(exportReport, data, true);

                        if (UserConfigDb.DisplayImageColumnsInReport)
                        {
                            DrawSiteSurveyColumnPages(exportReport, design, reportImage, verticalSpaceRemaining);
                            // The returned height replaces the value left over from the tables,
                            // because the images begin on this new page.
                            verticalSpaceRemaining = DrawSiteSurveyPageHeader(exportReport, data);
                        }

                        verticalSpaceRemaining = DrawStackedImages(design, reportImage, exportReport, verticalSpaceRemaining);
                        // Returns null when the user configuration hides azimuth/altitude data or
                        // the survey has no azimuth data list.
                        DataSet dataSet = CreateAzimuthSectionTable(reportImage.Report, reportImage.AzimuthDataCollection);
                        if (dataSet != null)
                        {
                            // A new header page is started when the measured table height exceeds
                            // what the images left. The new page's height is not kept, because
                            // nothing after the table checks space.
                            if (exportReport.GetAzimuthTableHeight(dataSet) > verticalSpaceRemaining)
                            {
                                DrawSiteSurveyPageHeader(exportReport, data);
                            }
                            exportReport.WriteAzimuthTable(dataSet);
                        }

                        // Notes are written without a height check, directly after the table or
                        // images.
                        if (!string.IsNullOrEmpty(reportImage.Notes))
                        {
                            exportReport.DrawNotes(reportImage.Notes);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Starts a new page and returns its usable height minus the title block and the "Site
        /// Survey Name" line. For example, 720 usable minus a 90 title and a 14 text line leaves
        /// 616.
        /// </summary>
        private float DrawSiteSurveyPageHeader(IGenerateReport exportReport, object data, bool setBookmark = false)
        {
            // Throws InvalidCastException for any other argument type; both callers pass
            // Tuple<string, string> holding the survey key and the design name.
            Tuple<string, string> pageHeaderData = (Tuple<string, string>)data;

            NewPage(exportReport);
            Size size = exportReport.UsableDocumentSize;
            float verticalSpaceRemaining = size.Height;
            string subBookmark;
            string s = string.Format("Site Survey Images and Data for {0}", pageHeaderData.Item2);
            string title = string.Format("{0}", s);
            float spaceUsed = DrawLogoAndTitle(exportReport, title);
            verticalSpaceRemaining -= spaceUsed;
            string siteSurveyName = pageHeaderData.Item1;
            string text = "Site Survey Name: \"" + siteSurveyName + "\"";
            float textHeight = exportReport.WriteText(text);
            verticalSpaceRemaining -= textHeight;

            if (setBookmark)
            {
                // The section bookmark is written before the first survey's sub-bookmark and never
                // again for this instance.
                if (_firstSiteSurvey)
                {
                    exportReport.SetBookmark("Site Surveys");
                    _firstSiteSurvey = false;
                }
                
                subBookmark = siteSurveyName;
                // A blank or whitespace survey name is replaced so the sub-bookmark still has
                // visible text.
                if (string.IsNullOrWhiteSpace(subBookmark))
                {
                    subBookmark = "Image With No Name";
                }
                exportReport.SetSubBookmark(subBookmark);
            }

            return verticalSpaceRemaining;
        }

        /// <summary>
        /// Page breaks in this class go through this helper so the counter and progress message
        /// stay in step with the generator. DoEvents lets the progress form repaint between pages.
        /// </summary>
        private void NewPage(IGenerateReport exportReport)
        {
            exportReport.NewPage();
            _pageNumber++;
            UpdateProcessingFormPageNumber(exportReport);
            Application.DoEvents();
        }

        /// <summary>
        /// The image box is the full usable width, with its height truncated from the remaining
        /// space (412.7 becomes 412). The generator's return value, the height actually used, is
        /// passed back.
        /// </summary>
        private static float DrawImage(IGenerateReport exportReport, Image image, float verticalSpaceRemaining, ImageSize imageSize)
        {
            Size imageDrawSize = exportReport.UsableDocumentSize;
            imageDrawSize.Height = (int)verticalSpaceRemaining;
            return exportReport.WriteImage(image, imageDrawSize, imageSize);
        }

        /// <summary>
        /// Writes the adjusted shade distance note only when the survey has an adjusted distance.
        /// It returns that text's height or 0, so callers can add the result unconditionally.
        /// </summary>
        private static float AdjustedDistanceMessage(RoofImage reportImage, IGenerateReport exportReport)
        {
            if (reportImage.ShadeDistanceInfo.AdjustedDistance != null)
            {
                string adjustedDistance = TextMessages.ShadeHasBeenMathematical2 + " (" + reportImage.ShadeDistanceInfo.AdjustedDistance + ")." + " " + TextMessages.ShadeDistanceDisclaimer;
                return exportReport.WriteText(adjustedDistance);
            }
            else
            {
                return 0.0F;
            }
        }

        /// <summary>
        /// Draws the site survey images (traced image on top of composite image) within the remaining space.
        /// </summary>
        /// <param name="designData">Reference to the IProvideDesignData interface containing the WindowAccess property</param>
        private static float DrawStackedImages(IProvideDesignData designData, RoofImage reportImage,
            IGenerateReport exportReport, float verticalSpaceRemaining)
        {
            // Landscape pages (width greater than height) switch to the side-by-side layout;
            // portrait pages stack the traced image above the composite.
            Size currentPageSize = exportReport.UsableDocumentSize;

            if (currentPageSize.Width > currentPageSize.Height)
            {
                return DrawSideBySideImages(designData, reportImage, exportReport, verticalSpaceRemaining);
            }

            float spaceUsed = 0;

            // The heights of the text lines are summed and subtracted from the remaining space
            // once, after all of them are written.
            spaceUsed += AdjustedDistanceMessage(reportImage, exportReport);

            // The unshaded share is evaluated against the design's windowed access and printed as
            // a whole percent with "p0", so 0.873 shows as 87 % in the current culture's format.
            double unshadedPercent = reportImage.UnshadedPercent(designData.WindowedAccess);
            string unshadedMessage = string.Format("{0} = {1}", TextMessages.UnshadedPercent, unshadedPercent.ToString("p0", CultureInfo.CurrentCulture));
            float descriptionHeight = exportReport.WriteText(unshadedMessage, FontType.Bold);
            spaceUsed += descriptionHeight;

            // The windowed access line appears only when the window is not the full calendar year
            // or not the full day.
            if (!designData.WindowedAccess.IsCalendarYear || !designData.WindowedAccess.IsFullDay)
            {
                string windowedAccess = designData.WindowedAccess.FullMessage();
                string windowedAccessMessage = string.Format("Windowed Access: {0}", windowedAccess);
                descriptionHeight = exportReport.WriteText(windowedAccessMessage, FontType.Bold);
                spaceUsed += descriptionHeight;
            }

            verticalSpaceRemaining -= spaceUsed;

            // Each image is given a box of full usable width and a fixed height of 200.
            currentPageSize.Height = 200;
            Size imageSize = currentPageSize;

            // Only the traced image follows the user's smaller-image setting; the composite is
            // always written at normal scale.
            ImageSize whichScale = UserConfigDb.UseSmallerSiteImagesInPDF ? ImageSize.Smaller : ImageSize.Normal;

            Image tracedImage = reportImage.TracedImage.GetImage();
            exportReport.WriteImage(tracedImage, imageSize, whichScale);
            Image compositeImage = reportImage.CompositeImage.GetImage();
            exportReport.WriteImage(compositeImage, imageSize, ImageSize.Normal);
            // Two boxes of 200 are subtracted, 400 in total, using the box height rather than the
            // heights returned by WriteImage.
            verticalSpaceRemaining -= (imageSize.Height * 2);
            return verticalSpaceRemaining;
        }

        private static float DrawSideBySideImages(IProvideDesignData designData, RoofImage reportImage,
            IGenerateReport exportReport, float verticalSpaceRemaining)
        {
            // Mirrors the text section of DrawStackedImages, then draws both images as a single
            // combined bitmap in one 200-high box.
            Size currentPageSize = exportReport.UsableDocumentSize;

            float spaceUsed = 0;

            spaceUsed += AdjustedDistanceMessage(reportImage, exportReport);

            double unshadedPercent = reportImage.UnshadedPercent(designData.WindowedAccess);
            string unshadedMessage = string.Format("{0} = {1}", TextMessages.UnshadedPercent, unshadedPercent.ToString("p0", CultureInfo.CurrentCulture));
            float descriptionHeight = exportReport.WriteText(unshadedMessage, FontType.Bold);
            spaceUsed += descriptionHeight;

            if (!designData.WindowedAccess.IsCalendarYear || !designData.WindowedAccess.IsFullDay)
            {
                string windowedAccess = designData.WindowedAccess.FullMessage();
                string windowedAccessMessage = string.Format("Windowed Access: {0}", windowedAccess);
                descriptionHeight = exportReport.WriteText(windowedAccessMessage, FontType.Bold);
                spaceUsed += descriptionHeight;
            }

            verticalSpaceRemaining -= spaceUsed;

            currentPageSize.Height = 200;
            Size imageSize = currentPageSize;

            ImageSize whichScale = UserConfigDb.UseSmallerSiteImagesInPDF ? ImageSize.Smaller : ImageSize.Normal;

            // first create the combined image
            Image tracedImage = reportImage.TracedImage.GetImage();
            Image compositeImage = reportImage.CompositeImage.GetImage();

            // The traced image fills the left half of the bitmap and the composite the right half.
            Image combinedBitmap = ConcatenateImages(tracedImage, compositeImage, imageSize);

            // then write the combined image to the PDF
            exportReport.WriteImage(combinedBitmap, imageSize, whichScale);

            // A single 200-high box is subtracted because both images share one row.
            verticalSpaceRemaining -= imageSize.Height;

            return verticalSpaceRemaining;
        }

        /// <summary>
        /// Scales each image to half the available width, then shrinks both by one common factor if
        /// the taller one exceeds the available height. Example with 600x200 available, a 400x300
        /// traced image and a 600x300 composite: both become 300 wide, at heights 225 and 150; 225
        /// &gt; 200 gives a factor of 1.125, so they end at 266x200 and 266x133.
        /// </summary>
        private static Image ConcatenateImages(Image tracedImage, Image compositeImage, Size sizeAvailable)
        {
            int imageWidth = sizeAvailable.Width / 2;
            double tracedScale = (double)imageWidth / tracedImage.Width;
            double compositeScale = (double)imageWidth / compositeImage.Width;

            // fit the images horizontally
            int tracedX = (int)(tracedImage.Width * tracedScale);
            int tracedY = (int)(tracedImage.Height * tracedScale);
            int compositeX = (int)(compositeImage.Width * compositeScale);
            int compositeY = (int)(compositeImage.Height * compositeScale);

            // if they are too tall, shrink further until they both fit
            int finalY = Math.Max(tracedY, compositeY);
            if (finalY > sizeAvailable.Height)
            {
                // The factor is above 1 here, so dividing by it shrinks width and height together
                // and keeps each aspect ratio.
                float shrinkFactor = finalY / (float)sizeAvailable.Height;
                tracedX = (int)(tracedX / shrinkFactor);
                tracedY = (int)(tracedY / shrinkFactor);
                compositeX = (int)(compositeX / shrinkFactor);
                compositeY = (int)(compositeY / shrinkFactor);
            }

            // The bitmap height is the taller scaled image, which is at most the available height
            // after the shrink.
            finalY = Math.Max(tracedY, compositeY);

            // A 24-bit RGB bitmap cleared to white, so any area not covered by an image is white.
            Bitmap combinedBitmap = new Bitmap(sizeAvailable.Width, finalY, System.Drawing.Imaging.PixelFormat.Format24bppRgb);

            using (Graphics combinedGraphics = Graphics.FromImage(combinedBitmap))
            {
                combinedGraphics.Clear(Color.White);

                // Each image is centred horizontally in its half and aligned to the top. With the
                // example above, the traced image starts at (300 - 266) / 2 = 17 and the composite
                // at 300 + 17 = 317.
                int tracedXLocation = (imageWidth - tracedX) / 2;
                combinedGraphics.DrawImage(tracedImage, tracedXLocation, 0, tracedX, tracedY);

                // calculate composite start location
                int compositeXLocation = imageWidth + (imageWidth - compositeX) / 2;
                combinedGraphics.DrawImage(compositeImage, compositeXLocation, 0, compositeX, compositeY);
            }

            return combinedBitmap;
        }

        /// <summary>
        /// Writes one CSI results page per design. Watt values are divided by 1000 and shown in kW
        /// with three decimals (5230 shows as 5.230), the design factor as a percent with three
        /// decimals, the rate and incentive as currency, and the optimal angles as whole numbers.
        /// </summary>
        private void Write05CSIPage(IGenerateReport exportReport, RoofDesign roofDesign)
        {
            NewPage(exportReport);
            string title = string.Format("{0}: California Solar Initiative (CSI) Results", roofDesign.DesignName);
            DrawLogoAndTitle(exportReport, title);
            exportReport.BlankLine(1);
            exportReport.SetBookmark(title);
            DataTable dataTable = CreateLabeledDataTable();
            CSIDesignData csiData = roofDesign.CSIDesignData;

            dataTable.Rows.Add("CEC-AC Rating", string.Format("{0} {1}", (csiData.CECRating / 1000.0).ToString("n3"), TextMessages.kW));
            dataTable.Rows.Add("Design Factor", csiData.DesignFactor.ToString("p3"));
            dataTable.Rows.Add("CSI Rating", string.Format("{0} {1}", (csiData.CSIRating / 1000.0).ToString("n3"), TextMessages.kW));
            dataTable.Rows.Add("Incentive Rate", string.Format("{0}/Watt", csiData.IncentiveRate.ToString("c")));
            dataTable.Rows.Add("Incentive", csiData.Incentive.ToString("c0"));
            dataTable.Rows.Add("Optimal Tilt", csiData.OptimalTilt.ToString("n0"));
            dataTable.Rows.Add("Optimal Azimuth", csiData.OptimalAzimuth.ToString("n0"));

            exportReport.WriteLabeledData(dataTable);
        }

        /// <summary>
        /// A design with no active surveys gets a placeholder page instead of layout and summary
        /// pages. In both cases the site image page is attempted last.
        /// </summary>
        private void Write06AllDesignPages(IGenerateReport exportReport, RoofDesign roofDesign)
        {
            if (roofDesign.ActiveSurveys.Count == 0)
            {
                NewPage(exportReport);
                DrawLogoAndTitle(exportReport, "Design With No Images");
                exportReport.SetBookmark("Design With No Images");
                DrawNoEnabledDesign(exportReport);
            }
            else
            {
                // With module layout disabled the system picture layout page is written; otherwise
                // the solar target page is written only when a target image exists. Neither is
                // written when layout is enabled and there is no image.
                if (roofDesign.DisableModuleLayout)
                {
                    ExportSystemPictureLayout(exportReport, roofDesign);
                }
                else if (roofDesign.SolarTargetImage != null)
                {
                    ExportSolarTarget(exportReport, roofDesign);
                }

                DrawSummaryColumnPages(exportReport, roofDesign);
            }
            
            DrawSiteImagePage(exportReport, roofDesign);
        }

        /// <summary>
        /// Writes the design-level bookmark (with a fallback for unnamed designs) and a "System
        /// Picture Layout" sub-bookmark, then the composite layout image under the title.
        /// </summary>
        private void ExportSystemPictureLayout(IGenerateReport exportReport, RoofDesign roofDesign)
        {
            NewPage(exportReport);
            Size size = exportReport.UsableDocumentSize;
            float verticalSpaceRemaining = size.Height;

            string s = string.Format("{0}: {1}", roofDesign.DesignName, "System Picture Layout");
            float headerUsed = DrawLogoAndTitle(exportReport, s);

            string bookmarkDesignName = roofDesign.DesignName;
            if (string.IsNullOrWhiteSpace(bookmarkDesignName))
            {
                bookmarkDesignName = "Design With No Name";
            }
            exportReport.SetBookmark(bookmarkDesignName);
            exportReport.SetSubBookmark("System Picture Layout");

            verticalSpaceRemaining -= headerUsed;

            headerUsed = exportReport.BlankLine(1);
            verticalSpaceRemaining -= headerUsed;
            // The blank line height is subtracted a second time to leave room below the image, and
            // the result is capped at 530. For example, 700 usable minus an 80 title minus 15 is
            // 605, minus 15 again is 590, so 530 is used.
            float remainingWithCaption = verticalSpaceRemaining - headerUsed;

            ImageInfo image = roofDesign.SystemPictureLayout.CompositeLayoutImage;
            float heightAvailable = Math.Min(remainingWithCaption, 530);
            headerUsed = DrawImage(exportReport, image.GetImage(), heightAvailable, ImageSize.Normal);
        }

        /// <summary>
        /// Page order is title, blank line, target image, then a legend heading, legend image and
        /// setback/spacing table. The image height is what remains after reserving room for the
        /// legend and the table.
        /// </summary>
        private void ExportSolarTarget(IGenerateReport exportReport, RoofDesign roofDesign)
        {
            NewPage(exportReport);
            Size size = exportReport.UsableDocumentSize;
            float verticalSpaceRemaining = size.Height;

            string s = string.Format("{0}: {1}", roofDesign.DesignName, "Solar Target");
            float headerUsed = DrawLogoAndTitle(exportReport, s);

            string bookmarkDesignName = roofDesign.DesignName;
            if (string.IsNullOrWhiteSpace(bookmarkDesignName))
            {
                bookmarkDesignName = "Design With No Name";
            }
            exportReport.SetBookmark(bookmarkDesignName);
            exportReport.SetSubBookmark("Solar Target");

            verticalSpaceRemaining -= headerUsed;

            headerUsed = exportReport.BlankLine(1);
            verticalSpaceRemaining -= headerUsed;

            float legendHeaderHeight = exportReport.MeasureTextHeight("Percent of Total Annual Insolation", FontType.Bold);
            Image solarTargetLegendImage = roofDesign.SolarTargetLegendImage;
            // The legend box is fixed at 450x220, and its heading height is added to give the
            // space reserved for the legend.
            Size legendImageSizeRequested = new Size(450, 220);
            float legendHeightNeeded = legendImageSizeRequested.Height + legendHeaderHeight;
            DataTable dataTable = CreateLabeledDataTable();
            RoofSetbacks setbacks = roofDesign.SolarTargetSaveData.RoofSetbacks;

            string unitLabel;
            float unitMultiplier;
            // Setbacks and spacing are multiplied by 12 for feet-based data and by 1000 otherwise,
            // and shown with the matching unit label. A top setback of 1.5 in feet-based data
            // shows as 18, and 0.375 shows as 4.5 through the "0.##" format.
            if (roofDesign.SolarTargetSaveData.MeasurementUnits == MeasurementUnits.Feet)
            {
                unitLabel = TextMessages.SubFeetLCAbbr;
                unitMultiplier = 12f;
            }
            else
            {
                unitLabel = TextMessages.SubMeterLCAbbr;
                unitMultiplier = 1000f;
            }

            string setbackSummary = string.Format("Top = {0} {4}, Right = {1} {4}, Bottom = {2} {4}, Left = {3} {4}",
                (setbacks.Top * unitMultiplier).ToString("0.##", CultureInfo.CurrentCulture),
                (setbacks.Right * unitMultiplier).ToString("0.##", CultureInfo.CurrentCulture),
                (setbacks.Bottom * unitMultiplier).ToString("0.##", CultureInfo.CurrentCulture),
                (setbacks.Left * unitMultiplier).ToString("0.##", CultureInfo.CurrentCulture),
                unitLabel);
            dataTable.Rows.Add("Roof Setbacks", setbackSummary);

            ModuleSpacing spacing = roofDesign.SolarTargetSaveData.ModuleSpacing;
            // Empty spacing is replaced by zeros, so the row shows 0 for both directions.
            if (spacing.IsEmpty)
            {
                spacing = new ModuleSpacing(0, 0);
            }

            // add the module spacing
            setbackSummary = string.Format("Vertical = {0} {2}, Horizontal = {1} {2}",
                (spacing.Vertical * unitMultiplier).ToString("0.##", CultureInfo.CurrentCulture),
                (spacing.Horizontal * unitMultiplier).ToString("0.##", CultureInfo.CurrentCulture),
                unitLabel);
            dataTable.Rows.Add("Spacing Between Modules", setbackSummary);

            //
            // limit the solar target height so that the legend and the table still fit on the page
            //
            float priorityTableHeight = exportReport.MeasureLabeledData(dataTable);

            // Target height is the remaining space minus the legend and the measured table, capped
            // at 530. For example, 605 - (220 + 14) - 40 = 331.
            float solarTargetHeightAvailable = Math.Min((verticalSpaceRemaining - legendHeightNeeded) - priorityTableHeight, 530f);

            bool solarTargetTooBig = false;
            // If drawing the target throws, the error is logged and an explanatory line replaces
            // the image; the flag then suppresses the legend and table.
            try
            {
                headerUsed = DrawImage(exportReport, roofDesign.SolarTargetImage, solarTargetHeightAvailable, ImageSize.Normal);
            }
            catch (Exception ex)
            {
                Logger.LogException("ReportWriter Write06AllDesignPages", ex);
                headerUsed = exportReport.WriteText("The solar target image is too large to fit into this report. Use the 'pixels per foot' setting in the PDF Preferences to reduce the solar target image size");
                solarTargetTooBig = true;
            }

            verticalSpaceRemaining -= headerUsed;

            // The legend and the setback table are written together only when a legend image
            // exists and the target was drawn, so the table is omitted in every other case.
            if (roofDesign.SolarTargetLegendImage != null && !solarTargetTooBig)
            {
                exportReport.WriteText("Percent of Total Annual Insolation", FontType.Bold);
                exportReport.WriteImage(solarTargetLegendImage, legendImageSizeRequested, ImageSize.Normal);
                exportReport.WriteLabeledData(dataTable);
            }
        }

        /// <summary>
        /// The combined output is one column-page sequence; its header supplies the top-level
        /// "Combined Summary Results" bookmark.
        /// </summary>
        private void Write04CombineDesignOutput(IGenerateReport exportReport, RoofReport roofReport)
        {
            DrawCombinedSummaryColumnPages(exportReport, roofReport);
        }

        /// <summary>
        /// Writes nothing unless the report has deciduous shade data. Transparency is stored as
        /// 0–100 and divided by 100 for a percent, so 35 shows as 35 %; the stored month numbers
        /// are cast to Month for their names.
        /// </summary>
        private static void DrawDeciduousSection(IProvideReportData report, IGenerateReport exportReport)
        {
            if (report.DeciduousShadeAreaInfo != null)
            {
                string msg = TextMessages.DeciduousCalculationData;
                exportReport.DrawTableHeader(msg);

                msg = TextMessages.TransparencyWC + " " + (report.DeciduousShadeAreaInfo.Transparency / 100.0).ToString("p0", CultureInfo.CurrentCulture);
                exportReport.WriteText(msg, FontType.Bold);

                msg = TextMessages.MonthsWithNoLeavesWC + " " + PluginEnumToString.Convert((Month)report.DeciduousShadeAreaInfo.FirstMonth) + " " + TextMessages.ThroughLC + " " + PluginEnumToString.Convert((Month)report.DeciduousShadeAreaInfo.LastMonth);
                exportReport.WriteText(msg, FontType.Bold);
            }
        }

        /// <summary>
        /// Returns null when the user configuration hides azimuth/altitude data, and the caller
        /// then skips the table entirely.
        /// </summary>
        private static DataSet CreateAzimuthSectionTable(IProvideReportData report, List<AzimuthData> azimuthDataList)
        {
            if (UserConfigDb.ShowAzimuthAltitudeData)
            {
                return CreateAzimuthDataTable(report, azimuthDataList);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Builds a DataSet of three tables in this order: a one-row heading, a one-row note with
        /// the degree convention for the hemisphere, and the ordered azimuth rows with azimuth
        /// text, altitude text and font style. It returns null when the source list is null.
        /// </summary>
        private static DataSet CreateAzimuthDataTable(IProvideReportData report, List<AzimuthData> azimuthDatas)
        {
            DataSet set = new DataSet();
            DataTable headerTable = new DataTable();
            headerTable.Columns.Add("header", typeof(string));
            set.Tables.Add(headerTable);

            AngleScheme angleScheme;
            // The reverse estimation scheme gets its own angle scheme; every other scheme value
            // uses the default one.
            if (report.AngleEstimationScheme == AngleEstimationScheme.Reverse)
            {
                angleScheme = new ReverseAngleScheme();
            }
            else
            {
                angleScheme = new DefaultAngleScheme();
            }

            string msg = TextMessages.AzimuthAltitudeData;
            headerTable.Rows.Add(new object[] { msg });

            // Southern sites get the southern degree wording; all others get the northern wording.
            string hemisphereDegrees = report.TemplateInfo.Hemisphere == Hemisphere.Southern ? angleScheme.GetSouthernDegreeText() : angleScheme.GetNorthernDegreeText();

            msg = TextMessages.AzimuthAltitudeDegrees + " " + hemisphereDegrees;

            DataTable alertTable = new DataTable();
            set.Tables.Add(alertTable);
            alertTable.Columns.Add("note");
            alertTable.Rows.Add(new object[] { msg });

            // The angles are corrected for the hemisphere before they are ordered into the grid.
            List<AzimuthData> list = angleScheme.CorrectAzimuthDataCollection(azimuthDatas, report.TemplateInfo.Hemisphere);
            List<AzimuthData> orderedList = CreateOrderedAzimuthData(report, list);

            DataTable azimuthList = new DataTable();
            azimuthList.Columns.Add("azimuth", typeof(string));
            azimuthList.Columns.Add("altitude", typeof(string));
            azimuthList.Columns.Add("font style", typeof(FontStyle));
            set.Tables.Add(azimuthList);


            if (orderedList != null)
            {
                // Northern sites use GetCompassMappings and others GetNorthCompassMappings. A row
                // is bold when its azimuth is exactly one of the mapped angles.
                Dictionary<float, string> compassMappings = report.TemplateInfo.Hemisphere == Hemisphere.Northern ? angleScheme.GetCompassMappings() : angleScheme.GetNorthCompassMappings();

                foreach (AzimuthData data in orderedList)
                {
                    // Negative altitudes are the padding entries from CreateOrderedAzimuthData and
                    // become blank cells that keep the grid shape.
                    if (data.AltitudeAngle < 0)
                    {
                        azimuthList.Rows.Add(new object[] { " ", " ", FontStyle.Regular });
                    }
                    else
                    {
                        string azimuthText = GetAzimuthString(report, angleScheme, data.AzimuthAngle);
                        string altitude = data.AltitudeAngle.ToString("0.0", CultureInfo.CurrentCulture);
                        FontStyle style = compassMappings.ContainsKey(data.AzimuthAngle) ? FontStyle.Bold : FontStyle.Regular;
                        azimuthList.Rows.Add(new object[] { azimuthText, altitude, style });
                    }
                }

                return set;
            }

            return null;
        }

        /// <summary>
        /// Looks up the angle by exact float key: a match gives the whole-degree value followed by
        /// the mapped name in parentheses, otherwise the whole-degree value alone. Both are rounded
        /// to 0 decimals in the current culture.
        /// </summary>
        private static string GetAzimuthString(IProvideReportData report, AngleScheme angleScheme, float azimuthAngle)
        {
            string azimuthName;

            Dictionary<float, string> dict = report.TemplateInfo.Hemisphere == Hemisphere.Northern ? angleScheme.GetCompassMappings() : angleScheme.GetNorthCompassMappings();

            if (dict.TryGetValue(azimuthAngle, out azimuthName))
            {
                return string.Format(CultureInfo.CurrentCulture, "{0} ({1})", azimuthAngle.ToString("0", CultureInfo.CurrentCulture), azimuthName);
            }

            return azimuthAngle.ToString("0", CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Rearranges the azimuth data into a grid of six angles per row, filled row by row, so
        /// that reading down a column steps 5 degrees. With start -125, the first row is -125, -80,
        /// -35, 10, 55, 100 and the ninth row is -85, -40, 5, 50, 95, 140.
        /// </summary>
        private static List<AzimuthData> CreateOrderedAzimuthData(IProvideReportData report, IEnumerable<AzimuthData> azimuthDataList)
        {
            List<AzimuthData> orderedList = null;

            if (azimuthDataList != null)
            {
                orderedList = new List<AzimuthData>();

                Dictionary<float, AzimuthData> azimuthData = new Dictionary<float, AzimuthData>();

                float start, end;

                foreach (AzimuthData data in azimuthDataList)
                {
                    // Dictionary.Add throws ArgumentException if two entries share an azimuth
                    // angle. Exact float keys work because the loop below builds angles from whole
                    // multiples of 5, which floats represent exactly.
                    azimuthData.Add(data.AzimuthAngle, data);
                }

                // Southern sites with the reverse scheme and northern sites with the default
                // scheme use -125 to 125; the other two combinations use 55 to 305. Each range
                // holds 51 angles at 5-degree steps.
                if (report.TemplateInfo.Hemisphere == Hemisphere.Southern)
                {
                    if (report.AngleEstimationScheme == AngleEstimationScheme.Reverse)
                    {
                        start = -125;
                        end = 125;
                    }
                    else
                    {
                        start = 55;
                        end = 305;
                    }
                }
                else
                {
                    if (report.AngleEstimationScheme == AngleEstimationScheme.Reverse)
                    {
                        start = 55;
                        end = 305;
                    }
                    else
                    {
                        start = -125;
                        end = 125;
                    }
                }

                // Nine rows of six give 54 slots spanning start to start + 265. The last column's
                // final three slots (for example 130, 135 and 140 when end is 125) exceed end and
                // become padding.
                for (float k = start; k < start + 45f; k += 5f)
                {
                    for (int i = 0; i < 6; i++)
                    {
                        float aa = k + (i * 45.0f);
                        if (aa > end)
                        {
                            // Padding uses an altitude of -1 as the marker that
                            // CreateAzimuthDataTable renders as blank.
                            orderedList.Add(new AzimuthData(0.0F, -1f));
                        }
                        else if (azimuthData.ContainsKey(aa))
                        {
                            var oldData = azimuthData[aa];
                            // Clones are added so the ordered list does not share instances with
                            // the caller's corrected list.
                            AzimuthData newData = (AzimuthData)oldData.Clone();
                            orderedList.Add(newData);
                        }
                    }
                }
            }

            return orderedList;
        }

        /// <summary>
        /// Writes nothing when the design has no site image. Otherwise the image box is the full
        /// usable width and the header's remaining height less one blank line.
        /// </summary>
        private void DrawSiteImagePage(IGenerateReport exportReport, RoofDesign design)
        {
            Image image = design.SiteImageForReportOutput;
            if (image != null)
            {
                NewPage(exportReport);
                string name = design.DesignName;
                // The header adds a "Site Image" sub-bookmark, because a design name is passed.
                float height = DrawPageHeader(exportReport, name, "Site Image", true);
                height -= exportReport.BlankLine(1);
                Size iSize = exportReport.UsableDocumentSize;
                iSize.Height = (int)height;

                exportReport.WriteImage(image, iSize, ImageSize.Normal);
            }
        }

        /// <summary>
        /// Starts the design's summary page with a sub-bookmark, writes the orientation, resource
        /// fraction and AC efficiency lines and the equipment data, then continues with the monthly
        /// column tables in the space left. The design itself is the header data the continuation
        /// header casts back.
        /// </summary>
        private void DrawSummaryColumnPages(IGenerateReport exportReport, RoofDesign design)
        {
            float verticalSpaceRemaining = DrawSummaryResultsPageHeader(exportReport, design, true);

            verticalSpaceRemaining -= DrawOrientationData(exportReport, design);
            verticalSpaceRemaining -= DrawTotalSolarResourceFractionLine(exportReport, design);
            verticalSpaceRemaining -= DrawACEfficiencyLine(exportReport, design);

            verticalSpaceRemaining -= exportReport.BlankLine(1);

            verticalSpaceRemaining = DrawSummaryResultsEquipmentStringData(exportReport, design, verticalSpaceRemaining);

            List<List<ColumnData>> pageColumnsToRender = SelectDesignColumnsToRender(exportReport, design);
            
            PageHeaderDelegate d = DrawSummaryResultsPageHeader;
            DrawColumnPages(exportReport, design, verticalSpaceRemaining, d, design, pageColumnsToRender);
        }

        /// <summary>
        /// The combined header has no design name, so it writes a top-level bookmark. The first
        /// design, which must exist, supplies the column headers and the deciduous section for all
        /// combined tables.
        /// </summary>
        private void DrawCombinedSummaryColumnPages(IGenerateReport exportReport, RoofReport roofReport)
        {
            float verticalSpaceRemaining = DrawCombinedSummaryResultsPageHeader(exportReport, null, true);
            verticalSpaceRemaining = DrawCombinedSummaryResultsEquipmentStringData(exportReport, roofReport, verticalSpaceRemaining);

            //
            // draw column pages
            //
            List<List<ColumnData>> pageColumnsToRender = SelectCombinedColumnsToRender(exportReport, roofReport);

            PageHeaderDelegate d = DrawCombinedSummaryResultsPageHeader;
            IProvideDesignData temp = roofReport.RoofDesigns[0];
            DrawColumnPages(exportReport, temp, verticalSpaceRemaining, d, null, pageColumnsToRender);
        }

        /// <summary>
        /// The space passed in is what remains below the survey header. Continuation pages repeat
        /// that header through the delegate, using the same key/design tuple.
        /// </summary>
        private void DrawSiteSurveyColumnPages(IGenerateReport exportReport, RoofDesign design, IProvideImageData image, float verticalSpaceRemaining)
        {
            verticalSpaceRemaining -= DrawOrientationData(exportReport, design);

            verticalSpaceRemaining -= exportReport.BlankLine(1);

            List<List<ColumnData>> pageColumnsToRender = SelectImageColumnsToRender(exportReport, design, image);

            PageHeaderDelegate d = DrawSiteSurveyPageHeader;
            Tuple<string, string> pageData = new Tuple<string, string>(image.Key, design.DesignName);

            DrawColumnPages(exportReport, design, verticalSpaceRemaining, d, pageData, pageColumnsToRender);
        }

        /// <summary>
        /// Turns each page's column list into a DataTable of one header row, twelve month rows and
        /// one summary row, and writes it where it fits. When its measured height exceeds the space
        /// left, the header delegate starts a new page first. After the loop the deciduous section
        /// is written for the given design's report.
        /// </summary>
        private static void DrawColumnPages(IGenerateReport exportReport, IProvideDesignData roofDesign, float verticalSpaceRemaining, PageHeaderDelegate pageHeaderDelegate, object pageHeaderData, IList<List<ColumnData>> pageColumnsToRender)
        {
            for (int i = 0; i < pageColumnsToRender.Count; i++)
            {
                List<ColumnData> columns;
                if (i < pageColumnsToRender.Count)
                {
                    columns = pageColumnsToRender[i];
                }
                else
                {
                    columns = new List<ColumnData>();
                }

                // Stops at the first empty page list. Because this returns from the method, it
                // also skips the deciduous section, for example when no columns were selected at
                // all.
                if (columns.Count == 0)
                {
                    return;
                }

                DataTable table = new DataTable("ReportColumns");

                foreach (ColumnData column in columns)
                {
                    // Columns are keyed by ColumnData.Name, and DataTable throws on a duplicate
                    // name.
                    table.Columns.Add(column.Name, typeof(string));
                }

                DataRow headersRow = table.NewRow();
                foreach (ColumnData column in columns)
                {
                    // The header cell joins the calculation's header lines with line breaks, so
                    // ["A", "B"] becomes "A", newline, "B". The lines come from the design passed
                    // in.
                    BaseCalculation priorityCalculation = CalculationManager.GetCalculationById(column.ColumnId);

                    string headerString = null;
                    foreach (string s in priorityCalculation.GetColumnHeaders(roofDesign))
                    {
                        if (string.IsNullOrEmpty(headerString))
                        {
                            headerString = s;
                        }
                        else
                        {
                            headerString = headerString + Environment.NewLine + s;
                        }
                    }
                    headersRow[column.Name] = headerString;
                }
                table.Rows.Add(headersRow);

                // Relies on Month values running contiguously from January to December, producing
                // twelve data rows.
                for (Month j = Month.January; j <= Month.December; j++)
                {
                    DataRow row = table.NewRow();
                    foreach (ColumnData column in columns)
                    {
                        var monthData = column.GetMonthData(j);
                        string s = monthData.ToString();
                        row[column.Name] = s;
                    }
                    table.Rows.Add(row);
                }

                DataRow summaryRow = table.NewRow();
                List<int> widths = new List<int>();
                foreach (ColumnData column in columns)
                {
                    StringBuilder summaryString = new StringBuilder();
                    for (int j = 0; j < 3; j++)
                    {
                        if (j == 0)
                        {
                            if (column.SummaryLine1 != null)
                            {
                                summaryString.AppendLine(column.SummaryLine1.ToString());
                            }
                            else if (column.ColumnId.Equals(MonthCalculation.ColumnId))
                            {
                                summaryString.AppendLine(TextMessages.Totals);
                            }
                        }
                        else if (j == 1)
                        {
                            if (column.SummaryLine2 != null) summaryString.AppendLine(column.SummaryLine2.Value);
                        }
                        else if (j == 2)
                        {
                            if (column.SummaryLine3 != null) summaryString.AppendLine(column.SummaryLine3.Value);
                        }
                    }
                    summaryRow[column.Name] = summaryString.ToString();
                    // Widths are collected in column order and come from the padded values
                    // SelectColumnsToRender stored on each column.
                    widths.Add(column.Width);
                }

                table.Rows.Add(summaryRow);

                string label = TextMessages.SolarObstructionData;
                // A part label is added only when the columns span several pages, formatted with
                // the 1-based page and the total, for example 2 and 3 on the second of three
                // pages.
                if (pageColumnsToRender.Count > 1)
                {
                    string pageDesignation = string.Format(CultureInfo.CurrentCulture, TextMessages.PartOneOf, i + 1, pageColumnsToRender.Count);
                    label = label + " " + pageDesignation;
                }

                float priorityTableHeight = exportReport.MeasureColumnTableHeight(label, table);

                // The delegate's return replaces the remaining height, so the table is written at
                // the top of the new page.
                if (priorityTableHeight > verticalSpaceRemaining)
                {
                    verticalSpaceRemaining = pageHeaderDelegate(exportReport, pageHeaderData);
                }

                exportReport.WriteColumnTable(label, table, widths);

                verticalSpaceRemaining -= priorityTableHeight;
            }

            if (roofDesign != null)
            {
                DrawDeciduousSection(roofDesign.Report, exportReport);
            }
        }

        /// <summary>
        /// Combines all designs: losses come from the current design, DC rating is the sum of each
        /// design's STC kW times its unshaded share, and AC rating is DC times one minus the loss.
        /// For example, 5 kW at 0.9 plus 3 kW at 0.8 gives 6.9 DC, and with a 0.18 loss that is
        /// 5.658, shown as 5.66.
        /// </summary>
        private static float DrawCombinedSummaryResultsEquipmentStringData(IGenerateReport exportReport, RoofReport roofReport, float verticalSpaceRemaining)
        {
            DataTable dataTable = CreateLabeledDataTable();
            double systemLoss = AddSystemLosses(roofReport.CurrentRoofDesign, dataTable);

            double dcRating = 0.0;
            for (int designIndex = 0; designIndex < roofReport.RoofDesigns.Length; designIndex++)
            {
                RoofDesign design = roofReport.RoofDesigns[designIndex];
                double unshadedDesignPercent = design.UnshadedPercent(design.WindowedAccess);
                string unshadedLabel = string.Format("{0} {1} {2}", TextMessages.Design, designIndex + 1, TextMessages.UnshadedPercent);
                string unshadedValue = unshadedDesignPercent.ToString("p1", CultureInfo.CurrentCulture);
                dataTable.Rows.Add(new object[] { unshadedLabel, unshadedValue });

                double dcDesignRating = (ArraySTCSizeInKW(design) * unshadedDesignPercent);
                dcRating += dcDesignRating;
            }

            double acRating = dcRating - (dcRating * systemLoss);

            dataTable.Rows.Add(new object[] { " ", " " });

            string array = string.Format("{0} {1}", dcRating.ToString("0.##", CultureInfo.CurrentCulture), TextMessages.kW);
            dataTable.Rows.Add(new object[] { TextMessages.ArrayDCRating, array });

            array = string.Format("{0} {1}", acRating.ToString("0.##", CultureInfo.CurrentCulture), TextMessages.kW);
            dataTable.Rows.Add(new object[] { TextMessages.ArrayACRating, array });

            dataTable.Rows.Add(new object[] { " ", " " });

            // Inverters are grouped by manufacturer and model across the whole report.
            Dictionary<string, Tuple<InverterCharacteristics, int>> result = GetAllUniqueInverterCounts(roofReport);

            int inverterIndex = 1;
            int totalCount = 0;
            // Per-type counts are shown only when there is more than one distinct type; with a
            // single type the total row below carries the count.
            bool showCountOnManyLines = result.Count > 1;

            foreach (KeyValuePair<string, Tuple<InverterCharacteristics, int>> pair in result)
            {
                string inverterTypeString = string.Format("{0} {1}", TextMessages.InverterType, inverterIndex++);
                InverterCharacteristics uniqueInverter = pair.Value.Item1;
                string countString = string.Empty;
                if (showCountOnManyLines)
                {
                    countString = string.Format(", {0} = {1}", TextMessages.Count, pair.Value.Item2);
                }
                string inverterString = string.Format("{0} ({1} {2}, {3} = {4}){5}", pair.Key,
                    uniqueInverter.Rating.ToString("n0"), BrinoTra.Plugin.Resources.TextMessages.Watts,
                    TextMessages.Efficiency, uniqueInverter.DeRate.ToString("p1"),
                    countString);
                totalCount += pair.Value.Item2;
                dataTable.Rows.Add(new object[] { inverterTypeString, inverterString });
            }

            dataTable.Rows.Add(new[] { TextMessages.TotalInverters, totalCount.ToString(CultureInfo.CurrentCulture) });

            // Module name, module type and optimizer details are taken from the first design's
            // equipment only.
            RoofDesign roofDesign = roofReport.RoofDesigns[0];
            BaseEquipment equipment = roofDesign.BaseEquipment;
            PanelCharacteristics panel = equipment.PanelTemplate;
            string moduleName = TextMessages.ModuleName;
            string panelString = string.Format("{0}, {1} ({2} {3})", panel.Manufacturer, panel.Model, panel.STCRating.ToString("n0"), BrinoTra.Plugin.Resources.TextMessages.Watts);
            dataTable.Rows.Add(new object[] { moduleName, panelString });

            ModuleType moduleType = equipment.ModuleType;
            dataTable.Rows.Add(new object[] { "Module Type", EnumToString.Convert(moduleType) });

            if (equipment.UsePVOptimizer && !string.IsNullOrWhiteSpace(equipment.PVOptimizerName))
            {
                dataTable.Rows.Add(new object[] { "PV Optimizer", equipment.PVOptimizerName });
            }

            int totalModuleCount = GetTotalModuleCount(roofReport);
            dataTable.Rows.Add(new[] { TextMessages.TotalModules, totalModuleCount.ToString(CultureInfo.CurrentCulture) });

            float priorityTableHeight = exportReport.WriteLabeledData(dataTable);
            verticalSpaceRemaining -= priorityTableHeight;

            return verticalSpaceRemaining;
        }

        /// <summary>
        /// Sums GetModuleCount over every entry of RoofDesigns.
        /// </summary>
        private static int GetTotalModuleCount(RoofReport roofReport)
        {
            int totalModuleCount = 0;
            foreach (RoofDesign design in roofReport.RoofDesigns)
            {
                totalModuleCount += design.BaseEquipment.GetModuleCount();
            }
            return totalModuleCount;
        }

        /// <summary>
        /// Counts inverters by "Manufacturer, Model". Report-level multi-design inverters are
        /// counted first, then each design's own inverters: layout designs contribute their
        /// collection deduplicated by Guid, while no-layout designs without multi-design inverters
        /// contribute InverterCount copies of their template.
        /// </summary>
        private static Dictionary<string, Tuple<InverterCharacteristics, int>> GetAllUniqueInverterCounts(RoofReport roofReport)
        {
            Dictionary<string, Tuple<InverterCharacteristics, int>> result = new Dictionary<string, Tuple<InverterCharacteristics, int>>();

            foreach (KeyValuePair<Guid, InverterCharacteristics> entry in roofReport.MultiDesignInverters)
            {
                UpdateOrAddInverter(result, entry.Value);
            }

            foreach (RoofDesign design in roofReport.RoofDesigns)
            {
                Dictionary<Guid, InverterCharacteristics> inverters = new Dictionary<Guid, InverterCharacteristics>();

                if (design.EquipmentCollection != null)
                {
                    foreach (InverterCharacteristics inv in design.EquipmentCollection.InverterCollection)
                    {
                        if (!inverters.ContainsKey(inv.Guid))
                        {
                            inverters.Add(inv.Guid, inv);
                        }
                    }
                }
                else if (design.EquipmentCollNoTarget != null && design.EquipmentCollNoTarget.MultiDesignInverters.Count == 0 && design.EquipmentCollNoTarget.InverterCount > 0)
                {
                    // A single clone is made, and its Guid is replaced on each pass only to give
                    // each dictionary entry a distinct key; every entry refers to that same clone.
                    InverterCharacteristics template = (InverterCharacteristics)design.EquipmentCollNoTarget.InverterTemplate.Clone();
                    for (int inverterIndex = 0; inverterIndex < design.EquipmentCollNoTarget.InverterCount; inverterIndex++)
                    {
                        template.Guid = Guid.NewGuid();
                        inverters.Add(template.Guid, template);
                    }
                }

                foreach (KeyValuePair<Guid, InverterCharacteristics> pair in inverters)
                {
                    InverterCharacteristics inverter = pair.Value;
                    UpdateOrAddInverter(result, inverter);
                }
            }

            return result;
        }

        /// <summary>
        /// Keeps the first-seen inverter as the representative for its key and only increments the
        /// count for later ones. The tuple is immutable, so the dictionary entry is replaced with
        /// the new count.
        /// </summary>
        private static void UpdateOrAddInverter(IDictionary<string, Tuple<InverterCharacteristics, int>> result, InverterCharacteristics inverter)
        {
            string key = string.Format("{0}, {1}", inverter.Manufacturer, inverter.Model);
            if (result.ContainsKey(key))
            {
                var currentValue = result[key];
                result[key] = Tuple.Create(currentValue.Item1, currentValue.Item2 + 1);
            }
            else
            {
                result.Add(key, Tuple.Create(inverter, 1));
            }
        }

        /// <summary>
        /// Writes the design's equipment summary and returns the height left. The DC rating is STC
        /// kW times the unshaded share and the AC rating removes the loss fraction, so 6 kW at 0.95
        /// gives 5.7 DC and, with a 0.2 loss, 4.56 AC.
        /// </summary>
        private float DrawSummaryResultsEquipmentStringData(IGenerateReport exportReport, RoofDesign design, float verticalSpaceRemaining)
        {
            DataTable dataTable = CreateLabeledDataTable();
            double systemLoss = AddSystemLosses(design, dataTable);

            // calculate ratings
            double unshadedPercent = design.UnshadedPercent(design.WindowedAccess);
            dataTable.Rows.Add(new object[] { TextMessages.UnshadedPercent, unshadedPercent.ToString("p1", CultureInfo.CurrentCulture) });
            dataTable.Rows.Add(new object[] { " ", " " });

            double dcRating = ArraySTCSizeInKW(design) * unshadedPercent; // multiply by unshaded percent, since we want the dc rating of the unshaded part of the grid item as well.
            string array = string.Format("{0} {1}", dcRating.ToString("0.##", CultureInfo.CurrentCulture), TextMessages.kW);
            dataTable.Rows.Add(new object[] { TextMessages.ArrayDCRating, array });

            double acRating = dcRating - (dcRating * systemLoss);
            array = string.Format("{0} {1}", acRating.ToString("0.##", CultureInfo.CurrentCulture), TextMessages.kW);
            dataTable.Rows.Add(new object[] { TextMessages.ArrayACRating, array });

            dataTable.Rows.Add(new object[] { " ", " " });

            // No-layout designs describe their equipment through templates and counts; layout
            // designs use their full equipment collection.
            if (design.DisableModuleLayout)
            {
                EquipmentCollNoTarget equipmentNoTarget = design.EquipmentCollNoTarget;
                int inverterCount = equipmentNoTarget.InverterCount;
                int moduleCount = equipmentNoTarget.ModuleCount;

                // With zero modules the whole table, including the loss and rating rows already
                // added, is not written and the remaining height is returned unchanged.
                if (moduleCount > 0)
                {
                    InverterCharacteristics inverter = equipmentNoTarget.InverterTemplate;
                    string inverterString = string.Format("{0} ({1} {2}, {3} = {4})", inverter.FullName,
                        inverter.Rating.ToString("n0"), BrinoTra.Plugin.Resources.TextMessages.Watts,
                        TextMessages.Efficiency, inverter.DeRate.ToString("p1"));
                    dataTable.Rows.Add(new object[] { TextMessages.Inverter, inverterString });

                    PanelCharacteristics panel = equipmentNoTarget.PanelTemplate;
                    string moduleName = TextMessages.ModuleName;
                    string panelString = string.Format("{0}, {1} ({2} {3})", panel.Manufacturer, panel.Model, panel.STCRating.ToString("n0"), BrinoTra.Plugin.Resources.TextMessages.Watts);
                    dataTable.Rows.Add(new object[] { moduleName, panelString });

                    ModuleType moduleType = equipmentNoTarget.ModuleType;
                    dataTable.Rows.Add(new object[] { "Module Type", EnumToString.Convert(moduleType) });

                    if (equipmentNoTarget.UsePVOptimizer && !string.IsNullOrWhiteSpace(equipmentNoTarget.PVOptimizerName))
                    {
                        dataTable.Rows.Add(new object[] { "PV Optimizer", equipmentNoTarget.PVOptimizerName });
                    }

                    string countString = TextMessages.EquipmentCount;
                    string countData = string.Format("{0} & {1}", InverterCountString(inverterCount), ModuleCountString(moduleCount));
                    dataTable.Rows.Add(new object[] { countString, countData });

                    float priorityTableHeight = exportReport.WriteLabeledData(dataTable);

                    verticalSpaceRemaining -= priorityTableHeight;
                }
            }
            else
            {
                EquipmentCollection equipment = design.EquipmentCollection;
                List<InverterCharacteristics> allInverters = equipment.AllInverters;
                int inverterCount = allInverters.Count;
                int panelCount = equipment.PanelCollection.Count;

                // The same applies here: nothing is written unless the design has both inverters
                // and panels.
                if (inverterCount > 0 && panelCount > 0)
                {
                    // Maps each display name to the 1-based indexes of its inverters, so identical
                    // models are listed on one row with their numbers compacted by
                    // CreateCompactRange.
                    Dictionary<string, List<int>> multiInverterUniqueMap = new Dictionary<string, List<int>>();

                    foreach (InverterCharacteristics inverter in allInverters)
                    {
                        string s = GetUniqueMultiInverterName(inverter);
                        List<int> indecesList;
                        if (multiInverterUniqueMap.ContainsKey(s))
                        {
                            indecesList = multiInverterUniqueMap[s];
                        }
                        else
                        {
                            indecesList = new List<int>();
                            multiInverterUniqueMap.Add(s, indecesList);
                        }

                        int index = inverter.Index + 1;
                        indecesList.Add(index);
                    }

                    foreach (KeyValuePair<string, List<int>> pair in multiInverterUniqueMap)
                    {
                        // The first index in the group is converted back to 0-based to fetch a
                        // representative inverter for the rating and efficiency text.
                        InverterCharacteristics inverter = equipment.FirstInverterWithIndex(pair.Value[0] - 1);
                        string compressedInvNumbers = GeneralHelpers.CreateCompactRange(pair.Value);
                        string inverterString = string.Format("{0} {1}", TextMessages.Inverter, compressedInvNumbers);

                        string inverterAssembledString = string.Format("{0} ({1} {2}, {3} = {4})", pair.Key,
                            inverter.Rating.ToString("n0"), BrinoTra.Plugin.Resources.TextMessages.Watts,
                            TextMessages.Efficiency, inverter.DeRate.ToString("p1"));

                        dataTable.Rows.Add(new object[] { inverterString, inverterAssembledString });
                    }

                    // The module row describes the first panel in the collection.
                    PanelCharacteristics panel = equipment.PanelCollection[0];
                    string moduleName = TextMessages.ModuleName;
                    string panelString = string.Format("{0}, {1} ({2} {3})", panel.Manufacturer, panel.Model, panel.STCRating.ToString("n0"), BrinoTra.Plugin.Resources.TextMessages.Watts);
                    dataTable.Rows.Add(new object[] { moduleName, panelString });

                    ModuleType moduleType = equipment.ModuleType;
                    dataTable.Rows.Add(new object[] { "Module Type", EnumToString.Convert(moduleType) });

                    if (equipment.UsePVOptimizer && !string.IsNullOrWhiteSpace(equipment.PVOptimizerName))
                    {
                        dataTable.Rows.Add(new object[] { "PV Optimizer", equipment.PVOptimizerName });
                    }

                    string countString = TextMessages.EquipmentCount;
                    string countData = string.Format("{0} & {1}", InverterCountString(inverterCount), ModuleCountString(panelCount));
                    dataTable.Rows.Add(new object[] { countString, countData });

                    float priorityTableHeight = exportReport.WriteLabeledData(dataTable);
                    verticalSpaceRemaining -= priorityTableHeight;

                    // spacing, just a little bit between equipment summary and inverter/module configuration
                    verticalSpaceRemaining -= exportReport.BlankLine(1);

                    // Only layout designs get the per-inverter configuration list, written below
                    // the summary with its own page breaks.
                    verticalSpaceRemaining = WriteAllInverterModuleConfigurations(exportReport, design, verticalSpaceRemaining, allInverters);
                }
            }

            return verticalSpaceRemaining;
        }

        private float WriteAllInverterModuleConfigurations(IGenerateReport exportReport, RoofDesign design,
            float verticalSpaceRemaining, IEnumerable<InverterCharacteristics> allInverters)
        {
            // Splits the inverters into microinverters (exactly one string holding exactly one
            // module) and string inverters. All microinverters are summarised in one row, and each
            // string inverter gets its own small table so page breaks can fall between inverters.
            DataTable dataTable = CreateInverterTable();

            string msg = string.Format("Inverter/Module Configuration:");
            // The heading row goes into whichever table is written first, the microinverter table
            // or else the first string inverter's table.
            dataTable.Rows.Add(msg, FontType.Bold, 0);

            List<InverterCharacteristics> microInverters = new List<InverterCharacteristics>();

            List<InverterCharacteristics> stringInverters = new List<InverterCharacteristics>();

            foreach (InverterCharacteristics inverter in allInverters)
            {
                if (inverter.InverterStrings.Count == 1 && inverter.InverterStrings[0].ModulesInString.Count == 1)
                {
                    microInverters.Add(inverter);
                }
                else
                {
                    stringInverters.Add(inverter);
                }
            }

            if (microInverters.Count > 0)
            {
                // Reads, for example, "12 modules have an attached microinverter", or "1 module
                // has ..." for a single one.
                msg = string.Format("{0} {1} an attached microinverter", ModuleCountString(microInverters.Count), HaveHasCountString(microInverters.Count));
                dataTable.Rows.Add(msg, FontType.Default, 1);
                WriteInverterTable(exportReport, design, ref verticalSpaceRemaining, dataTable);
                dataTable = CreateInverterTable();
            }

            foreach (InverterCharacteristics inverter in stringInverters)
            {
                // Maps modules-per-string to the number of strings of that length. Strings of 10,
                // 10 and 8 give {10: 2, 8: 1} and a total of 28.
                Dictionary<int, int> modulesPerStringCountMap = new Dictionary<int, int>();

                int stringCount = inverter.InverterStrings.Count;
                int totalModuleCount = 0;

                foreach (InverterString inverterString in inverter.InverterStrings)
                {
                    int numModules = inverterString.ModulesInString.Count;
                    totalModuleCount += numModules;
                    if (!modulesPerStringCountMap.ContainsKey(numModules))
                    {
                        modulesPerStringCountMap.Add(numModules, 1);
                    }
                    else
                    {
                        modulesPerStringCountMap[numModules] = modulesPerStringCountMap[numModules] + 1;
                    }
                }

                string inverterName = string.Format("{0} {1}", TextMessages.Inverter, inverter.Index + 1);
                // A total of one module here means several strings with only one module among
                // them, since one string with one module was classed as a microinverter.
                if (totalModuleCount == 0)
                {
                    msg = string.Format("{0} has no connected modules", inverterName);
                }
                else if (totalModuleCount == 1)
                {
                    msg = string.Format("{0} is connected to one module", inverterName);
                }
                else if (modulesPerStringCountMap.Count == 1)
                {
                    int moduleCount = 0;
                    foreach (KeyValuePair<int, int> pair in modulesPerStringCountMap)
                    {
                        moduleCount = pair.Key;
                        break;
                    }

                    if (stringCount == 1)
                    {
                        msg = string.Format("{0} - {1}, {2}", inverterName, StringCountString(stringCount), ModuleCountString(moduleCount));
                    }
                    else
                    {
                        msg = string.Format("{0} - {1}, {2} per string", inverterName, StringCountString(stringCount), ModuleCountString(moduleCount));
                    }
                }
                else
                {
                    // Mixed lengths give the inverter name at indent 1, then one indent-2 row per
                    // length, such as "2 strings - 10 modules per string" and "1 string - 8
                    // modules". msg is cleared so no extra row follows.
                    msg = string.Format("{0}", inverterName);
                    dataTable.Rows.Add(msg, FontType.Default, 1);

                    msg = string.Empty;

                    foreach (KeyValuePair<int, int> pair in modulesPerStringCountMap)
                    {
                        string stringData;
                        if (pair.Value == 1)
                        {
                            stringData = string.Format("{0} - {1}", StringCountString(pair.Value), ModuleCountString(pair.Key));
                        }
                        else
                        {
                            stringData = string.Format("{0} - {1} per string", StringCountString(pair.Value), ModuleCountString(pair.Key));
                        }

                        if (!string.IsNullOrWhiteSpace(stringData))
                        {
                            dataTable.Rows.Add(stringData, FontType.Default, 2);
                        }
                    }
                }

                if (!string.IsNullOrWhiteSpace(msg))
                {
                    dataTable.Rows.Add(msg, FontType.Default, 1);
                }

                // Each inverter's table is measured and written on its own, and a fresh table is
                // started for the next inverter.
                WriteInverterTable(exportReport, design, ref verticalSpaceRemaining, dataTable);
                dataTable = CreateInverterTable();
            }

            return verticalSpaceRemaining;
        }

        private static string HaveHasCountString(int count)
        {
            if (count == 1)
            {
                return "has";
            }
            return "have";
        }

        /// <summary>
        /// Adds the derate rows to the table and returns the loss fraction, one minus the derate,
        /// so a derate of 0.82 returns 0.18. The user configuration decides whether the derate is
        /// calculated from the design's system losses and inverter efficiency or taken from the
        /// design's own derate settings.
        /// </summary>
        private static double AddSystemLosses(RoofDesign roofDesign, DataTable dataTable)
        {
            double totalDerate;

            bool calcFromInverter = UserConfiguration.GetSingleton().UseSystemLosses;

            if (calcFromInverter == false)
            {
                // since we aren't using calculated derates, we want to use the user-supplied derate method and value
                DerateSettings designDerates = roofDesign.DerateSettings;

                string derateMethod;

                // The method label is chosen in priority order: components, then inverter derate,
                // otherwise the overall setting.
                if (designDerates.UseComponents)
                {
                    derateMethod = "Calculate from Components";
                }
                else if (designDerates.UseInverter)
                {
                    derateMethod = "Use Inverter Derate (Efficiency)";
                }
                else
                {
                    derateMethod = "Use an Overall System Setting";
                }
                dataTable.Rows.Add(new object[] { "Derate Method", derateMethod });

                totalDerate = designDerates.SelectedDerate;
            }
            else
            {
                // we are using the inverters to supply a derate
                double systemLossesPct = roofDesign.SystemLosses.SystemLoss;
                // This mode shows both inputs to CalculateDerate as percentages before the derate
                // row is added below.
                double currentInverterEfficiencyPct = roofDesign.CombinedInverterEfficiency;

                totalDerate = SystemLosses.CalculateDerate(systemLossesPct, currentInverterEfficiencyPct);

                dataTable.Rows.Add(new object[] { "Combined Inverter Efficiency", currentInverterEfficiencyPct.ToString("p1", CultureInfo.CurrentCulture) });
                dataTable.Rows.Add(new object[] { "System Loss Percentage", systemLossesPct.ToString("p1", CultureInfo.CurrentCulture) });
            }

            dataTable.Rows.Add(new object[] { "DC to AC Derate Factor", totalDerate.ToString("n3", CultureInfo.CurrentCulture) });

            return (1 - totalDerate);
        }

        /// <summary>
        /// Multi-design inverters get a prefix so they are grouped separately from the same model
        /// owned by the design alone.
        /// </summary>
        private static string GetUniqueMultiInverterName(InverterCharacteristics inverter)
        {
            string name;
            if (inverter.InverterDisplayData != null && inverter.InverterDisplayData.MultiDesignInverter)
            {
                name = string.Format("[Multi-Design] {0}, {1}", inverter.Manufacturer, inverter.Model);
            }
            else
            {
                name = string.Format("{0}, {1}", inverter.Manufacturer, inverter.Model);
            }
            return name;
        }

        private static DataTable CreateInverterTable()
        {
            // Rows must be added as text, FontType and indent level, in that order, to match this
            // schema.
            return new DataTable
            {
                Columns =
				{
					{ "data", typeof(string) },
					{ "font", typeof(FontType) },
					{ "indent", typeof(int) }
				}
            };
        }

        private void WriteInverterTable(IGenerateReport exportReport, RoofDesign design, ref float verticalSpaceRemaining, DataTable inverterTable)
        {
            // Measures the table and, if it is taller than the space left, starts a continuation
            // summary page for the design before writing. The ref argument carries the updated
            // height back to the caller.
            float priorityTableHeight = exportReport.MeasureInverterTableHeight(inverterTable);

            if (priorityTableHeight > verticalSpaceRemaining)
            {
                verticalSpaceRemaining = DrawSummaryResultsPageHeader(exportReport, design);
            }

            exportReport.WriteInverterTable(inverterTable);

            verticalSpaceRemaining -= priorityTableHeight;
        }

        private static string InverterCountString(int count)
        {
            // Zero and counts above one take the plural, so 0 gives "0 inverters" and 1 gives "1
            // inverter"; the module and string helpers follow the same rule.
            return string.Format("{0} {1}", count, count == 1 ? "inverter" : "inverters");
        }

        private static string ModuleCountString(int count)
        {
            return string.Format("{0} {1}", count, count == 1 ? "module" : "modules");
        }

        private static string StringCountString(int count)
        {
            return string.Format("{0} {1}", count, count == 1 ? "string" : "strings");
        }

        private static double ArraySTCSizeInKW(RoofDesign design)
        {
            // Converts the array's STC watts to kW, so 7250 becomes 7.25.
            return design.ArraySTCSizeInWatts / 1000.0;
        }

        private static float DrawOrientationData(IGenerateReport exportReport, RoofDesign design)
        {
            // The first row is blank, spacing this block from whatever was written above it.
            DataTable dataTable = CreateLabeledDataTable();
            AnalysisSettings a = design.AnalysisSettings;

            dataTable.Rows.Add(new object[] { " ", " " });
            dataTable.Rows.Add(new object[] { TextMessages.ArrayType, EnumToString.Convert(a.TiltMode) });
            dataTable.Rows.Add(new object[] { TextMessages.TiltAngle, a.Tilt.ToString("0.00 " + TextMessages.DegLC, CultureInfo.CurrentCulture) });

            // add ideal tilt and azimuth
            string tilt = Math.Abs(design.Report.CustomerIdealTiltAngle - -1) < .00001 ? Math.Abs(design.Location.Latitude).ToString("0.00 " + TextMessages.DegLC, CultureInfo.CurrentCulture) : design.Report.CustomerIdealTiltAngle.ToString("0.00 " + TextMessages.DegLC, CultureInfo.CurrentCulture);
            // A customer ideal tilt of -1, compared within 0.00001, means none was set, and the
            // absolute latitude is shown instead, so latitude -33.9 shows as 33.90 degrees.
            dataTable.Rows.Add(new[] { TextMessages.IdealTiltAngle, tilt });

            dataTable.Rows.Add(new object[] { TextMessages.Azimuth, a.Azimuth.ToString("0.00 " + TextMessages.DegLC, CultureInfo.CurrentCulture) });

            string azimuth;
            // The same -1 value means no ideal azimuth was set: sites at or north of the equator
            // then show 180, southern sites 0.
            if (Math.Abs(design.Report.CustomerIdealAzimuth - -1) < .00001)
            {
                if (design.Location.Latitude >= 0.0)
                {
                    azimuth = 180.0.ToString("0.00", CultureInfo.CurrentCulture) + " " + TextMessages.DegLC;
                }
                else
                {
                    azimuth = "0.00 " + TextMessages.DegLC;
                }
            }
            else
            {
                azimuth = design.Report.CustomerIdealAzimuth.ToString("0.00 " + TextMessages.DegLC, CultureInfo.CurrentCulture);
            }

            dataTable.Rows.Add(new[] { TextMessages.IdealAzimuth, azimuth });

            // Uses the same full-year/full-day test as the image pages to decide whether to list
            // windowed access.
            if (!design.WindowedAccess.IsCalendarYear || !design.WindowedAccess.IsFullDay)
            {
                string windowedAccess = design.WindowedAccess.FullMessage();
                dataTable.Rows.Add(new[] { "Windowed Access", windowedAccess });
            }

            return exportReport.WriteLabeledData(dataTable);
        }

        /// <summary>
        /// Writes the summary of the first aggregate column with the actual-versus-ideal id as a
        /// percent with one decimal. If there is no such column, an empty table is passed to the
        /// generator.
        /// </summary>
        private static float DrawTotalSolarResourceFractionLine(IGenerateReport exportReport, RoofDesign design)
        {
            DataTable dataTable = CreateLabeledDataTable();

            if (design.AggregateColumnData != null)
            {
                foreach (ColumnData columnData in design.AggregateColumnData)
                {
                    if (columnData.ColumnId.Equals(ActualVsIdealPercentageCalculation.ColumnId))
                    {
                        // this is the one we want
                        string value = columnData.SummaryLine1.Value.ToString("p1");
                        dataTable.Rows.Add(new object[] { columnData.Name, value });
                        break;
                    }
                }
            }

            return exportReport.WriteLabeledData(dataTable);
        }

        /// <summary>
        /// Same approach as the resource fraction line, matched on the AC energy efficiency column
        /// id.
        /// </summary>
        private static float DrawACEfficiencyLine(IGenerateReport exportReport, RoofDesign design)
        {
            DataTable dataTable = CreateLabeledDataTable();

            if (design.AggregateColumnData != null)
            {
                foreach (ColumnData columnData in design.AggregateColumnData)
                {
                    if (columnData.ColumnId.Equals(BrinoTra.Plugin.Types.ColumnIds.ACEnergyEfficiencyColumnId))
                    {
                        // this is the one we want
                        string value = columnData.SummaryLine1.Value.ToString("p1");
                        dataTable.Rows.Add(new object[] { columnData.Name, value });
                        break;
                    }
                }
            }

            return exportReport.WriteLabeledData(dataTable);
        }

        private float DrawSummaryResultsPageHeader(IGenerateReport exportReport, object pageHeaderData, bool setBookmark = false)
        {
            // pageHeaderData must be the RoofDesign, as passed by DrawSummaryColumnPages; any
            // other type throws InvalidCastException.
            string name = ((RoofDesign) pageHeaderData).DesignName;
            return DrawPageHeader(exportReport, name, "Summary Results", setBookmark);
        }

        private float DrawCombinedSummaryResultsPageHeader(IGenerateReport exportReport, object pageHeaderData = null, bool setBookmark = false)
        {
            // Ignores its data, so the title and bookmark carry no design name.
            return DrawPageHeader(exportReport, null, "Combined Summary Results", setBookmark);
        }

        /// <summary>
        /// Starts a new page and titles it "Design: Page", or just the page name when the design
        /// name is blank, then returns the usable height below the title.
        /// </summary>
        private float DrawPageHeader(IGenerateReport exportReport, string designName, string pageName, bool setBookmark)
        {
            NewPage(exportReport);
            Size size = exportReport.UsableDocumentSize;
            float verticalSpaceRemaining = size.Height;
            string title;
            if (string.IsNullOrWhiteSpace(designName))
            {
                title = string.Format("{0}", pageName);
            }
            else
            {
                title = string.Format("{0}: {1}", designName, pageName);
            }
            float headerUsed = DrawLogoAndTitle(exportReport, title);

            verticalSpaceRemaining -= headerUsed;

            if (setBookmark)
            {
                // Without a design name the page name becomes a top-level bookmark; with one it
                // becomes a sub-bookmark, placed after whatever top-level bookmark was set last.
                if (string.IsNullOrWhiteSpace(designName))
                {
                    exportReport.SetBookmark(pageName);
                    return verticalSpaceRemaining;
                }

                exportReport.SetSubBookmark(pageName);
            }
            return verticalSpaceRemaining;
        }

        private static List<List<ColumnData>> SelectCombinedColumnsToRender(IGenerateReport exportReport, IProvideReportData reportData)
        {
            // The report's aggregate columns are filtered, then measured against the first design
            // and the report's own column text.
            List<ColumnData> selectedColumns = GetColumnsToRender(reportData, reportData.AggregateColumnData);
            GetColumnDataStringDelegate columnDataStringDelegate = reportData.GetColumnDataString;
            RoofDesign temp = (reportData as RoofReport).RoofDesigns[0];
            return SelectColumnsToRender(exportReport, temp, columnDataStringDelegate, selectedColumns);
        }

        private static List<List<ColumnData>> SelectDesignColumnsToRender(IGenerateReport exportReport, IProvideDesignData design)
        {
            // Uses the design's aggregate columns and its report for filtering.
            List<ColumnData> selectedColumns = GetColumnsToRender(design.Report, design.AggregateColumnData);
            GetColumnDataStringDelegate columnDataStringDelegate = design.GetColumnDataString;
            return SelectColumnsToRender(exportReport, design, columnDataStringDelegate, selectedColumns);
        }

        private static List<List<ColumnData>> SelectImageColumnsToRender(IGenerateReport exportReport, IProvideDesignData design, IProvideImageData image)
        {
            //
            // excludes
            //
            List<Guid> excludes = new List<Guid>();
            // Survey column tables leave out these AC energy, efficiency and cost columns.
            excludes.Add(BrinoTra.Plugin.Types.ColumnIds.ActualACEnergyColumnId);
            excludes.Add(BrinoTra.Plugin.Types.ColumnIds.ACEnergyEfficiencyColumnId);
            excludes.Add(BrinoTra.Plugin.Types.ColumnIds.ActualPVCostSavingsColumnId);
            excludes.Add(BrinoTra.Plugin.Types.ColumnIds.ActualUnshadedACEnergyColumnId);
            excludes.Add(BrinoTra.Plugin.Types.ColumnIds.IdealACEnergyColumnId);

            // Survey tables combine image and design column data looked up by the survey key, and
            // are measured with the image's own column text.
            List<ColumnData> columnDatas = design.GetImageAndDesignColumnData(image.Key);
            List<ColumnData> selectedColumns = GetColumnsToRender(design.Report, columnDatas, excludes);

            GetColumnDataStringDelegate columnDataStringDelegate = image.GetColumnDataString;
            return SelectColumnsToRender(exportReport, design, columnDataStringDelegate, selectedColumns);
        }

        private static List<List<ColumnData>> SelectColumnsToRender(IGenerateReport exportReport, IProvideDesignData design, GetColumnDataStringDelegate getColumnDataString, IEnumerable<ColumnData> columnsToRender)
        {
            ColumnData monthColumnData = null;

            // get the size of the page. we will reduce it as we add columns
            Size size = exportReport.UsableDocumentSize;
            // Fills pages left to right: each column's padded width is subtracted from the page
            // width. A column starts a new page when it is wider than what is left or the page
            // already holds MaxColumnsPerPage columns.
            int curPageWidth = size.Width;

            int curPageColumnCount = 0;
            int curColumnCount = 0;

            List<List<ColumnData>> pageColumnsToRender = new List<List<ColumnData>>();
            pageColumnsToRender.Add(new List<ColumnData>());
            pageColumnsToRender[curPageColumnCount] = new List<ColumnData>();
            foreach (ColumnData columnInfo in columnsToRender)
            {
                // The deciduous column is dropped when the report has no deciduous shade data.
                bool disableDeciduousColumn = (design.Report.DeciduousShadeAreaInfo == null && columnInfo.ColumnId == DeciduousCalculation.ColumnId);
                if (disableDeciduousColumn)
                {
                    continue;
                }

                BaseCalculation calc = CalculationManager.GetCalculationById(columnInfo.ColumnId);
                int colWidth = exportReport.GetColumnWidth(design, getColumnDataString, calc) + ColumnPadding;
                // Writing Width onto the shared ColumnData is how DrawColumnPages later gets the
                // widths for WriteColumnTable.
                columnInfo.Width = colWidth; // set in the columnInfo so that it can be retrieved later

                if (columnInfo.ColumnId == CalculationManager.MonthCalc.Id)
                {
                    // they have a separate month column -- we need to adjust our column count and pageData settings so that our layout is correct
                    curColumnCount--;
                    // The decrement cancels the increment below, so the month column never counts
                    // toward MaxColumnsPerPage.
                    monthColumnData = columnInfo;
                }
                else if (colWidth > curPageWidth || curColumnCount >= MaxColumnsPerPage)
                {
                    // this column doesn't fit. create a new page
                    curPageColumnCount++;
                    pageColumnsToRender.Add(new List<ColumnData>());
                    curColumnCount = 0;
                    // New pages begin with the month column seen so far and lose its width. With
                    // 700 usable and a 60-wide month column, six 100-wide columns leave 40, so the
                    // seventh opens a page with 640 available.
                    pageColumnsToRender[curPageColumnCount] = new List<ColumnData> { monthColumnData };
                    curPageWidth = size.Width - (monthColumnData == null ? 0 : monthColumnData.Width);
                }

                // add the column to the current pageData
                pageColumnsToRender[curPageColumnCount].Add(columnInfo);
                curColumnCount++;
                curPageWidth -= colWidth;
            }

            return pageColumnsToRender;
        }

        private static List<ColumnData> GetColumnsToRender(IProvideReportData report, List<ColumnData> columnDatas, List<Guid> columnsToExclude = null)
        {
            // Keeps input order and applies, in turn: non-null, not excluded, known calculation,
            // enabled in the user's default month columns, and ShouldRenderColumn. A null input
            // list iterates the empty result and returns it empty.
            List<ColumnData> selectedColumns = new List<ColumnData>();

            // get the columns
            List<string> columnNamesToUse = UserConfiguration.GetSingleton().DefaultMonthReportColumns;

            foreach (ColumnData column in columnDatas ?? selectedColumns)
            {
                if (column != null)
                {
                    // leave out the excluded columns
                    bool doRender = true;
                    if (columnsToExclude != null)
                    {
                        foreach (Guid guid in columnsToExclude)
                        {
                            if (guid.Equals(column.ColumnId))
                            {
                                doRender = false;
                                break;
                            }
                        }
                    }

                    if (doRender)
                    {
                        BaseCalculation calc = CalculationManager.GetCalculationById(column.ColumnId);

                        if (calc != null)
                        {
                            // now determine if the column should be rendered
                            bool columnEnabled = columnNamesToUse.Contains(calc.Id.ToString());

                            if (columnEnabled && ShouldRenderColumn(report, calc))
                            {
                                selectedColumns.Add(column);
                            }
                        }
                    }
                }
            }
            return selectedColumns;
        }

        /// <summary>
        /// A null report accepts every column. Otherwise the column must suit the template's
        /// purpose, and if it lists report types, one of them must contain the report's invariant
        /// type name as a substring ("AB" contains "A"). A column with no listed types suits every
        /// report type.
        /// </summary>
        private static bool ShouldRenderColumn(IProvideReportData report, BaseCalculation column)
        {
            if (report != null)
            {
                // first clause is for the purpose
                if (!column.ApplicableToPurpose(report.TemplateInfo.Purpose))
                {
                    return false;
                }

                // second clause is for the report type
                string type = report.ReportType.InvariantTypeName;
                string[] reports = column.InvariantReportTypes;

                if (reports != null && reports.Length > 0)
                {
                    foreach (string t in reports)
                    {
                        if (t.Contains(type))
                        {
                            return true;
                        }
                    }

                    return false;
                }
            }

            return true;
        }

        private static void DrawNoEnabledDesign(IGenerateReport exportReport)
        {
            // This placeholder text is written only on the page for a design without active
            // surveys.
            string text = TextMessages.ThereAreNoEnabledTracesI;
            exportReport.WriteText(text, FontType.Bold);
        }

        private static void Write01CoverPage(IGenerateReport exportReport)
        {
            // The cover is written on the generator's first page without NewPage, so the page
            // counter is not incremented for it.
            exportReport.WriteCoverPage();
        }

        private void Write02TitlePage(IGenerateReport exportReport, IProvideReportData report)
        {
            // Writes the site information page: report name and date, declination, location,
            // weather source, extreme temperatures, report type and notes, electricity settings,
            // and design names, followed by the CSI specifications when enabled and the report
            // notes.
            NewPage(exportReport);
            exportReport.SetBookmark("Site Information");
            DrawLogoAndTitle(exportReport, "Site Information");
            DataTable dataTable = CreateLabeledDataTable();

            exportReport.BlankLine(1);
            dataTable.Rows.Add(new object[] { TextMessages.ReportName, report.Title });
            dataTable.Rows.Add(new object[] { TextMessages.ReportDate, report.ReportDate.ToShortDateString() });

            string declination = report.InvariantDeclination;
            DeclinationData decData;
            // The stored declination is invariant-culture text; when it parses it is reformatted
            // for the current culture, otherwise the stored text is shown as is.
            if (DeclinationData.TryParse(declination, out decData))
            {
                declination = decData.ToCurrentCultureString();
            }
            else
            {
                declination = report.InvariantDeclination;
            }
            dataTable.Rows.Add(new object[] { TextMessages.Declination, declination });

            // extract the location
            CodedLocation site = report.Location as CodedLocation;
            // Only a CodedLocation with a code shows "City, State Code"; any other location shows
            // the lat/long-specified message.
            string location = site == null || site.Code == null ? TextMessages.LatLongSpecified : string.Format(CultureInfo.CurrentCulture, "{0}, {1} {2}", site.City, site.State, site.Code);
            dataTable.Rows.Add(new object[] { TextMessages.Location, location });

            string latLong = GetLatLongString(report.Location);
            dataTable.Rows.Add(new object[] { TextMessages.LatLong, latLong });

            // Throws InvalidCastException if the report is not a RoofReport; later steps in this
            // method also depend on RoofReport members.
            RoofReport roofReport = (RoofReport)report;
            if (roofReport.WeatherDataSource == WeatherDataSource.EnergyPlusWeatherStation)
            {
                string elevation;
                // Both elevation and distance follow the user's metric setting, independently of
                // the report's measurement units.
                if (UserConfigDb.UseMetricUnits)
                {
                    elevation = roofReport.WeatherStation.ElevationMetric.ToString("n0", CultureInfo.CurrentCulture) + " " + TextMessages.Meters;
                }
                else
                {
                    elevation = roofReport.WeatherStation.ElevationEnglish.ToString("n0", CultureInfo.CurrentCulture) + " " + TextMessages.Feet;
                }

                string distance;
                if (UserConfigDb.UseMetricUnits)
                {
                    distance = roofReport.KilometersFromSite.ToString("n0", CultureInfo.CurrentCulture) + " " + TextMessages.Kilometers;
                }
                else
                {
                    distance = roofReport.MilesFromSite.ToString("n0", CultureInfo.CurrentCulture) + " " + TextMessages.Miles;
                }

                // Station line: city, state, elevation, then latitude and longitude to three
                // decimals.
                string wxStation = string.Format(CultureInfo.CurrentCulture, "{0}, {1}, " + TextMessages.ElevationWC + " {2}, ({3} / {4})",
                    roofReport.WeatherStation.City,
                    roofReport.WeatherStation.State,
                    elevation,
                    roofReport.WeatherStation.Latitude.ToString("n3", CultureInfo.CurrentCulture),
                    roofReport.WeatherStation.Longitude.ToString("n3", CultureInfo.CurrentCulture));
                dataTable.Rows.Add(new[] { TextMessages.WeatherStation, wxStation });

                dataTable.Rows.Add(new[] { TextMessages.SiteDistance, distance });
            }
            else if (roofReport.WeatherDataSource == WeatherDataSource.NASASSE)
            {
                string dataSourceText = NasaWeather.WeatherDataSourceText(report.Location);
                dataTable.Rows.Add(new [] {"Weather Data Source", dataSourceText});
            }
            else if (roofReport.WeatherDataSource == WeatherDataSource.UserProvided)
            {
                dataTable.Rows.Add(new[] { "Weather Data Source", roofReport.UserProvidedDataDescription });
            }

            ExtremeTemperatures extremeTemperatures = roofReport.ExtremeTemperatures;
            string unitString1;
            string unitString2;
            // Temperatures are shown in Fahrenheit for feet-based reports and Celsius otherwise,
            // low first, then high.
            if (report.MeasurementUnits == MeasurementUnits.Feet)
            {
                unitString1 = extremeTemperatures.MinTemperatureInF.ToString("n1", CultureInfo.CurrentCulture) + " " + "°F";
                unitString2 = extremeTemperatures.MaxTemperatureInF.ToString("n1", CultureInfo.CurrentCulture) + " " + "°F";
            }
            else
            {
                unitString1 = extremeTemperatures.MinTemperatureInC.ToString("n1", CultureInfo.CurrentCulture) + " " + "°C";
                unitString2 = extremeTemperatures.MaxTemperatureInC.ToString("n1", CultureInfo.CurrentCulture) + " " + "°C";
            }

            string extremeTemperaturesString = string.Format("{0}, {1}", unitString1, unitString2);
            dataTable.Rows.Add(new[] { "Extreme Temperatures (low, high)", extremeTemperaturesString });

            dataTable.Rows.Add(new object[] { " ", " " });

            ReportType reportType = report.ReportType;
            dataTable.Rows.Add(new object[] { TextMessages.ReportType, reportType.LocalizedTypeName });

            bool addAdjustedNotes = false;
            // The note is added once if any survey in the report has an adjusted shade distance.
            foreach (var survey in roofReport.Surveys)
            {
                if (survey.Value.ShadeDistanceInfo.AdjustedDistance != null)
                {
                    addAdjustedNotes = true;
                    break;
                }
            }

            if (addAdjustedNotes)
            {
                string noteString = TextMessages.ShadeHasBeenMathematical + " " + TextMessages.AndOrDistanceOnAtLeastO;
                noteString = noteString + " " + TextMessages.ShadeDistanceDisclaimer;
                dataTable.Rows.Add(new object[] { TextMessages.NOTE, noteString });
            }

            dataTable.Rows.Add(new object[] { " ", " " });

            // The currency symbol comes from the current thread's culture, while the cost value
            // itself is printed as stored.
            NumberFormatInfo info = Thread.CurrentThread.CurrentCulture.NumberFormat;
            string electricCost = string.Format("{0} ({1}/{2})", report.ElectricCost, info.CurrencySymbol, TextMessages.kWh);
            dataTable.Rows.Add(new object[] { "Electric Cost", electricCost });

            // Utility voltage and grid frequency appear only when CSI is off; frequency shows 60
            // for the sixty-hertz value and 50 otherwise.
            if (!roofReport.UseCSI)
            {
                dataTable.Rows.Add(new object[] { " ", " " });
                dataTable.Rows.Add(new object[] { "Utility Voltage", string.Format("{0} VAC", report.AcOutputVoltage) });
                dataTable.Rows.Add(new object[] { "Grid Frequency", string.Format("{0} Hertz", (report.GridFrequency == GridFrequencyMask.SixtyHertz) ? 60 : 50) });
            }

            dataTable.Rows.Add(new object[] { " ", " " });

            // design count
            _designCount = 0;
            foreach (RoofDesign designCount in roofReport.RoofDesigns)
            {
                if (designCount != null) _designCount++;
            }

            dataTable.Rows.Add("Design Count", _designCount.ToString(CultureInfo.CurrentCulture));

            // Designs are numbered over non-null entries only, so the numbering matches the design
            // count above.
            int index = 0;
            foreach (RoofDesign designData in roofReport.RoofDesigns)
            {
                if (designData != null)
                {
                    index++;
                    string designName = string.Format("{0} {1} {2}", TextMessages.Design, index.ToString(CultureInfo.CurrentCulture), TextMessages.Name);
                    dataTable.Rows.Add(new object[] { designName, designData.DesignName });
                }
            }

            exportReport.WriteLabeledData(dataTable);

            // add on the CSI for the site
            if (((RoofReport)report).UseCSI)
            {
                // The CSI site table follows the main table on the same page.
                DrawCSISiteSpecifications(report, exportReport);
            }

            exportReport.BlankLine(1);
            exportReport.DrawNotes(report.Notes);
        }

        private static DataTable CreateLabeledDataTable()
        {
            // Two string columns, a label and an unnamed value, so rows are added as label/value
            // pairs.
            return new DataTable
            {
                Columns =
				{
					{ "label", typeof(string) },
					{ string.Empty, typeof(string) }
				}
            };
        }

        private static void DrawCSISiteSpecifications(IProvideReportData report, IGenerateReport exportReport)
        {
            // Each enum value is cast to int and used to index its options array, so enum values
            // must match the array positions or indexing throws.
            CSIReportData data = ((RoofReport)report).CSIReportData;

            exportReport.BlankLine(1);
            DataTable table = CreateLabeledDataTable();
            exportReport.WriteText("California Solar Initiative (CSI) Site Specifications", FontType.Title);
            exportReport.BlankLine(1);
            
            table.Rows.Add("Utility", CSIUtilityTypeStrings.Options[(int)data.UtilityType]);
            table.Rows.Add("Customer Type", CSICustomerTypeStrings.Options[(int)data.CustomerType]);
            table.Rows.Add("Incentive Type", CSIIncentiveTypeStrings.Options[(int)data.IncentiveType]);
            table.Rows.Add("Mounting Method", CSIMountingMethodStrings.Options[(int)data.MountingMethod]);
            exportReport.WriteLabeledData(table);
        }

        private void Write03GraphPage(IGenerateReport exportReport, IProvideReportData report)
        {
            // Written only when a bar chart image exists. Three blank lines follow the title, and
            // the chart fills the remaining height.
            RoofReport roofReport = (RoofReport)report;
            if (roofReport.BarChartImage != null)
            {
                NewPage(exportReport);
                exportReport.SetBookmark("Monthly Production Graph");
                Size size = exportReport.UsableDocumentSize;
                float verticalSpaceRemaining = size.Height;

                verticalSpaceRemaining -= DrawLogoAndTitle(exportReport, "Monthly Production Graph");
                verticalSpaceRemaining -= exportReport.BlankLine(3);

                DrawImage(exportReport, roofReport.BarChartImage, verticalSpaceRemaining, ImageSize.Normal);
            }
        }

        /// <summary>
        /// Draws the logo and the title, preceded by the company name when there is one
        /// </summary>
        private float DrawLogoAndTitle(IGenerateReport exportReport, string title)
        {
            // Puts the company name on its own line above the title when it is non-empty; a null
            // or empty name leaves just the title. For example, name N and title "Site
            // Information" give N, newline, "Site Information". The returned height is what the
            // generator used for the logo and text.
            string newTitle = null;

            if (_roofReport.Company.Name != null)
            {
                newTitle = _roofReport.Company.Name;
            }

            if (!string.IsNullOrEmpty(newTitle))
            {
                newTitle += Environment.NewLine;
            }

            newTitle += title;

            return exportReport.DrawLogoAndTitle(newTitle);
        }

        private static string GetLatLongString(ExactLocation location)
        {
            // Formats with at least one and at most three decimals in the current culture, so 37.5
            // shows as 37.5 and 37.12345 as 37.123.
            return string.Format(CultureInfo.CurrentCulture, "{0} / {1}", location.Latitude.ToString("0.0##", CultureInfo.CurrentCulture), location.Longitude.ToString("0.0##", CultureInfo.CurrentCulture));
        }

        #endregion
    }
}
