/*
 * Start-up dialog that offers open report, new report, help, video and manual actions as clickable
 * pictures. The open and new actions are delegates supplied by the caller; each runs only after
 * the form has set DialogResult.OK and called Close, while the Close button yields Cancel. On
 * mouse enter and leave, each picture swaps between a normal and a hover image taken from
 * buttonImages by fixed index. The show-at-startup check box is loaded from UserConfigDb when the
 * form is shown and written back on every change.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace RM.NonPresenterForms.QuickStart
{
	public class QuickStartForm : XtraForm
	{
		public delegate void NewReport();

		public delegate void OpenReport();

		/// <summary>
		/// These indices must match the order of the images in buttonImages, whose keys are set in
		/// InitializeComponent: even indices hold the normal image and the next odd index holds its
		/// hover image, for example 0 and 1 for open report.
		/// </summary>
		private const int OpenReportNormalIndex = 0;

		private const int OpenReportMouseOverIndex = 1;

		private const int NewReportNormalIndex = 2;

		private const int NewReportMouseOverIndex = 3;

		private const int OpenHelpNormalIndex = 4;

		private const int OpenHelpMouseOverIndex = 5;

		private const int VideoIndex = 6;

		private const int VideoMouseOverIndex = 7;

		private const int PDFIndex = 8;

		private const int PDFMouseOverIndex = 9;

		private readonly OpenReport _openReport;

		private readonly NewReport _newReport;

		private IContainer components;

		private PictureBox imgOpenReport;

		private ToolTip toolTip1;

		private ImageList buttonImages;

		private LabelControl label1;

		private SimpleButton btnClose;

		private PictureBox imgNewReport;

		private LabelControl label3;

		private CheckEdit chkShowQuickStartAtStartup;

		private PictureBox imgVideo;

		private LabelControl label2;

		private PictureBox imgOpenHelp;

		private PictureBox imgOpenManual;

		private LabelControl labelControl1;

		private LabelControl labelControl2;

		public QuickStartForm(NewReport newReport, OpenReport openReport)
		{
			InitializeComponent();
			// Uses the icon associated with the running executable as the form icon.
			base.Icon = Icon.ExtractAssociatedIcon(Application.ExecutablePath);
			_newReport = newReport;
			_openReport = openReport;
		}

		private void imgOpenReport_MouseEnter(object sender, EventArgs e)
		{
			// Skips the swap when the image list holds no images, leaving the current picture in
			// place.
			if (buttonImages.Images.Count != 0)
			{
				imgOpenReport.Image = buttonImages.Images[OpenReportMouseOverIndex];
			}
		}

		private void imgOpenReport_MouseLeave(object sender, EventArgs e)
		{
			if (buttonImages.Images.Count != 0)
			{
				imgOpenReport.Image = buttonImages.Images[OpenReportNormalIndex];
			}
		}

		/// <summary>
		/// Persists on every toggle. It also fires when QuickStartForm_Shown loads a stored value
		/// that differs from the current state, which writes that same value back.
		/// </summary>
		private void chkShowQuickStartAtStartup_CheckedChanged(object sender, EventArgs e)
		{
			BrinoTra.Types.UserConfigDb.QuickStartOnStartup = chkShowQuickStartAtStartup.Checked;
		}

		/// <summary>
		/// Loaded when the form is first shown rather than in the constructor.
		/// </summary>
		private void QuickStartForm_Shown(object sender, EventArgs e)
		{
			chkShowQuickStartAtStartup.Checked = BrinoTra.Types.UserConfigDb.QuickStartOnStartup;
		}

		private void btnClose_Click(object sender, EventArgs e)
		{
			// DialogResult is set before Close so a ShowDialog caller receives Cancel.
			base.DialogResult = DialogResult.Cancel;
			Close();
		}

		private void imgOpenReport_Click(object sender, EventArgs e)
		{
			// The result is marked OK and Close is called before the caller's delegate runs, so
			// the callback happens with this dialog already closing.
			base.DialogResult = DialogResult.OK;
			Close();
			_openReport();
		}

		private void imgNewReport_MouseEnter(object sender, EventArgs e)
		{
			if (buttonImages.Images.Count != 0)
			{
				imgNewReport.Image = buttonImages.Images[NewReportMouseOverIndex];
			}
		}

		private void imgNewReport_MouseLeave(object sender, EventArgs e)
		{
			if (buttonImages.Images.Count != 0)
			{
				imgNewReport.Image = buttonImages.Images[NewReportNormalIndex];
			}
		}

		private void imgNewReport_Click(object sender, EventArgs e)
		{
			base.DialogResult = DialogResult.OK;
			Close();
			_newReport();
		}

		private void imgOpenHelp_Click(object sender, EventArgs e)
		{
			FormHelpers.OpenHelpFilePage(string.Empty);
		}

		private void imgOpenHelp_MouseEnter(object sender, EventArgs e)
		{
			if (buttonImages.Images.Count != 0)
			{
				imgOpenHelp.Image = buttonImages.Images[OpenHelpMouseOverIndex];
			}
		}

		private void imgOpenHelp_MouseLeave(object sender, EventArgs e)
		{
			if (buttonImages.Images.Count != 0)
			{
				imgOpenHelp.Image = buttonImages.Images[OpenHelpNormalIndex];
			}
		}

		private void imgVideo_Click(object sender, EventArgs e)
		{
			// Starts whatever handler the system uses for the address. Disposing the Process
			// object afterwards releases its handle but does not stop the launched program.
			using (Process process = new Process())
			{
				process.StartInfo = new ProcessStartInfo("http://www.vendor.example/video/PV_Studio_Demonstration");
				process.Start();
			}
		}

		private void imgVideo_MouseEnter(object sender, EventArgs e)
		{
			if (buttonImages.Images.Count != 0)
			{
				imgVideo.Image = buttonImages.Images[VideoMouseOverIndex];
			}
		}

		private void imgVideo_MouseLeave(object sender, EventArgs e)
		{
			if (buttonImages.Images.Count != 0)
			{
				// The video and manual pictures use VideoIndex and PDFIndex for their normal
				// state.
				imgVideo.Image = buttonImages.Images[VideoIndex];
			}
		}

		private void imgOpenManual_Click(object sender, EventArgs e)
		{
			FormHelpers.OpenManual();
		}

		private void imgOpenManual_MouseEnter(object sender, EventArgs e)
		{
			if (buttonImages.Images.Count != 0)
			{
				// Same pattern as the other pictures: index 9 is the hover image and index 8 the
				// normal one.
				imgOpenManual.Image = buttonImages.Images[PDFMouseOverIndex];
			}
		}

		private void imgOpenManual_MouseLeave(object sender, EventArgs e)
		{
			if (buttonImages.Images.Count != 0)
			{
				imgOpenManual.Image = buttonImages.Images[PDFIndex];
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(QuickStartForm));
			imgOpenReport = new PictureBox();
			toolTip1 = new ToolTip();
			btnClose = new SimpleButton();
			imgNewReport = new PictureBox();
			buttonImages = new ImageList();
			label1 = new LabelControl();
			label3 = new LabelControl();
			chkShowQuickStartAtStartup = new CheckEdit();
			imgVideo = new PictureBox();
			label2 = new LabelControl();
			imgOpenHelp = new PictureBox();
			imgOpenManual = new PictureBox();
			labelControl1 = new LabelControl();
			labelControl2 = new LabelControl();
			((ISupportInitialize)imgOpenReport).BeginInit();
			((ISupportInitialize)imgNewReport).BeginInit();
			((ISupportInitialize)chkShowQuickStartAtStartup.Properties).BeginInit();
			((ISupportInitialize)imgVideo).BeginInit();
			((ISupportInitialize)imgOpenHelp).BeginInit();
			((ISupportInitialize)imgOpenManual).BeginInit();
			SuspendLayout();
			// imgOpenReport
			imgOpenReport.BorderStyle = BorderStyle.Fixed3D;
			imgOpenReport.Cursor = Cursors.Hand;
			resources.ApplyResources(imgOpenReport, "imgOpenReport");
			imgOpenReport.Name = "imgOpenReport";
			imgOpenReport.TabStop = false;
			toolTip1.SetToolTip(imgOpenReport, resources.GetString("imgOpenReport.ToolTip"));
			imgOpenReport.Click += imgOpenReport_Click;
			imgOpenReport.MouseEnter += imgOpenReport_MouseEnter;
			imgOpenReport.MouseLeave += imgOpenReport_MouseLeave;
			// btnClose
			resources.ApplyResources(btnClose, "btnClose");
			btnClose.DialogResult = DialogResult.Cancel;
			btnClose.Name = "btnClose";
			toolTip1.SetToolTip(btnClose, resources.GetString("btnClose.ToolTip"));
			btnClose.Click += btnClose_Click;
			// imgNewReport
			imgNewReport.BorderStyle = BorderStyle.Fixed3D;
			imgNewReport.Cursor = Cursors.Hand;
			resources.ApplyResources(imgNewReport, "imgNewReport");
			imgNewReport.Name = "imgNewReport";
			imgNewReport.TabStop = false;
			toolTip1.SetToolTip(imgNewReport, resources.GetString("imgNewReport.ToolTip"));
			imgNewReport.Click += imgNewReport_Click;
			imgNewReport.MouseEnter += imgNewReport_MouseEnter;
			imgNewReport.MouseLeave += imgNewReport_MouseLeave;
			// buttonImages
			buttonImages.ImageStream = (ImageListStreamer)resources.GetObject("buttonImages.ImageStream");
			buttonImages.TransparentColor = Color.Transparent;
			buttonImages.Images.SetKeyName(0, "open_report-64x64.png");
			buttonImages.Images.SetKeyName(1, "open_report-64x64_mouse_hover.png");
			buttonImages.Images.SetKeyName(2, "new_report-64x64.png");
			buttonImages.Images.SetKeyName(3, "new_report-64x64_mouse_hover.png");
			buttonImages.Images.SetKeyName(4, "help-64x64.png");
			buttonImages.Images.SetKeyName(5, "help-64x64_mouse_hover.png");
			buttonImages.Images.SetKeyName(6, "video-64x64.png");
			buttonImages.Images.SetKeyName(7, "video-64x64_mouse_hover.png");
			buttonImages.Images.SetKeyName(8, "manual-64x64.png");
			buttonImages.Images.SetKeyName(9, "manual-64x64_mouse_hover.png");
			// label1
			resources.ApplyResources(label1, "label1");
			label1.Name = "label1";
			// label3
			resources.ApplyResources(label3, "label3");
			label3.Name = "label3";
			// chkShowQuickStartAtStartup
			resources.ApplyResources(chkShowQuickStartAtStartup, "chkShowQuickStartAtStartup");
			chkShowQuickStartAtStartup.Name = "chkShowQuickStartAtStartup";
			chkShowQuickStartAtStartup.Properties.AutoWidth = true;
			chkShowQuickStartAtStartup.Properties.Caption = resources.GetString("chkShowQuickStartAtStartup.Properties.Caption");
			chkShowQuickStartAtStartup.CheckedChanged += chkShowQuickStartAtStartup_CheckedChanged;
			// imgVideo
			imgVideo.BorderStyle = BorderStyle.Fixed3D;
			resources.ApplyResources(imgVideo, "imgVideo");
			imgVideo.Name = "imgVideo";
			imgVideo.TabStop = false;
			imgVideo.Click += imgVideo_Click;
			imgVideo.MouseEnter += imgVideo_MouseEnter;
			imgVideo.MouseLeave += imgVideo_MouseLeave;
			// label2
			resources.ApplyResources(label2, "label2");
			label2.Name = "label2";
			// imgOpenHelp
			imgOpenHelp.BorderStyle = BorderStyle.Fixed3D;
			resources.ApplyResources(imgOpenHelp, "imgOpenHelp");
			imgOpenHelp.Name = "imgOpenHelp";
			imgOpenHelp.TabStop = false;
			imgOpenHelp.Click += imgOpenHelp_Click;
			imgOpenHelp.MouseEnter += imgOpenHelp_MouseEnter;
			imgOpenHelp.MouseLeave += imgOpenHelp_MouseLeave;
			// imgOpenManual
			imgOpenManual.BorderStyle = BorderStyle.Fixed3D;
			resources.ApplyResources(imgOpenManual, "imgOpenManual");
			imgOpenManual.Name = "imgOpenManual";
			imgOpenManual.TabStop = false;
			imgOpenManual.Click += imgOpenManual_Click;
			imgOpenManual.MouseEnter += imgOpenManual_MouseEnter;
			imgOpenManual.MouseLeave += imgOpenManual_MouseLeave;
			// labelControl1
			resources.ApplyResources(labelControl1, "labelControl1");
			labelControl1.Name = "labelControl1";
			// labelControl2
			resources.ApplyResources(labelControl2, "labelControl2");
			labelControl2.Name = "labelControl2";
			// QuickStartForm
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(labelControl2);
			Controls.Add(labelControl1);
			Controls.Add(imgOpenManual);
			Controls.Add(imgOpenHelp);
			Controls.Add(label2);
			Controls.Add(imgVideo);
			Controls.Add(chkShowQuickStartAtStartup);
			Controls.Add(label3);
			Controls.Add(imgNewReport);
			Controls.Add(btnClose);
			Controls.Add(label1);
			Controls.Add(imgOpenReport);
			DoubleBuffered = true;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "QuickStartForm";
			SizeGripStyle = SizeGripStyle.Hide;
			Shown += QuickStartForm_Shown;
			((ISupportInitialize)imgOpenReport).EndInit();
			((ISupportInitialize)imgNewReport).EndInit();
			((ISupportInitialize)chkShowQuickStartAtStartup.Properties).EndInit();
			((ISupportInitialize)imgVideo).EndInit();
			((ISupportInitialize)imgOpenHelp).EndInit();
			((ISupportInitialize)imgOpenManual).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
