/*
 * Drives the location page of the new-report wizard three ways: a weather station picked by hand,
 * coordinates typed key by key, and the alternate weather data dialog used twice for two sites.
 * Each test finishes the wizard inside Window.Open and then checks the presenter's report. Click
 * raises a link's click through reflection. AnsweringDialog polls on a UI timer so that a single
 * modal dialog can be answered while the click that opened it is still blocked inside it.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BrinoTra.Types;
using DevExpress.XtraEditors;
using RM.NonPresenterForms;
using RM.WinForm.Controls.Wizard;
using Xunit;
using Timer = System.Windows.Forms.Timer;

namespace SiteSurvey.Tests
{
    /// <summary>
    /// The weather and the typed coordinates of the new-report wizard.
    /// </summary>
    public partial class MainWindowTests
    {
        [Fact]
        public void WeatherStationChosenByHandIsTheReportsWeatherSource()
        {
            using (new StandInFixture())
            using (Window window = Window.Open(wizard: w =>
            {
                TypeZipCode(w, "94102");
                // The station dialog opens modally from the link, so Click does not return until
                // the timer's answer closes the dialog.
                AnsweringDialog(() => Click(Find<LinkLabel>(w, "lnkChangeWeatherStation")), dialog =>
                {
                    // Single fails the test if no station, or more than one, has text starting
                    // with the prefix.
                    Find<ListView>(dialog, "lvStations").Items.Cast<ListViewItem>().Single(i => i.Text.StartsWith("Denver")).Selected = true;
                    Find<SimpleButton>(dialog, "btnOk").PerformClick();
                });
                Finish(w);
            }))
            {
                // Choosing a station by hand makes the report's weather source the EnergyPlus
                // station and sets the report's WMO number from that choice.
                Assert.Equal(WeatherDataSource.EnergyPlusWeatherStation, window.Presenter.RoofReport.WeatherDataSource);
                Assert.Equal("725650", window.Presenter.RoofReport.WeatherStation.WmoNumber);
            }
        }

        [Fact]
        public void DecimalLatitudeAndLongitudeTypedKeyByKeyGiveDenversStation()
        {
            using (Window window = Window.Open(wizard: w =>
            {
                // Index 0 of the location finder is the method whose latitude and longitude boxes
                // are filled next.
                Find<ComboBoxEdit>(w, "cmbLocationFinder").SelectedIndex = 0;
                TextEdit latitude = Find<TextEdit>(w, "txtSiteLat"), longitude = Find<TextEdit>(w, "txtSiteLong");
                latitude.Text = string.Empty;
                // Appending one character at a time raises TextChanged for each partial value,
                // such as "39." and "-". The assertion below then checks that the editor's
                // handling left the typed text unchanged.
                foreach (char key in "39.75")
                    latitude.Text += key;
                longitude.Text = string.Empty;
                foreach (char key in "-105.0")
                    longitude.Text += key;
                Assert.Equal("39.75 -105.0", latitude.Text + " " + longitude.Text);
                Finish(w);
            }))
            {
                Assert.Equal(39.75, window.Presenter.RoofReport.Location.Latitude);
                // The typed "-105.0" compares equal to -105.
                Assert.Equal(-105, window.Presenter.RoofReport.Location.Longitude);
                Assert.Equal("725650", window.Presenter.RoofReport.WeatherStation.WmoNumber);
            }
        }

        [Fact]
        public void NasaChosenAgainAfterAUserTableIsFetchedForTheSite()
        {
            // Set inside the second dialog's answer, while the dialog is still open, and checked
            // after the window has settled.
            double fetchedFor = 0;
            using (new StandInFixture())
            using (Window window = Window.Open(wizard: w =>
            {
                // A table of the user's own for San Francisco, then the site moved to Denver.
                TypeZipCode(w, "94102");
                // The same link is clicked twice, and each click opens a new dialog that gets its
                // own answer.
                LinkLabel alternate = Find<LinkLabel>(w, "lnkUseAlternateWeatherData");
                AnsweringDialog(() => Click(alternate), dialog =>
                {
                    Find<CheckEdit>(dialog, "rbUserEnterData").Checked = true;
                    Find<ComboBoxEdit>(dialog, "dbDataSetName").Text = "Harbor View meter";
                    Find<SimpleButton>(dialog, "btnUse").PerformClick();
                });
                // The site changes to another ZIP code between the user-table dialog and the NASA
                // dialog.
                TypeZipCode(w, "80202");
                AnsweringDialog(() => Click(alternate), dialog =>
                {
                    Find<CheckEdit>(dialog, "rbNasaSse").Checked = true;
                    // The first direct normal insolation value the dialog holds once NASA is
                    // checked, read before Use is clicked.
                    fetchedFor = ((DailyWeatherInput)dialog).DailyWeatherData.DirectNormalInsolation[0];
                    Find<SimpleButton>(dialog, "btnUse").PerformClick();
                });
                Finish(w);
            }))
            {
                Assert.Equal(39.75, fetchedFor);
                Assert.Equal(WeatherDataSource.NASASSE, window.Presenter.RoofReport.WeatherDataSource);
            }
        }

        /// <summary>
        /// OnLinkClicked is protected, so it is invoked through reflection with the link's first
        /// Link. This raises LinkClicked just as a user's click would.
        /// </summary>
        private static void Click(LinkLabel link)
        {
            typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) });
        }

        /// <summary>
        /// Runs the action, whose modal dialog gets the answer (it is cancelled if the answer fails).
        /// </summary>
        private static void AnsweringDialog(Action action, Action<Form> answer)
        {
            // Forms already open are recorded so that the timer only picks a modal, visible form
            // opened after this call.
            Form[] before = Application.OpenForms.Cast<Form>().ToArray();
            // A Windows Forms timer ticks on the UI thread, and its ticks keep arriving while the
            // action is blocked inside the dialog's own modal message loop.
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += (sender, e) =>
                {
                    Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f.Visible && !before.Contains(f));
                    if (dialog == null)
                        return;
                    // Stopping first means only one dialog is answered, and no later tick
                    // re-enters while the answer is running.
                    timer.Stop();
                    try
                    {
                        answer(dialog);
                    }
                    catch
                    {
                        // Cancelling closes the dialog so that the blocked action can return; the
                        // exception is then rethrown.
                        dialog.DialogResult = DialogResult.Cancel;
                        throw;
                    }
                };
                timer.Start();
                // If no dialog ever opens, the timer is simply disposed when the using block ends,
                // and nothing records that a dialog was missing.
                action();
            }
        }
    }
}
