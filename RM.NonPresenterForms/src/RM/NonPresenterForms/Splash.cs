using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using BrinoTra.Forms.Resources;

namespace RM.NonPresenterForms
{
    /// <summary>
    /// The start-up splash: the splash picture, or the product name when the picture is not
    /// there, and the copyright line. A click or a key closes it; the presenter also drops it
    /// after about ten seconds.
    /// </summary>
    public class Splash : XtraForm
    {
        public Splash()
        {
            InitializeComponent();

            Bitmap picture = null;
            try
            {
                picture = GARMEREL.NonPresenterForms.Properties.Resources.Splash;
            }
            catch (MissingManifestResourceException)
            {
            }

            if (picture != null)
            {
                pictureBox.Image = picture;
                ClientSize = new Size(picture.Width, picture.Height + lblCopyright.Height);
            }
            else
            {
                lblTitle.Text = "PV Design Studio " + Application.ProductVersion;
                lblTitle.Visible = true;
            }
            lblCopyright.Text = TextMessages.SplashCopyrightMsg;
        }

        /// <summary>
        /// Called once when the splash closes.
        /// </summary>
        public EventHandler OnClose { get; set; }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            OnClose?.Invoke(this, e);
        }

        /// <summary>
        /// Also wired to KeyDown: a KeyEventArgs handler accepts this EventArgs method through
        /// delegate contravariance.
        /// </summary>
        private void SplashClick(object sender, EventArgs e)
        {
            Close();
        }

        #region form designer methods

        private void InitializeComponent()
        {
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this.lblTitle = new System.Windows.Forms.Label();
            this.lblCopyright = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox
            // 
            this.pictureBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox.TabStop = false;
            this.pictureBox.Click += new System.EventHandler(this.SplashClick);
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = false;
            this.lblTitle.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblTitle.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Bold);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblTitle.Visible = false;
            this.lblTitle.Click += new System.EventHandler(this.SplashClick);
            // 
            // lblCopyright
            // 
            this.lblCopyright.AutoSize = false;
            this.lblCopyright.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lblCopyright.Name = "lblCopyright";
            this.lblCopyright.Size = new System.Drawing.Size(480, 24);
            this.lblCopyright.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblCopyright.Click += new System.EventHandler(this.SplashClick);
            // 
            // Splash
            // 
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(480, 300);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.pictureBox);
            this.Controls.Add(this.lblCopyright);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.Name = "Splash";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.TopMost = true;
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SplashClick);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.PictureBox pictureBox;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Label lblCopyright;
    }
}
