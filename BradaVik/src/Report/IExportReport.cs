/*
 * Declares the page-based operations a report writer must provide: page breaks, bookmarks, a cover
 * page, title, notes, text, images and several kinds of tables. Most content members come in
 * pairs: a measuring member returns a float height, and a writing member draws the same content.
 * GetColumnWidth takes a ReportWriter delegate that produces each column's strings for a design
 * and calculation.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using BrinoTra.Types.ColumnCalculations;
using BrinoTra.Types.Interfaces;

namespace BradaVik.Report {
	public interface IExportReport {
		/// <summary>
		/// An integer Size, whereas the measuring and writing members report heights as floats.
		/// </summary>
		Size UsableDocumentSize { get; }
		void Close();
		void WriteCoverPage();
		void NewPage();
		void SetBookmark(string label);
		void SetSubBookmark(string label);
		float DrawLogoAndTitle(String title);
		void DrawNotes(String notes);
		float BlankLine(int lineCount=1);

		float MeasureLabeledData(DataTable targetDataTable);
		float WriteLabeledData(DataTable dataTable);

		float MeasureTextHeight(String text, FontType fontType);
		float WriteText(String text, FontType fontType);
		float GetAzimuthTableHeight(DataSet azimuthAltitude);
		void WriteAzimuthTable(DataSet azimuthAltitude);
		float WriteImage(Image image, Size bounds, ImageSize imageSize);
		void DrawTableHeader(String text);
		int GetColumnWidth(IProvideDesignData design, ReportWriter.GetColumnDataStringDelegate getColumnDataString,
		                   BaseCalculation calc);
		float MeasureColumnTableHeight(String tableHeader, DataTable columnTable);
		void WriteColumnTable(String tableHeader, DataTable columnTable, IList<int> columnWidths);
		float MeasureInverterTableHeight(DataTable inverterTable);
		void WriteInverterTable(DataTable inverterTable);
	}
}
