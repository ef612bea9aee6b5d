/*
 * Lists every station WbanManager returns, nearest first from the given location, and returns the
 * station the user confirms. The static OpenWeatherStationSelectionDialog builds the form, whose
 * constructor fills the list and preselects the current station. OK is enabled only while a row is
 * selected, and a double-click confirms just as OK does. Each row carries its WeatherStation in
 * Tag, which is what the opener returns. The form's position is saved to the user configuration on
 * closing and restored on load.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using BrinoTra.Forms.Resources;
using BrinoTra.Plugin.Types;
using BrinoTra.Types;
using BrinoTra.Types.Serialization;

namespace RM.NonPresenterForms
{
    /// <summary>
    /// Lets the user pick the weather station of a report from all installed stations, nearest
    /// first. The station in use is selected when the dialog opens.
    /// </summary>
    public class UserWBANSelection : XtraForm
    {
        private UserWBANSelection(ExactLocation location, WeatherStation selectedStation)
        {
            InitializeComponent();
            Text = TextMessages.OverrideWeatherStationSe;

            bool metric = UserConfigDb.UseMetricUnits;
            colDistance.Text = metric ? TextMessages.DistanceKM : TextMessages.DistanceMiles;

            // Each station's distance is worked out once, in miles, and both the sort and the
            // shown value use it; OrderBy runs only when the foreach below enumerates it.
            var stations = WbanManager.GetAllWeatherStations()
                .Select(station => new { Station = station, Miles = station.MilesFrom(location) })
                .OrderBy(entry => entry.Miles);

            lvStations.BeginUpdate();
            foreach (var entry in stations)
            {
                // Kilometres are derived after sorting, and multiplying every distance by the same
                // conversion factor leaves the nearest-first order unchanged. N1 gives one decimal
                // with the current culture's separators, so 1234.56 shows as 1,234.6 under en-US.
                var distance = metric ? entry.Miles * ExactLocation.Miles2Km : entry.Miles;
                var item = new ListViewItem(new[]
                {
                    string.Format("{0}, {1}, {2}", entry.Station.City, entry.Station.State, entry.Station.Country),
                    entry.Station.WmoNumber,
                    distance.ToString("N1", CultureInfo.CurrentCulture),
                    entry.Station.Source
                });
                item.Tag = entry.Station;
                lvStations.Items.Add(item);
                // Stations are matched by WMO number rather than by reference; with no current
                // station nothing is selected and OK starts disabled.
                if (selectedStation != null && entry.Station.WmoNumber == selectedStation.WmoNumber)
                    item.Selected = true;
            }
            lvStations.EndUpdate();
            // Scrolls the preselected row into view, since it may sit far down a long list.
            if (lvStations.SelectedItems.Count > 0)
                lvStations.SelectedItems[0].EnsureVisible();
            btnOk.Enabled = lvStations.SelectedItems.Count > 0;
        }

        /// <summary>
        /// Shows the dialog; the chosen station, or null when the user cancels.
        /// </summary>
        public static WeatherStation OpenWeatherStationSelectionDialog(ExactLocation location, WeatherStation selectedStation)
        {
            using (var dialog = new UserWBANSelection(location, selectedStation))
            {
                // Anything but OK gives null, as does an empty selection; the station is read from
                // Tag before the using block disposes the form.
                if (dialog.ShowDialog() != DialogResult.OK || dialog.lvStations.SelectedItems.Count == 0)
                    return null;
                return (WeatherStation)dialog.lvStations.SelectedItems[0].Tag;
            }
        }

        /// <summary>
        /// An empty point means nothing was saved, so the dialog stays centred.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            var location = UserConfiguration.GetSingleton().UserWBANSelectionFormLocation;
            if (location != Point.Empty)
            {
                // Without Manual, the designer's CenterParent setting would override the restored
                // Location.
                StartPosition = FormStartPosition.Manual;
                Location = location;
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            var config = UserConfiguration.GetSingleton();
            // The position is saved on every close, cancelled or not, and written out at once.
            config.UserWBANSelectionFormLocation = Location;
            config.Save();
            base.OnFormClosing(e);
        }

        private void lvStations_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnOk.Enabled = lvStations.SelectedItems.Count > 0;
        }

        private void lvStations_DoubleClick(object sender, EventArgs e)
        {
            if (lvStations.SelectedItems.Count > 0)
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        #region form designer methods

        private void InitializeComponent()
        {
            this.lvStations = new System.Windows.Forms.ListView();
            this.colStation = new System.Windows.Forms.ColumnHeader();
            this.colWmo = new System.Windows.Forms.ColumnHeader();
            this.colDistance = new System.Windows.Forms.ColumnHeader();
            this.colSource = new System.Windows.Forms.ColumnHeader();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.btnOk = new DevExpress.XtraEditors.SimpleButton();
            this.panelControl1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lvStations
            // 
            this.lvStations.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colStation,
            this.colWmo,
            this.colDistance,
            this.colSource});
            this.lvStations.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvStations.FullRowSelect = true;
            this.lvStations.HideSelection = false;
            this.lvStations.MultiSelect = false;
            this.lvStations.Name = "lvStations";
            this.lvStations.TabIndex = 0;
            this.lvStations.View = System.Windows.Forms.View.Details;
            this.lvStations.SelectedIndexChanged += new System.EventHandler(this.lvStations_SelectedIndexChanged);
            this.lvStations.DoubleClick += new System.EventHandler(this.lvStations_DoubleClick);
            // 
            // colStation
            // 
            this.colStation.Text = "Station";
            this.colStation.Width = 260;
            // 
            // colWmo
            // 
            this.colWmo.Text = "WMO";
            this.colWmo.Width = 70;
            // 
            // colDistance
            // 
            this.colDistance.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colDistance.Width = 100;
            // 
            // colSource
            // 
            this.colSource.Text = "Source";
            this.colSource.Width = 90;
            // 
            // panelControl1
            // 
            this.panelControl1.Controls.Add(this.btnCancel);
            this.panelControl1.Controls.Add(this.btnOk);
            this.panelControl1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new System.Drawing.Size(560, 38);
            this.panelControl1.TabIndex = 1;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(475, 8);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Cancel";
            // 
            // btnOk
            // 
            this.btnOk.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(394, 8);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 0;
            this.btnOk.Text = "Ok";
            // 
            // UserWBANSelection
            // 
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(560, 360);
            this.Controls.Add(this.lvStations);
            this.Controls.Add(this.panelControl1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UserWBANSelection";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.panelControl1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.ListView lvStations;
        private System.Windows.Forms.ColumnHeader colStation;
        private System.Windows.Forms.ColumnHeader colWmo;
        private System.Windows.Forms.ColumnHeader colDistance;
        private System.Windows.Forms.ColumnHeader colSource;
        private DevExpress.XtraEditors.PanelControl panelControl1;
        private DevExpress.XtraEditors.SimpleButton btnCancel;
        private DevExpress.XtraEditors.SimpleButton btnOk;
    }
}
