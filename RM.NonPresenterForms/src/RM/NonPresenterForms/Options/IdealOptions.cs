/*
 * Edits the ideal tilt and azimuth in text boxes that hold either a number in the current culture
 * or a localized placeholder phrase. A stored value of -1 stands for the placeholder: use latitude
 * for tilt, use default for azimuth. The constructor turns -1 into the phrase, and Save turns the
 * phrase back into -1. Each text change re-validates its box and shows the error beside it. Save
 * writes only the boxes that pass, then copies the stored values onto the roof report when one is
 * attached.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using BrinoTra.Forms.Resources;
using BrinoTra.Types;

namespace RM.NonPresenterForms.Options
{
	public partial class IdealOptions : XtraUserControl, IOptionsControl
	{
		private readonly string _useLatitudeString;
		private readonly string _useDefaultString;
		private BradaVik.RoofReport _roofReport;

		public IdealOptions()
		{
			InitializeComponent();

			_useLatitudeString = TextMessages.UseLatitudeWB;
			_useDefaultString = TextMessages.UseDefaultWB;
			UserConfiguration userConfig = UserConfiguration.GetSingleton();

			// The double is compared with -1 within a small tolerance rather than with ==. A
			// stored 35.5 shows as "35.50" with the n2 format, and a stored -30 shows as "30.00"
			// because of Math.Abs.
			if (Math.Abs(userConfig.IdealTilt - -1D) < 0.00001D)
				txtIdealTilt.Text = _useLatitudeString;
			else
				txtIdealTilt.Text = Math.Abs(userConfig.IdealTilt).ToString("n2", CultureInfo.CurrentCulture);

			if (Math.Abs(userConfig.IdealAzimuth - -1D) < 0.00001D)
				txtIdealAzimuth.Text = _useDefaultString;
			else
				txtIdealAzimuth.Text = userConfig.IdealAzimuth.ToString("n2", CultureInfo.CurrentCulture);
		}

		#region IOptionsControl Members

		public BradaVik.RoofReport RoofReport
		{
			get
			{
				return _roofReport;
			}
			set
			{
				_roofReport = value;
			}
		}
		public Options OptionForm { get; set; }
		public OptionsSaveStatus Save()
		{
			UserConfiguration userConfig = UserConfiguration.GetSingleton();
			// A box that fails validation leaves its earlier stored value in place, while Save
			// still returns OK.
			if (ValidateTilt())
				userConfig.IdealTilt = txtIdealTilt.Text == _useLatitudeString ? -1D : double.Parse(txtIdealTilt.Text, CultureInfo.CurrentCulture);

			if (ValidateAzimuth())
				userConfig.IdealAzimuth = txtIdealAzimuth.Text == _useDefaultString ? -1D : double.Parse(txtIdealAzimuth.Text, CultureInfo.CurrentCulture);

			// The values come from userConfig rather than the boxes, so a rejected box passes its
			// old stored value on to the report.
			if (_roofReport != null)
			{
				_roofReport.CustomerIdealAzimuth = userConfig.IdealAzimuth;
				_roofReport.CustomerIdealTiltAngle = userConfig.IdealTilt;
			}

			return OptionsSaveStatus.OK;
		}


		#endregion

		#region Events

		private void llUseLatitudeTilt_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			txtIdealTilt.Text = _useLatitudeString;
		}

		private void llUseDefaultAzimuth_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			txtIdealAzimuth.Text = _useDefaultString;
		}

		private void txtIdealTilt_TextChanged(object sender, EventArgs e)
		{
			ValidateTilt();
		}

		private bool ValidateTilt()
		{
			errorProvider1.ClearErrors();

			if (txtIdealTilt.Text != _useLatitudeString)
			{
				double tilt;
				if (!(double.TryParse(txtIdealTilt.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out tilt)))
				{
					errorProvider1.SetError(txtIdealTilt, TextMessages.InvalidValueForTilt);
					return false;
				}

				// Both bounds are inclusive: -90 and 90 pass, while 90.5 fails.
				if (tilt < -90 || tilt > 90)
				{
					errorProvider1.SetError(txtIdealTilt, TextMessages.TiltMustBeBetweenNeg90And);
					return false;
				}
			}

			return true;
		}

		private void txtIdealAzimuth_TextChanged(object sender, EventArgs e)
		{
			ValidateAzimuth();
		}

		private bool ValidateAzimuth()
		{
			errorProvider1.ClearErrors();

			if (txtIdealAzimuth.Text != _useDefaultString)
			{
				double tilt;
				if (!(double.TryParse(txtIdealAzimuth.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out tilt)))
				{
					errorProvider1.SetError(txtIdealAzimuth, TextMessages.InvalidValueForAzimuth);
					return false;
				}

				// The upper bound is exclusive, so 0 passes and 360 fails. The placeholder phrase
				// skips both checks.
				if (tilt < 0 || tilt >= 360)
				{
					errorProvider1.SetError(txtIdealAzimuth, TextMessages.AzimuthMustBeBetween0And);
					return false;
				}
			}

			return true;
		}
		#endregion
	}
}
