using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;

namespace BradaVik.Report
{
    /// <summary>
    /// Interface for generating a solar report in an output format such as PDF, HTML, or Microsoft Word
    /// </summary>
    public interface IGenerateReport
    {
        /// <summary>
        /// This is the page area left for content, which implementations use when deciding on page
        /// breaks.
        /// </summary>
        Size UsableDocumentSize { get; }

        /// <summary>
        /// Call this last; after closing, no further writes should be made.
        /// </summary>
        void Close();

        void WriteCoverPage();

        /// <summary>
        /// The measure methods return heights, which callers compare with the remaining space
        /// before deciding to call NewPage.
        /// </summary>
        void NewPage();

        void SetBookmark(string label);

        /// <summary>
        /// This label is placed under the most recent SetBookmark.
        /// </summary>
        void SetSubBookmark(string label);

        /// <summary>
		/// Write a logo image and title for this page
		/// </summary>
		/// <param name="title">Title to write</param>
		/// <returns>Vertical space used by logo then title</returns>
        float DrawLogoAndTitle(string title);

		/// <summary>
		/// Unlike most of the Write and Draw methods, this returns no height, so the space it uses
		/// is not reported to the caller.
		/// </summary>
		void DrawNotes(string notes);

        /// <summary>
		/// Progress cursor by the specified number of rows
		/// </summary>
		/// <param name="lineCount">number of lines to progress cursor by</param>
		/// <returns>Vertical space used by blank lines</returns>
        float BlankLine(int lineCount = 1);

        /// <summary>
		/// Calculates the height of the specified rows of labeled data (labels in left column, data on right).
		/// Uses the DefaultFnt for all rows.
		/// </summary>
		/// <param name="targetDataTable">Data to draw.</param>
		/// <returns>Total vertical space used</returns>
        float MeasureLabeledData(DataTable targetDataTable);

		/// <summary>
		/// Write a table of data.  Labels are displayed on the left column, with corresponsing data on the right.
		/// Uses the DefaultFnt for all rows.
		/// </summary>
		/// <param name="dataTable">Data to draw.</param>
		/// <returns>Total vertical space used</returns>
		float WriteLabeledData(DataTable dataTable);

        /// <summary>
		/// Measure the height of a line of text.
		/// </summary>
		/// <param name="text">Text to measure</param>
        /// <param name="fontType">Representing the font used to write the text</param>
		/// <returns>Total vertical space used</returns>
        float MeasureTextHeight(string text, FontType fontType); 

        /// <summary>
		/// Write a line of text and return space used.
		/// </summary>
		/// <param name="text">Text to write</param>
        /// <param name="fontType">Representing the font used to write the text</param>
		/// <returns>Total vertical space used</returns>
        float WriteText(string text, FontType fontType = FontType.Default); 

        /// <summary>
		/// Calculates the height of the specified azimuth altitude table data set
		/// </summary>
		/// <param name="azimuthAltitude">Data to calculate from and write</param>
		/// <returns>Height of rows in this set</returns>
        float GetAzimuthTableHeight(DataSet azimuthAltitude);

        /// <summary>
		/// Write the specified azimuth altitude table data set
		/// </summary>
		/// <param name="azimuthAltitude">Data to write</param>
        void WriteAzimuthTable(DataSet azimuthAltitude);

        /// <summary>
		/// Write an image on the page
		/// </summary>
		/// <param name="image">Image to write</param>
		/// <param name="bounds">Bounds to constrain image size</param>
		/// <param name="imageSize">Size constrain for the image</param>
		/// <returns>Vertical space used</returns>
        float WriteImage(Image image, Size bounds, ImageSize imageSize);

        /// <summary>
        /// Returns no height; use MeasureColumnTableHeight to plan the space.
        /// </summary>
        void DrawTableHeader(string text);

        /// <summary>
        /// Determine the largest width required to display data and
        /// at least the title for the specified column calculation on the
        /// report
        /// </summary>
        /// <param name="design">Source of the design data</param>
        /// <param name="getColumnDataString">Delegate to get the rows of data</param>
        /// <param name="calc">The column data</param>
        /// <returns>Column width to use for columnar data</returns>
        int GetColumnWidth(BrinoTra.Types.Interfaces.IProvideDesignData design, ReportWriter.GetColumnDataStringDelegate getColumnDataString, BrinoTra.Types.ColumnCalculations.BaseCalculation calc);

        /// <summary>
		/// Calculates the height of the specified table of columnar data.
		/// </summary>
		/// <param name="tableHeader">Title of the table</param>
		/// <param name="columnTable">Data to draw</param>
		/// <returns>Total vertical space used</returns>
        float MeasureColumnTableHeight(string tableHeader, DataTable columnTable);

        /// <summary>
		/// Write a table of columnar data where each cell is tab delimited.
		/// Tables always begin at the far left.
		/// </summary>
		/// <param name="tableHeader">Title of this table</param>
		/// <param name="columnTable">Data to draw</param>
		/// <param name="columnWidths">Width to draw each column.  If there are less widths then columns, the remaining columns are all the same width.</param>
		void WriteColumnTable(string tableHeader, DataTable columnTable, IList<int> columnWidths);

        /// <summary>
		/// Calculates the height of the specified inverter table
		/// </summary>
		/// <param name="inverterTable">Inverter data to calculate</param>
		/// <returns>Height of inverter table</returns>
        float MeasureInverterTableHeight(DataTable inverterTable);

        /// <summary>
        /// Call MeasureInverterTableHeight first to check that the table fits on the page.
        /// </summary>
        void WriteInverterTable(DataTable inverterTable);
    }
}
