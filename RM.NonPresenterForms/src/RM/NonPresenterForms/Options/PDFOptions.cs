/*
 * Options page for PDF report output. The constructor copies each stored setting from UserConfigDb
 * into its editor, and Save writes the editors' values back to those same settings and returns OK.
 * Until Save runs, edits live only in the editors.
 */
using System;
using DevExpress.XtraEditors;
using BrinoTra.Plugin.Types;
using BrinoTra.Types;

namespace RM.NonPresenterForms.Options
{
	public partial class PDFOptions : XtraUserControl, IOptionsControl
	{
		/// <summary>
		/// Loads the PDF report settings. EditValue keeps a stored value within the spinner's
		/// range; the page-size list is in PDFPageSize order, so an index is the enum value.
		/// </summary>
		public PDFOptions()
		{
			InitializeComponent();

			udDefaultFontSize.EditValue = UserConfigDb.PDFDefaultFontSize;
			udTitleFontSize.EditValue = UserConfigDb.PDFTitleFontSize;
			udColumnFontSize.EditValue = UserConfigDb.PDFColumnFontSize;
			udCoverTitleFontSize.EditValue = UserConfigDb.PDFCoverTitleFontSize;
			// A stored value that is not defined in PDFPageSize, such as an integer beyond the
			// last member, selects the first entry (index 0) instead of an index with no matching
			// list item.
			cmbPageSize.SelectedIndex = Enum.IsDefined(typeof(PDFPageSize), UserConfigDb.PDFPageSize) ? (int)UserConfigDb.PDFPageSize : 0;
			chkLandscape.Checked = UserConfigDb.PDFLandscape;
			chkPageSizeQuery.Checked = UserConfigDb.PDFPageSizeQuery;
			udPixelsPerFoot.EditValue = UserConfigDb.SolarTargetPixelsPerFoot;
			chkSmallerSiteImages.Checked = UserConfigDb.UseSmallerSiteImagesInPDF;
		}

		public OptionsSaveStatus Save()
		{
			// The spinners hold decimals, so each font size is narrowed to float for storage, as
			// is the pixels-per-foot value below.
			UserConfigDb.PDFDefaultFontSize = (float)udDefaultFontSize.Value;
			UserConfigDb.PDFTitleFontSize = (float)udTitleFontSize.Value;
			UserConfigDb.PDFColumnFontSize = (float)udColumnFontSize.Value;
			UserConfigDb.PDFCoverTitleFontSize = (float)udCoverTitleFontSize.Value;
			UserConfigDb.PDFPageSize = (PDFPageSize)cmbPageSize.SelectedIndex;
			UserConfigDb.PDFLandscape = chkLandscape.Checked;
			UserConfigDb.PDFPageSizeQuery = chkPageSizeQuery.Checked;
			UserConfigDb.SolarTargetPixelsPerFoot = (float)udPixelsPerFoot.Value;
			UserConfigDb.UseSmallerSiteImagesInPDF = chkSmallerSiteImages.Checked;
			return OptionsSaveStatus.OK;
		}

		public BradaVik.RoofReport RoofReport { get; set; }
		public Options OptionForm { get; set; }
	}
}
