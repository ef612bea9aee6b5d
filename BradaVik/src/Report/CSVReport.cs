/*
 * Writes a report as a comma-separated text file. The constructor creates the file and opens a
 * writer, each IGenerateReport call appends lines to it, and Close or Dispose releases the writer
 * and then the stream. Page breaks, bookmarks, images and measuring calls do nothing, and the
 * measuring methods return 0, because a CSV file has no page geometry. Every text cell goes
 * through DoubleQuoteString, which replaces newlines with a space and doubles embedded quotes
 * before wrapping the text in quotes. Close sets the writer to null, so all writing must happen
 * before the report is closed or disposed.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using BrinoTra.Types.ColumnCalculations;
using BrinoTra.Types.Interfaces;

namespace BradaVik.Report
{
    public class CSVReport : IGenerateReport, IDisposable
    {
        #region Fields
        bool _alreadyDisposed;
        readonly string _filePath;
        FileStream _fileStream;
        StreamWriter _csvStreamWriter;
        #endregion
        #region Constructors
        /// <summary>
        /// Constructor for creating csv report
        /// </summary>
        /// <param name="filePath"></param>
        public CSVReport(string filePath)
        {

            _filePath = filePath;
            // FileMode.Create truncates an existing file, and FileShare.None keeps other openers
            // out until Close.
            _fileStream = new FileStream(_filePath, FileMode.Create, FileAccess.Write, FileShare.None);
            _csvStreamWriter = new StreamWriter(_fileStream);
        }
        #endregion
        #region Finalization & Disposing
        /// <summary>
        /// Finalizer
        /// </summary>
        ~CSVReport()
        {
            Dispose(false);
        }

        /// <summary>
        /// Release memory and file use after all done or error
        /// </summary>
        public void Dispose()
        {

            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// When called from the finalizer, isDisposing is false, so Close is skipped because the
        /// writer and stream may already have been finalized. The flag makes repeated calls do
        /// nothing.
        /// </summary>
        private void Dispose(bool isDisposing)
        {
            if (_alreadyDisposed) return;
            if (isDisposing) Close();
            _alreadyDisposed = true;
        }
        /// <summary>
        /// Close the document and file
        /// </summary>
        public void Close()
        {
            // The writer is closed before the stream so its buffered text is flushed into the
            // file. Nulling both fields lets Close run more than once.
            if (_csvStreamWriter != null)
            {
                _csvStreamWriter.Close();
                _csvStreamWriter.Dispose();
                _csvStreamWriter = null;
            }
            if (_fileStream != null)
            {
                _fileStream.Close();
                _fileStream.Dispose();
                _fileStream = null;
            }
        }
        #endregion
        #region IGenerateReport Implementation
        public void WriteCoverPage() { }
        public void NewPage()
        {
        }
        public void SetBookmark(string pageTitle)
        {
        }
        public void SetSubBookmark(string label)
        {
        }

        /// <summary>
        /// Returns 0 because a CSV file has no vertical position to advance.
        /// </summary>
        public float DrawLogoAndTitle(string title)
        {
            _csvStreamWriter.WriteLine(title);
            return 0;
        }

        /// <summary>
        /// Writes a line holding a single space for each requested line, so zero or a negative
        /// count writes nothing.
        /// </summary>
        public float BlankLine(int lineCount)
        {
            for (int i = 0; i < lineCount; i++)
                _csvStreamWriter.WriteLine(" ");
            return 0;
        }

        public float MeasureLabeledData(DataTable targetDataTable)
        {
            return 0;
        }

        /// <summary>
        /// Only the first two columns of each row are written, as a quoted label,value pair.
        /// </summary>
        public float WriteLabeledData(DataTable dataTable)
        {
            foreach (DataRow row in dataTable.Rows)
            {
                var label = DoubleQuoteString(row[0].ToString());
                var data = DoubleQuoteString(row[1].ToString());
                _csvStreamWriter.WriteLine($"{label},{data}");
            }
            return 0;
        }

        public void DrawNotes(string notes)
        {
            var label = BrinoTra.Types.Resources.TextMessages.NotesWC;
            // When notes are null or empty, a resource text is written in place of the notes,
            // without quoting.
            var data = string.IsNullOrEmpty(notes) ? BrinoTra.Types.Resources.TextMessages.NoneWSB : DoubleQuoteString(notes);
            _csvStreamWriter.WriteLine($"{label},{data}");
        }

        /// <summary>
        /// Reports int.MaxValue in both dimensions, meaning the document has no page bounds.
        /// </summary>
        public Size UsableDocumentSize => new Size(int.MaxValue, int.MaxValue);

        public float GetAzimuthTableHeight(DataSet azimuthAltitude)
        {
            return 0;
        }

        /// <summary>
        /// Expects at least three tables. The first row of table 0 gives the altitude text, the
        /// first row of table 1 gives the time text, and table 2 holds label/value rows.
        /// </summary>
        public void WriteAzimuthTable(DataSet azimuthAltitude)
        {
            var table = azimuthAltitude.Tables[0];
            var row = table.Rows[0];
            var altText = DoubleQuoteString(row.ItemArray[0].ToString());
            _csvStreamWriter.WriteLine(altText);

            table = azimuthAltitude.Tables[1];
            row = table.Rows[0];
            var timeText = DoubleQuoteString(row.ItemArray[0].ToString());
            _csvStreamWriter.WriteLine(timeText);


            table = azimuthAltitude.Tables[2];
            var dataRows = table.Rows;
            //layout columns first instead of rows
            int maxRowCount = 6;
            int columnCount = 9;
            for (var rowIndex = 0; rowIndex < maxRowCount; rowIndex++)
            {
                for (int column = 0; column < columnCount; column++)
                {
                    // The rows are treated as a grid of 9 columns by 6 rows, filled column first
                    // and emitted row by row. For example, rowIndex 1 and column 2 give index 13.
                    // Indices past the row count are skipped, and rows beyond 54 are never
                    // written.
                    var index = column*maxRowCount + rowIndex;
                    if (index >= dataRows.Count) continue;
                    var cellRow = dataRows[index];
                    var label = DoubleQuoteString(cellRow[0].ToString());
                    var data = DoubleQuoteString(cellRow[1].ToString());
                    if (string.IsNullOrWhiteSpace(label)) continue;
                    string edited = null;
                    try
                    {
                         // If the quoted label is an optional minus sign and digits followed only
                         // by spaces, parentheses or capital letters, only the quoted number is
                         // kept. For example, "-15 (N)" becomes "-15". A label that does not match
                         // is left unchanged.
                         edited = Regex.Replace(label, "^\"([\\-]{0,1}\\d+)[ ()A-Z]*\"$", "\"$1\"");
                    }
                    catch (ArgumentException)
                    {
                    }
                    _csvStreamWriter.WriteLine(($"{edited},{data}"));
                }

            }
        }

        public void DrawTableHeader(string text)
        {
            _csvStreamWriter.WriteLine(DoubleQuoteString(text));
        }

        public int GetColumnWidth(IProvideDesignData design, ReportWriter.GetColumnDataStringDelegate getColumnDataString, BaseCalculation calc)
        {
            return 0;
        }

        public float MeasureColumnTableHeight(string tableHeader, DataTable columnTable)
        {
            return 0;
        }

        /// <summary>
        /// The columnWidths argument is not used. The header is written on its own line, followed
        /// by one line per row with every cell quoted and separated by commas.
        /// </summary>
        public void WriteColumnTable(string tableHeader, DataTable columnTable, System.Collections.Generic.IList<int> columnWidths)
        {

            // write table header
            var rowHead = DoubleQuoteString(tableHeader);
            _csvStreamWriter.WriteLine(rowHead);
            foreach (DataRow dataRow in columnTable.Rows)
            {
                var sb = new StringBuilder();
                var first = true;
                foreach (var cellData in dataRow.ItemArray)
                {
                    var cellString = cellData.ToString();
                    // The header variable is reused to hold each quoted cell.
                    rowHead= DoubleQuoteString(cellString);
                    if (first)
                    {
                        sb.Append(rowHead);
                        first = false;
                        continue;
                    }
                    sb.Append($",{rowHead}");
                }
                _csvStreamWriter.WriteLine(sb.ToString());
            }

        }

        /// <summary>
        /// For example, the text a"b becomes "a""b", which follows the CSV rule of doubling quotes
        /// inside a quoted field.
        /// </summary>
        private string DoubleQuoteString(string text)
        {
            return $"\"{EscapeQuotes(StripNewLine(text))}\"";
        }

        private static string StripNewLine(string text)
        {
            // Only the exact Environment.NewLine sequence is replaced, so a lone line feed or
            // carriage return on a platform with a two-character newline stays in the text.
            return text.Replace(Environment.NewLine, " ");
        }

        private static string EscapeQuotes(string text)
        {
           return text.Replace("\"", "\"\"");
        }

        public float MeasureInverterTableHeight(DataTable inverterTable)
        {
            return 0;
        }

        public void WriteInverterTable(DataTable inverterTable)
        {
            foreach (DataRow row in inverterTable.Rows)
            {
                StringBuilder sb = new StringBuilder();
                // Column 2 gives the number of empty leading fields used as indentation. For
                // example, a value of 2 writes ,,"text". Column 0 supplies the text.
                int indentCount = Convert.ToInt32(row[2]);
                var data = DoubleQuoteString(row[0].ToString());
                for (int i = 0; i < indentCount; i++)
                {
                    sb.Append(",");
                }
                sb.Append(data);
                _csvStreamWriter.WriteLine(sb.ToString());
            }
        }

        public float MeasureTextHeight(string percentOfTotalAnnualInsolation, FontType bold)
        {
            return 0;
        }

        public float WriteImage(System.Drawing.Image image, Size sizeAvailable, ImageSize imageSize)
        {
            return 0;
        }

        public void AddImage(System.Drawing.Image image, Size bounds, System.Drawing.Imaging.ImageFormat imageFormat, ImageSize imageSize, ImageAlignment imageAlignment)
        {
        }

        /// <summary>
        /// The fontType argument has no effect, and the text is written as a single quoted field.
        /// </summary>
        public float WriteText(string text, FontType fontType)
        {
            _csvStreamWriter.WriteLine(DoubleQuoteString(text));
            return 0;
        }
        #endregion
    }

}
