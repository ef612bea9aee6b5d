/*
 * A dialog for choosing the PDF page size (Letter, Legal or A4), landscape orientation, and
 * whether to ask again. It implements IPDFPageSizeView, so the presenter built in the constructor
 * works through the three properties, which map straight onto the check edits. SaveChanges hands
 * the work to that presenter. The OK and Cancel buttons close the dialog through their
 * DialogResult values.
 */
using RM.Presentation;
using BrinoTra.Plugin.Types;
using System.Windows.Forms;

namespace RM.WinForm.Controls
{
  public class PDFPageSizeForm : DevExpress.XtraEditors.XtraForm, IPDFPageSizeView
  {
    #region Members

    private readonly PDFPageSizePresenter _presenter;

    private System.ComponentModel.IContainer components;
    private DevExpress.XtraEditors.CheckEdit rbA4;
    private DevExpress.XtraEditors.CheckEdit rbLegal;
    private DevExpress.XtraEditors.CheckEdit rbLetter;
    private DevExpress.XtraEditors.CheckEdit cbLandscape;
    private DevExpress.XtraEditors.PanelControl panelControl1;
    private DevExpress.XtraEditors.SimpleButton btnCancel;
    private DevExpress.XtraEditors.SimpleButton btnOK;
    private DevExpress.XtraEditors.CheckEdit cbDontAskAgain;

    #endregion Members

    #region Constructor(s)

    public PDFPageSizeForm()
    {
      this.InitializeComponent();
      // Replaces the icon loaded from resources in InitializeComponent with the executable's own
      // icon.
      this.Icon = System.Drawing.Icon.ExtractAssociatedIcon(Application.ExecutablePath);

      // Created after InitializeComponent, so the check edits behind the view properties already
      // exist.
      _presenter = new PDFPageSizePresenter(this);
    }

    #endregion Constructor(s)

    #region Properties

    public PDFPageSize PDFPageSize
    {
      get
      {
        // Letter is the fallback: when neither Legal nor A4 is checked, including when nothing is
        // checked, Letter is returned.
        PDFPageSize pdfPageSize = PDFPageSize.Letter;
        if (this.rbLegal.Checked)
        {
          pdfPageSize = PDFPageSize.Legal;
        }
        else if (this.rbA4.Checked)
        {
          pdfPageSize = PDFPageSize.A4;
        }
        return pdfPageSize;
      }
      set
      {
        // All three radio edits share RadioGroupIndex 1, so checking one clears the others; any
        // value other than Legal or A4 selects Letter.
        switch (value)
        {
          case PDFPageSize.Legal:
            this.rbLegal.Checked = true;
            break;

          case PDFPageSize.A4:
            this.rbA4.Checked = true;
            break;

          default:
            this.rbLetter.Checked = true;
            break;
        }
      }
    }

    public bool PDFLandscape
    {
      get { return this.cbLandscape.Checked; }
      set { this.cbLandscape.Checked = value; }
    }

    public bool PDFPageSizeQuery
    {
      // Inverted: a query value of true means the "Don't ask again" box is unchecked.
      get { return !this.cbDontAskAgain.Checked; }
      set { this.cbDontAskAgain.Checked = !value; }
    }

    #endregion Properties

    #region Methods(protected)

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #endregion Methods(protected)

    #region Methods(private)

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PDFPageSizeForm));
      this.rbA4 = new DevExpress.XtraEditors.CheckEdit();
      this.rbLegal = new DevExpress.XtraEditors.CheckEdit();
      this.rbLetter = new DevExpress.XtraEditors.CheckEdit();
      this.cbLandscape = new DevExpress.XtraEditors.CheckEdit();
      this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
      this.cbDontAskAgain = new DevExpress.XtraEditors.CheckEdit();
      this.btnOK = new DevExpress.XtraEditors.SimpleButton();
      this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
      ((System.ComponentModel.ISupportInitialize)(this.rbA4.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.rbLegal.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.rbLetter.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.cbLandscape.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
      this.panelControl1.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.cbDontAskAgain.Properties)).BeginInit();
      this.SuspendLayout();
      // 
      // rbA4
      // 
      this.rbA4.Location = new System.Drawing.Point(12, 62);
      this.rbA4.Name = "rbA4";
      this.rbA4.Properties.Caption = "A4";
      this.rbA4.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
      this.rbA4.Properties.RadioGroupIndex = 1;
      this.rbA4.Size = new System.Drawing.Size(99, 19);
      this.rbA4.TabIndex = 11;
      this.rbA4.TabStop = false;
      // 
      // rbLegal
      // 
      this.rbLegal.Location = new System.Drawing.Point(12, 37);
      this.rbLegal.Name = "rbLegal";
      this.rbLegal.Properties.Caption = "Legal";
      this.rbLegal.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
      this.rbLegal.Properties.RadioGroupIndex = 1;
      this.rbLegal.Size = new System.Drawing.Size(99, 19);
      this.rbLegal.TabIndex = 10;
      this.rbLegal.TabStop = false;
      // 
      // rbLetter
      // 
      this.rbLetter.Location = new System.Drawing.Point(12, 12);
      this.rbLetter.Name = "rbLetter";
      this.rbLetter.Properties.Caption = "Letter";
      this.rbLetter.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
      this.rbLetter.Properties.RadioGroupIndex = 1;
      this.rbLetter.Size = new System.Drawing.Size(99, 19);
      this.rbLetter.TabIndex = 9;
      this.rbLetter.TabStop = false;
      // 
      // cbLandscape
      // 
      this.cbLandscape.Location = new System.Drawing.Point(12, 107);
      this.cbLandscape.Name = "cbLandscape";
      this.cbLandscape.Properties.Caption = "Use Landscape Orientation";
      this.cbLandscape.Size = new System.Drawing.Size(184, 19);
      this.cbLandscape.TabIndex = 8;
      // 
      // panelControl1
      // 
      this.panelControl1.Controls.Add(this.btnCancel);
      this.panelControl1.Controls.Add(this.btnOK);
      this.panelControl1.Controls.Add(this.cbDontAskAgain);
      this.panelControl1.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.panelControl1.Location = new System.Drawing.Point(0, 158);
      this.panelControl1.Name = "panelControl1";
      this.panelControl1.Size = new System.Drawing.Size(427, 44);
      this.panelControl1.TabIndex = 12;
      // 
      // cbDontAskAgain
      // 
      this.cbDontAskAgain.Location = new System.Drawing.Point(26, 13);
      this.cbDontAskAgain.Name = "cbDontAskAgain";
      this.cbDontAskAgain.Properties.Caption = "Don\'t ask again";
      this.cbDontAskAgain.Size = new System.Drawing.Size(184, 19);
      this.cbDontAskAgain.TabIndex = 9;
      // 
      // btnOK
      // 
      this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.btnOK.Location = new System.Drawing.Point(243, 9);
      this.btnOK.Name = "btnOK";
      this.btnOK.Size = new System.Drawing.Size(75, 23);
      this.btnOK.TabIndex = 10;
      this.btnOK.Text = "OK";
      // 
      // btnCancel
      // 
      this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btnCancel.Location = new System.Drawing.Point(340, 9);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Size = new System.Drawing.Size(75, 23);
      this.btnCancel.TabIndex = 11;
      this.btnCancel.Text = "Cancel";
      // 
      // PDFPageSizeForm
      // 
      this.AcceptButton = this.btnOK;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.btnCancel;
      this.ClientSize = new System.Drawing.Size(427, 202);
      this.Controls.Add(this.panelControl1);
      this.Controls.Add(this.rbA4);
      this.Controls.Add(this.rbLegal);
      this.Controls.Add(this.rbLetter);
      this.Controls.Add(this.cbLandscape);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "PDFPageSizeForm";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Select PDF Page Size and Orientation";
      ((System.ComponentModel.ISupportInitialize)(this.rbA4.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.rbLegal.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.rbLetter.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.cbLandscape.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
      this.panelControl1.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.cbDontAskAgain.Properties)).EndInit();
      this.ResumeLayout(false);

    }

    #endregion Methods(private)

    #region Methods(public)

    /// <summary>
    /// The form stores nothing itself; saving is done entirely by the presenter.
    /// </summary>
    public void SaveChanges()
    {
      _presenter.SaveChanges();
    }

    #endregion Methods(public)
  }
}
