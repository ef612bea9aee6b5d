/*
 * A DevExpress user control edits an access window of months and hours and keeps a presenter in
 * sync with it. Two radio pairs choose whole year or a month range, and full day or an hour range,
 * with combo boxes holding the bounds. The private WindowedAccess property converts between the
 * control state and a WindowedAccess value in both directions. Handlers save combo indices into
 * UserConfigDb and push the rebuilt value through UpdatePresenter. _ignoreEvent stays raised while
 * code sets controls, so the guarded handlers do not echo those changes back.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using BrinoTra.Plugin.Interfaces;
using BrinoTra.Plugin.Types;
using BrinoTra.Types;

namespace RM.WinForm.Controls.StackNavigator
{
	public class WindowedAccessControl : XtraUserControl
	{
		/// <summary>
		/// Index of the last entry in the 24-item hour combos ("11 PM").
		/// </summary>
		private const int LastHourIndex = 23;

		/// <summary>
		/// Raised while code changes controls so the time and radio handlers return early. The time
		/// handlers also raise it while they adjust the other combo, which stops the two handlers
		/// from triggering each other.
		/// </summary>
		private bool _ignoreEvent;

		private IWindowedAccess _presenter;

		private System.ComponentModel.IContainer components;
		private CheckEdit rbDaily;
		private CheckEdit rbHourlyRange;
		private ComboBoxEdit cbStartTime;
		private LabelControl label1;
		private ComboBoxEdit cbEndTime;
		private GroupControl groupControl1;
		private GroupControl groupControl2;
		private LabelControl label2;
		private ComboBoxEdit cbEndMonth;
		private ComboBoxEdit cbStartMonth;
		private CheckEdit rbMonthlyRange;
		private CheckEdit rbCalendarYear;

		public WindowedAccessControl()
		{
			InitializeComponent();
			// The saved indices are loaded here, but full-day and whole-year modes are selected,
			// so the combos start out preset and disabled.
			_ignoreEvent = true;
			rbDaily.Checked = true;
			cbStartTime.SelectedIndex = UserConfigDb.WinAccessStartTime;
			cbEndTime.SelectedIndex = UserConfigDb.WinAccessEndTime;
			EnableDaily(true);
			rbCalendarYear.Checked = true;
			cbStartMonth.SelectedIndex = UserConfigDb.WinAccessStartMonth;
			cbEndMonth.SelectedIndex = UserConfigDb.WinAccessEndMonth;
			EnableCalendarYear(true);
			_ignoreEvent = false;
		}

		public IWindowedAccess Presenter
		{
			set
			{
				_presenter = value;
				RefreshFromPresenter();
			}
		}

		/// <summary>
		/// Requires Presenter to have been set, since _presenter is read without a null check.
		/// </summary>
		public void RefreshFromPresenter()
		{
			WindowedAccess = _presenter.WindowedAccess;
		}

		private void UpdatePresenter()
		{
			if (_presenter != null)
			{
				_presenter.WindowedAccess = WindowedAccess;
			}
		}

		private WindowedAccess WindowedAccess
		{
			get
			{
				Month startMonth, endMonth;
				if (rbCalendarYear.Checked)
				{
					startMonth = Month.January;
					endMonth = Month.December;
				}
				else
				{
					startMonth = (Month) cbStartMonth.SelectedIndex;
					endMonth = (Month) cbEndMonth.SelectedIndex;
				}
				SolarHourTime startTime, endTime;
				if (rbDaily.Checked)
				{
					startTime = SolarHourTime.Hour12AMto1AM;
					endTime = (SolarHourTime) LastHourIndex;
				}
				else
				{
					startTime = (SolarHourTime) cbStartTime.SelectedIndex;
					// The end combo shows the hour at which the window closes, so the stored
					// EndHour is one less. For example, "5 PM" (index 17) gives hour 16. Index 0
					// ("12 AM") wraps to 23.
					int eIdx = cbEndTime.SelectedIndex - 1;
					if (eIdx < 0) eIdx = LastHourIndex;
					endTime = (SolarHourTime) eIdx;
				}
				return new WindowedAccess(startMonth, endMonth, startTime, endTime);
			}
			set
			{
				_ignoreEvent = true;
				try
				{
					if (value.IsCalendarYear)
					{
						rbCalendarYear.Checked = true;
						EnableCalendarYear(true);
					}
					else
					{
						rbMonthlyRange.Checked = true;
						EnableCalendarYear(false);
						cbStartMonth.SelectedIndex = (int) value.StartMonth;
						cbEndMonth.SelectedIndex = (int) value.EndMonth;
					}
					if (value.IsFullDay)
					{
						rbDaily.Checked = true;
						EnableDaily(true);
					}
					else
					{
						rbHourlyRange.Checked = true;
						EnableDaily(false);
						cbStartTime.SelectedIndex = (int) value.StartHour;
						// This reverses the getter's shift. EndHour 23 gives 24, which wraps to
						// index 0.
						int eIdx = (int) value.EndHour + 1;
						if (eIdx > LastHourIndex) eIdx = 0;
						cbEndTime.SelectedIndex = eIdx;
					}
				}
				finally
				{
					_ignoreEvent = false;
				}
			}
		}

		private void EnableCalendarYear(bool enable)
		{
			cbStartMonth.Enabled = !enable;
			cbEndMonth.Enabled = !enable;
			label2.Enabled = !enable;
		}

		/// <summary>
		/// Passing true means full-day mode, which disables the hour pickers.
		/// </summary>
		private void EnableDaily(bool enable)
		{
			cbStartTime.Enabled = !enable;
			cbEndTime.Enabled = !enable;
			label1.Enabled = !enable;
		}

		/// <summary>
		/// Only this radio button and rbCalendarYear have handlers. Their radio-group partners are
		/// covered because checking a partner clears these buttons.
		/// </summary>
		private void rbDaily_CheckedChanged(object sender, EventArgs e)
		{
			if (_ignoreEvent) return;
			EnableDaily(rbDaily.Checked);
			UpdatePresenter();
		}

		private void rbCalendarYear_CheckedChanged(object sender, EventArgs e)
		{
			if (_ignoreEvent) return;
			EnableCalendarYear(rbCalendarYear.Checked);
			UpdatePresenter();
		}
		
		private void cbStartTime_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_ignoreEvent) return;
			_ignoreEvent = true;
			try
			{
				// Keeps the end after the start. For example, start 10 with end 9 moves the end to
				// 11. A start of 23 wraps the end to 0.
				if (cbStartTime.SelectedIndex >= cbEndTime.SelectedIndex)
				{
					if (cbStartTime.SelectedIndex == LastHourIndex)
					{
						cbEndTime.SelectedIndex = 0;
					}
					else
					{
						cbEndTime.SelectedIndex = cbStartTime.SelectedIndex + 1;
					}
				}
				UserConfigDb.WinAccessStartTime = cbStartTime.SelectedIndex;
				UpdatePresenter();
			}
			finally
			{
				_ignoreEvent = false;
			}
		}
		
		private void cbEndTime_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_ignoreEvent) return;
			_ignoreEvent = true;
			try
			{
				// Moves the start to one hour before the end. An end of 0 wraps the start to 23.
				if (cbStartTime.SelectedIndex >= cbEndTime.SelectedIndex)
				{
					if (cbEndTime.SelectedIndex == 0)
					{
						cbStartTime.SelectedIndex = LastHourIndex;
					}
					else
					{
						cbStartTime.SelectedIndex = cbEndTime.SelectedIndex - 1;
					}
				}
				UserConfigDb.WinAccessEndTime = cbEndTime.SelectedIndex;
				UpdatePresenter();
			}
			finally
			{
				_ignoreEvent = false;
			}
		}

		private void cbStartMonth_SelectedIndexChanged(object sender, EventArgs e)
		{
			UserConfigDb.WinAccessStartMonth = cbStartMonth.SelectedIndex;
			UpdatePresenter();
		}

		private void cbEndMonth_SelectedIndexChanged(object sender, EventArgs e)
		{
			UserConfigDb.WinAccessEndMonth = cbEndMonth.SelectedIndex;
			UpdatePresenter();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// RadioGroupIndex 1 pairs the month radio buttons, and RadioGroupIndex 2 pairs the hour
		/// radio buttons.
		/// </summary>
		private void InitializeComponent()
		{
			this.rbDaily = new CheckEdit();
			this.rbHourlyRange = new CheckEdit();
			this.cbStartTime = new ComboBoxEdit();
			this.label1 = new LabelControl();
			this.cbEndTime = new ComboBoxEdit();
			this.groupControl1 = new GroupControl();
			this.groupControl2 = new GroupControl();
			this.label2 = new LabelControl();
			this.cbEndMonth = new ComboBoxEdit();
			this.cbStartMonth = new ComboBoxEdit();
			this.rbMonthlyRange = new CheckEdit();
			this.rbCalendarYear = new CheckEdit();
			((System.ComponentModel.ISupportInitialize) this.rbDaily.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize) this.rbHourlyRange.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize) this.cbStartTime.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize) this.cbEndTime.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize) this.groupControl1).BeginInit();
			this.groupControl1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize) this.groupControl2).BeginInit();
			this.groupControl2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize) this.cbEndMonth.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize) this.cbStartMonth.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize) this.rbMonthlyRange.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize) this.rbCalendarYear.Properties).BeginInit();
			this.SuspendLayout();
			// 
			// rbDaily
			// 
			this.rbDaily.Location = new System.Drawing.Point(16, 25);
			this.rbDaily.Name = "rbDaily";
			this.rbDaily.Properties.Caption = "Daily";
			this.rbDaily.Properties.CheckStyle = CheckStyles.Radio;
			this.rbDaily.Properties.RadioGroupIndex = 2;
			this.rbDaily.Size = new System.Drawing.Size(48, 19);
			this.rbDaily.TabIndex = 0;
			this.rbDaily.TabStop = false;
			this.rbDaily.CheckedChanged += new EventHandler(this.rbDaily_CheckedChanged);
			// 
			// rbHourlyRange
			// 
			this.rbHourlyRange.Location = new System.Drawing.Point(16, 49);
			this.rbHourlyRange.Name = "rbHourlyRange";
			this.rbHourlyRange.Properties.Caption = "Hourly Range";
			this.rbHourlyRange.Properties.CheckStyle = CheckStyles.Radio;
			this.rbHourlyRange.Properties.RadioGroupIndex = 2;
			this.rbHourlyRange.Size = new System.Drawing.Size(90, 19);
			this.rbHourlyRange.TabIndex = 1;
			this.rbHourlyRange.TabStop = false;
			// 
			// cbStartTime
			// 
			this.cbStartTime.Location = new System.Drawing.Point(35, 72);
			this.cbStartTime.Name = "cbStartTime";
			this.cbStartTime.Properties.Buttons.AddRange(new EditorButton[] {
				new EditorButton(ButtonPredefines.Combo)});
			this.cbStartTime.Properties.DropDownRows = 12;
			this.cbStartTime.Properties.Items.AddRange(new object[] {
				"12 AM", "1 AM", "2 AM", "3 AM", "4 AM", "5 AM", "6 AM", "7 AM", "8 AM", "9 AM", "10 AM", "11 AM",
				"12 PM", "1 PM", "2 PM", "3 PM", "4 PM", "5 PM", "6 PM", "7 PM", "8 PM", "9 PM", "10 PM", "11 PM"});
			this.cbStartTime.Properties.TextEditStyle = TextEditStyles.HideTextEditor;
			this.cbStartTime.Size = new System.Drawing.Size(71, 20);
			this.cbStartTime.TabIndex = 2;
			this.cbStartTime.SelectedIndexChanged += new EventHandler(this.cbStartTime_SelectedIndexChanged);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(119, 75);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(10, 13);
			this.label1.TabIndex = 3;
			this.label1.Text = "to";
			// 
			// cbEndTime
			// 
			this.cbEndTime.Location = new System.Drawing.Point(147, 72);
			this.cbEndTime.Name = "cbEndTime";
			this.cbEndTime.Properties.Buttons.AddRange(new EditorButton[] {
				new EditorButton(ButtonPredefines.Combo)});
			this.cbEndTime.Properties.DropDownRows = 12;
			this.cbEndTime.Properties.Items.AddRange(new object[] {
				"12 AM", "1 AM", "2 AM", "3 AM", "4 AM", "5 AM", "6 AM", "7 AM", "8 AM", "9 AM", "10 AM", "11 AM",
				"12 PM", "1 PM", "2 PM", "3 PM", "4 PM", "5 PM", "6 PM", "7 PM", "8 PM", "9 PM", "10 PM", "11 PM"});
			this.cbEndTime.Properties.TextEditStyle = TextEditStyles.HideTextEditor;
			this.cbEndTime.Size = new System.Drawing.Size(71, 20);
			this.cbEndTime.TabIndex = 4;
			this.cbEndTime.SelectedIndexChanged += new EventHandler(this.cbEndTime_SelectedIndexChanged);
			// 
			// groupControl1
			// 
			this.groupControl1.Controls.Add(this.rbDaily);
			this.groupControl1.Controls.Add(this.cbEndTime);
			this.groupControl1.Controls.Add(this.rbHourlyRange);
			this.groupControl1.Controls.Add(this.label1);
			this.groupControl1.Controls.Add(this.cbStartTime);
			this.groupControl1.Dock = DockStyle.Fill;
			this.groupControl1.Location = new System.Drawing.Point(0, 113);
			this.groupControl1.Name = "groupControl1";
			this.groupControl1.Size = new System.Drawing.Size(235, 132);
			this.groupControl1.TabIndex = 5;
			this.groupControl1.Text = "Hourly Window";
			// 
			// groupControl2
			// 
			this.groupControl2.Controls.Add(this.label2);
			this.groupControl2.Controls.Add(this.cbEndMonth);
			this.groupControl2.Controls.Add(this.cbStartMonth);
			this.groupControl2.Controls.Add(this.rbMonthlyRange);
			this.groupControl2.Controls.Add(this.rbCalendarYear);
			this.groupControl2.Dock = DockStyle.Top;
			this.groupControl2.Location = new System.Drawing.Point(0, 0);
			this.groupControl2.Name = "groupControl2";
			this.groupControl2.Size = new System.Drawing.Size(235, 113);
			this.groupControl2.TabIndex = 6;
			this.groupControl2.Text = "Monthly Window";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(117, 78);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(10, 13);
			this.label2.TabIndex = 5;
			this.label2.Text = "to";
			// 
			// cbEndMonth
			// 
			this.cbEndMonth.Location = new System.Drawing.Point(145, 75);
			this.cbEndMonth.Name = "cbEndMonth";
			this.cbEndMonth.Properties.Buttons.AddRange(new EditorButton[] {
				new EditorButton(ButtonPredefines.Combo)});
			this.cbEndMonth.Properties.DropDownRows = 12;
			this.cbEndMonth.Properties.Items.AddRange(new object[] {
				"Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec"});
			this.cbEndMonth.Properties.TextEditStyle = TextEditStyles.HideTextEditor;
			this.cbEndMonth.Size = new System.Drawing.Size(71, 20);
			this.cbEndMonth.TabIndex = 3;
			this.cbEndMonth.SelectedIndexChanged += new EventHandler(this.cbEndMonth_SelectedIndexChanged);
			// 
			// cbStartMonth
			// 
			this.cbStartMonth.Location = new System.Drawing.Point(33, 75);
			this.cbStartMonth.Name = "cbStartMonth";
			this.cbStartMonth.Properties.Buttons.AddRange(new EditorButton[] {
				new EditorButton(ButtonPredefines.Combo)});
			this.cbStartMonth.Properties.DropDownRows = 12;
			this.cbStartMonth.Properties.Items.AddRange(new object[] {
				"Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec"});
			this.cbStartMonth.Properties.TextEditStyle = TextEditStyles.HideTextEditor;
			this.cbStartMonth.Size = new System.Drawing.Size(71, 20);
			this.cbStartMonth.TabIndex = 2;
			this.cbStartMonth.SelectedIndexChanged += new EventHandler(this.cbStartMonth_SelectedIndexChanged);
			// 
			// rbMonthlyRange
			// 
			this.rbMonthlyRange.Location = new System.Drawing.Point(16, 50);
			this.rbMonthlyRange.Name = "rbMonthlyRange";
			this.rbMonthlyRange.Properties.Caption = "Monthly Range";
			this.rbMonthlyRange.Properties.CheckStyle = CheckStyles.Radio;
			this.rbMonthlyRange.Properties.RadioGroupIndex = 1;
			this.rbMonthlyRange.Size = new System.Drawing.Size(180, 19);
			this.rbMonthlyRange.TabIndex = 1;
			this.rbMonthlyRange.TabStop = false;
			// 
			// rbCalendarYear
			// 
			this.rbCalendarYear.Location = new System.Drawing.Point(16, 25);
			this.rbCalendarYear.Name = "rbCalendarYear";
			this.rbCalendarYear.Properties.Caption = "Entire Year";
			this.rbCalendarYear.Properties.CheckStyle = CheckStyles.Radio;
			this.rbCalendarYear.Properties.RadioGroupIndex = 1;
			this.rbCalendarYear.Size = new System.Drawing.Size(215, 19);
			this.rbCalendarYear.TabIndex = 0;
			this.rbCalendarYear.TabStop = false;
			this.rbCalendarYear.CheckedChanged += new EventHandler(this.rbCalendarYear_CheckedChanged);
			// 
			// WindowedAccessControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.groupControl1);
			this.Controls.Add(this.groupControl2);
			this.MinimumSize = new System.Drawing.Size(235, 245);
			this.Name = "WindowedAccessControl";
			this.Size = new System.Drawing.Size(235, 245);
			((System.ComponentModel.ISupportInitialize) this.rbDaily.Properties).EndInit();
			((System.ComponentModel.ISupportInitialize) this.rbHourlyRange.Properties).EndInit();
			((System.ComponentModel.ISupportInitialize) this.cbStartTime.Properties).EndInit();
			((System.ComponentModel.ISupportInitialize) this.cbEndTime.Properties).EndInit();
			((System.ComponentModel.ISupportInitialize) this.groupControl1).EndInit();
			this.groupControl1.ResumeLayout(false);
			this.groupControl1.PerformLayout();
			((System.ComponentModel.ISupportInitialize) this.groupControl2).EndInit();
			this.groupControl2.ResumeLayout(false);
			this.groupControl2.PerformLayout();
			((System.ComponentModel.ISupportInitialize) this.cbEndMonth.Properties).EndInit();
			((System.ComponentModel.ISupportInitialize) this.cbStartMonth.Properties).EndInit();
			((System.ComponentModel.ISupportInitialize) this.rbMonthlyRange.Properties).EndInit();
			((System.ComponentModel.ISupportInitialize) this.rbCalendarYear.Properties).EndInit();
			this.ResumeLayout(false);
		}
	}
}
