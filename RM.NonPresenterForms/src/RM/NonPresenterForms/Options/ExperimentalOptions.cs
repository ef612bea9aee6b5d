/*
 * Loads several flags from the UserConfiguration singleton into check boxes, fills a combo box
 * with the names of every skin registered in SkinManager, and selects the active skin. The flags
 * are written back only when Save is called. A skin change, by contrast, is applied and stored in
 * UserConfigDb as soon as it is picked. Save compares the losses setting captured at construction
 * with the new value to report whether the program must restart, and _ignoreEvent keeps
 * UpdateComboBox's own selection changes from re-applying the skin.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using BradaVik;
using BrinoTra.Types;

namespace RM.NonPresenterForms.Options
{
	public class ExperimentalOptions : XtraUserControl, IOptionsControl
	{
		/// <summary>
		/// Same object as the combo box's Items; filled once in the constructor.
		/// </summary>
		private readonly ComboBoxItemCollection skinNameCollection;

		/// <summary>
		/// UseSystemLosses as it stood when the control was built; Save compares against it to
		/// decide whether a restart is needed.
		/// </summary>
		private readonly bool _useSystemLosses;

		/// <summary>
		/// True only while UpdateComboBox sets SelectedIndex, so the change handler skips writing
		/// the skin back.
		/// </summary>
		private bool _ignoreEvent;

		private IContainer components;

		private CheckEdit cbDisableOpenCv;

		private PanelControl panelControl1;

		private CheckEdit cbDisableOverVoltage;

		private CheckEdit cbDisableModuleCountErrorChecking;

		private CheckEdit cbUsePVWattsDerate;

		private CheckEdit cbEnableDiffuseProduction;

		private LabelControl labelControl1;

		private ComboBoxEdit comboBoxEdit1;

		private SimpleButton btnDefaultSkin;

		public RoofReport RoofReport { get; set; }

		public Options OptionForm { get; set; }

		public ExperimentalOptions()
		{
			InitializeComponent();
			UserConfiguration singleton = UserConfiguration.GetSingleton();
			cbDisableOpenCv.Checked = singleton.DisableOpenCv;
			cbDisableOverVoltage.Checked = singleton.DisableInverterStringOverVoltageErrors;
			cbDisableModuleCountErrorChecking.Checked = singleton.DisableInverterStringModuleCountErrors;
			_useSystemLosses = singleton.UseSystemLosses;
			// The check box is the inverse of UseSystemLosses: it is checked when system losses
			// are off.
			cbUsePVWattsDerate.Checked = !_useSystemLosses;
			cbEnableDiffuseProduction.Checked = singleton.EnableShadedDiffuseProduction;
			skinNameCollection = comboBoxEdit1.Properties.Items;
			try
			{
				// The Begin/End pair batches the additions, and finally guarantees EndUpdate runs
				// even if enumeration throws.
				skinNameCollection.BeginUpdate();
				foreach (SkinContainer skin in SkinManager.Default.Skins)
				{
					skinNameCollection.Add(skin.SkinName);
				}
			}
			finally
			{
				skinNameCollection.EndUpdate();
			}
			UpdateComboBox();
		}

		/// <summary>
		/// Linear search for the item whose text equals the active skin name; if no item matches,
		/// the current selection is left as it is.
		/// </summary>
		private void UpdateComboBox()
		{
			for (int i = 0; i < skinNameCollection.Count; i++)
			{
				if (skinNameCollection[i].ToString().Equals(UserLookAndFeel.Default.SkinName))
				{
					_ignoreEvent = true;
					comboBoxEdit1.SelectedIndex = i;
					_ignoreEvent = false;
					break;
				}
			}
		}

		public OptionsSaveStatus Save()
		{
			UserConfiguration singleton = UserConfiguration.GetSingleton();
			singleton.DisableOpenCv = cbDisableOpenCv.Checked;
			singleton.DisableInverterStringOverVoltageErrors = cbDisableOverVoltage.Checked;
			singleton.DisableInverterStringModuleCountErrors = cbDisableModuleCountErrorChecking.Checked;
			singleton.UseSystemLosses = !cbUsePVWattsDerate.Checked;
			singleton.EnableShadedDiffuseProduction = cbEnableDiffuseProduction.Checked;
			// Example: built with UseSystemLosses true, so the box starts unchecked; the user
			// checks it, the setting becomes false, the values differ and RestartProgram is
			// returned.
			if (_useSystemLosses == singleton.UseSystemLosses)
			{
				return OptionsSaveStatus.OK;
			}
			return OptionsSaveStatus.RestartProgram;
		}

		private void comboBoxEdit1_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!_ignoreEvent)
			{
				// Applied and persisted immediately, independent of Save.
				UserLookAndFeel.Default.SkinName = Convert.ToString(comboBoxEdit1.SelectedItem);
				UserConfigDb.SkinName = UserLookAndFeel.Default.SkinName;
			}
		}

		private void btnDefaultSkin_Click(object sender, EventArgs e)
		{
			// After resetting to a fixed skin name, UpdateComboBox moves the combo box to match
			// while _ignoreEvent suppresses a second write.
			UserLookAndFeel.Default.SkinName = "Sharp";
			UserConfigDb.SkinName = UserLookAndFeel.Default.SkinName;
			UpdateComboBox();
		}

		private void panelControl1_Paint(object sender, PaintEventArgs e)
		{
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
			ComponentResourceManager resources = new ComponentResourceManager(typeof(ExperimentalOptions));
			cbDisableOpenCv = new CheckEdit();
			panelControl1 = new PanelControl();
			btnDefaultSkin = new SimpleButton();
			labelControl1 = new LabelControl();
			comboBoxEdit1 = new ComboBoxEdit();
			cbEnableDiffuseProduction = new CheckEdit();
			cbUsePVWattsDerate = new CheckEdit();
			cbDisableModuleCountErrorChecking = new CheckEdit();
			cbDisableOverVoltage = new CheckEdit();
			((ISupportInitialize)cbDisableOpenCv.Properties).BeginInit();
			((ISupportInitialize)panelControl1).BeginInit();
			panelControl1.SuspendLayout();
			((ISupportInitialize)comboBoxEdit1.Properties).BeginInit();
			((ISupportInitialize)cbEnableDiffuseProduction.Properties).BeginInit();
			((ISupportInitialize)cbUsePVWattsDerate.Properties).BeginInit();
			((ISupportInitialize)cbDisableModuleCountErrorChecking.Properties).BeginInit();
			((ISupportInitialize)cbDisableOverVoltage.Properties).BeginInit();
			SuspendLayout();
			// cbDisableOpenCv
			resources.ApplyResources(cbDisableOpenCv, "cbDisableOpenCv");
			cbDisableOpenCv.Name = "cbDisableOpenCv";
			cbDisableOpenCv.Properties.AutoWidth = true;
			cbDisableOpenCv.Properties.Caption = resources.GetString("cbDisableOpenCv.Properties.Caption");
			// panelControl1
			panelControl1.Controls.Add(btnDefaultSkin);
			panelControl1.Controls.Add(labelControl1);
			panelControl1.Controls.Add(comboBoxEdit1);
			panelControl1.Controls.Add(cbEnableDiffuseProduction);
			panelControl1.Controls.Add(cbUsePVWattsDerate);
			panelControl1.Controls.Add(cbDisableModuleCountErrorChecking);
			panelControl1.Controls.Add(cbDisableOverVoltage);
			panelControl1.Controls.Add(cbDisableOpenCv);
			resources.ApplyResources(panelControl1, "panelControl1");
			panelControl1.Name = "panelControl1";
			panelControl1.Paint += panelControl1_Paint;
			// btnDefaultSkin
			resources.ApplyResources(btnDefaultSkin, "btnDefaultSkin");
			btnDefaultSkin.Name = "btnDefaultSkin";
			btnDefaultSkin.Click += btnDefaultSkin_Click;
			// labelControl1
			resources.ApplyResources(labelControl1, "labelControl1");
			labelControl1.Name = "labelControl1";
			// comboBoxEdit1
			resources.ApplyResources(comboBoxEdit1, "comboBoxEdit1");
			comboBoxEdit1.Name = "comboBoxEdit1";
			comboBoxEdit1.Properties.Buttons.AddRange(new EditorButton[]
			{
				new EditorButton((ButtonPredefines)resources.GetObject("comboBoxEdit1.Properties.Buttons"))
			});
			comboBoxEdit1.SelectedIndexChanged += comboBoxEdit1_SelectedIndexChanged;
			// cbEnableDiffuseProduction
			resources.ApplyResources(cbEnableDiffuseProduction, "cbEnableDiffuseProduction");
			cbEnableDiffuseProduction.Name = "cbEnableDiffuseProduction";
			cbEnableDiffuseProduction.Properties.Caption = resources.GetString("cbEnableDiffuseProduction.Properties.Caption");
			// cbUsePVWattsDerate
			resources.ApplyResources(cbUsePVWattsDerate, "cbUsePVWattsDerate");
			cbUsePVWattsDerate.Name = "cbUsePVWattsDerate";
			cbUsePVWattsDerate.Properties.Caption = resources.GetString("cbUsePVWattsDerate.Properties.Caption");
			// cbDisableModuleCountErrorChecking
			resources.ApplyResources(cbDisableModuleCountErrorChecking, "cbDisableModuleCountErrorChecking");
			cbDisableModuleCountErrorChecking.Name = "cbDisableModuleCountErrorChecking";
			cbDisableModuleCountErrorChecking.Properties.Caption = resources.GetString("cbDisableModuleCountErrorChecking.Properties.Caption");
			// cbDisableOverVoltage
			resources.ApplyResources(cbDisableOverVoltage, "cbDisableOverVoltage");
			cbDisableOverVoltage.Name = "cbDisableOverVoltage";
			cbDisableOverVoltage.Properties.Caption = resources.GetString("cbDisableOverVoltage.Properties.Caption");
			// ExperimentalOptions
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(panelControl1);
			Name = "ExperimentalOptions";
			((ISupportInitialize)cbDisableOpenCv.Properties).EndInit();
			((ISupportInitialize)panelControl1).EndInit();
			panelControl1.ResumeLayout(false);
			panelControl1.PerformLayout();
			((ISupportInitialize)comboBoxEdit1.Properties).EndInit();
			((ISupportInitialize)cbEnableDiffuseProduction.Properties).EndInit();
			((ISupportInitialize)cbUsePVWattsDerate.Properties).EndInit();
			((ISupportInitialize)cbDisableModuleCountErrorChecking.Properties).EndInit();
			((ISupportInitialize)cbDisableOverVoltage.Properties).EndInit();
			ResumeLayout(false);
		}
	}
}
