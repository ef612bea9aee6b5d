using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BradaVik;
using BrinoTra.Controls;
using BrinoTra.Plugin.Types;
using BrinoTra.Types.Serialization;
using DevExpress.XtraEditors;
using RM.WinForm.Controls;
using RM.WinForm.Controls.StackNavigator;
using RM.WinForm.Controls.Wizard;
using Xunit;

namespace SiteSurvey.Tests
{
    /// <summary>
    /// The main window's File and Designs menus: the current design, the location, module layout.
    /// </summary>
    public partial class MainWindowTests
    {
        [Fact]
        public void DesignPickedInTheDesignsMenuShowsItsRoofAndModules()
        {
            using (Window window = Window.Open())
            {
                RoofSizeControl roofSize = window.Navigate<RoofSizeControl>("btnRoofProperties");
                Spin(roofSize, "Width (ft):").Value = 30;
                Button(roofSize, "Apply Size").PerformClick();
                LayOutModules(window);
                int modules = window.Form.SolarTarget.SaveData.PanelLocations.Count;
                MenuItem(window, "&Designs", "&Add Design").PerformClick();
                window.Settle();
                Assert.Empty(window.Form.SolarTarget.SaveData.PanelLocations);
                Assert.Equal(string.Empty, window.Find<LabelControl>("lblSystemSize").Text);
                roofSize = window.Navigate<RoofSizeControl>("btnRoofProperties");
                Spin(roofSize, "Width (ft):").Value = 20;
                Button(roofSize, "Apply Size").PerformClick();
                LayOutModules(window);

                Assert.Equal(new[] { false, true }, DesignItems(window).Select(i => i.Checked));
                DesignItems(window)[0].PerformClick();
                window.Settle();

                Assert.Equal(new[] { true, false }, DesignItems(window).Select(i => i.Checked));
                Assert.Equal(30, window.Form.SolarTarget.SaveData.WorkspaceBoundsInCmUnits.Width);
                Assert.Equal(modules, window.Form.SolarTarget.SaveData.PanelLocations.Count);
                Assert.StartsWith($"Total Number of Modules: {modules} ", window.Find<LabelControl>("lblSystemSize").Text);
                var editor = window.Find<SolarTargetControl>("solarTargetControl1");
                float right = editor.CmToPixels(new PointF(30, 0)).X + editor.WorkspacePixelOffset.X;
                Assert.True(right <= editor.ClientSize.Width, $"the roof ends at {right} in {editor.ClientSize.Width} pixels");
            }
        }

        [Fact]
        public void LocationChangedFromTheFileMenuShowsTheNewSite()
        {
            using (Window window = Window.Open(wizard: w => FillWizard(w, "85004")))
            {
                Assert.StartsWith("Phoenix", window.Find<LabelControl>("lblSiteName").Text);
                window.Answering(() => MenuItem(window, "&File", "Change &Location...").PerformClick(),
                    dialog => FillWizard((GeneralDataInput)dialog, "94102"));
                window.Settle();

                Assert.StartsWith("San Francisco", window.Find<LabelControl>("lblSiteName").Text);
            }
        }

        [Fact]
        public void DesignSwitchedToNoModuleLayoutTakesASurveyOnItsSystemPicture()
        {
            using (Window window = Window.Open(SavedReport()))
            {
                MenuItem(window, "&Designs", "&Add Design").PerformClick();
                window.Settle();
                LayOutModules(window);
                window.Answering(() => MenuItem(window, "&Designs", "Disable &Module Layout").PerformClick(),
                    dialog => dialog.DialogResult = DialogResult.Yes);
                window.Settle();
                RoofDesign design = window.Presenter.CurrentDesign;
                Assert.True(design.DisableModuleLayout);
                Assert.True(MenuItem(window, "&Designs", "Disable &Module Layout").Checked);
                Assert.True(window.Navigate<EquipmentWithNoTarget>("btnEquipment").Visible);

                // The survey picked in the list is placed with a click on the system picture; a
                // right click takes it off again, and it is deleted from the report.
                window.Navigate<SurveyManager>("btnShading");
                window.Find<ListBoxControl>("lstSurveys").SelectedItem = "Open sky";
                ClickPicture(window, MouseButtons.Left);
                Assert.Equal(new[] { "Open sky" }, design.ActiveSurveys.Keys);
                Assert.All(design.MonthlyEnergy, kwh => Assert.True(kwh > 0));

                ClickPicture(window, MouseButtons.Right);
                window.Find<ListBoxControl>("lstSurveys").SelectedItem = "Open sky";
                window.Answering(() => window.Find<SimpleButton>("btnDeleteSurvey").PerformClick(),
                    dialog => dialog.DialogResult = DialogResult.Yes, dialog => dialog.DialogResult = DialogResult.OK);
                window.Settle();
                Assert.Empty(window.Presenter.RoofReport.Surveys.Keys);
                Assert.Empty(design.ActiveSurveys);
            }
        }

        [Fact]
        public void DesignWithoutModuleLayoutGetsEnergyBetweenItsTwoSurveysOwn()
        {
            using (Window window = Window.Open(SavedReport()))
            {
                RoofImage skyline = TraceSkyline(window, wizard => { });
                window.Find<ListBoxControl>("lstSurveys").SelectedItem = skyline.Key;
                ClickPicture(window, MouseButtons.Left);

                RoofDesign design = window.Presenter.CurrentDesign;
                Assert.Equal(new[] { "Open sky", skyline.Key }, design.ActiveSurveys.Keys);
                double[] own = design.ImageAndDesignColumnData.Values
                    .Select(columns => columns.Single(c => c.ColumnId == ColumnIds.ActualACEnergyColumnId).Data.Cast<ColumnSingleMonthDataDouble>().Sum(m => m.Value))
                    .ToArray();
                Assert.True(own.Max() > 1.2 * own.Min(), string.Join(", ", own));
                Assert.InRange(design.AnnualKWH, own.Min(), own.Max());
            }
        }

        [Fact]
        public void DeclinedSwitchToNoModuleLayoutKeepsTheModules()
        {
            using (Window window = Window.Open())
            {
                LayOutModules(window);
                int modules = window.Presenter.CurrentDesign.EquipmentCollection.GetModuleCount();
                window.Answering(() => MenuItem(window, "&Designs", "Disable &Module Layout").PerformClick(),
                    dialog => dialog.DialogResult = DialogResult.No);
                window.Settle();

                Assert.False(MenuItem(window, "&Designs", "Disable &Module Layout").Checked);
                Assert.False(window.Presenter.CurrentDesign.DisableModuleLayout);
                Assert.Equal(modules, window.Form.SolarTarget.SaveData.PanelLocations.Count);
                Assert.Equal(modules, window.Presenter.CurrentDesign.EquipmentCollection.GetModuleCount());
            }
        }

        /// <summary>
        /// A click in the middle of the system picture of a design without module layout.
        /// </summary>
        private static void ClickPicture(Window window, MouseButtons button)
        {
            var picture = Descendants(window.Form).OfType<PanelConfigurationControl>().Single();
            var click = new MouseEventArgs(button, 1, picture.Width / 2, picture.Height / 2, 0);
            foreach (string handler in new[] { "OnMouseDown", "OnMouseUp" })
                typeof(Control).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(picture, new object[] { click });
            window.Settle();
        }

        /// <summary>
        /// The item of the main menu, its menu opened first as the user opens it.
        /// </summary>
        private static ToolStripMenuItem MenuItem(Window window, string menu, string item)
        {
            return MenuItems(window, menu).OfType<ToolStripMenuItem>().Single(i => i.Text == item);
        }

        private static ToolStripItem[] MenuItems(Window window, string menu)
        {
            var top = (ToolStripMenuItem)window.Form.MainMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == menu);
            top.ShowDropDown();
            Application.DoEvents();
            ToolStripItem[] items = top.DropDownItems.Cast<ToolStripItem>().ToArray();
            top.HideDropDown();
            Application.DoEvents();
            return items;
        }

        /// <summary>The designs listed at the foot of the Designs menu.</summary>
        private static ToolStripMenuItem[] DesignItems(Window window)
        {
            ToolStripItem[] items = MenuItems(window, "&Designs");
            return items.Skip(Array.FindLastIndex(items, i => i is ToolStripSeparator) + 1).Cast<ToolStripMenuItem>().ToArray();
        }
    }
}
