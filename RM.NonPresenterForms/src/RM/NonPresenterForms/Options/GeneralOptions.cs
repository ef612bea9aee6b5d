/*
 * Loads general startup, report and sun-angle settings into the check boxes and the two
 * south-angle radio buttons, and writes them back on Save. Most values live in the static
 * UserConfigDb, while the splash flag lives in the UserConfiguration singleton. Save compares the
 * chosen south convention with the one on RoofReport. Only when they differ does it switch the
 * report, persist the scheme and rebuild every roof image. RoofReport and OptionForm must
 * therefore be set before Save runs or the link is clicked.
 */
using System.Windows.Forms;
using DevExpress.XtraEditors;
using BrinoTra.Types;
using BrinoTra.Types.Serialization;

namespace RM.NonPresenterForms.Options
{
	public partial class GeneralOptions : XtraUserControl, IOptionsControl
	{
		public GeneralOptions()
		{
			InitializeComponent();

			UserConfiguration userConfig = UserConfiguration.GetSingleton();
			chkAzimuthAltitudeData.Checked = UserConfigDb.ShowAzimuthAltitudeData;
			chkReverseSunpath.Checked = UserConfigDb.ReverseSunpath;
			rbSouthZero.Text = BrinoTra.Forms.Resources.TextMessages.DefaultSouth0Deg;
			rbSouthOneEighty.Text = BrinoTra.Forms.Resources.TextMessages.ReverseSouth180Deg;

			// Any scheme other than Default selects the 180-degree button, so exactly
			// one radio in group 1 is checked.
			if (UserConfigDb.AngleEstimationScheme == AngleEstimationScheme.Default)
				rbSouthZero.Checked = true;
			else
				rbSouthOneEighty.Checked = true;

			cbShowSplashScreen.Checked = userConfig.ShowSplash;
			cbQuickStart.Checked = UserConfigDb.QuickStartOnStartup;
			cbIncludeImageColumns.Checked = UserConfigDb.DisplayImageColumnsInReport;
		}

		public OptionsSaveStatus Save()
		{
			UserConfiguration.GetSingleton().ShowSplash = cbShowSplashScreen.Checked;
			UserConfigDb.QuickStartOnStartup = cbQuickStart.Checked;
			UserConfigDb.DisplayImageColumnsInReport = cbIncludeImageColumns.Checked;
			UserConfigDb.ShowAzimuthAltitudeData = chkAzimuthAltitudeData.Checked;
			UserConfigDb.ReverseSunpath = chkReverseSunpath.Checked;

			// RoofReport is read unconditionally here. Example: if the report scheme is Reverse
			// and South 0 is checked, false differs from true, so the scheme becomes Default and
			// the images are rebuilt. When the two values match, the rebuild is skipped.
			bool reportSchemeIsSouthZero = RoofReport.AngleEstimationScheme == AngleEstimationScheme.Default;
			bool southZeroChecked = rbSouthZero.Checked;
			
			if (reportSchemeIsSouthZero != southZeroChecked)
			{
				RoofReport.AngleEstimationScheme = southZeroChecked ? AngleEstimationScheme.Default : AngleEstimationScheme.Reverse;
				UserConfigDb.AngleEstimationScheme = RoofReport.AngleEstimationScheme;
				UpdateAllRoofImages.Rebuild(OptionForm, RoofReport);
			}
			return OptionsSaveStatus.OK;
		}

		public BradaVik.RoofReport RoofReport { get; set; }
		public Options OptionForm { get; set; }

		private void lnkConvertTemplates_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			UserConfigDb.ReverseSunpath = chkReverseSunpath.Checked;
			UpdateAllRoofImages.Rebuild(OptionForm, RoofReport);
		}
	}
}
