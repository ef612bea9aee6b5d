/*
 * Drives the main window through its own controls, the way a user would. Window.Open holds a set
 * of user settings and traps UI-thread exceptions. It then builds MainForm and shows it, while a
 * 50 ms UI timer answers each modal dialog in turn, such as the new-report wizard. Settle pumps
 * messages until the presenter's background workers have stayed idle. Tests find controls by name,
 * button text or label caption, and read the presenter and workers from private fields. Each test
 * instance gets its own temporary folder for saved reports, which Dispose deletes and where it
 * restores the settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BradaVik;
using BradaVik.SolarTarget;
using BrinoTra.Controls;
using BrinoTra.Plugin.Types;
using BrinoTra.Types;
using BrinoTra.Types.ColumnCalculations;
using BrinoTra.Types.ImageProcessing;
using BrinoTra.Types.Serialization;
using DevExpress.XtraCharts;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using RM.Presentation;
using RM.WinForm;
using RM.WinForm.Controls;
using RM.WinForm.Controls.StackNavigator;
using RM.WinForm.Controls.Wizard;
using Xunit;
using Timer = System.Windows.Forms.Timer;

namespace SiteSurvey.Tests
{
    /// <summary>
    /// The main window as the program starts it, used through its controls.
    /// </summary>
    public partial class MainWindowTests : IDisposable
    {
        /// <summary>
        /// A GUID makes the folder unique to each test class instance, so saved reports from
        /// different tests never share a path.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "MainWindowTests-" + Guid.NewGuid().ToString("N"));

        public MainWindowTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            // The delete is recursive, so saved report files go with the folder.
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void StartJoinsBothPlugInsAndRegistersThePvColumns()
        {
            using (Window window = Window.Open())
            {
                // The presenter's MainForm is the same instance the window built and showed.
                Assert.Same(window.Form, window.Presenter.MainForm);
                Assert.StartsWith("PV Design Studio ", window.Form.Text);
                Assert.EndsWith(" (Unlicensed Evaluation Mode)", window.Form.Text);
                // The names are sorted so the comparison does not depend on the order in which the
                // plug-ins load.
                Assert.Equal(new[] { "PV", "ZipCode" }, SPFAPluginProvider.Tools.Select(t => t.GetPluginName).OrderBy(n => n));
                var pv = (SPFAPlugin)SPFAPluginProvider.Tools.Single(t => t.GetPluginName == "PV");
                Assert.NotEmpty(pv.PluginColumnData);
                Assert.All(pv.PluginColumnData, column =>
                {
                    // Each PV column is registered under its own GUID as a PluginCalculation with
                    // the column's title.
                    BaseCalculation registered = CalculationManager.GetCalculationById(column.ColumnGuid);
                    Assert.IsType<PluginCalculation>(registered);
                    Assert.Equal(column.ColumnTitle, registered.Title);
                });
            }
        }

        [Fact]
        public void ZipCodeTypedIntoTheLocationWizardSetsLatitudeAndLongitude()
        {
            // Captured after the first ZIP code is typed, before the second one replaces the
            // labels' text.
            string pasadena = null;
            using (Window window = Window.Open(wizard: w =>
            {
                TypeZipCode(w, "91101");
                pasadena = Find<LabelControl>(w, "lblLatitude").Text + " " + Find<LabelControl>(w, "lblLongitude").Text;
                // The report is built from the last ZIP code typed, here 94102, not the first.
                FillWizard(w, "94102");
            }))
            {
                Assert.Equal("34.15 -118.14", pasadena);
                // A ZIP code location is a CodedLocation carrying the code type, the code and the
                // city.
                var location = Assert.IsType<CodedLocation>(window.Presenter.RoofReport.Location);
                Assert.Equal(new[] { "ZipCode", "94102", "San Francisco" }, new[] { location.CodeType, location.Code, location.City });
                Assert.Equal(37.77, location.Latitude);
                Assert.Equal(-122.42, location.Longitude);
                Assert.Equal("724940", window.Presenter.RoofReport.WeatherStation.WmoNumber);
            }
        }

        [Fact]
        public void ReportNamedOnTheCommandLineShowsItsDesignsInTheChart()
        {
            // Naming a report means Open expects no dialog, so the wizard must not open.
            using (Window window = Window.Open(SavedReport()))
            {
                Assert.Contains("[Harbor View]", window.Form.Text);
                // RoofDesigns can hold null slots, so only the real designs are compared.
                RoofDesign[] designs = window.Presenter.RoofReport.RoofDesigns.Where(d => d != null).ToArray();
                Assert.Equal(new[] { "South Roof", "Garage" }, designs.Select(d => d.DesignName));
                Series[] series = window.Chart.Series.ToArray();
                Assert.Equal(2, series.Length);
                for (int i = 0; i < 2; i++)
                {
                    // Each series name begins with the design name and its annual kWh in "n0"
                    // form. For example, 6123.4 kWh gives "South Roof (6,123" in a culture that
                    // groups digits with commas.
                    Assert.StartsWith(designs[i].DesignName + " (" + designs[i].AnnualKWH.ToString("n0"), series[i].Name);
                    Assert.All(designs[i].MonthlyEnergy, kwh => Assert.True(kwh > 0));
                    // The chart's data for a series is the design's own monthly energy, in the
                    // same order.
                    Assert.Equal(designs[i].MonthlyEnergy, window.Energy(i));
                }
                // South Roof has 16 modules and Garage has 8, so South Roof produces more.
                Assert.True(designs[0].AnnualKWH > designs[1].AnnualKWH);
            }
        }

        [Fact]
        public void EnteredRoofSizeResizesTheSolarTarget()
        {
            using (Window window = Window.Open())
            {
                // Navigate clicks the navigator button and returns the only RoofSizeControl in the
                // form.
                RoofSizeControl panel = window.Navigate<RoofSizeControl>("btnRoofProperties");
                Spin(panel, "Width (ft):").Value = 30;
                Spin(panel, "Height (ft):").Value = 18;
                Button(panel, "Apply Size").PerformClick();
                // Settle waits until the work set off by applying the size has finished before
                // anything is read.
                window.Settle();

                // The test expects the bounds to hold the typed values, 30 by 18, as they stand.
                var roof = new RectangleF(0, 0, 30, 18);
                Assert.Equal(roof, window.Presenter.WorkspaceBoundsInCm);
                SolarTargetSaveData target = window.Form.SolarTarget.SaveData;
                Assert.Equal(roof, target.WorkspaceBoundsInCmUnits);
                // The corners run from the origin across the width, then down to the far corner
                // and back along the height.
                Assert.Equal(new[] { new PointF(0, 0), new PointF(30, 0), new PointF(30, 18), new PointF(0, 18) },
                    target.CornerPoints.Select(c => c.Point));
            }
        }

        [Fact]
        public void EnteredOrientationChangesTheDesignsProduction()
        {
            using (Window window = Window.Open(SavedReport()))
            {
                // The design object is kept, so the same instance is read again after the
                // orientation changes.
                RoofDesign design = window.Presenter.CurrentDesign;
                double southAnnual = design.AnnualKWH;

                window.Navigate<OrientationInputVertControl>("btnPlaneOrientation");
                window.Find<SpinEdit>("spinAzimuth").Value = 270;
                window.Settle();

                Assert.Equal(270, design.AnalysisSettings.Azimuth);
                // A west-facing plane must lose more than 5% of the south-facing annual
                // production.
                Assert.True(design.AnnualKWH < 0.95 * southAnnual, $"west {design.AnnualKWH} kWh, south {southAnnual} kWh");
                Assert.Equal(design.MonthlyEnergy, window.Energy(window.Presenter.CurrentDesignIndex));
            }
        }

        [Fact]
        public void AutoLayoutFromThePanelFillsTheRoofAndUndoEmptiesIt()
        {
            using (Window window = Window.Open())
            {
                NavPanelControl panel = LayOutModules(window);

                // As many modules as fit across and down inside the setbacks, n modules with n - 1
                // gaps between them.
                ISolarTarget target = window.Form.SolarTarget;
                RectangleF roof = window.Presenter.WorkspaceBoundsInCm, module = target.SaveData.PanelSizeInCmUnits;
                // n modules with n - 1 gaps fit when n * w + (n - 1) * gap <= roof - 4, which
                // gives n <= (roof - 4 + gap) / (w + gap). For example, a roof 30 wide with
                // modules 3.25 wide and a 0.5 gap gives 26.5 / 3.75 = 7.07, so 7 across.
                int across = (int)((roof.Width - 4 + 0.5) / (module.Width + 0.5));
                int down = (int)((roof.Height - 4 + 1) / (module.Height + 1));
                List<RectangleF> modules = target.SaveData.PanelLocations.Select(p => p.Panel).ToList();
                Assert.Equal(across * down, modules.Count);
                Assert.True(across * down >= 6, $"{across} by {down}");
                // The 0.001 margin keeps float rounding at a setback edge from failing Contains.
                RectangleF inside = RectangleF.FromLTRB(2 - 0.001f, 2 - 0.001f, roof.Width - 2 + 0.001f, roof.Height - 2 + 0.001f);
                Assert.All(modules, m => Assert.True(inside.Contains(m), $"{m} is not inside the setbacks"));
                // The design's equipment count follows the modules placed on the target.
                Assert.Equal(modules.Count, window.Presenter.CurrentDesign.EquipmentCollection.GetModuleCount());

                // One Undo is expected to remove the entire layout.
                Button(panel, "Undo").PerformClick();
                window.Settle();

                Assert.Empty(target.SaveData.PanelLocations);
                Assert.Equal(0, window.Presenter.CurrentDesign.EquipmentCollection.GetModuleCount());
            }
        }

        [Fact]
        public void SelectedModulesAreAssignedToAStringAddedToANewInverter()
        {
            using (Window window = Window.Open())
            {
                LayOutModules(window);
                InverterButtonControl inverters = window.Navigate<InverterButtonControl>("btnInverters");
                window.Answering(() => Button(inverters, "Add Inverter...").PerformClick(), dialog =>
                {
                    // The dialog is expected to hold exactly one combo box and one list box;
                    // Single fails otherwise.
                    Descendants(dialog).OfType<ComboBoxEdit>().Single().SelectedItem = "Meridian Inverter Co.";
                    ListBoxControl models = Descendants(dialog).OfType<ListBoxControl>().Single();
                    // The list's items are InverterCharacteristics objects, so the model is
                    // selected by comparing their Model.
                    models.SelectedItem = models.Items.Cast<InverterCharacteristics>().Single(i => i.Model == "MIC-5000-US");
                    Button(dialog, "Ok").PerformClick();
                });
                window.Settle();
                // The inverter is picked in the inverter list.
                TreeList tree = Descendants(window.Form).OfType<TreeList>().Single();
                Assert.Equal(1, tree.Nodes.Count);
                // Focusing the only node makes it the inverter that Add String adds to.
                tree.FocusedNode = tree.Nodes[0];
                Button(inverters, "Add String").PerformClick();
                window.Settle();

                // The top row of modules is boxed with the mouse and assigned to the new string.
                window.Navigate<NavPanelControl>("btnModules");
                SolarTargetSaveData target = window.Form.SolarTarget.SaveData;
                // The bottom edge is the 2 setback plus one module height plus half of the 1 ft
                // row gap, so the box ends between the first and second rows. For example, a
                // module height of 5.4 gives 7.9, while the second row starts at 8.4.
                float rowBottom = 2 + target.PanelSizeInCmUnits.Height + 0.5f;
                // Starting at (1,1), inside the setbacks, and ending 1 short of the width makes
                // the box span every column.
                window.Drag(new PointF(1, 1), new PointF(window.Presenter.WorkspaceBoundsInCm.Width - 1, rowBottom));
                // Top-row modules sit at y = 2, the top setback; 0.001 allows for float rounding.
                Guid[] topRow = target.PanelLocations.Where(p => p.Panel.Y < 2.001).Select(p => p.PanelGuid).ToArray();
                Assert.True(topRow.Length >= 2, $"{topRow.Length} modules in the top row");
                // The selection must equal the top row exactly, in the same enumeration order.
                Assert.Equal(topRow, target.PanelLocations.Where(p => p.Selected).Select(p => p.PanelGuid));
                var strings = window.Find<ComboBoxEdit>("comboBoxEdit1");
                Assert.Equal(new[] { "Inverter 1 - String 1", "Inverter 1 - String 2" }, strings.Properties.Items.Cast<object>().Select(s => s.ToString()));
                // Index 1 is "Inverter 1 - String 2", the string just added.
                strings.SelectedIndex = 1;
                window.Find<SimpleButton>("btnAssignToString").PerformClick();
                window.Settle();

                InverterCharacteristics inverter = Assert.Single(window.Presenter.CurrentDesign.AllInverters);
                Assert.Equal("MIC-5000-US", inverter.Model);
                Assert.Equal(2, inverter.InverterStrings.Count);
                // String 1 stays empty; only the string chosen in the combo box receives the
                // modules.
                Assert.Empty(inverter.InverterStrings[0].ModulesInString);
                Assert.Equal(topRow.OrderBy(g => g), inverter.InverterStrings[1].ModulesInString.OrderBy(g => g));
            }
        }

        [Fact]
        public void RestringingALayoutWithoutAnInverterLeavesItsModulesUnstrung()
        {
            using (Window window = Window.Open())
            {
                LayOutModules(window);
                InverterButtonControl inverters = window.Navigate<InverterButtonControl>("btnInverters");
                Button(inverters, "Restring All Modules").PerformClick();
                window.Settle();

                RoofDesign design = window.Presenter.CurrentDesign;
                Assert.Empty(design.AllInverters);
                Assert.NotEmpty(design.EquipmentCollection.PanelCollection);
                // With no inverter, every laid-out module keeps an empty string GUID.
                Assert.All(design.EquipmentCollection.PanelCollection, m => Assert.Equal(Guid.Empty, m.InverterStringGuid));
            }
        }

        [Fact]
        public void HigherSystemLossLowersTheMonthlyEnergy()
        {
            using (Window window = Window.Open(SavedReport()))
            {
                RoofDesign design = window.Presenter.CurrentDesign;
                double[] before = design.MonthlyEnergy.ToArray();
                double lossBefore = design.SystemLosses.SystemLoss;

                SpinEdit soiling = Spin(window.Navigate<SystemLossesControl>("btnDerate"), "Soiling");
                // Raising soiling by 10 must raise the combined loss by more than 0.05 and cut
                // every month by more than 5%.
                soiling.Value += 10;
                window.Settle();

                Assert.True(design.SystemLosses.SystemLoss > lossBefore + 0.05, $"loss {design.SystemLosses.SystemLoss}, was {lossBefore}");
                for (int month = 0; month < 12; month++)
                    Assert.True(design.MonthlyEnergy[month] < 0.95 * before[month], $"month {month + 1}: {design.MonthlyEnergy[month]} kWh, was {before[month]} kWh");
                // The chart must be redrawn from the recalculated monthly values.
                Assert.Equal(design.MonthlyEnergy, window.Energy(window.Presenter.CurrentDesignIndex));
            }
        }

        /// <summary>
        /// As the user on the Modules panel of the navigator: modules 0.5 ft apart across the
        /// roof and 1 ft up it, 2 ft setbacks all round, and the roof filled.
        /// </summary>
        private static NavPanelControl LayOutModules(Window window)
        {
            NavPanelControl panel = window.Navigate<NavPanelControl>("btnModules");
            // Spacings are in feet, because metric units are held off while the window is open.
            Spin(panel, "Spacing across").Value = 0.5m;
            Spin(panel, "Spacing down").Value = 1;
            foreach (string side in new[] { "top", "right", "bottom", "left" })
                Spin(panel, "Setback " + side).Value = 2;
            Button(panel, "Lay Out Modules").PerformClick();
            window.Settle();
            return panel;
        }

        /// <summary>
        /// A San Francisco report saved as ReportTests saves one, with two designs without module
        /// layout facing south at 20 degrees, each placing the survey "Open sky" (a horizon 2
        /// degrees high, so nothing shades the site): "South Roof", 16 modules of 315 W on a
        /// 5000 W inverter, and "Garage", 8 modules on a 3000 W inverter.
        /// </summary>
        private string SavedReport()
        {
            // DesignTask holds the report that SaveReport writes.
            var task = new DesignTask();
            RoofReport report = Sites.TwoDesignReport(task, "Open sky", Sites.TraceOpenSky);
            foreach (RoofDesign design in report.RoofDesigns.Where(d => d != null))
                design.SystemLosses = SystemLosses.DefaultCategoriesClass;

            string file = Path.Combine(_folder, "Harbor View.sprd");
            // SaveReport returns false and an error text on failure; that text becomes the
            // assertion message.
            Assert.True(task.SaveReport(file, new Version(2, 1, 0), out string error), error);
            return file;
        }

        /// <summary>
        /// As the user on the new-report wizard: the ZIP code typed, then Next and Finished.
        /// </summary>
        private static void FillWizard(GeneralDataInput wizard, string zipCode)
        {
            TypeZipCode(wizard, zipCode);
            Finish(wizard);
        }

        private static void Finish(GeneralDataInput wizard)
        {
            // The same button is pressed twice: the first press leaves the location page and the
            // second finishes the wizard.
            SimpleButton next = Find<SimpleButton>(wizard, "btnNext");
            next.PerformClick();
            next.PerformClick();
        }

        /// <summary>
        /// The ZIP code location method (its panel comes from the ZipCode plug-in), the box
        /// cleared and the code typed into it a digit at a time.
        /// </summary>
        private static void TypeZipCode(GeneralDataInput wizard, string zipCode)
        {
            ComboBoxEdit method = Find<ComboBoxEdit>(wizard, "cmbLocationFinder");
            // If the plug-in added no "ZipCode" item, IndexOf gives -1 and no method is selected.
            method.SelectedIndex = method.Properties.Items.IndexOf("ZipCode");
            TextBox box = Find<TextBox>(wizard, "txtZipCode");
            box.Text = string.Empty;
            // One digit at a time raises TextChanged for each prefix, so "94102" passes through
            // "9", "94" and so on, as typing does.
            foreach (char digit in zipCode)
                box.Text += digit;
        }

        private static T Find<T>(Control root, string name) where T : Control
        {
            // The search covers all nested controls; Single fails if zero or several controls of
            // the type have that name.
            return root.Controls.Find(name, true).OfType<T>().Single();
        }

        private static SimpleButton Button(Control root, string text)
        {
            // The button text must match exactly and be unique under the root.
            return Descendants(root).OfType<SimpleButton>().Single(b => b.Text == text);
        }

        /// <summary>
        /// The editor next to the label whose text starts with the caption.
        /// </summary>
        private static SpinEdit Spin(Control root, string caption)
        {
            LabelControl label = Descendants(root).OfType<LabelControl>().Single(l => l.Text.StartsWith(caption));
            // The editor is taken to be the control that follows the label in the parent's
            // Controls collection.
            return (SpinEdit)label.Parent.Controls[label.Parent.Controls.IndexOf(label) + 1];
        }

        private static IEnumerable<Control> Descendants(Control root)
        {
            // Yields controls depth-first, each parent before its children, and each control once.
            foreach (Control child in root.Controls)
            {
                yield return child;
                foreach (Control grandChild in Descendants(child))
                    yield return grandChild;
            }
        }

        /// <summary>
        /// The main window as Program.Main starts it: a MainForm given the report named on the
        /// command line (or none), then shown, which starts the report. Meanwhile the user
        /// settings are held so that no start-up dialog opens but the new-report wizard
        /// (QuickStart, splash and last report off), new designs are laid out on the solar target,
        /// losses are system losses, and units are feet and azimuths true. A start without a
        /// report opens the wizard, answered by the given answer (by default the ZIP code of San
        /// Francisco). Closing the window answers no to saving and puts the settings back.
        /// </summary>
        private sealed class Window : IDisposable
        {
            /// <summary>
            /// Bounds every WaitFor loop, including Settle.
            /// </summary>
            private static readonly TimeSpan Timeout = TimeSpan.FromMinutes(2);

            // The user settings held for the while: getter, setter, the value meanwhile.
            private static readonly (Func<bool> Get, Action<bool> Set, bool Value)[] Settings =
            {
                (() => UserConfigDb.QuickStartOnStartup, v => UserConfigDb.QuickStartOnStartup = v, false),
                (() => UserConfigDb.ReadBool("OpenLastReport", false), v => UserConfigDb.SaveBool("OpenLastReport", v), false),
                (() => UserConfiguration.GetSingleton().ShowSplash, v => UserConfiguration.GetSingleton().ShowSplash = v, false),
                (() => UserConfigDb.DisableModuleLayout, v => UserConfigDb.DisableModuleLayout = v, false),
                (() => UserConfiguration.GetSingleton().UseSystemLosses, v => UserConfiguration.GetSingleton().UseSystemLosses = v, true),
                (() => UserConfigDb.UseMetricUnits, v => UserConfigDb.UseMetricUnits = v, false),
                (() => UserConfigDb.CompassAzimuth, v => UserConfigDb.CompassAzimuth = v, false),
            };

            /// <summary>
            /// Field initializers run before Open applies the held values, so these are the user's
            /// own values, restored by index in Dispose.
            /// </summary>
            private readonly bool[] _userSettings = Settings.Select(setting => setting.Get()).ToArray();
            /// <summary>
            /// The first exception raised on the UI thread, thrown again by Rethrow.
            /// </summary>
            private Exception _failure;

            public MainForm Form { get; private set; }

            /// <summary>
            /// Read from MainForm's private field on each access.
            /// </summary>
            public DesignPresenter Presenter => (DesignPresenter)Field(typeof(MainForm), "_presenter", Form);

            public ChartControl Chart => Find<ChartControl>("chartControl1");

            public static Window Open(string reportToOpen = null, Action<GeneralDataInput> wizard = null)
            {
                var window = new Window();
                foreach (var setting in Settings)
                    setting.Set(setting.Value);
                // Exceptions on the message loop, such as from timer ticks, are stored here and
                // rethrown later.
                Application.ThreadException += window.OnThreadException;
                try
                {
                    window.Form = new MainForm(reportToOpen);
                    Assert.False(window.Form.PluginsNotFound);
                    // A named report expects no dialog. Otherwise exactly one answer is given, for
                    // the wizard, and it defaults to FillWizard with 94102.
                    Action<Form>[] answers = reportToOpen != null ? new Action<Form>[0]
                        : new Action<Form>[] { dialog => (wizard ?? (w => FillWizard(w, "94102")))((GeneralDataInput)dialog) };
                    // Showing the form starts the report, and without a report the wizard opens
                    // modally before Show returns.
                    window.Answering(() => window.Form.Show(), answers);
                    window.Settle();
                    return window;
                }
                catch
                {
                    // Disposing on failure unhooks the handler and restores the settings before
                    // the exception goes on.
                    window.Dispose();
                    throw;
                }
            }

            /// <summary>
            /// Runs the action; each modal dialog it opens gets the next answer in turn. All
            /// answers must be used, and any further dialog fails the test (it is cancelled).
            /// </summary>
            public void Answering(Action action, params Action<Form>[] answers)
            {
                List<string> unanswered = Run(action, answers);
                // A UI-thread failure is reported ahead of the list of unanswered dialogs.
                Rethrow();
                Assert.True(unanswered.Count == 0, "Dialogs left unanswered: " + string.Join(", ", unanswered));
            }

            private List<string> Run(Action action, Action<Form>[] answers)
            {
                // Answers are used in the order dialogs are first seen.
                var left = new Queue<Action<Form>>(answers);
                var unanswered = new List<string>();
                // HashSet.Add returns false for a form already seen, so a dialog still open on
                // later ticks is not answered twice.
                var seen = new HashSet<Form>();
                using (var timer = new Timer { Interval = 50 })
                {
                    timer.Tick += (sender, e) =>
                    {
                        // ToArray takes a copy, so answering and closing dialogs does not change
                        // the collection being enumerated.
                        foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible && seen.Add(f)).ToArray())
                        {
                            try
                            {
                                // A dialog beyond the given answers is recorded and cancelled.
                                if (left.Count == 0)
                                    throw new InvalidOperationException("No answer for " + dialog.Text);
                                left.Dequeue()(dialog);
                            }
                            catch (Exception exception)
                            {
                                unanswered.Add(dialog.Text + " (" + exception.Message + ")");
                                // Cancelling closes the dialog so the blocked action can return.
                                dialog.DialogResult = DialogResult.Cancel;
                            }
                        }
                    };
                    timer.Start();
                    action();
                }
                // Each answer left over counts as one dialog that never opened.
                unanswered.AddRange(left.Select(a => "(a dialog that never opened)"));
                return unanswered;
            }

            /// <summary>
            /// Pumps the window's messages until the presenter's production and heat map workers
            /// are done.
            /// </summary>
            public void Settle()
            {
                // Both workers are read from the presenter's private fields.
                BackgroundWorker[] workers = new[] { "_calculationWorker", "_heatmapWorker" }
                    .Select(name => (BackgroundWorker)Field(typeof(DesignPresenter), name, Presenter)).ToArray();
                int idle = 0;
                // Any busy worker resets the count to 0, and the wait ends only after 11 idle
                // checks in a row, about 10 ms apart. This lets a worker started by another
                // worker's completion be caught. For example, after being busy once, checks 1 to
                // 10 give 10, which is not yet above 10, and check 11 ends the wait.
                WaitFor(() => (idle = workers.Any(w => w.IsBusy) ? 0 : idle + 1) > 10, "the production and heat map workers");
            }

            private void WaitFor(Func<bool> condition, string what)
            {
                Stopwatch watch = Stopwatch.StartNew();
                while (!condition())
                {
                    // The test fails once two minutes pass without the condition being met.
                    Assert.True(watch.Elapsed < Timeout, "Timed out waiting for " + what);
                    // DoEvents runs queued messages, including worker completions and timer ticks.
                    Application.DoEvents();
                    Thread.Sleep(10);
                    Rethrow();
                }
            }

            /// <summary>
            /// Clicks the navigator button and returns the panel it opens beneath it.
            /// </summary>
            public T Navigate<T>(string button) where T : Control
            {
                Find<SimpleButton>(button).PerformClick();
                // The panel's type must appear exactly once anywhere in the form.
                return Descendants(Form).OfType<T>().Single();
            }

            public T Find<T>(string name) where T : Control
            {
                return MainWindowTests.Find<T>(Form, name);
            }

            /// <summary>The monthly kWh the chart shows for the design.</summary>
            public double[] Energy(int designIndex)
            {
                // The series' data source is read as EnergyProduction items, in chart order.
                return ((IEnumerable<EnergyProduction>)Chart.Series[designIndex].DataSource).Select(p => p.Energy).ToArray();
            }

            /// <summary>
            /// A rubber-band drag with the left button over the editor, between two points of the
            /// roof, as the editor's mouse handlers pass it to the solar target.
            /// </summary>
            public void Drag(PointF from, PointF to)
            {
                var editor = Find<SolarTargetControl>("solarTargetControl1");
                // Converts roof units to editor pixels and adds the workspace offset, giving the
                // point the mouse handlers expect.
                PointF Pixels(PointF roof)
                {
                    PointF p = editor.CmToPixels(roof);
                    return new PointF(p.X + editor.WorkspacePixelOffset.X, p.Y + editor.WorkspacePixelOffset.Y);
                }
                PointF start = Pixels(from), end = Pixels(to);
                var press = new MouseEventArgs(MouseButtons.Left, 1, (int)start.X, (int)start.Y, 0);
                var release = new MouseEventArgs(MouseButtons.Left, 1, (int)end.X, (int)end.Y, 0);
                // The sequence is press, move at the start point, move to the end point, then
                // release. The press arguments go with the start point and the release arguments
                // with the end point.
                editor.SolarTarget.HandleMouseDown(start, press);
                editor.SolarTarget.HandleMouseMove(start, press);
                editor.SolarTarget.HandleMouseMove(end, release);
                editor.SolarTarget.HandleMouseUp(end, release);
                Settle();
            }

            private void OnThreadException(object sender, ThreadExceptionEventArgs e)
            {
                // Only the first exception is kept; later ones are dropped.
                _failure = _failure ?? e.Exception;
            }

            private void Rethrow()
            {
                if (_failure != null)
                    throw new InvalidOperationException("The window failed: " + _failure.Message, _failure);
            }

            private static object Field(Type type, string name, object instance)
            {
                // GetField returns null for a field that does not exist, and GetValue on it then
                // throws NullReferenceException.
                return type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(instance);
            }

            public void Dispose()
            {
                try
                {
                    if (Form != null)
                    {
                        // An edited report asks to be saved first; the answer is no.
                        Run(() => Form.Close(), new Action<Form>[] { dialog => dialog.DialogResult = DialogResult.No });
                        Form.Dispose();
                    }
                }
                finally
                {
                    // The finally block unhooks the handler and restores the settings even if
                    // closing the form throws.
                    Application.ThreadException -= OnThreadException;
                    for (int i = 0; i < Settings.Length; i++)
                        Settings[i].Set(_userSettings[i]);
                    // Saving persists the restored values.
                    UserConfiguration.GetSingleton().Save();
                }
            }
        }
    }
}
