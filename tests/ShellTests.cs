/*
 * Exercises shell dialogs and presenters without the main window: the options dialog, the daily
 * weather input, the optimal azimuth and tilt tool, the location page presenter and the design
 * presenter's title. Modal dialogs are driven from their Shown handlers, which fill boxes found by
 * name and click a button, so ShowDialog returns once the dialog closes. Presenters get a
 * FakeView, a remoting proxy on the view interface that records every property set and method call
 * by member name so the test can read back what the presenter sent. UnshadedDesign and
 * LastYearsTable build the inputs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;
using BradaVik;
using BradaVik.SolarTarget;
using BrinoTra.Controls;
using BrinoTra.Plugin.Types;
using BrinoTra.Types;
using BrinoTra.Types.ColumnCalculations;
using BrinoTra.Types.ImageProcessing;
using BrinoTra.Types.Serialization;
using BrinoTra.Types.Validation;
using BrinoTra.Types.WdfFile;
using DevExpress.XtraEditors;
using RM.NonPresenterForms;
using RM.NonPresenterForms.Options;
using RM.NonPresenterForms.Validation;
using RM.Presentation;
using Xunit;

namespace SiteSurvey.Tests
{
    public class ShellTests
    {
        [Fact]
        public void OptionsDialogSavesAChangedSettingForTheNextRead()
        {
            // This setting is a shared user value. It is read first and restored in finally so the
            // flip does not carry over into other tests.
            bool before = UserConfigDb.DisplayImageColumnsInReport;
            RoofReport report = new DesignTask().RoofReport;
            try
            {
                // As DesignPresenter.ShowOptions: the dialog on the report, opened on the last page.
                using (var options = new Options(report, "General"))
                {
                    options.Shown += (sender, e) =>
                    {
                        // Shown fires inside the modal loop, so this handler can change the box
                        // and click OK. The click ends ShowDialog with OK.
                        Find<CheckEdit>(options, "cbIncludeImageColumns").Checked = !before;
                        Find<SimpleButton>(options, "btnOk").PerformClick();
                    };
                    Assert.Equal(DialogResult.OK, options.ShowDialog());
                }

                // Both the stored setting and a newly built dialog must show the flipped value.
                // This proves OK writes the setting and construction reads it.
                Assert.Equal(!before, UserConfigDb.DisplayImageColumnsInReport);
                using (var reopened = new Options(report, "General"))
                    Assert.Equal(!before, Find<CheckEdit>(reopened, "cbIncludeImageColumns").Checked);
            }
            finally
            {
                UserConfigDb.DisplayImageColumnsInReport = before;
            }
        }

        [Fact]
        public void SameSunpathDayForEveryMonthSkipsMonthsTooShortForIt()
        {
            using (var options = new Options(new DesignTask().RoofReport, "SunpathDrawing"))
            {
                // January is set to 30 before the same-day box is ticked. December then takes 30,
                // and February, which has no 30th, must hold some day from 1 to 28. December's box
                // is disabled while the box stays ticked.
                Find<SpinEdit>(options, "udJan").Value = 30;
                Find<CheckEdit>(options, "chkSunpathSameDay").Checked = true;

                Assert.Equal(30, Find<SpinEdit>(options, "udDec").Value);
                Assert.InRange(Find<SpinEdit>(options, "udFeb").Value, 1, 28);
                Assert.False(Find<SpinEdit>(options, "udDec").Enabled);
            }
        }

        [Fact]
        public void F1InOptionsReachesItsHelpHandler()
        {
            using (var options = new Options(new DesignTask().RoofReport, "General"))
            {
                // Show creates the window handles, which the key message below needs.
                options.Show();
                Control box = Find<CheckEdit>(options, "cbIncludeImageColumns");
                // F1 as Mono hands it to the focused box. The help handler then fails on the help
                // file's folder, as the test host has no entry assembly.
                var f1 = Message.Create(box.Handle, 0x100 /* WM_KEYDOWN */, (IntPtr)Keys.F1, IntPtr.Zero);
                // WndProc is protected, so it is called by reflection. The handler's failure
                // therefore arrives wrapped in TargetInvocationException, and the inner stack
                // trace shows the help handler was reached.
                var thrown = Assert.Throws<TargetInvocationException>(() => typeof(Control)
                    .GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { f1 }));
                Assert.Contains("Options.Options_HelpRequested", thrown.InnerException.StackTrace);
            }
        }

        [Fact]
        public void DailyWeatherInputTurnsTheUsersMonthlyTableIntoAWeatherFile()
        {
            DailyWeatherData entered;
            using (var input = new DailyWeatherInput())
            {
                // As the general data page opens it for a report already on the user's own data;
                // the user then types this year's June figures over last year's table and uses it.
                input.WeatherDataSource = WeatherDataSource.UserProvided;
                // The old table has 4 kWh/m² direct and 1 diffuse a day, 5 to 14 degrees and a
                // wind of 3 in every month. The Shown handler types over June (the boxes ending in
                // 6) with 7.5, 1.5, 12, 26 and 4.2.
                input.DailyWeatherData = LastYearsTable(37.77, -122.42);
                input.DataSetName = "Harbor View meter";
                input.Shown += (sender, e) =>
                {
                    Find<TextEdit>(input, "txtDni6").Text = "7.5";
                    Find<TextEdit>(input, "txtDi6").Text = "1.5";
                    Find<TextEdit>(input, "txtMi6").Text = "12";
                    Find<TextEdit>(input, "txtMa6").Text = "26";
                    Find<TextEdit>(input, "txtWs6").Text = "4.2";
                    Find<SimpleButton>(input, "btnUse").PerformClick();
                };
                Assert.Equal(DialogResult.OK, input.ShowDialog());
                Assert.Equal(WeatherDataSource.UserProvided, input.WeatherDataSource);
                entered = input.DailyWeatherData;
            }

            // The weather file is built from the table read back after the dialog closed.
            WdfFile weather = WdfFile.CreateFromDailyData(entered);

            // 8760 hours is a year of 365 days. The header keeps 37.77 as 37 and -122.42 as -122.
            Assert.Equal(8760, weather.Data.Count);
            Assert.Equal(37, weather.Header.Latitude.ToDouble());
            Assert.Equal(-122, weather.Header.Longitude.ToDouble());
            // Daily totals in kWh/m² are spread over the day's hours in Wh/m².
            WdfDSet[] june15 = weather.Data.Where(h => h.Date.Month == 6 && h.Date.Day == 15).ToArray();
            WdfDSet[] december15 = weather.Data.Where(h => h.Date.Month == 12 && h.Date.Day == 15).ToArray();
            // The 7.5 kWh/m² typed for June becomes 7500 Wh/m² over June 15's hours, within 12.
            // December keeps last year's 4, which gives 4000. The first hour of June 15 has no
            // direct light.
            Assert.InRange(june15.Sum(h => h.DirectRadiation), 7500 - 12, 7500 + 12);
            Assert.InRange(june15.Sum(h => h.DiffuseRadiation), 1500 - 12, 1500 + 12);
            Assert.InRange(december15.Sum(h => h.DirectRadiation), 4000 - 12, 4000 + 12);
            Assert.Equal(0, june15[0].DirectRadiation);
            // Temperatures in tenths of a degree, wind in tenths of a metre a second.
            Assert.Equal(120, june15.Min(h => h.AmbientDryBulbTemp));
            Assert.Equal(260, june15.Max(h => h.AmbientDryBulbTemp));
            Assert.All(june15, h => Assert.Equal(42, h.WindSpeed));
            Assert.Equal(140, december15.Max(h => h.AmbientDryBulbTemp));
        }

        [Fact]
        public void OptimalAzimuthAndTiltOfANorthernSiteFaceSouth()
        {
            // The design faces azimuth 180 at a 20 degree tilt under an open horizon, so the
            // search should settle near south.
            RoofReport report = UnshadedDesign();
            string azimuth = null, tilt = null;
            // As the main window's OptimalOrientationTool: the design and its survey.
            using (var tool = new OptimalAzimuthTiltTool(report.CurrentRoofDesign, report.Surveys["Open sky"]))
            {
                tool.Shown += (sender, e) =>
                {
                    // The search covers azimuths 90 to 270 in steps of 15 and tilts 0 to 60 in
                    // steps of 10. The result labels are read before Close so that ShowDialog
                    // returns.
                    Find<TextEdit>(tool, "txtAzimuthStart").Text = "90";
                    Find<TextEdit>(tool, "txtAzimuthEnd").Text = "270";
                    Find<TextEdit>(tool, "txtAzimuthIncrement").Text = "15";
                    Find<TextEdit>(tool, "txtTiltStart").Text = "0";
                    Find<TextEdit>(tool, "txtTiltEnd").Text = "60";
                    Find<TextEdit>(tool, "txtTiltIncrement").Text = "10";
                    Find<SimpleButton>(tool, "btnCalcuate").PerformClick();
                    azimuth = Find<Label>(tool, "lblOptimalAzimuth").Text;
                    tilt = Find<Label>(tool, "lblOptimalTilt").Text;
                    tool.Close();
                };
                tool.ShowDialog();
            }

            // The labels are parsed in the current culture. 165 to 195 allows one 15-degree step
            // either side of 180, and 20 to 40 spans two tilt steps.
            Assert.InRange(double.Parse(azimuth, CultureInfo.CurrentCulture), 165, 195);
            Assert.InRange(double.Parse(tilt, CultureInfo.CurrentCulture), 20, 40);
        }

        [Fact]
        public void LocationPageFindsThePlaceAndTheClosestStationFromLatitudeAndLongitude()
        {
            // Starting from another city makes the presenter first pick a different station, so
            // the later station change can only come from the edited coordinates.
            RoofReport report = new DesignTask().RoofReport;
            report.Location = new CityStateLocation("Denver", "CO", "USA", 39.74, -104.99);
            report.WeatherDataSource = WeatherDataSource.EnergyPlusWeatherStation;
            var view = new FakeView<IGeneralDataView>();
            var presenter = new GeneralDataPresenter(view.View, report);
            Assert.Equal("725650", presenter.WeatherStation.WmoNumber);

            // As the page's latitude/longitude boxes on an edit.
            view.View.Latitude = "37.77";
            view.View.Longitude = "-122.42";
            presenter.LatitudeLongitudeChanged();

            Assert.Equal("724940", presenter.WeatherStation.WmoNumber);
            Assert.Equal(37.77, presenter.Location.Latitude);
            Assert.Equal(-122.42, presenter.Location.Longitude);
            Assert.Equal("Latitude/Longitude Specified", view["MsgCityAndState"]);
            Assert.Equal("37.77", view["MsgLatitude"]);
            Assert.Equal("-122.42", view["MsgLongitude"]);
            Assert.StartsWith("San Francisco Intl, CA, USA", (string)view["MsgWeatherDataInformation"]);
            Assert.True((double)view["MaxTemperature"] > (double)view["MinTemperature"]);
        }

        [Fact]
        public void WithoutALicenceFileTheTitleSaysEvaluationMode()
        {
            // The evaluation title can only appear when no licence file exists at the path the
            // install check uses, so both conditions are asserted first.
            Assert.False(File.Exists(ValidInstallBase.GetLicenseFullPath()));
            Assert.False(ValidInstall.IsValidInstall(new ValidatorFactory()));

            // As the main window: the presenter on it, with the PV plug-in from the Plugins folder.
            var view = new FakeView<IDesignView>();
            // Seeding SolarTarget makes the presenter's read of that view property return a real
            // target instead of null.
            view["SolarTarget"] = new SingleSolarTarget();
            var presenter = new DesignPresenter(view.View);
            // This entry is null only if the presenter never called or set PluginsNotFoundExit on
            // the view.
            Assert.Null(view["PluginsNotFoundExit"]);
            Assert.EndsWith(" (Unlicensed Evaluation Mode)", (string)view["SetTitle"]);

            // The title after an edit, once the window has told the presenter the version.
            presenter.Version = new Version(2, 1, 0);
            presenter.ReportIsDirty = true;
            Assert.Equal("PV Design Studio 2.1.0 * (Unlicensed Evaluation Mode)", view["SetTitle"]);
        }

        private static T Find<T>(Control form, string name) where T : Control
        {
            // Controls are searched at every depth. Single throws when no control or more than one
            // control has the name, so a renamed control fails the test at once.
            return (T)form.Controls.Find(name, true).Single();
        }

        // 14 entries per column: latitude, longitude, then January to December.
        private static DailyWeatherData LastYearsTable(double latitude, double longitude)
        {
            // Each column is latitude, longitude, then the month function for 1 to 12. For
            // latitude 37.77, the direct column is 37.77, -122.42 and then twelve 4s.
            double[] Column(Func<int, double> month) =>
                new[] { latitude, longitude }.Concat(Enumerable.Range(1, 12).Select(month)).ToArray();
            return new DailyWeatherData
            {
                DirectNormalInsolation = Column(m => 4),
                DiffuseInsolation = Column(m => 1),
                MinimumTemperature = Column(m => 5),
                MaximumTemperature = Column(m => 14),
                WindSpeed = Column(m => 3),
            };
        }

        // A report in San Francisco with one design of 16 modules of 315 W facing south at 20
        // degrees, and the survey "Open sky", traced as the trace wizard does along a horizon
        // 2 degrees high: nothing shades the site.
        private static RoofReport UnshadedDesign()
        {
            // InitializeReport creates the report before it is filled in. The station is chosen
            // from the location. The design gets 16 modules on a 5000 W inverter facing 180. The
            // survey is traced last because it is analysed against the current design.
            var task = new DesignTask();
            task.InitializeReport();
            RoofReport report = task.RoofReport;
            report.Location = Sites.SanFrancisco;
            report.WeatherDataSource = WeatherDataSource.EnergyPlusWeatherStation;
            report.WeatherStation = WbanManager.DetermineClosestStation(report.Location);
            Sites.Equip(report.CurrentRoofDesign, 16, 5000, 180);
            Sites.TraceOpenSky(report);
            return report;
        }

        // A view for a presenter: it keeps what the presenter sets or calls (by member name, the
        // first argument, or true for a call without one) and hands it back when asked; anything
        // never set reads as null, zero or false.
        private sealed class FakeView<TView> : RealProxy
        {
            /// <summary>
            /// Keys are member names with get_ or set_ removed, so a property set and a later get
            /// share one entry. A method call is stored under its own name.
            /// </summary>
            private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

            /// <summary>
            /// RealProxy needs the interface type to build the transparent proxy that View returns.
            /// </summary>
            public FakeView() : base(typeof(TView)) { }

            public TView View => (TView)GetTransparentProxy();

            public object this[string name]
            {
                // Anything never recorded reads as null here. Invoke then turns that null into a
                // default for value types.
                get => _values.TryGetValue(name, out object value) ? value : null;
                set => _values[name] = value;
            }

            /// <summary>
            /// Every call made on View arrives here as a message. A getter reads the dictionary, a
            /// setter stores its value, and any other method stores its first argument, or true
            /// when it has none.
            /// </summary>
            public override IMessage Invoke(IMessage message)
            {
                var call = (IMethodCallMessage)message;
                Type returns = ((MethodInfo)call.MethodBase).ReturnType;
                object result = null;
                if (call.MethodName.StartsWith("get_"))
                    result = this[call.MethodName.Substring(4)];
                else if (call.MethodName.StartsWith("set_"))
                    this[call.MethodName.Substring(4)] = call.Args[0];
                else
                    this[call.MethodName] = call.ArgCount > 0 ? call.Args[0] : true;
                // A value-type return with nothing recorded gets its default: 0 for double, false
                // for bool. A void return stays null.
                if (result == null && returns.IsValueType && returns != typeof(void))
                    result = Activator.CreateInstance(returns);
                // The return message carries only the result; no out arguments are passed back.
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
