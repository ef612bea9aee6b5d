/*
 * Exercises the cropping, resizing, tracing and adjusting controls by drawing synthetic bitmaps
 * and driving the controls with raised mouse and key events. Each test builds its control and
 * calls SetImage before any other interaction. It then reads back crop rectangles, reference
 * points, traced regions or elevations. The private Click, Mouse and Invoke helpers reach the
 * controls' protected On* handlers through reflection, so no window or message loop is needed.
 * TracedFisheye gives two tests the same three-point trace on a 440-pixel fisheye cropped to a
 * 400-pixel circle.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BrinoTra.Controls;
using BrinoTra.Types;
using BrinoTra.Types.ImageProcessing;
using Xunit;

namespace SiteSurvey.Tests
{
    public class ControlsTests
    {
        // A dark square centred in a light window twice its size, balanced left/right and top/bottom.
        private const string LevelMarkerCascade = @"<opencv_storage><cascade type_id=""opencv-haar-classifier""><size>20 20</size><stages>
<_><trees><_><_><feature><rects><_>0 0 20 20 -1.</_><_>5 5 10 10 4.</_></rects><tilted>0</tilted></feature><threshold>-1.2</threshold><left_val>1.</left_val><right_val>0.</right_val></_></_></trees><stage_threshold>0.5</stage_threshold></_>
<_><trees><_><_><feature><rects><_>0 0 10 20 -1.</_><_>10 0 10 20 1.</_></rects><tilted>0</tilted></feature><threshold>0.1</threshold><left_val>1.</left_val><right_val>0.</right_val></_></_></trees><stage_threshold>0.5</stage_threshold></_>
<_><trees><_><_><feature><rects><_>0 0 10 20 -1.</_><_>10 0 10 20 1.</_></rects><tilted>0</tilted></feature><threshold>-0.1</threshold><left_val>0.</left_val><right_val>1.</right_val></_></_></trees><stage_threshold>0.5</stage_threshold></_>
<_><trees><_><_><feature><rects><_>0 0 20 10 -1.</_><_>0 10 20 10 1.</_></rects><tilted>0</tilted></feature><threshold>0.1</threshold><left_val>1.</left_val><right_val>0.</right_val></_></_></trees><stage_threshold>0.5</stage_threshold></_>
<_><trees><_><_><feature><rects><_>0 0 20 10 -1.</_><_>0 10 20 10 1.</_></rects><tilted>0</tilted></feature><threshold>-0.1</threshold><left_val>0.</left_val><right_val>1.</right_val></_></_></trees><stage_threshold>0.5</stage_threshold></_>
</stages></cascade></opencv_storage>";

        [Fact]
        public void CropMarksAndLevelAreFoundOnAFisheyeWithABlueRing()
        {
            // The cascade is written into the machine-wide LevelCascades folder before SetImage
            // runs, and the finally block removes it even when an assertion fails.
            string folder = Path.Combine(GeneralHelpers.GetMachineWideAppDataDirectory(), "LevelCascades");
            string cascadeFile = Path.Combine(folder, "SiteSurveyTestsLevelMarker.xml");
            Directory.CreateDirectory(folder);
            File.WriteAllText(cascadeFile, LevelMarkerCascade);
            try
            {
                using (var fisheye = new Bitmap(800, 600))
                using (var control = new CroppingControl())
                {
                    // Ring of outer radius 260 around (400, 300); a 16-pixel level marker at its centre.
                    using (Graphics g = Graphics.FromImage(fisheye))
                    using (var ringBlue = new SolidBrush(Color.FromArgb(0, 128, 255)))
                    {
                        g.Clear(Color.Black);
                        // The blue disc spans x 140..660 and y 40..560, and the white disc inside
                        // it is 16 pixels in on every side. That leaves a ring 16 pixels thick, so
                        // the expected crop edges are 140, 660, 40 and 560, each asserted within 6
                        // pixels.
                        g.FillEllipse(ringBlue, 140, 40, 520, 520);
                        g.FillEllipse(Brushes.White, 156, 56, 488, 488);
                        // The marker covers 392..408 on both axes and is centred on (400, 300),
                        // which the LevelCenter asserts check within 2 pixels.
                        g.FillRectangle(Brushes.Black, 392, 292, 16, 16);
                    }

                    control.SetImage(fisheye, 1f, false);

                    RectangleF crop = control.GetSkewAdjustedCropMarkRectangle();
                    Assert.InRange(crop.Left, 134, 146);
                    Assert.InRange(crop.Right, 654, 666);
                    Assert.InRange(crop.Top, 34, 46);
                    Assert.InRange(crop.Bottom, 554, 566);
                    Assert.InRange(control.LevelCenter.X, 398, 402);
                    Assert.InRange(control.LevelCenter.Y, 298, 302);

                    // A clear blue sky inside the ring makes one blue run with it; the edges still fall on the ring.
                    using (Graphics g = Graphics.FromImage(fisheye))
                    {
                        g.FillEllipse(Brushes.SkyBlue, 156, 56, 488, 488);
                        g.FillRectangle(Brushes.Black, 392, 292, 16, 16);
                    }

                    control.SetImage(fisheye, 1f, false);

                    crop = control.GetSkewAdjustedCropMarkRectangle();
                    // Left and top may now land anywhere from the ring's outer edge (140, 40) to
                    // its inner edge (156, 56), so those ranges widen inward only; right and
                    // bottom keep their 6-pixel bounds.
                    Assert.InRange(crop.Left, 140, 156);
                    Assert.InRange(crop.Right, 654, 666);
                    Assert.InRange(crop.Top, 40, 56);
                    Assert.InRange(crop.Bottom, 554, 566);
                }
            }
            finally
            {
                File.Delete(cascadeFile);
                // The folder is removed only when it is empty, so any other cascades kept there
                // survive the test.
                if (!Directory.EnumerateFileSystemEntries(folder).Any())
                    Directory.Delete(folder);
            }
        }

        [Fact]
        public void CropMarksMoveWithoutACropChangedHandler()
        {
            using (var photo = new Bitmap(800, 400))
            using (var control = new CroppingControl { Size = new Size(400, 200) })
            {
                // An 800x400 photo in a 400x200 control gives 2 image pixels per control pixel,
                // which every expected value below depends on.
                control.SetImage(photo, 1f, false);

                // The left crop mark starts selected; one arrow step is one control pixel.
                Invoke(control, "OnKeyDown", new KeyEventArgs(Keys.Right));
                // One control pixel at scale 2 moves the left edge from 0 to 2 image pixels.
                Assert.Equal(2, control.GetSkewAdjustedCropMarkRectangle().Left, 3);

                // Drag the right crop mark 20 control pixels inward and let go.
                Mouse(control, "Down", new PointF(400, 100));
                Mouse(control, "Move", new PointF(380, 100));
                Mouse(control, "Up", new PointF(380, 100));
                // The press at x 400 is the control's right edge, where the right mark sits.
                // Twenty control pixels inward at scale 2 is 40 image pixels, so the right edge
                // becomes 800 - 40 = 760.
                Assert.Equal(760, control.GetSkewAdjustedCropMarkRectangle().Right, 3);
            }
        }

        [Fact]
        public void ResetReferencePointsPutsTheCompassOnItsCircleAroundTheCentre()
        {
            using (var fisheye = new Bitmap(440, 440))
            using (var resizer = new ImageResizer())
            {
                // The cropping page found the level 20 pixels right of and above the crop's centre.
                resizer.SetImage(fisheye, new RectangleF(20, 20, 400, 400), new PointF(240, 200));
                Assert.Equal(240, resizer.GetLevelPoint().X, 3);

                // The reset link puts the level back at the centre and the compass 0.45 * 400 below it.
                resizer.ResetReferencePoints();
                PointF level = resizer.GetLevelPoint();
                PointF compass = resizer.GetCompassPoint();
                // The crop spans 20..420 on each axis, so its centre is (220, 220). The compass
                // then lands at y 220 + 180 = 400.
                Assert.Equal(220, level.X, 3);
                Assert.Equal(220, level.Y, 3);
                Assert.Equal(220, compass.X, 3);
                Assert.Equal(400, compass.Y, 3);
            }
        }

        [Fact]
        public void TracedObstructionAndDeciduousAreaHoldTheirPoints()
        {
            using (DiagramTracer tracer = TracedFisheye())
            {
                // These bounds match the tracer's 400x400 client area, in which the trace's points
                // were clicked.
                var bounds = new RectangleF(0, 0, 400, 400);
                using (Region obstruction = tracer.GetRegion(bounds, tracer.ShadeDataPoints))
                {
                    // Each click becomes one data point, three in all. With the zenith at (200,
                    // 200) and the middle point at y 110, y 60 lies beyond the trace and y 150
                    // inside it.
                    Assert.Equal(3, tracer.DataPointCount);
                    Assert.True(obstruction.IsVisible(200, 60), "between the trace and the horizon");
                    Assert.False(obstruction.IsVisible(200, 150), "between the zenith and the trace");
                }

                tracer.DisplayDeciduousAreas = true;
                // With deciduous editing on, the clicks that follow build an area rather than
                // trace points.
                tracer.DeciduousRegionState(true);
                Click(tracer, 170, 60);
                Click(tracer, 230, 60);
                Click(tracer, 200, 30);
                // The fourth click repeats the first point (170, 60), and the area then holds all
                // four clicks, the repeated point included.
                Click(tracer, 170, 60);
                Assert.Equal(4, tracer.DeciduousAreas.Areas.Single().Count);

                // The point (200, 50) lies inside the triangle (170, 60), (230, 60), (200, 30) and
                // selects area 0. The point (200, 150) lies outside every area and clears the
                // selection to -1.
                Click(tracer, 200, 50);
                Assert.Equal(0, tracer.DeciduousAreas.SelectedArea);
                Click(tracer, 200, 150);
                Assert.Equal(-1, tracer.DeciduousAreas.SelectedArea);
            }
        }

        [Fact]
        public void TabThenDeleteOnAnEmptyTraceLeavesItEmpty()
        {
            using (var tracer = new DiagramTracer { DrawCurve = true, DrawRegion = false, Size = new Size(400, 400) })
            using (var photo = new Bitmap(440, 440))
            {
                tracer.ReferencePointOptions = ReferencePointOptions.Disabled;
                tracer.SetImage(photo, 1f, true);
                // With no points traced, Tab has nothing to select, and the following Delete must
                // neither fail nor create anything, so the count stays 0.
                Invoke(tracer, "OnKeyDown", new KeyEventArgs(Keys.Tab));
                Invoke(tracer, "OnKeyDown", new KeyEventArgs(Keys.Delete));
                Assert.Equal(0, tracer.DataPointCount);
            }
        }

        [Fact]
        public void ImageAsWideAsTheTracerKeepsItsShape()
        {
            using (var tracer = new DiagramTracer { Size = new Size(400, 300) })
            using (var photo = new Bitmap(400, 200))
            {
                tracer.SetImage(photo, 1f, true);
                // The width gives a scale of 400/400 = 1, and the 200-high image fits the 300-high
                // control. The image therefore keeps 400x200 and sits at the top, with Y 0 rather
                // than centred.
                Assert.Equal(new RectangleF(0, 0, 400, 200), tracer.GetScaledClippingRectangle(tracer.ClientRectangle));
            }
        }

        [Fact]
        public void SurveyMovedTowardAMarkedObstructionSeesItHigher()
        {
            using (DiagramTracer tracer = TracedFisheye())
            using (var adjustor = new DiagramTracerAdjustor { DistanceUnits = "Feet", DrawCurve = true, DrawRegion = false })
            {
                // This is the middle clicked point (200, 110), the highest of the three. It is
                // kept in a variable so its Elevation can be read after each move.
                var top = tracer.ShadeDataPoints[1];
                tracer.ConvertFisheyeToRectilinear(37.77);
                adjustor.ReferencePointOptions = ReferencePointOptions.Disabled;
                adjustor.Size = tracer.Image.Size;
                // The adjustor takes the converted image's size and is then initialised from the
                // tracer. Both steps must come before the drag below, which locates trace points
                // through the adjustor.
                adjustor.Initializer(tracer);

                // Drag along the trace from its first point to its last, then type the distance.
                PointF from = adjustor.GetDataPointUnscaled(tracer.ShadeDataPoints.First());
                PointF to = adjustor.GetDataPointUnscaled(tracer.ShadeDataPoints.Last());
                Mouse(adjustor, "Down", from);
                Mouse(adjustor, "Move", to);
                Mouse(adjustor, "Up", to);
                // The drag leaves exactly one TextBox for the distance. Return accepts the typed
                // 20, which must then appear as an obstruction region at distance 20.
                TextBox distance = adjustor.Controls.OfType<TextBox>().Single();
                distance.Text = "20";
                Invoke(distance, "OnKeyDown", new KeyEventArgs(Keys.Return));
                Assert.Contains(adjustor.ShadeDistanceInfo.DistanceObstructionRegions, r => r.Distance == 20);

                double elevation = top.Elevation;
                Assert.InRange(elevation, 40, 50);
                // Moving 25 toward an obstruction 20 away would pass it, so the move is refused,
                // no point moves and the elevation stays as it was.
                Assert.Equal(MoveSurveyStatus.CollisionForward, adjustor.MoveSurvey(0, 25, 0));
                Assert.False(adjustor.ShadeDistanceInfo.MovedDataPoints);
                Assert.Equal(elevation, top.Elevation, 6);
                // The obstruction's height follows from its elevation at distance 20; at 45
                // degrees that is 20 * tan 45 = 20.
                double height = 20 * Math.Tan(elevation * Math.PI / 180);
                Assert.Equal(MoveSurveyStatus.OK, adjustor.MoveSurvey(0, 5, 0));
                // After moving 5 closer the obstruction is 15 away, so with height 20 the new
                // elevation is atan2(20, 15), about 53.13 degrees.
                Assert.Equal(Math.Atan2(height, 15) * 180 / Math.PI, top.Elevation, 3);

                // ResetSurvey must put the points back to their traced elevation.
                adjustor.ResetSurvey();
                Assert.Equal(elevation, top.Elevation, 6);
            }
        }

        // The wizard's tracer page: a fisheye cropped to 400x400, three points clicked above the level.
        private static DiagramTracer TracedFisheye()
        {
            var tracer = new DiagramTracer { DrawCurve = true, DrawRegion = false, Size = new Size(400, 400) };
            tracer.ReferencePointOptions = ReferencePointOptions.Disabled;
            tracer.ImageType = ImageType.Fisheye;
            using (var fisheye = new Bitmap(440, 440))
            {
                using (Graphics g = Graphics.FromImage(fisheye))
                {
                    g.Clear(Color.Black);
                    g.FillEllipse(Brushes.SkyBlue, 20, 20, 400, 400);
                }
                tracer.SetImage(fisheye, 1f, true);
            }
            tracer.SetReferenceDistance(400);
            // This rectangle matches the sky circle drawn at 20..420, so control point (200, 200)
            // is its centre, where the zenith lies.
            tracer.ClippingRectangle = new RectangleF(20, 20, 400, 400);
            tracer.ApplyCircularMask = true;
            // The three clicks, left of, above and right of the centre, become the trace's shade
            // data points.
            Click(tracer, 110, 130);
            Click(tracer, 200, 110);
            Click(tracer, 290, 130);
            return tracer;
        }

        // The controls work from mouse and key events; these raise them as Windows Forms would.
        private static void Click(Control control, float x, float y)
        {
            // Down and Up fall at one point with no Move between them, so the control gets a click
            // rather than a drag.
            Mouse(control, "Down", new PointF(x, y));
            Mouse(control, "Up", new PointF(x, y));
        }

        private static void Mouse(Control control, string action, PointF at)
        {
            // Coordinates are rounded to whole pixels because MouseEventArgs takes integers. Each
            // event is a single left-button press with no wheel delta.
            Invoke(control, "OnMouse" + action, new MouseEventArgs(MouseButtons.Left, 1, (int)Math.Round(at.X), (int)Math.Round(at.Y), 0));
        }

        private static void Invoke(Control control, string handler, EventArgs e)
        {
            // GetMethod on Control finds the protected On* method, and invoking it dispatches
            // virtually, so a derived control's override handles the event.
            typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { e });
        }
    }
}
