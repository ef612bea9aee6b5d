using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BradaVik;
using BrinoTra.Controls;
using BrinoTra.Types.ImageProcessing;
using DevExpress.XtraEditors;
using RM.NonPresenterForms.TraceWizard;
using RM.WinForm.Controls.StackNavigator;
using Xunit;

namespace SiteSurvey.Tests
{
    public partial class MainWindowTests
    {
        [Fact]
        public void SkylineTracedAt45DegreesGivesHorizonAnglesNear45()
        {
            using (Window window = Window.Open())
            {
                RoofImage survey = TraceSkyline(window, wizard => { });
                Assert.All(survey.AzimuthDataCollection.Where(a => Math.Abs(a.AzimuthAngle) <= 110), a => Assert.InRange(a.AltitudeAngle, 44, 46));
            }
        }

        [Fact]
        public void SkylineSteppedFrom40To10DegreesGivesBothElevationsBesideTheStep()
        {
            using (Window window = Window.Open())
            {
                RoofImage survey = TraceSkyline(window, wizard => { }, azimuth => azimuth <= 0 ? 40 : 10);
                Assert.InRange(survey.AzimuthDataCollection.Single(a => a.AzimuthAngle == 0).AltitudeAngle, 39, 41);
                Assert.InRange(survey.AzimuthDataCollection.Single(a => a.AzimuthAngle == 20).AltitudeAngle, 9, 11);
            }
        }

        [Fact]
        public void DistanceSetOnTheDistancePageMovesTheSurvey()
        {
            using (Window window = Window.Open())
            {
                RoofImage survey = TraceSkyline(window, wizard =>
                {
                    Find<SpinEdit>(wizard, "udForwardBackward").Value = 5;
                    Find<SimpleButton>(wizard, "btnAdjustShade").PerformClick();
                });
                Assert.True(survey.ShadeDistanceInfo.MovedDataPoints);
                // 5 ft south toward a skyline 20 ft away and 20 ft high: atan(20 / 15).
                Assert.InRange(survey.AzimuthDataCollection.Single(a => a.AzimuthAngle == 0).AltitudeAngle, 51, 55);
            }
        }

        [Fact]
        public void AutoAdjustMakesAdjustedSurveysOfAPlacedSurvey()
        {
            using (Window window = Window.Open())
            {
                RoofImage survey = TraceSkyline(window, wizard => { });
                AutoAdjust(window);
                Assert.NotEmpty(window.Presenter.CurrentDesign.AutoAdjustedSurveys);
                Assert.All(window.Presenter.CurrentDesign.AutoAdjustedSurveys, s => Assert.NotNull(s.RoofImage));

                // A survey with no rectilinear trace to move gets no adjusted surveys.
                CheckEdit autoAdjust = Find<CheckEdit>(window.Navigate<SurveyManager>("btnShading"), "chkAutoAdjust");
                autoAdjust.Checked = false;
                window.Settle();
                survey.RectilinearData = null;
                autoAdjust.Checked = true;
                window.Settle();
                Assert.Empty(window.Presenter.CurrentDesign.AutoAdjustedSurveys);
            }
        }

        [Fact]
        public void SurveyTracedWithoutDeciduousAreasLeavesAnotherSurveysDeciduousSeason()
        {
            using (Window window = Window.Open())
            {
                // A tree drawn as three points above the skyline, closed on its first point.
                RoofImage tree = TraceSkyline(window, wizard => { }, deciduous: tracer =>
                {
                    foreach (var (azimuth, elevation) in new[] { (-40, 50), (-20, 50), (-30, 70), (-40, 50) })
                        Click(tracer, "Down", Rectilinear.Point(azimuth, elevation), "Up");
                });
                TraceSkyline(window, wizard => { });
                AutoAdjust(window);
                Assert.NotEmpty(window.Presenter.CurrentDesign.AutoAdjustedSurveys);

                // Edited from a new design and finished unchanged, OK to the other designs' warning.
                MenuItem(window, "&Designs", "&Add Design").PerformClick();
                window.Settle();
                window.Find<ListBoxControl>("lstSurveys").SelectedItem = tree.Key;
                window.Answering(() => window.Find<SimpleButton>("btnEditSurvey").PerformClick(),
                    dialog => dialog.DialogResult = DialogResult.OK,
                    dialog => dialog.BeginInvoke((Action)(() => { for (int page = 0; page < 5; page++) Find<SimpleButton>(dialog, "btnNext").PerformClick(); })));
                window.Settle();
                Assert.NotEmpty(window.Presenter.RoofReport.Surveys[tree.Key].DeciduousShadeArea.Areas);
            }
        }

        /// <summary>
        /// As the user on the survey manager: the first survey of the list placed a quarter of the
        /// way into the roof, then auto-adjust ticked.
        /// </summary>
        private static void AutoAdjust(Window window)
        {
            SurveyManager manager = window.Navigate<SurveyManager>("btnShading");
            Find<ListBoxControl>(manager, "lstSurveys").SelectedIndex = 0;
            PointF[] corners = window.Presenter.CurrentDesign.SolarTargetSaveData.CornerPoints.Select(c => c.Point).ToArray();
            var place = new PointF(corners[0].X + (corners[2].X - corners[0].X) / 4, corners[0].Y + (corners[2].Y - corners[0].Y) / 4);
            window.Drag(place, place);
            Find<CheckEdit>(manager, "chkAutoAdjust").Checked = true;
            window.Settle();
        }

        /// <summary>
        /// As the user with a fisheye photo of a skyline 45 degrees high all round, named after the
        /// number of surveys so far: the survey manager's Add, the photo chosen in the open dialog,
        /// then through the trace wizard with the crop and calibration as found (yes to both
        /// warnings), the skyline as the tracer page shows it clicked every 20 degrees of azimuth
        /// (or at the given elevations), on the deciduous page `deciduous` done on the tracer, and
        /// on the distance page the trace dragged along and given a distance of 20 ft, then `move`
        /// before the survey is made.
        /// </summary>
        private RoofImage TraceSkyline(Window window, Action<CreateTraceForm> move, Func<int, int> skyline = null, Action<DiagramTracer> deciduous = null)
        {
            string photo = Path.Combine(_folder, "Skyline" + window.Presenter.RoofReport.Surveys.Count + ".png");
            using (var image = new Bitmap(600, 600))
            {
                using (Graphics g = Graphics.FromImage(image))
                {
                    // The sky circle fills the photo as cropped: ground to the horizon, sky above
                    // 45 degrees (0.4175 * (1 - 0.459) of the crop height from the level).
                    g.Clear(Color.Black);
                    g.FillEllipse(Brushes.DarkOliveGreen, 50, 50, 500, 500);
                    g.FillEllipse(Brushes.SkyBlue, 164, 164, 272, 272);
                }
                image.Save(photo);
            }

            SurveyManager manager = window.Navigate<SurveyManager>("btnShading");
            Action<Form> yes = dialog => dialog.DialogResult = DialogResult.Yes;
            window.Answering(() => Find<SimpleButton>(manager, "btnAddSurvey").PerformClick(),
                dialog => dialog.BeginInvoke((Action)(() => ChooseFile(dialog, photo))),
                // Driven from the wizard's own message loop, so its warnings get the answers after;
                // a failure closes it.
                dialog => dialog.BeginInvoke((Action)(() =>
                {
                    try { Trace((CreateTraceForm)dialog, move, skyline ?? (azimuth => 45), deciduous); }
                    catch { dialog.DialogResult = DialogResult.Cancel; throw; }
                })),
                yes, yes);
            window.Settle();
            return window.Presenter.RoofReport.Surveys[photo];
        }

        private static void Trace(CreateTraceForm wizard, Action<CreateTraceForm> move, Func<int, int> skyline, Action<DiagramTracer> deciduous)
        {
            SimpleButton next = Find<SimpleButton>(wizard, "btnNext");
            next.PerformClick();
            next.PerformClick();
            DiagramTracer tracer = Descendants(wizard).OfType<DiagramTracer>().Single();
            // The photo's skyline as shown: sky just above 45 degrees, ground just below.
            Assert.Equal(new[] { Color.SkyBlue.ToArgb(), Color.DarkOliveGreen.ToArgb() },
                new[] { 46, 44 }.Select(e => Rectilinear.Point(0, e)).Select(p => ((Bitmap)tracer.Image).GetPixel((int)p.X, (int)p.Y).ToArgb()));
            for (int azimuth = -120; azimuth <= 120; azimuth += 20)
                Click(tracer, "Down", Rectilinear.Point(azimuth, skyline(azimuth)), "Up");
            next.PerformClick();
            deciduous?.Invoke(tracer);
            next.PerformClick();

            var adjustor = Descendants(wizard).OfType<DiagramTracerAdjustor>().Single();
            Click(adjustor, "Down", adjustor.GetDataPointUnscaled(0), "Move");
            Click(adjustor, "Move", adjustor.GetDataPointUnscaled(adjustor.ShadeDistanceInfo.ShadeDataPoints.Count - 1), "Up");
            TextBox distance = adjustor.Controls.OfType<TextBox>().Single();
            distance.Text = "20";
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(distance, new object[] { new KeyEventArgs(Keys.Return) });
            move(wizard);
            next.PerformClick();
        }

        // Mouse events at a point of the control's image, as Windows Forms raises them.
        private static void Click(BasePathfinderControl control, string first, PointF imagePoint, string second)
        {
            float scale = control.GetScaleFactor(control.Bounds);
            var e = new MouseEventArgs(MouseButtons.Left, 1, (int)Math.Round(imagePoint.X / scale), (int)Math.Round(imagePoint.Y / scale), 0);
            foreach (string action in new[] { first, second })
                typeof(Control).GetMethod("OnMouse" + action, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { e });
        }
    }
}
