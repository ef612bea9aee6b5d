/*
 * Runs the program's network features against a local StandInServer and checks what they return,
 * store and show. StandInFixture starts the server once for the whole test class and points the
 * program's settings and equipment catalogue folders at it, then puts them back on Dispose. The
 * fixture is handed to ServerTests through IClassFixture. The tests use two helpers.
 * WithAppDataFiles writes URL files into the application data folder and restores them afterwards.
 * AnswerMessageBoxes answers the modal dialogs the program raises on the test thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using BradaVik;
using BradaVik.CSITool;
using BrinoTra.EquipmentLists;
using BrinoTra.Plugin.Types;
using BrinoTra.Types;
using BrinoTra.Types.NasaWeather;
using BrinoTra.Types.Serialization;
using BrinoTra.Types.Validation;
using BrinoTra.Types.WdfFile;
using BrinoTra.Types.WebLogger;
using RM.NonPresenterForms.Validation;
using RM.Presentation;
using ServiceStandIn;
using Xunit;
using Settings = BrinoTra.Types.Properties.Settings;

namespace SiteSurvey.Tests
{
    /// <summary>
    /// The service stand-in on a free loopback port, with the program's settings pointed at it for
    /// the tests of this class and put back afterwards. Meanwhile the equipment catalogues are kept
    /// in a folder of their own, so that those the stand-in serves don't replace the user's.
    /// </summary>
    public sealed class StandInFixture : IDisposable
    {
        /// <summary>
        /// The value each setting had before the server's values replaced it. Dispose writes these
        /// back, so only keys the server supplied are ever touched.
        /// </summary>
        private readonly Dictionary<string, object> _saved = new Dictionary<string, object>();
        /// <summary>
        /// These are field initializers, so they run before the constructor body redirects both
        /// catalogue paths, and they capture the user's real folders.
        /// </summary>
        private readonly string _listsPath = EquipmentLists.EquipmentPath, _v2Path = EquipmentV2.EquipmentPath;

        public StandInFixture()
        {
            // Port 0 makes the OS choose a free loopback port; reading it back and stopping the
            // listener frees the port for StandInServer to bind.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            // A GUID in the name keeps each fixture's log separate from any other run's.
            // TheWebLoggerKeepsEachEntry reads this exact file.
            LogFile = Path.Combine(Path.GetTempPath(), "ServiceStandIn-" + Guid.NewGuid().ToString("N") + ".log");
            Server = new StandInServer(port, StandInServer.DefaultFilesDirectory, LogFile);
            Server.Start();
            // Each key the server publishes is saved first and then overwritten, so the program's
            // calls reach the local server instead of the configured addresses.
            foreach (KeyValuePair<string, string> setting in Server.Settings)
            {
                _saved[setting.Key] = Settings.Default[setting.Key];
                Settings.Default[setting.Key] = setting.Value;
            }
            // EquipmentFolder is an auto-property initializer, so it already holds its path when
            // the constructor body reaches this line.
            Directory.CreateDirectory(EquipmentFolder);
            EquipmentLists.EquipmentPath = EquipmentFolder;
            EquipmentV2.EquipmentPath = EquipmentFolder;
        }

        public string EquipmentFolder { get; } = Path.Combine(Path.GetTempPath(), "StandInEquipment-" + Guid.NewGuid().ToString("N"));

        public StandInServer Server { get; }

        public string LogFile { get; }

        public void Dispose()
        {
            // Restoring the settings first means nothing after this point still points at the
            // server that is about to be disposed.
            foreach (KeyValuePair<string, object> setting in _saved)
                Settings.Default[setting.Key] = setting.Value;
            Server.Dispose();
            File.Delete(LogFile);
            // Each catalogue class gets its original path back and is initialized again from it,
            // so catalogues loaded from the temporary folder don't remain in memory. Only after
            // that is the folder deleted.
            EquipmentLists.EquipmentPath = _listsPath;
            EquipmentLists.Initialize();
            EquipmentV2.EquipmentPath = _v2Path;
            EquipmentV2.InitializeAll();
            Directory.Delete(EquipmentFolder, true);
        }
    }

    public class ServerTests : IClassFixture<StandInFixture>
    {
        private readonly StandInFixture _standIn;

        public ServerTests(StandInFixture standIn)
        {
            _standIn = standIn;
        }

        [Fact]
        public void RegistrationIsRefusedAndTheProgramStaysInEvaluationMode()
        {
            // The test needs no licence file at the start; otherwise the final IsValidInstall
            // check would not show that the refusal left the program unlicensed.
            Assert.False(File.Exists(ValidInstallBase.GetLicenseFullPath()));
            var factory = new ValidatorFactory();
            // The result starts as OK, so the InvalidUser assertion can only pass if
            // IssueChallenge assigned it.
            ChallengeResult result = ChallengeResult.OK;

            // As the Register menu with a serial number: the licence service answers (so no
            // fallback), refuses each of the three tries, and each refusal is shown.
            List<string> shown = AnswerMessageBoxes(DialogResult.OK,
                () => result = ValidInstall.IssueChallenge(factory, "SS-1234-5678"));

            Assert.Equal(ChallengeResult.InvalidUser, result);
            // The same refusal text must appear exactly three times, once per try, and in no other
            // dialog.
            Assert.Equal(Enumerable.Repeat(BrinoTra.Types.Resources.TextMessages.InvalidInformation, 3), shown);
            Assert.False(File.Exists(ValidInstallBase.GetLicenseFullPath()));
            Assert.False(ValidInstall.IsValidInstall(factory));
        }

        [Fact]
        public void AnUpdateNewerThanTheRunningVersionIsOffered()
        {
            UpdateInfo info = null;
            bool available = false;
            List<string> shown = null;
            WithAppDataFiles(() =>
            {
                // The URL file sends UpdateChecker to the server's update description.
                // WithAppDataFiles restores both this file and the last-check file once the block
                // ends.
                File.WriteAllText(AppData("SPV2UpdateUrl.txt"), _standIn.Server.BaseUrl + "dl/SPFS2_UpdateInfo.xml");
                available = UpdateChecker.UpdateIsAvailable(out info);
                // As at start-up: the user is asked and declines.
                shown = AnswerMessageBoxes(DialogResult.No, () => Assert.True(DesignPresenter.CheckForUpdates(null)));
            }, "SPV2UpdateUrl.txt", UpdateChecker.LastUpdateCheckFile);

            Assert.True(available);
            Assert.Equal("99.0.0.0", info.Version);
            Assert.Equal(new DateTime(2030, 1, 15), info.Date);
            Assert.Equal(new[] { BrinoTra.Forms.Resources.TextMessages.UpdateAvailable }, shown);
        }

        [Fact]
        public void NoUpdateIsOfferedWhenTheVersionIsNotNewer()
        {
            UpdateInfo info = null;
            // The flag starts as true, so the False assertion proves that UpdateIsAvailable
            // cleared it.
            bool available = true;
            List<string> shown = null;
            WithAppDataFiles(() =>
            {
                File.WriteAllText(AppData("SPV2UpdateUrl.txt"), _standIn.Server.BaseUrl + "dl/SPFS2_UpdateInfo_NotNewer.xml");
                available = UpdateChecker.UpdateIsAvailable(out info);
                shown = AnswerMessageBoxes(DialogResult.No, () => Assert.False(DesignPresenter.CheckForUpdates(null)));
            }, "SPV2UpdateUrl.txt", UpdateChecker.LastUpdateCheckFile);

            Assert.False(available);
            Assert.Equal("1.0.0.0", info.Version);
            // No update was offered, so CheckForUpdates must show no dialog at all, not even one
            // that is declined.
            Assert.Empty(shown);
        }

        [Fact]
        public void TheNewsListIsRead()
        {
            List<NewsInfo> news = null;
            WithAppDataFiles(() =>
            {
                File.WriteAllText(AppData("SPV2NewsUrl.txt"), _standIn.Server.BaseUrl + "dl/SPFS2_News.xml");
                news = NewsChecker.GetNewsList();
            }, "SPV2NewsUrl.txt");

            // The two items come back newest first: the 2030 entry is at index 0 and the 2029
            // entry is at index 1.
            Assert.Equal(2, news.Count);
            Assert.Equal(new DateTime(2030, 2, 1, 9, 0, 0), news[0].Date);
            Assert.Contains("equipment lists have been updated", news[0].News);
            Assert.Equal(new DateTime(2029, 11, 20, 9, 0, 0), news[1].Date);
        }

        [Fact]
        public void NasaMonthlyDataBecomesAWeatherFile()
        {
            DailyWeatherData monthly = NasaWeather.GetData(37.77, -122.42);
            WdfFile weather = WdfFile.CreateFromNASAData(37.77, -122.42);

            // The first two monthly values asserted here equal the latitude and longitude passed
            // in, which is why month data starts further along the array.
            Assert.Equal(new[] { 37.77, -122.42 }, monthly.DirectNormalInsolation.Take(2));
            Assert.Equal(8760, weather.Data.Count);
            Assert.Equal("NASA SSE", weather.Header.Source);
            // The header's coordinates come out as whole degrees: 37.77 reads back as 37 and
            // -122.42 as -122.
            Assert.Equal(37, weather.Header.Latitude.ToDouble());
            Assert.Equal(-122, weather.Header.Longitude.ToDouble());
            // Each day spreads the month's daily totals (kWh/m², index month + 2) over its hours in
            // Wh/m², and its temperatures run between the month's minimum and maximum.
            WdfDSet[] june15 = weather.Data.Where(h => h.Date.Month == 6 && h.Date.Day == 15).ToArray();
            WdfDSet[] december15 = weather.Data.Where(h => h.Date.Month == 12 && h.Date.Day == 15).ToArray();
            // June, with a zero-based month of 5, reads index 7. A day's hourly direct radiation
            // must add up to the month's kWh/m² times 1000, within 12 Wh/m² either way.
            Assert.InRange(june15.Sum(h => h.DirectRadiation), monthly.DirectNormalInsolation[7] * 1000 - 12, monthly.DirectNormalInsolation[7] * 1000 + 12);
            Assert.InRange(june15.Sum(h => h.DiffuseRadiation), monthly.DiffuseInsolation[7] * 1000 - 12, monthly.DiffuseInsolation[7] * 1000 + 12);
            // Temperatures in the weather file are the month's value times ten, rounded.
            // December's minimum is read at index 13.
            Assert.Equal(Math.Round(monthly.MaximumTemperature[7] * 10), june15.Max(h => h.AmbientDryBulbTemp));
            Assert.Equal(Math.Round(monthly.MinimumTemperature[13] * 10), december15.Min(h => h.AmbientDryBulbTemp));
            // Northern summer: more sun and warmer than in winter.
            Assert.True(june15.Sum(h => h.DirectRadiation) > december15.Sum(h => h.DirectRadiation));
            Assert.True(june15.Max(h => h.AmbientDryBulbTemp) > december15.Max(h => h.AmbientDryBulbTemp));
        }

        [Fact]
        public void ADesignsCsiFiguresAreReturnedAndStored()
        {
            RoofDesign design = CsiDesign(azimuth: 180);

            // As the main window's CSIUpload for each design of a CSI report.
            CSIDesignData returned = new CSITool().Upload(design);

            CSIDesignData stored = design.CSIDesignData;
            Assert.Equal(WebStatus.Current, stored.WebStatus);
            Assert.Equal("Halvorsen Solar", stored.Manufacturer);
            Assert.Equal("HS-315M60", stored.Model);
            Assert.Equal(returned.CSIRating, stored.CSIRating);
            // 16 modules of 315 W on a 96% inverter, facing south at 20 degrees, unshaded.
            Assert.InRange(stored.CECRating, 16 * 315 * 0.96 * 0.8, 16 * 315 * 0.96);
            Assert.InRange(stored.DesignFactor, 0.9, 1.0);
            // A precision of 0 compares the values rounded to whole numbers, so the CSI rating
            // must equal the CEC rating times the design factor to the nearest unit.
            Assert.Equal(stored.CECRating * stored.DesignFactor, stored.CSIRating, 0);
            Assert.Equal(stored.CSIRating * stored.IncentiveRate, stored.Incentive, 0);
            Assert.Equal(180, stored.OptimalAzimuth);
            Assert.InRange(stored.OptimalTilt, 25, 40);

            // The same design facing north rates lower.
            RoofDesign north = CsiDesign(azimuth: 0);
            new CSITool().Upload(north);
            // The north-facing result must fall more than 10% below the south-facing rating.
            Assert.True(north.CSIDesignData.CSIRating < stored.CSIRating * 0.9);
        }

        [Fact]
        public void TheWebLoggerKeepsEachEntry()
        {
            // As WebLog's sending thread does with each queued line.
            var logger = new LoggerLogicMain();
            logger.WriteLogEntry("PV Studio: first entry");
            logger.WriteLogEntry("PV Studio: second entry");

            // Lines are compared in order, so each entry must reach the server's log once,
            // unchanged and in the order it was sent.
            Assert.Equal(new[] { "PV Studio: first entry", "PV Studio: second entry" }, File.ReadAllLines(_standIn.LogFile));
        }

        [Fact]
        public void AFailedCatalogueDownloadKeepsTheLocalCatalogue()
        {
            // The published folder holds a hash that differs from the local catalogue's, but no
            // catalogue, so its download fails.
            string published = Path.Combine(Path.GetTempPath(), "PublishedEquipment-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(published);
            // The text written here only has to differ from the local catalogue's hash, which is
            // enough to make the program try a download.
            File.WriteAllText(Path.Combine(published, Path.GetFileName(EquipmentV2.EquipmentMD5FullPath)), "bm90IHRoZSBsb2NhbCBoYXNo");
            // Arbitrary local bytes. After the failed download the file must still hold exactly
            // these bytes.
            byte[] local = { 0x1f, 0x8b, 1, 2, 3 };
            File.WriteAllBytes(EquipmentV2.EquipmentFullPath, local);
            // The URL setting is saved before the try block, so the finally block can restore the
            // fixture's value even when an assertion fails.
            object url = Settings.Default["EquipmentV2Url"];
            try
            {
                // The trailing separator makes the file URI name the folder itself rather than its
                // last path segment.
                Settings.Default["EquipmentV2Url"] = new Uri(published + Path.DirectorySeparatorChar).AbsoluteUri;
                EquipmentV2.CheckSPFWebsiteForUpdate();

                Assert.Equal(local, File.ReadAllBytes(EquipmentV2.EquipmentFullPath));
            }
            finally
            {
                Settings.Default["EquipmentV2Url"] = url;
                File.Delete(EquipmentV2.EquipmentFullPath);
                Directory.Delete(published, true);
            }
        }

        // A report in San Francisco (ZIP 94110, served by PG&E) that asks for CSI, with one design
        // without layout of 16 modules of 315 W on one inverter, tilted 20 degrees.
        private static RoofDesign CsiDesign(double azimuth)
        {
            var task = new DesignTask();
            // InitializeReport must run first, because RoofReport is read from the task on the
            // next line.
            task.InitializeReport();
            RoofReport report = task.RoofReport;
            report.Location = new CodedLocation("94110", "ZipCode", "San Francisco", "CA", "USA", 37.75, -122.42);
            report.UseCSI = true;
            report.CSIReportData = new CSIReportData
            {
                UtilityType = CSIUtilityType.PG_AND_E,
                CustomerType = CSICustomerType.Residential,
                IncentiveType = CSIIncentiveType.EPBB,
                MountingMethod = CSIMountingMethod.OverSixInchAverageStandoff,
            };
            // The design configured here is the report's current one, so its CSI settings come
            // from the report set up above.
            RoofDesign design = report.CurrentRoofDesign;
            Sites.Equip(design, 16, 5000, azimuth);
            return design;
        }

        private static string AppData(string name) => Path.Combine(GeneralHelpers.GetApplicationDataDirectory(), name);

        // Runs the action, then puts the named files of the application data folder back as they
        // were (or removes them).
        private static void WithAppDataFiles(Action action, params string[] names)
        {
            // A null value records that the file was absent; the finally block then deletes it
            // instead of rewriting it. A name given twice makes ToDictionary throw before the
            // action runs.
            Dictionary<string, byte[]> before = names.ToDictionary(n => n, n => File.Exists(AppData(n)) ? File.ReadAllBytes(AppData(n)) : null);
            try
            {
                action();
            }
            finally
            {
                foreach (KeyValuePair<string, byte[]> file in before)
                {
                    if (file.Value == null)
                        File.Delete(AppData(file.Key));
                    else
                        File.WriteAllBytes(AppData(file.Key), file.Value);
                }
            }
        }

        // Runs the action on this thread and answers each message box it shows; returns their
        // captions.
        private static List<string> AnswerMessageBoxes(DialogResult answer, Action action)
        {
            var shown = new List<string>();
            // HashSet.Add returns false for a form already handled, so a dialog still open at the
            // next tick is neither recorded nor answered twice.
            var answered = new HashSet<Form>();
            // A Windows Forms timer ticks through the thread's message loop. A modal dialog runs
            // that loop while action is blocked, so the ticks can still reach the dialog.
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += (sender, e) =>
                {
                    // ToArray takes a snapshot of OpenForms, so setting DialogResult, which closes
                    // a modal form, does not change the collection while it is being looped over.
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal && answered.Add(f)).ToArray())
                    {
                        shown.Add(form.Text);
                        form.DialogResult = answer;
                    }
                };
                timer.Start();
                // Disposing the timer when action returns stops any further ticks, so dialogs from
                // later code are left alone.
                action();
            }
            return shown;
        }
    }
}
