using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;


using iTextSharp.text;
using iTextSharp.text.pdf;
using BrinoTra.Plugin.Types;
using BrinoTra.Types;
using BrinoTra.Types.Serialization;
using BrinoTra.Types.Resources;
using BrinoTra.Types.Interfaces;
using BrinoTra.Types.ColumnCalculations;
using BrinoTra.Types.Properties;
using PageSize = iTextSharp.text.PageSize;
using Image = iTextSharp.text.Image;
using Font = iTextSharp.text.Font;
using Rectangle = iTextSharp.text.Rectangle;
using Color = iTextSharp.text.BaseColor;
using iTextSharp.text.pdf.draw;

// ReSharper disable once CheckNamespace
namespace BradaVik.Report
{
   /// <summary>
   /// Create data and reports in Portable Document Format (PDF).
   /// </summary>
    public class PDFITextReport : IGenerateReport, IDisposable
   {

      #region Private Fields

      private bool _alreadyDisposed;

      private Company _company;
      private Image _companyLogo;

      private int _scaledCompanyLogoWidth;
      private int _scaledCompanyLogoHeight;

      /// <summary>
      /// Points reserved for the footer when UsableDocumentSize is computed.
      /// </summary>
      private const int FooterHeight = 30;

      private static readonly Color TableBorder = new Color(81, 125, 192);
      private static readonly Color TableBlue = new Color(235, 240, 249);
      private static readonly Color TableGray = new Color(242, 242, 242);

      private readonly PdfContentByte _pdfContentByte;
      private readonly PdfOutline _rootOutline;
      private PdfOutline _currentOutline;

      private readonly FileStream _pdfOut;

      private Document _document;

      private readonly RoofReport _report;
      private readonly string _genericTitle;
      private string _scratchFileName;
      /// <summary>
      /// Layout-only document used for measuring. Its file is deleted in Close.
      /// </summary>
      private Document _scratchFile;

      private Font _coverPageTitleFont;
      private Font _reportTitleFont;

      private Font _defaultFont;
      private Font _boldFont;

      private Font _columnFont;
      private Font _columnBoldFont;

      private Font _footerFont;
      private Font _footerNumberFont;

      private readonly Rectangle _defaultPageSize;

      #endregion
        #region Constructors

        /// <summary>
        /// Constructor requiring all report data and the file output path.
        /// </summary>
        /// <param name="report">Roof report custom object. Mainly used to access generic getter methods.</param>
        /// <param name="filePath">File save path.</param>
        public PDFITextReport(RoofReport report, string filePath, string genericTitle)
        {

            // Set report.
            _report = report;

            LoadFonts();
            InitializeComanyLogo();

            _genericTitle = genericTitle;

      // Default Page Size.
      switch (UserConfigDb.PDFPageSize)
      {
        case PDFPageSize.Legal:
          _defaultPageSize = PageSize.Legal;
          break;

        case PDFPageSize.A4:
          _defaultPageSize = PageSize.A4;
          break;

        default:
          _defaultPageSize = PageSize.Letter;
          break;
      }
      // Rotate swaps width and height. The scratch file uses the same _defaultPageSize, so
      // measured and written tables share one width.
      if (UserConfigDb.PDFLandscape)
        _defaultPageSize = _defaultPageSize.Rotate();

            // Instantiate document.
            _document = new Document(_defaultPageSize);

            // Initialize output stream.
            _pdfOut = new FileStream(filePath, FileMode.Create);

            PdfWriter writer = PdfWriter.GetInstance(_document, _pdfOut);

            // The PDF version, compression, viewer preference and metadata are all set before
            // Open, which starts writing the file.
            writer.SetPdfVersion(PdfWriter.PdfVersion16);
            writer.SetFullCompression();

            // The viewer opens with the bookmarks panel shown.
            writer.ViewerPreferences = PdfWriter.PageModeUseOutlines;
            AddDocumentMetaData();

            _document.Open();

            _pdfContentByte = writer.DirectContent;
            _rootOutline = _pdfContentByte.RootOutline;

            InitializeFooter();
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// Clean-up resources that are no longer used.
        /// </summary>
        public void Close()
        {

            if (_document != null)
            {
                if (_document.IsOpen())
                {
                    _document.Close();
                }

                // Fields are set to null after release, so a second Close does nothing.
                _document = null;
            }

            // The scratch document is closed before its file is deleted below. Its stream holds
            // the file until then.
            if (_scratchFile != null)
            {
                if (_scratchFile.IsOpen())
                {
                    _scratchFile.Close();
                }

                _scratchFile = null;
            }


            if (!string.IsNullOrWhiteSpace(_scratchFileName))
            {

                if (File.Exists(_scratchFileName))
                {
                    File.Delete(_scratchFileName);
                }

                _scratchFileName = null;
            }
        }

        /// <summary>
        /// Write the PDF cover page with company and customer data.
        /// </summary>
        public void WriteCoverPage()
        {

            PdfPTable table = new PdfPTable(1);

            table.WidthPercentage = 100.0f;

            // Title.
            string title = _report.Title;
            // A blank title falls back to the generic title, the same rule used for the document
            // metadata.
            if (string.IsNullOrWhiteSpace(title))
            {
                title = _genericTitle;
            }

            UtlWriteCoverLine(table, title, _coverPageTitleFont, 2);
            UtlWriteCoverLine(table, _report.ReportDate.ToShortDateString(), _defaultFont, 1);

            // Customer
            CustomerInfo customer = _report.CustomerInfo;
            if (customer != null && customer.ContainsData)
            {
                // Two blank rows go before each heading, one before each name, and none before
                // address lines.
                UtlWriteCoverLine(table, "For:", _boldFont, 2);

                UtlWriteCoverLine(table, customer.Name ?? "[No customer name]", _defaultFont, 1);

                if (!string.IsNullOrWhiteSpace(customer.AddressLine1))
                {
                    UtlWriteCoverLine(table, customer.AddressLine1, _defaultFont);
                }

                if (!string.IsNullOrWhiteSpace(customer.AddressLine2))
                {
                    UtlWriteCoverLine(table, customer.AddressLine2, _defaultFont);
                }

                if (!string.IsNullOrWhiteSpace(customer.AddressLine3))
                {
                    UtlWriteCoverLine(table, customer.AddressLine3, _defaultFont);
                }
            }

            // Company
            Company company = _report.Company;
            if (company != null)
            {
                UtlWriteCoverLine(table, "By:", _boldFont, 2);

                UtlWriteCoverLine(table, company.Name ?? "[No company name]", _defaultFont, 1);

                if (!string.IsNullOrWhiteSpace(company.AddressLine1))
                {
                    UtlWriteCoverLine(table, company.AddressLine1, _defaultFont);
                }

                if (!string.IsNullOrWhiteSpace(company.AddressLine2))
                {
                    UtlWriteCoverLine(table, company.AddressLine2, _defaultFont);
                }

                if (!string.IsNullOrWhiteSpace(company.AddressLine3))
                {
                    UtlWriteCoverLine(table, company.AddressLine3, _defaultFont);
                }

                // Add a bit of empty space.
                Phrase phrase = new Phrase(" ", _defaultFont);
                // Two blank rows separate the company address from the logo.
                for (int i = 0; i < 2; i++)
                {
                    PdfPCell empty = new PdfPCell(phrase);
                    empty.Border = 0;
                    table.AddCell(empty);
                }

                // Company Logo
                System.Drawing.Image logo;

                // The logo comes from _company, which was taken from _report.Company at
                // construction, not from the local company variable.
                if (_company.ImageInfo != null)
                {
                    logo = _company.ImageInfo.GetImage();
                }
                else
                {
                    logo = Resources.Sun;
                }

                Image companyLogo;
                using (MemoryStream temp = new MemoryStream())
                {
                    // itextsharp can only load BMPs from a stream
                    logo.Save(temp, ImageFormat.Bmp);
                    temp.Seek(0, SeekOrigin.Begin);
                    companyLogo = Image.GetInstance(temp);
                }
                // The cover logo is scaled to 79.2 points tall with its aspect ratio kept.
                // Example: a 200 x 100 pixel logo becomes 158.4 x 79.2.
                float scaleFactor = 79.2f / logo.Height;
                companyLogo.ScaleToFit(
                  logo.Width*scaleFactor, logo.Height*scaleFactor);

                companyLogo.Alignment = Element.ALIGN_CENTER;

                PdfPCell cell = new PdfPCell(companyLogo);
                cell.Border = 0;
                cell.HorizontalAlignment = Element.ALIGN_CENTER;
                table.AddCell(cell);
            }

            _document.Add(table);
        }

        /// <summary>
        /// Add a new page to the PDF document.
        /// </summary>
        public void NewPage()
        {
            _document.NewPage();
        }

        /// <summary>
        /// Set the PDF bookmark for the next table or image.
        /// </summary>
        /// <param name="label">Bookmark label.</param>
        public void SetBookmark(string label)
        {
            // Set bookmark for the new page.
            PdfDestination dest = new PdfDestination(PdfDestination.FITB);
            // true shows this bookmark's children expanded in the viewer.
            _currentOutline = new PdfOutline(
              _rootOutline, dest, label, true);
        }

        /// <summary>
        /// Set the PDF sub-bookmark for the next table or image.
        /// </summary>
        /// <param name="label">Bookmark label.</param>
        public void SetSubBookmark(string label)
        {
            // Without an earlier SetBookmark the sub-bookmark is dropped. It always attaches to
            // the most recent top-level bookmark.
            if (_currentOutline != null)
            {
                PdfDestination dest = new PdfDestination(PdfDestination.FITB);
                new PdfOutline(_currentOutline, dest, label);
            }
        }

        /// <summary>
        /// Draw the report title text and company logo.
        /// </summary>
        /// <param name="title">Report title text.</param>
        /// <returns>Combined row height.</returns>
        public float DrawLogoAndTitle(string title)
        {
            // width holds the sum of the left and right margins.
            float width = _document.LeftMargin + _document.RightMargin;
            float contentWidth = _document.PageSize.Right - width;

            PdfPTable table = new PdfPTable(2);

            float logoWidth = _scaledCompanyLogoWidth + 10f;
            // The two absolute widths only set the ratio between the columns, because the
            // WidthPercentage set next replaces the width that SetWidthPercentage derives.
            // Example: Letter paper with 36-point margins gives 540 points of content. A 204-point
            // logo then gives columns of 214 and 326 points.
            table.SetWidthPercentage(new[] { logoWidth, contentWidth - logoWidth }, _document.PageSize);

            table.WidthPercentage = 100.0f;

            // Print logo.
            PdfPCell logoCell = new PdfPCell(_companyLogo);
            logoCell.Border = 0;
            table.AddCell(logoCell);

            // Print title text.
            logoCell = new PdfPCell(new Phrase(title, _reportTitleFont));
            logoCell.Border = 0;
            table.AddCell(logoCell);

            _document.Add(table);

            return table.TotalHeight;
        }

        /// <summary>
        /// Write blank (empty) lines to the document.
        /// </summary>>
        /// <param name="lineCount">Number of blank lines to write.</param>
        /// <returns>Written line height.</returns>
        public float BlankLine(int lineCount)
        {
            Phrase phrase = new Phrase(" ", _defaultFont);
            PdfPTable table = new PdfPTable(1);

            table.WidthPercentage = 100.0f;

            PdfPCell cell = new PdfPCell();
            cell.Border = 0;

            cell.AddElement(phrase);

            // The same blank cell is added once per requested line.
            for (int i = 0; i < lineCount; i++)
            {
                table.AddCell(cell);
            }

            _document.Add(table);

            return table.TotalHeight;
        }

        /// <summary>
        /// Write label - data pairs to the document.
        /// </summary>
        /// <param name="dataTable">Data table containing the text pairs.</param>
        /// <returns>Table height.</returns>
        public float WriteLabeledData(DataTable dataTable)
        {
            PdfPTable table = new PdfPTable(2);
            table.SetWidths(new[] { 25, 75 });

            table.WidthPercentage = 100.0f;

            foreach (DataRow row in dataTable.Rows)
            {
                string label = row[0].ToString();
                string data = row[1].ToString();

                PdfPCell cell = new PdfPCell(new Phrase(label, _boldFont));
                cell.Border = 0;
                table.AddCell(cell);

                cell = new PdfPCell(new Phrase(data, _defaultFont));
                cell.Border = 0;
                table.AddCell(cell);
            }


            _document.Add(table);

            return table.TotalHeight;
        }

        /// <summary>
        /// Measure the height of label - data pairs.
        /// </summary>
        /// <param name="dataTable">Data table containing the text pairs.</param>
        /// <returns>Required document height.</returns>
        public float MeasureLabeledData(DataTable dataTable)
        {

            // This must build the table exactly as WriteLabeledData does, or the measured height
            // will not match the written one. Only the first two columns of each row are used. The
            // widths 25 and 75 are relative, giving labels a quarter of the table width.
            PdfPTable table = new PdfPTable(2);
            table.SetWidths(new[] { 25, 75 });

            table.WidthPercentage = 100.0f;

            foreach (DataRow row in dataTable.Rows)
            {
                string label = row[0].ToString();
                string data = row[1].ToString();

                PdfPCell cell = new PdfPCell(new Phrase(label, _boldFont));
                cell.Border = 0;
                table.AddCell(cell);

                cell = new PdfPCell(new Phrase(data, _defaultFont));
                cell.Border = 0;
                table.AddCell(cell);
            }

            SetTableHeightForDefaultOrientation(table);

            return table.TotalHeight;
        }

        /// <summary>
        /// Draw notes with page-width clipping.
        /// </summary>
        /// <param name="notes">Notes string.</param>
        public void DrawNotes(string notes)
        {

            PdfPTable table = new PdfPTable(1);
            table.WidthPercentage = 100.0f;

            PdfPCell cell = new PdfPCell();
            cell.Border = 0;
            // A blank line above the notes separates them from the content before.
            cell.AddElement(new Chunk(" ", _defaultFont));
            table.AddCell(cell);

            Paragraph para = new Paragraph();

            string label = TextMessages.NotesWC + "  ";
            para.Add(new Phrase(label, _boldFont));

            // Null or empty notes print the none message. Whitespace-only notes are printed as
            // given.
            if (string.IsNullOrEmpty(notes))
            {
                para.Add(new Phrase(TextMessages.NoneWSB, _defaultFont));
            }
            else
            {
                para.Add(new Phrase(notes, _defaultFont));
            }

            cell = new PdfPCell();
            cell.Border = 0;
            cell.AddElement(para);

            table.AddCell(cell);

            _document.Add(table);
        }

        /// <summary>
        /// Get the size that is safe to write to within the document.
        /// </summary>
        public Size UsableDocumentSize
        {
            get
            {
                Size size = Size.Empty;

                float width = _document.LeftMargin + _document.RightMargin;
                float height = _document.TopMargin + _document.BottomMargin;

                // Example for Letter with iText's default 36-point margins: a 612 x 792 page gives
                // 540 x 690. Both values are truncated to whole points.
                size.Height = (int)(_document.PageSize.Height - height);
                size.Height -= FooterHeight;   // Minus the PDF footer height
                size.Width = (int)(_document.PageSize.Width - width);

                return size;
            }
        }
        /// <summary>
        /// Get the height of the azimuth table with the current table settings.
        /// </summary>
        /// <param name="azimuthAltitude">DataSet containing the number of rows and cells to measure.</param>
        /// <returns>Table height.</returns>
        public float GetAzimuthTableHeight(DataSet azimuthAltitude)
        {
            PdfPTable table = CreateAzimuthAltitudeTable(azimuthAltitude);
            SetTableHeightForDefaultOrientation(table);

            return table.TotalHeight;
        }

        /// <summary>
        /// Write the azimuth table for azimuth - altitude diagram calculations.
        /// </summary>
        /// <param name="azimuthAltitude">DataSet containing the data rows and cells to print.</param>
        public void WriteAzimuthTable(DataSet azimuthAltitude)
        {
            PdfPTable table = CreateAzimuthAltitudeTable(azimuthAltitude);

            _document.Add(table);
        }

        /// <summary>
        /// Creates a table for an existing column result.
        /// </summary>
        /// <param name="tableHeader">The header of the table.</param>
        /// <param name="columnTable">The data in the table.</param>
        /// <param name="columnWidths">The widths of all columns. If null or empty,
        /// then this argument is ignored.</param>
        /// <remarks>
        /// If the 'columnWidths' argument is non-null and non-empty, then each column
        /// will be set to that width. All widths should be positive, otherwise the table
        /// width can be unpredictable.
        /// If the 'columnWidths' argument is not set, then the columns might be
        /// too wide for the page.
        /// </remarks>
        public void WriteColumnTable(string tableHeader, DataTable columnTable, IList<int> columnWidths)
        {

            // The header is its own table with the same column count, so its single spanning cell
            // covers the full width.
            PdfPTable headerTable = new PdfPTable(columnTable.Columns.Count);
            headerTable.WidthPercentage = 100.0f;
            UtlWriteHeaderToTable(headerTable, columnTable.Columns.Count, tableHeader);

            _document.Add(headerTable);

            PdfPTable table = CreateColumnTable(columnTable, columnWidths);
            _document.Add(table);
        }

        /// <summary>
        /// Measure the height of inverter tables. Call this method before any writer methods that
        /// have PDF orientation settings.
        /// </summary>
        /// <param name="inverterTable">Data table containing the data rows and cells to print.</param>
        /// <returns>Table height in points.</returns>
        public float MeasureInverterTableHeight(DataTable inverterTable)
        {
            // A fresh table is built for each call. A table laid out in the scratch file is not
            // reused for the real document.
            PdfPTable table = CreateInverterTable(inverterTable);
            SetTableHeightForDefaultOrientation(table);

            return table.TotalHeight;
        }

        /// <summary>
        /// Write inverter table data to the PDF document.
        /// </summary>
        /// <param name="inverterTable">Data table containing the data rows and cells to print.</param>
        public void WriteInverterTable(DataTable inverterTable)
        {
            PdfPTable table = CreateInverterTable(inverterTable);
            _document.Add(table);
        }

        /// <summary>
        /// Write image to PDF document.
        /// </summary>
        /// <param name="image">Image to write.</param>
        /// <param name="sizeAvailable">Maximum size to write.</param>
        /// <param name="imageSize">Enum indicating whether to size the image to the available size or keep the image size as small as possible</param>
        /// <returns>Height of image in points.</returns>
        public float WriteImage(System.Drawing.Image image, Size sizeAvailable, ImageSize imageSize)
        {

            global::iTextSharp.text.Image screen = GetScaledITextImage(image, sizeAvailable, ImageFormat.Png, imageSize);
            screen.Alignment = Element.ALIGN_CENTER;
            _document.Add(screen);
            // PlainHeight is the height after scaling.
            return screen.PlainHeight;
        }

        /// <summary>
        /// Write the header with a row color fill.
        /// </summary>
        /// <param name="text">Table header text.</param>
        public void DrawTableHeader(string text)
        {
            PdfPTable table = CreateTableHeader(text);

            _document.Add(table);
        }

        public int GetColumnWidth(IProvideDesignData design, ReportWriter.GetColumnDataStringDelegate getColumnDataString, BrinoTra.Types.ColumnCalculations.BaseCalculation calc)
        {
            int size = GetHeaderWidth(design, calc, _columnBoldFont);

            // The result is the largest of the bold header widths and the twelve monthly values in
            // the column font. Each width includes the cell padding, as measured by
            // MeasurePDFString.
            for (Month month = Month.January; month <= Month.December; month++)
            {
                string text = getColumnDataString(calc.Id, month);
                Size stringSize = MeasurePDFString(text, _columnFont).ToSize();
                if (stringSize.Width > size)
                {
                    size = stringSize.Width;
                }
            }
            return size;
        }

        /// <summary>
        /// Measure the table height of standard column tables. Call this method before any writer methods that
        /// have PDF orientation settings.
        /// </summary>>
        /// <param name="tableHeader">Table header text.</param>
        /// <param name="columnTable">Data table containing the data rows and cells to measure.</param>
        /// <returns>Table height in points.</returns>
        public float MeasureColumnTableHeight(string tableHeader, DataTable columnTable)
        {

            PdfPTable headerTable = new PdfPTable(columnTable.Columns.Count);
            headerTable.WidthPercentage = 100.0f;
            UtlWriteHeaderToTable(headerTable, columnTable.Columns.Count, tableHeader);
            SetTableHeightForDefaultOrientation(headerTable);

            PdfPTable table = CreateColumnTable(columnTable, null);
            // This is measured with no column widths, so the height is for a full-width table. A
            // WriteColumnTable call whose widths sum to a different width can wrap text onto a
            // different number of lines.
            SetTableHeightForDefaultOrientation(table);

            return headerTable.TotalHeight + table.TotalHeight;
        }

        /// <summary>
        /// Get the largest width of the calculation's column headers.
        /// </summary>
        private int GetHeaderWidth(IProvideDesignData design, BaseCalculation calc, Font font)
        {
            int width = 0;
            List<string> columnHeaders = calc.GetColumnHeaders(design);

            // Null headers leave the width at 0.
            if (columnHeaders != null)
            {
                foreach (string header in columnHeaders)
                {
                    SizeF sizeF = MeasurePDFString(header, font);
                    Size size = sizeF.ToSize();
                    if (size.Width > width)
                    {
                        width = size.Width;
                    }
                }
            }
            return width;
        }

        /// <summary>
        /// Get the size the provided string will take up in a PDF file.
        /// </summary>
        /// <remarks>
        /// SizeF.Height will get the font size used to display the text.
        /// SizeF.Width will return the width the text will occupy when put in a table vertically.
        /// </remarks>
        /// <param name="text">String to measure.</param>
        /// <param name="font">Font used to measure string.</param>
        private SizeF MeasurePDFString(string text, Font font)
        {
            OpenScratchFileWithDefaultOrientation();
            SizeF size = new SizeF();
            size.Height = 0;
            size.Width = 0;

            // Null or empty text returns 0 x 0 and adds nothing, but the scratch file has already
            // been opened.
            if (!string.IsNullOrEmpty(text))
            {
                // This is a tiny table for measuring a single string vertically.
                PdfPTable table = new PdfPTable(1);
                PdfPCell columnCell = new PdfPCell(new Phrase(text, font));
                // The cell is rotated 90 degrees, so the table's height equals the text's run
                // length plus the cell's padding. The string width is read from TotalHeight for
                // this reason.
                columnCell.Rotation = 90;
                table.AddCell(columnCell);
                _scratchFile.Add(table);
                // Height is the font size, not a measured line height.
                size.Height = font.Size;
                size.Width = table.TotalHeight;
            }

            return size;
        }

        /// <summary>
        /// Calculates the height a string will take up given a text style.
        /// </summary>
        /// <param name="text">String to write.</param>
        /// <param name="fontType">Font type for the text.</param>
        /// <returns>Total height of writter text.</returns>
        public float MeasureTextHeight(string text, FontType fontType)
        {
            global::iTextSharp.text.Font font = GetFont(fontType);
            PdfPTable table = new PdfPTable(1);

            table.WidthPercentage = 100.0f;

            // This is built like WriteText, so the measured height matches the written one.
            PdfPCell cell = new PdfPCell(new Phrase(text, font));
            cell.Border = 0;

            table.AddCell(cell);
            SetTableHeightForDefaultOrientation(table);
            return table.TotalHeight;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Create the table for the table header.
        /// </summary>
        /// <param name="text">Text to write.</param>
        /// <returns>iTextSharp table.</returns>
        private PdfPTable CreateTableHeader(string text)
        {
            PdfPTable table = new PdfPTable(1);

            table.WidthPercentage = 100.0f;
            UtlWriteHeaderToTable(table, 1, text);

            return table;
        }

        /// <summary>
        /// Scale the given image to fit the window while keeping the image ratio using 72 DPI.
        /// </summary>
        /// <param name="image">Image to scale.</param>
        /// <param name="bounds">The size of the window.</param>
        /// <param name="imageFormat">Image format.</param>
        /// <param name="imageSize">Enum indicating whether to size the image to the available size or keep the image size as small as possible</param>
        /// <returns>iTextSharp image.</returns>
        private static Image GetScaledITextImage(
          System.Drawing.Image image, Size bounds, ImageFormat imageFormat, ImageSize imageSize)
        {
            Image img;

            System.Drawing.Image resizedImage = image;
            bool disposeResizedImage = false;

            // Smaller only shrinks: an image already inside the bounds keeps its pixel size. The
            // other mode uses ScaleToFit, which scales up as well as down and keeps the aspect
            // ratio. Example: 1000 x 500 fitted to 500 x 400 becomes 500 x 250.
            if (imageSize == ImageSize.Smaller)
            {
                System.Drawing.Rectangle size = System.Drawing.Rectangle.Round(
                  ImageHelpers.GetScaledRectangle(
                    new RectangleF(0.0f, 0.0f, bounds.Width, bounds.Height),
                    new RectangleF(0.0f, 0.0f, image.Width, image.Height)));

                if (image.Width > size.Width || image.Height > size.Height)
                {
                    resizedImage = ImageHelpers.ResizeImage(image, size.Width, size.Height);
                    disposeResizedImage = true;
                }
            }

            using (MemoryStream temp = new MemoryStream())
            {

                // itextsharp can only load BMPs from a stream
                resizedImage.Save(temp, imageFormat);
                temp.Seek(0, SeekOrigin.Begin);
                img = Image.GetInstance(temp);
            }

            if (imageSize == ImageSize.Smaller)
            {
                // Only the resized copy is disposed. The image passed in stays with the caller.
                if (disposeResizedImage)
                {
                    resizedImage.Dispose();
                }

            }
            else
            {
                img.ScaleToFit(bounds.Width, bounds.Height);
            }

            return img;
        }

        /// <summary>
        /// Create the azimuth altitude data table.
        /// </summary>
        /// <param name="azimuthAltitude">DataSet containing the data rows and cells to print.</param>
        /// <returns>iTextSharp table.</returns>
        private PdfPTable CreateAzimuthAltitudeTable(DataSet azimuthAltitude)
        {
            PdfPTable table = new PdfPTable(12);
            // Six label/value pairs. The widths sum to 100, so each value reads as a percentage of
            // the table width.
            table.SetWidths(new[] { 12, 5, 12, 5, 11, 5, 12, 5, 11, 5, 12, 5 });

            table.WidthPercentage = 100.0f;

            // Tables[0] row 0 gives the title, and Tables[1] row 0 gives a subheading spanning all
            // twelve columns. Each Tables[2] row fills one label/value pair, so six rows complete
            // one table row. iText does not draw a trailing row that is left incomplete.
            string tableHeader = azimuthAltitude.Tables[0].Rows[0].ItemArray[0].ToString();
            UtlWriteHeaderToTable(table, 12, tableHeader);

            Phrase phrase = new Phrase(
              azimuthAltitude.Tables[1].Rows[0].ItemArray[0].ToString(), _boldFont);

            PdfPCell headerCell = new PdfPCell();
            headerCell.AddElement(phrase);
            headerCell.Colspan = 12;
            headerCell.BackgroundColor = TableBlue;
            headerCell.BorderColor = TableBorder;
            table.AddCell(headerCell);

            foreach (DataRow row in azimuthAltitude.Tables[2].Rows)
            {
                // A blank label still adds two bordered empty cells, so the pairs after it stay in
                // their own columns.
                if (string.IsNullOrWhiteSpace(row[0].ToString()))
                {

                    // Blank data cells and borders for continuing orientation.
                    headerCell = new PdfPCell(new Phrase(" ", _defaultFont));
                    headerCell.BorderColor = TableBorder;
                    table.AddCell(headerCell);

                    headerCell = new PdfPCell(new Phrase(" ", _defaultFont));
                    headerCell.BorderColor = TableBorder;
                    table.AddCell(headerCell);

                }
                else
                {

                    // row[2] must hold a FontStyle. Only exactly Bold selects the bold font, so
                    // Bold combined with another style uses the default font.
                    FontStyle data = (FontStyle)row[2];

                    string label = row[0].ToString();
                    Font font = data == FontStyle.Bold ? _boldFont : _defaultFont;
                    string value = row[1].ToString();

                    headerCell = new PdfPCell(new Phrase(label, font));
                    headerCell.BorderColor = TableBorder;
                    headerCell.BackgroundColor = TableGray;
                    table.AddCell(headerCell);

                    headerCell = new PdfPCell(new Phrase(value, font));
                    headerCell.BorderColor = TableBorder;
                    table.AddCell(headerCell);
                }
            }

            return table;
        }

        /// <summary>
        /// Create the column data table.
        /// </summary>
        /// <param name="columnTable">DataSet containing the data rows and cells to print.</param>
        /// <param name="columnWidths"></param>
        /// <returns>iTextSharp table.</returns>
        /// <remarks>
        /// If the 'columnWidths' argument is non-null and non-empty, then each column
        /// will be set to that width. All widths should be positive, otherwise the table
        /// width can be unpredictable.
        /// If the 'columnWidths' argument is not set, then the columns might be
        /// too wide for the page.
        /// </remarks>
        private PdfPTable CreateColumnTable(DataTable columnTable, IList<int> columnWidths)
        {
            PdfPTable table = new PdfPTable(columnTable.Columns.Count);
            table.WidthPercentage = 100.0f;


            // Rows[0] holds the column captions. Rows 1 to 12 must be the months January to
            // December in order, and any rows after them are drawn in bold. With fewer than 13
            // rows the month loop indexes past the end of Rows.
            foreach (object column in columnTable.Rows[0].ItemArray)
            {
                PdfPCell headerCell = new PdfPCell(new Phrase(column.ToString(), _columnBoldFont));
                headerCell.BorderColor = TableBorder;
                headerCell.BackgroundColor = TableBlue;
                table.AddCell(headerCell);
            }

            int rowIndex = 1;

            int totalWidth = 0;
            // Only the sum of columnWidths is used, and it becomes the locked absolute width of
            // the whole table. Each column keeps an equal share of that width. For widths 60, 40
            // and 40 the table is 140 points wide, with three columns of about 46.7 points. A null
            // or empty list, or a sum of zero or less, keeps the 100 percent width.
            if (columnWidths != null)
            {
                for (int i = 0; i < columnWidths.Count; i++)
                {
                    totalWidth += columnWidths[i];
                }
            }

            for (Month month = Month.January;
              month <= Month.December; month++)
            {
                DataRow row = columnTable.Rows[rowIndex++];
                bool firstCell = true;

                foreach (object value in row.ItemArray)
                {

                    PdfPCell cell = new PdfPCell(new Phrase(value.ToString(), _columnFont));
                    cell.BorderColor = TableBorder;

                    if (firstCell)
                    {
                        firstCell = false;
                        cell.BackgroundColor = TableGray;
                    }
                    else
                    {
                        cell.HorizontalAlignment = Element.ALIGN_RIGHT;
                    }

                    table.AddCell(cell);
                }
            }

            for (int i = rowIndex; i < columnTable.Rows.Count; i++)
            {
                DataRow row = columnTable.Rows[i];
                bool firstCell = true;

                foreach (object value in row.ItemArray)
                {

                    PdfPCell cell = new PdfPCell(new Phrase(value.ToString(), _columnBoldFont));
                    cell.BorderColor = TableBorder;

                    if (firstCell)
                    {
                        firstCell = false;
                        cell.BackgroundColor = TableGray;
                    }
                    else
                    {
                        cell.HorizontalAlignment = Element.ALIGN_RIGHT;
                    }

                    table.AddCell(cell);
                }
            }

            table.HorizontalAlignment = Element.ALIGN_LEFT;
            if (totalWidth > 0)
            {
                table.TotalWidth = totalWidth;
                // LockedWidth makes iText use TotalWidth instead of WidthPercentage.
                table.LockedWidth = true;
            }

            return table;
        }

        /// <summary>
        /// Create the inverter table.
        /// </summary>
        /// <param name="inverterTable">DataSet containing the data rows and cells to print.</param>
        /// <returns>iTextSharp table.</returns>

        private PdfPTable CreateInverterTable(DataTable inverterTable)
        {
            PdfPTable table = new PdfPTable(1);
            table.WidthPercentage = 100.0f;

            foreach (DataRow row in inverterTable.Rows)
            {
                // Each row holds text, a FontType and an indent level. Each level indents by 18
                // points, so level 2 starts 36 points in. Zero or negative levels get no indent.
                int indentLevel = Convert.ToInt32(row[2]);
                string text = row[0].ToString();
                FontType fontType = (FontType)row[1];

                PdfPCell cell = new PdfPCell();
                Paragraph para = new Paragraph(text, GetFont(fontType));

                if (indentLevel > 0)
                {
                    para.IndentationLeft = 18.0f * indentLevel;
                }

                cell.AddElement(para);
                cell.Border = 0;

                table.AddCell(cell);
            }

            return table;
        }

        /// <summary>
        /// Write table header text to the table.
        /// </summary>
        /// <param name="table">PDF table.</param>
        /// <param name="colSpan">Table column spread or span.</param>
        /// <param name="text">Text to write.</param>
        private void UtlWriteHeaderToTable(PdfPTable table, int colSpan, string text)
        {

            // Write table header
            Chunk chunk = new Chunk(text, _reportTitleFont);
            PdfPCell cell = new PdfPCell();
            cell.AddElement(chunk);
            cell.Border = 0;
            // Colspan must equal the table's column count so the header fills one row by itself.
            // Callers pass the column count, or 12 for the azimuth table.
            cell.Colspan = colSpan;

            table.AddCell(cell);
        }

        /// <summary>
        /// Write a single cell text line to the document.
        /// </summary>
        /// <param name="text">Text to write.</param>
        /// <param name="fontType">Font type for the text.</param>
        /// <returns>Full table height.</returns>
        public float WriteText(string text, FontType fontType)
        {

            global::iTextSharp.text.Font font = GetFont(fontType);
            PdfPTable table = new PdfPTable(1);

            table.WidthPercentage = 100.0f;

            PdfPCell cell = new PdfPCell(new Phrase(text, font));
            cell.Border = 0;

            table.AddCell(cell);

            _document.Add(table);

            return table.TotalHeight;
        }

        private global::iTextSharp.text.Font GetFont(FontType fontType)
        {
            global::iTextSharp.text.Font font;
            switch (fontType)
            {
                case FontType.Bold:
                    font = _boldFont;
                    break;

                case FontType.Title:
                    font = _reportTitleFont;
                    break;

                // Any FontType other than Bold or Title uses the default font.
                default:
                    font = _defaultFont;
                    break;
            }
            return font;
        }

        /// <summary>
        /// Write a single cell - single text line to the table.
        /// </summary>
        /// <param name="table">iTextSharp table.</param>
        /// <param name="line">Line to write.</param>
        /// <param name="font">The data font to use.</param>
        /// <param name="prependBlankLines">Write empty lines before the text.</param>
        private void UtlWriteCoverLine(
          PdfPTable table, string line, Font font, int prependBlankLines = 0)
        {

            // Each blank line is a separate row in the one-column cover table.
            if (prependBlankLines > 0)
            {
                Phrase phrase = new Phrase(" ", _defaultFont);

                for (int i = 0; i < prependBlankLines; i++)
                {

                    PdfPCell cell = new PdfPCell(phrase);
                    cell.Border = 0;

                    table.AddCell(cell);
                }
            }

            PdfPCell dataCell = new PdfPCell(new Phrase(line, font));
            dataCell.Border = 0;
            dataCell.HorizontalAlignment = Element.ALIGN_CENTER;
            table.AddCell(dataCell);
        }

        #region Implement IDisposable

        ~PDFITextReport()
        {
            // Reached only when Dispose was not called.
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool isDisposing)
        {
            if (_alreadyDisposed)
                return;

            // _alreadyDisposed stops Close from running again after the first Dispose or
            // finalization. Close runs only from Dispose, never from the finalizer.
            if (isDisposing)
            {
                Close();
            }
            _alreadyDisposed = true;
        }

        #endregion

        private void LoadFonts()
        {
            // Body, title, column and cover title sizes come from user settings. Footer sizes are
            // fixed at 6 and 8 points.
            float defaultFontSize = UserConfigDb.PDFDefaultFontSize;
            float titleFontSize = UserConfigDb.PDFTitleFontSize;
            float columnFontSize = UserConfigDb.PDFColumnFontSize;
            float coverTitleFontSize = UserConfigDb.PDFCoverTitleFontSize;

            _columnFont = FontFactory.GetFont("Helvetica", columnFontSize, Font.NORMAL, Color.Black);
            _columnBoldFont = FontFactory.GetFont("Helvetica", columnFontSize, Font.BOLD, Color.Black);

            _defaultFont = FontFactory.GetFont("Helvetica", defaultFontSize, Font.NORMAL, Color.Black);
            _boldFont = FontFactory.GetFont("Helvetica", defaultFontSize, Font.BOLD, Color.Black);
            _reportTitleFont = FontFactory.GetFont("Helvetica", titleFontSize, Font.BOLD, Color.Black);
            _coverPageTitleFont = FontFactory.GetFont("Helvetica", coverTitleFontSize, Font.BOLD, Color.Black);

            _footerFont = FontFactory.GetFont("Helvetica", 6.0f, Font.NORMAL, Color.LightGray);
            _footerNumberFont = FontFactory.GetFont("Helvetica", 8.0f, Font.NORMAL, Color.Black);
        }

        private void AddDocumentMetaData()
        {
            if ((_report.Company == null) ||
                (string.IsNullOrWhiteSpace(_report.Company.Name)))
            {
                _document.AddAuthor("BrinoTra PV Studio");
            }
            else
            {
                _document.AddAuthor(_report.Company.Name);
            }

            _document.AddCreator("BrinoTra PV Studio");
            _document.AddKeywords("PV Studio, solar site assessment, insolation, shading analysis");

            string title = _report.Title;
            if (string.IsNullOrWhiteSpace(title))
            {
                title = _genericTitle;
            }

            _document.AddTitle(title);
            _document.AddSubject("Analyze the amount of solar insolation and PV Energy");
        }

        private void InitializeComanyLogo()
        {
            // Company is dereferenced here and in InitializeFooter without a null check, so the
            // report must carry a company before construction.
            _company = _report.Company;

            System.Drawing.Image logo;
            if (_company.ImageInfo != null)
            {
                logo = _company.ImageInfo.GetImage();
            }
            else
            {
                logo = Resources.Sun;
            }

            // The logo is fitted into a 204 x 44 point box with its aspect ratio kept. The larger
            // ratio decides the scale, so images smaller than the box are enlarged. Example: a 400
            // x 100 image gives ratios 2.27 and 1.96 and becomes 176 x 44. The results are
            // truncated to whole points.
            float yScale = logo.Height / 44.0f;
            float xScale = logo.Width / 204.0f;

            float resizeScale = Math.Max(yScale, xScale);

            _scaledCompanyLogoWidth = (int)(logo.Width / resizeScale);
            _scaledCompanyLogoHeight = (int)(logo.Height / resizeScale);

            using (MemoryStream temp = new MemoryStream())
            {

                // itextsharp can only load BMPs from a stream
                logo.Save(temp, ImageFormat.Bmp);
                temp.Seek(0, SeekOrigin.Begin);
                _companyLogo = Image.GetInstance(temp);
            }

            _companyLogo.ScaleToFit(_scaledCompanyLogoWidth, _scaledCompanyLogoHeight);
            _companyLogo.Alignment = Element.ALIGN_LEFT;
        }

        /// <summary>
        /// Initialize footer with company and standard SPF phrases and effects.
        /// </summary>
        private void InitializeFooter()
        {
            string footer = null;

            if (!string.IsNullOrEmpty(_company.Footer1))
            {
                footer = _company.Footer1;
            }

            if (!string.IsNullOrEmpty(footer))
            {
                footer += " ";
            }

            footer += Company.DefaultBELVATECFooter;
            footer += " ";

            // The footer reads Footer1, a space, DefaultBELVATECFooter and a trailing space, all after
            // two leading spaces. An empty Footer1 leaves only the default text. The page number
            // goes between the empty first phrase and this one, so it comes first.
            Phrase footerPhrase = new Phrase("  " + footer, _footerFont);
            _document.Footer = new HeaderFooter(new Phrase("", _footerNumberFont), footerPhrase);
        }

        /// <summary>
        /// Sets the width of the table with the current page orientation as toggled by UtlMakePageStandard and UtlMakePageHorizontal.
        /// After calling this method the table width will not change if the PDF page orientation changes.
        /// </summary>
        /// <param name="table">The table width to set.</param>
        private void SetTableHeightForDefaultOrientation(PdfPTable table)
        {
            // Adding the table to the scratch document lays it out at the content width of the
            // default page. This fixes the table's total width and makes TotalHeight meaningful
            // for a percentage-width table. The scratch document only collects measured tables and
            // is never part of the output.
            OpenScratchFileWithDefaultOrientation();
            _scratchFile.Add(table);
        }

        /// <summary>
        /// Reset the scratch file in case the page orientation is changed as happens in smart plans.
        /// </summary>
        private void OpenScratchFileWithDefaultOrientation()
        {
            if (_scratchFile == null)
            {
                _scratchFile = new Document(_defaultPageSize);

                _scratchFileName = Path.GetTempFileName();
                if (File.Exists(_scratchFileName))
                {
                    File.Delete(_scratchFileName);
                }

                // GetTempFileName creates an empty file, so that file is deleted and then
                // recreated by this stream. The stream is not kept. The writer closes it when
                // _scratchFile is closed, and that close must happen before Close deletes the
                // file.
                PdfWriter.GetInstance(_scratchFile, new FileStream(_scratchFileName, FileMode.Append, FileAccess.Write, FileShare.ReadWrite));
                _scratchFile.Open();
            }

            // A page size set on an open iText document takes effect only from the next page. So
            // when the scratch page width no longer matches _defaultPageSize, the size is set
            // again and a new page is started. The 0.001 tolerance absorbs float rounding between
            // the two widths.
            if (Math.Abs(_scratchFile.PageSize.Width - _defaultPageSize.Width) > 0.001)
            {
                _scratchFile.SetPageSize(_defaultPageSize);
                _scratchFile.NewPage();
            }
        }

        #endregion
    }
}
