using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using BrinoTra.Forms.Resources;
using BrinoTra.Types;
using BrinoTra.Types.Serialization;

namespace RM.NonPresenterForms.Options
{
	public partial class CompanyOptions : XtraUserControl, IOptionsControl
	{
		/// <summary>
		/// The logo shown on the page; null when the company has none or it was cleared.
		/// </summary>
		private Image _logo;

		/// <summary>
		/// Loads the company that is printed on the reports from the user configuration.
		/// </summary>
		public CompanyOptions()
		{
			InitializeComponent();

			Company company = UserConfiguration.GetSingleton().Company;
			txtName.Text = company.Name;
			txtAddressLine1.Text = company.AddressLine1;
			txtAddressLine2.Text = company.AddressLine2;
			txtAddressLine3.Text = company.AddressLine3;
			txtFooter.Text = company.Footer1;
			SetLogo(company.ImageInfo == null ? null : company.ImageInfo.GetImage());
		}

		public BradaVik.RoofReport RoofReport { get; set; }
		public Options OptionForm { get; set; }

		/// <summary>
		/// Stores the company in the user configuration and gives the open report a copy, so its
		/// next PDF carries the edits.
		/// </summary>
		public OptionsSaveStatus Save()
		{
			var company = new Company
			{
				Name = txtName.Text,
				AddressLine1 = txtAddressLine1.Text,
				AddressLine2 = txtAddressLine2.Text,
				AddressLine3 = txtAddressLine3.Text,
				Footer1 = txtFooter.Text,
				ImageInfo = _logo == null ? null : new ImageInfo(_logo)
			};
			UserConfiguration.GetSingleton().Company = company;

			if (RoofReport != null)
				RoofReport.Company = new Company(company);

			return OptionsSaveStatus.OK;
		}

		private void SetLogo(Image logo)
		{
			_logo = logo;
			picLogo.Image = logo;
			btnClearLogo.Enabled = logo != null;
		}

		/// <summary>
		/// Reads the chosen file into memory, so the file is not kept open.
		/// </summary>
		private void btnBrowseLogo_Click(object sender, EventArgs e)
		{
			using (var dialog = new OpenFileDialog())
			{
				dialog.Filter = "Image Files (*.jpg;*.jpeg;*.png;*.bmp;*.gif;*.tif;*.tiff)|*.jpg;*.jpeg;*.png;*.bmp;*.gif;*.tif;*.tiff|All Files (*.*)|*.*";
				if (dialog.ShowDialog(this) != DialogResult.OK)
					return;

				try
				{
					SetLogo(Image.FromStream(new MemoryStream(File.ReadAllBytes(dialog.FileName))));
				}
				catch (Exception ex)
				{
					Logger.LogException("[CompanyOptions::btnBrowseLogo_Click] Could not load the logo {0}", ex, dialog.FileName);
					XtraMessageBox.Show(TextMessages.ImageNotSupported, TextMessages.InvalidImage, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		private void btnClearLogo_Click(object sender, EventArgs e)
		{
			SetLogo(null);
		}
	}
}
