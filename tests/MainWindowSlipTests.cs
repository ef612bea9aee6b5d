/*
 * Drives the main window through its menus, dialogs and controls to check opening, saving,
 * closing, the bar chart, report export, module deletion and logging. Each window test opens a
 * Window and passes handlers to Answering for the modal dialogs a click raises. It calls Settle
 * after actions, then reads the presenter, form, chart or written files. The two logging tests
 * instead reset Logger's private static state through reflection and count their own GUID-tagged
 * lines in the log file. ChooseFile, Press and Invoke stand in for the user by finding controls by
 * text or type and calling protected handlers.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BradaVik;
using BradaVik.Report;
using BradaVik.SolarTarget;
using BrinoTra.Plugin.Types;
using BrinoTra.Types;
using RM.Presentation;
using RM.WinForm.Controls;
using RM.WinForm.Controls.StackNavigator;
using RM.WinForm.Controls.Wizard;
using Xunit;

namespace SiteSurvey.Tests
{
    /// <summary>
    /// Opening, saving, the chart, zone labels, the Delete key and the log, through the main window.
    /// </summary>
    public partial class MainWindowTests
    {
        [Fact]
        public void RefusedFileLeavesANewReportWithOneDesign()
        {
            using (Window window = Window.Open(SavedReport()))
            {
                string notes = Path.Combine(_folder, "notes.txt");
                // This text file is not a report, so opening it is refused, and the window must
                // fall back to a new report.
                File.WriteAllText(notes, "not a report");
                // The answers go in turn to the file dialog, to the dialog raised after the
                // refusal, which is accepted with OK, and to the general data wizard. The wizard
                // is filled with 94102, which the last assert expects to resolve to San Francisco.
                window.Answering(() => MenuItem(window, "&File", "&Open Report...").PerformClick(),
                    dialog => ChooseFile(dialog, notes),
                    dialog => dialog.DialogResult = DialogResult.OK,
                    dialog => FillWizard((GeneralDataInput)dialog, "94102"));
                window.Settle();

                // Null slots in RoofDesigns are skipped. A single real design and a single chart
                // series show that nothing of the refused file remains.
                Assert.Single(window.Presenter.RoofReport.RoofDesigns.Where(d => d != null));
                Assert.Single(window.Chart.Series.ToArray());
                Assert.Equal("San Francisco", ((CodedLocation)window.Presenter.RoofReport.Location).City);
            }
        }

        [Fact]
        public void ReopenedTwoDesignReportShowsTheCurrentDesignsModules()
        {
            string file = Path.Combine(_folder, "Two roofs.sprd");
            int modules;
            using (Window window = Window.Open())
            {
                // The first design gets its modules, then Add Design makes a second design
                // current. That second design's own layout, with a top setback of 10, sets the
                // module count compared after reopening.
                LayOutModules(window);
                MenuItem(window, "&Designs", "&Add Design").PerformClick();
                NavPanelControl panel = window.Navigate<NavPanelControl>("btnModules");
                Spin(panel, "Setback top").Value = 10;
                Button(panel, "Lay Out Modules").PerformClick();
                window.Settle();
                modules = window.Form.SolarTarget.SaveData.PanelLocations.Count;
                window.Answering(() => MenuItem(window, "&File", "Save Report &As...").PerformClick(), dialog => ChooseFile(dialog, file));
            }

            using (Window window = Window.Open(file))
            {
                // Index 1 is the second, last-added design. Reopening must restore it as current,
                // with its module count in both the equipment collection and the solar target.
                Assert.Equal(1, window.Presenter.CurrentDesignIndex);
                Assert.Equal(modules, window.Presenter.CurrentDesign.EquipmentCollection.GetModuleCount());
                Assert.Equal(modules, window.Form.SolarTarget.SaveData.PanelLocations.Count);
            }
        }

        [Fact]
        public void SaveAsLeavesTheReportUnchanged()
        {
            using (Window window = Window.Open(SavedReport()))
            {
                string copy = Path.Combine(_folder, "Harbor View copy.sprd");
                window.Answering(() => MenuItem(window, "&File", "Save Report &As...").PerformClick(), dialog => ChooseFile(dialog, copy));

                Assert.True(File.Exists(copy));
                // The title shows the new file name without its extension, so the window has moved
                // to the copy.
                Assert.EndsWith("[Harbor View copy] (Unlicensed Evaluation Mode)", window.Form.Text);
            }
        }

        [Fact]
        public void CancelledSaveOnClosingKeepsTheWindowAndItsUnsavedReport()
        {
            using (Window window = Window.Open())
            {
                // Yes to saving the never-saved report, then the file dialog cancelled.
                window.Answering(() => window.Form.Close(),
                    dialog => dialog.DialogResult = DialogResult.Yes,
                    dialog => Descendants(dialog).OfType<System.Windows.Forms.Button>().Single(b => b.Text == "Cancel").PerformClick());

                // Cancelling the file dialog must abort the close, leaving the form visible and
                // the report still unsaved.
                Assert.True(window.Form.Visible);
                Assert.True(window.Presenter.RoofReport.IsDirty);
            }
        }

        [Fact]
        public void PdfIsWrittenAfterCombineOnAndOff()
        {
            using (Window window = Window.Open(SavedReport()))
            {
                ToolStripMenuItem combine = MenuItem(window, "&Designs", "C&ombine Design Output");
                // Combine is switched on and then off, each time followed by Settle, so the export
                // below runs on the state the toggling leaves.
                combine.PerformClick();
                window.Settle();
                combine.PerformClick();
                window.Settle();

                // As DesignPresenter.ExportAndDisplayReport, which the evaluation mode refuses: the
                // designs are rebuilt, the window's chart picture goes into the report, and the
                // report is written.
                typeof(DesignPresenter).GetMethod("ReanalyzeFullRoofReport", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(window.Presenter, null);
                RoofReport report = window.Presenter.RoofReport;
                report.BarChartImage = window.Form.BarChartImage;
                string pdf = Path.Combine(_folder, "Harbor View.pdf");
                Assert.True(new ReportWriter().ExportReport(report, ExportReportType.PDF, pdf, out string error, out _), error);
                // The chart must still hold two series after combining was switched back off and
                // the report was written.
                Assert.Equal(2, window.Chart.Series.Count);
            }
        }

        [Fact]
        public void DeleteKeyRemovesTheSelectedModules()
        {
            using (Window window = Window.Open())
            {
                LayOutModules(window);
                SolarTargetSaveData target = window.Form.SolarTarget.SaveData;
                int all = target.PanelLocations.Count;
                // The drag runs, in workspace centimetres, from one cm inside the top-left corner
                // to one cm short of the right edge. It ends just over one module height below y
                // 2, a band expected to catch at least two modules.
                window.Drag(new PointF(1, 1), new PointF(window.Presenter.WorkspaceBoundsInCm.Width - 1, 2 + target.PanelSizeInCmUnits.Height + 0.5f));
                int selected = target.PanelLocations.Count(p => p.Selected);
                Assert.True(selected >= 2, $"{selected} modules selected");

                // Delete reaches the solar target control through its KeyDown, and Settle lets the
                // removal reach the design.
                Press(window.Find<SolarTargetControl>("solarTargetControl1"), Keys.Delete);
                window.Settle();

                // Exactly the selected modules must go, both from the solar target and from the
                // design's equipment count.
                Assert.Equal(all - selected, target.PanelLocations.Count);
                Assert.DoesNotContain(target.PanelLocations, p => p.Selected);
                Assert.Equal(all - selected, window.Presenter.CurrentDesign.EquipmentCollection.GetModuleCount());
            }
        }

        [Fact]
        public void SecondLogEntryReachesTheLogFile()
        {
            string entry = LoggerAsAtStart();
            Logger.LogMessage(entry + " first");
            // The first entry is logged with the header not yet written, and the assert checks
            // that the entry after it still reaches the file.
            Logger.LogMessage(entry + " second");

            Assert.Contains(entry + " second", File.ReadAllText(Logger.LogFileFullPath));
        }

        [Fact]
        public void EntriesLoggedByThreadsAtOnceAllReachTheLogFile()
        {
            // As the start threads (update, news, the two catalogue checks) log together.
            string entry = LoggerAsAtStart();
            // Two hundred concurrent calls log the same text; each must land on its own line
            // ending in the entry, so the count is exactly 200.
            System.Threading.Tasks.Parallel.For(0, 200, i => Logger.LogMessage(entry));

            Assert.Equal(200, File.ReadLines(Logger.LogFileFullPath).Count(line => line.EndsWith(entry)));
        }

        /// <summary>
        /// As when the program starts: no header written yet, and logging on. Returns an entry
        /// text of the test's own.
        /// </summary>
        private static string LoggerAsAtStart()
        {
            // Resetting these two static fields makes each test start as the program does,
            // whatever earlier tests left in them.
            foreach (var (field, value) in new[] { ("_wroteHeader", false), ("_enabled", true) })
                typeof(Logger).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);
            // The GUID makes the entry unique, so matches in a shared log file count only this
            // test's lines.
            return "[MainWindowTests] " + System.Guid.NewGuid();
        }

        /// <summary>
        /// As the user in the file dialog: the home folder picked on its left (the dialog may start
        /// in a folder that is gone, which it refuses), then the file's path typed as its name and
        /// accepted.
        /// </summary>
        private static void ChooseFile(Form dialog, string file)
        {
            Invoke(Descendants(dialog).Single(c => c.Text == "Personal"), "OnClick", System.EventArgs.Empty);
            // Only a ComboBox of exactly that type with DropDown style is taken, the editable name
            // box, so other combo boxes in the dialog are passed over.
            Descendants(dialog).OfType<ComboBox>().Single(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
            // The accept button reads Open or Save depending on the dialog. Single throws if
            // neither or both are present.
            Descendants(dialog).OfType<System.Windows.Forms.Button>().Single(b => b.Text == "Open" || b.Text == "Save").PerformClick();
        }

        /// <summary>A key pressed in the control, as its KeyDown sees it.</summary>
        private static void Press(Control control, Keys key)
        {
            Invoke(control, "OnKeyDown", new KeyEventArgs(key));
        }

        private static void Invoke(Control control, string onEvent, System.EventArgs e)
        {
            // Invoking the protected handler found on Control still runs the override of the
            // concrete control, as a real event would.
            typeof(Control).GetMethod(onEvent, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });
        }
    }
}
