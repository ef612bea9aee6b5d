using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BradaVik.SolarTarget;
using DevExpress.XtraEditors;
using RM.WinForm.Controls;
using RM.WinForm.Controls.StackNavigator;
using RM.WinForm.Controls.Wizard;
using Xunit;

namespace SiteSurvey.Tests
{
    /// <summary>
    /// The roof editor: a new report over selected modules, the keys after a zone's label, and a
    /// roof zoomed with its heat map.
    /// </summary>
    public partial class MainWindowTests
    {
        [Fact]
        public void NewReportWithModulesSelectedOpensTheWizard()
        {
            using (Window window = Window.Open())
            {
                LayOutModules(window);
                RectangleF roof = window.Presenter.WorkspaceBoundsInCm;
                // The drag runs from corner to corner of the roof, one unit inside each edge, so
                // it boxes every module that was laid out.
                window.Drag(new PointF(1, 1), new PointF(roof.Width - 1, roof.Height - 1));
                // Two dialogs open in turn. The first gets No, as Dispose answers the question an
                // edited report asks about saving. The second is the new-report wizard.
                window.Answering(() => MenuItem(window, "&File", "&New Report").PerformClick(),
                    dialog => dialog.DialogResult = DialogResult.No,
                    dialog => FillWizard((GeneralDataInput)dialog, "85004"));
                window.Settle();

                Assert.StartsWith("Phoenix", window.Find<LabelControl>("lblSiteName").Text);
                // The new report starts empty, even though modules were selected in the old one.
                Assert.Empty(window.Form.SolarTarget.SaveData.PanelLocations);
                Assert.Equal(string.Empty, window.Find<LabelControl>("lblSystemSize").Text);
            }
        }

        [Fact]
        public void RoofWithItsHeatMapDrawsZoomedTo450Percent()
        {
            using (Window window = Window.Open())
            {
                LayOutModules(window);
                TraceSkyline(window, wizard => { });
                AutoAdjust(window);
                Image heatmap = window.Form.SolarTarget.SaveData.HeatmapImage;
                Assert.NotNull(heatmap);

                // On a screen where the zoomed roof's clip mask would outgrow libgdiplus's limit.
                window.Form.Size = new Size(1600, 1000);
                var editor = window.Find<SolarTargetControl>("solarTargetControl1");
                window.Find<ZoomTrackBarControl>("zoomTrackBarControl1").Value = 450;
                window.Settle();

                // A point of the roof inside the setback, where no module covers the heat map.
                PointF point = editor.CmToPixels(new PointF(1, 1));
                using (var bitmap = new Bitmap(editor.ClientSize.Width, editor.ClientSize.Height))
                {
                    editor.DrawToBitmap(bitmap, new Rectangle(Point.Empty, bitmap.Size));
                    // The workspace offset is added to the converted point, as Drag does, to get a
                    // pixel of the whole control.
                    Color drawn = bitmap.GetPixel((int)point.X + editor.WorkspacePixelOffset.X, (int)point.Y + editor.WorkspacePixelOffset.Y);
                    RectangleF roof = window.Presenter.WorkspaceBoundsInCm;
                    // Heat map width over roof width is the number of heat-map pixels per roof
                    // unit, which is also the pixel for roof x = 1. A 600-pixel map over a 30 ft
                    // roof gives pixel 20.
                    Color expected = ((Bitmap)heatmap).GetPixel((int)(heatmap.Width / roof.Width), (int)(heatmap.Height / roof.Height));
                    // The ARGB values are compared because Color equality also compares whether a
                    // colour is named.
                    Assert.Equal(expected.ToArgb(), drawn.ToArgb());
                }
            }
        }

        [Fact]
        public void ZoneLabelConfirmedWithReturnIsKeptAndTheEditorTakesTheDeleteKey()
        {
            using (Window window = Window.Open())
            {
                LayOutModules(window);
                RoofSizeControl panel = window.Navigate<RoofSizeControl>("btnRoofProperties");
                Button(panel, "Add Rectangular Zone").PerformClick();
                // A drag that starts and ends at one point acts as a click. It places the zone and
                // opens its label box in the editor.
                window.Drag(new PointF(5, 5), new PointF(5, 5));
                TextBox label = Descendants(window.Find<SolarTargetControl>("solarTargetControl1")).OfType<TextBox>().Single();
                // As Mono does, the box raises LostFocus again as its window goes (here at most 10
                // times, where Mono runs out of stack).
                int raised = 0;
                // Every call is counted, including the ones past the cap, so the count shows how
                // often the handle went.
                label.HandleDestroyed += (sender, e) => { if (raised++ < 10) Invoke(label, "OnLostFocus", System.EventArgs.Empty); };
                label.Text = "Chimney";
                Press(label, Keys.Return);
                window.Settle();

                // Return destroys the box exactly once. A second destruction would make this 2.
                Assert.Equal(1, raised);
                Assert.True(label.IsDisposed);
                Assert.Equal("Chimney", Assert.Single(window.Form.SolarTarget.SaveData.NoModuleZones).Text);
                SolarTargetSaveData target = window.Form.SolarTarget.SaveData;
                int all = target.PanelLocations.Count;
                window.Navigate<NavPanelControl>("btnModules");
                RectangleF roof = window.Presenter.WorkspaceBoundsInCm;
                // This boxes the right half of the roof, from its top edge down.
                window.Drag(new PointF(roof.Width / 2, 1), new PointF(roof.Width - 1, roof.Height - 1));
                int selected = target.PanelLocations.Count(p => p.Selected);
                Assert.True(selected >= 2, $"{selected} modules selected");

                // The key goes to whichever control has focus. Single fails unless exactly one
                // control, which should be the editor, holds focus once the label is gone.
                Press(Descendants(window.Form).Single(c => c.Focused), Keys.Delete);
                window.Settle();

                Assert.Equal(all - selected, target.PanelLocations.Count);
            }
        }
    }
}
