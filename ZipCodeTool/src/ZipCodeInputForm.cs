/*
 * Lets the user type a US zip code and checks it with ZipCodeManager.GetZipCode, marking the box
 * with an error when no match comes back. A host calls GetPanel to take the panel and register a
 * delegate. After that, each text change looks the code up and hands the result, possibly null, to
 * that delegate.
 */
using System;
using System.Windows.Forms;
using BrinoTra.Plugin.Interfaces;
using BrinoTra.Plugin.Types;

namespace ZipCodeTool
{
    /// <summary>
    /// Windows form for inputting a ZipCode. This form can be used with
    /// any data gathering plugin to specify a location for the various
    /// systems that you need location to run.
    /// </summary>
    public partial class ZipCodeInputForm : Form
    {
        public ZipCodeInputForm()
        {
            this.InitializeComponent();
            // The window icon is taken from the running executable.
            this.Icon = System.Drawing.Icon.ExtractAssociatedIcon(Application.ExecutablePath);
        }

        public string ZipCode
        {
            // Only the getter trims; the setter stores the value as given.
            get => this.txtZipCode.Text.Trim();
            set
            {
                this.txtZipCode.Text = value;
                if (ZipCodeManager.GetZipCode(this.txtZipCode.Text) != null)
                    this.errorProvider1.ClearErrors();
                else
                    this.errorProvider1.SetError(this.txtZipCode, "Invalid ZipCode");
            }
        }

        public DevExpress.XtraEditors.PanelControl GetPanel(LocationUpdateDelegate locationUpdateDelegate)
        {
            this._locationUpdateDelegate = locationUpdateDelegate;
            return this.panZipCode;
        }

        public Control LocationControl => this.txtZipCode;

        private void txtZipCode_TextChanged(object sender, EventArgs e)
        {
            // Clearing first removes an earlier error once the text becomes valid.
            this.errorProvider1.ClearErrors();
            // Until GetPanel has been called, typing neither validates nor reports.
            if (this._locationUpdateDelegate != null)
            {
                var loc = ZipCodeManager.GetZipCode(this.txtZipCode.Text);
                if (loc == null)
                    this.errorProvider1.SetError(this.txtZipCode, "Invalid ZipCode");
                // A null result is still passed on, so the host learns the location became
                // invalid.
                this._locationUpdateDelegate(loc);
            }
        }


        private LocationUpdateDelegate _locationUpdateDelegate;
    }
}
