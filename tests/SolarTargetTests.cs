/*
 * Tests the roof layout editor: automatic layout inside setbacks and around a no-module zone,
 * deletion with undo and redo, moving selected modules to an inverter string, saving and reopening
 * a design file, and a sloped lower edge. Each test builds a Designer, which joins a
 * SingleSolarTarget to a DesignTask and to a small host control. The tests drive the target with
 * mouse events whose feet are turned into control pixels. Module additions and deletions reach the
 * design's equipment through PanelChanged, and string numbers come back through the
 * InverterInformationRequest handler. Each test instance gets its own temporary folder for saved
 * files, which Dispose deletes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BradaVik;
using BradaVik.SolarTarget;
using BrinoTra.Controls;
using BrinoTra.Plugin.Types;
using BrinoTra.Types;
using BrinoTra.Types.Serialization;
using Xunit;

namespace SiteSurvey.Tests
{
    public class SolarTargetTests : IDisposable
    {
        // A 40 by 24 ft roof with 2 ft setbacks all round leaves 36 by 20 ft. Modules are 3 by
        // 5.5 ft, upright, 0.5 ft apart across the roof and 1 ft apart up it, so three rows of ten
        // fit inside the setbacks.
        private static readonly RectangleF Roof = new RectangleF(0, 0, 40, 24);
        /// <summary>
        /// Ten modules across take 10·3 + 9·0.5 = 34.5 ft of the 36, while eleven would need 38.
        /// Three rows up take 3·5.5 + 2·1 = 18.5 ft of the 20, while four would need 25.
        /// </summary>
        private static readonly RoofSetbacks Setbacks = new RoofSetbacks(2, 2, 2, 2);
        private static readonly RectangleF InsideSetbacks = RectangleF.FromLTRB(2, 2, 38, 22);

        // A new zone is 3 by 3 ft. Placed here, it blocks only the middle row, over the 5th and
        // 6th module places.
        private static readonly PointF ZoneTopLeft = new PointF(18.5f, 10.5f);

        /// <summary>
        /// A unique name keeps repeated or parallel runs from sharing files. The constructor
        /// creates the folder and Dispose deletes it with its contents.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "SolarTargetTests-" + Guid.NewGuid().ToString("N"));

        public SolarTargetTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void AutoLayoutFillsTheRoofInsideTheSetbacksAndAroundTheZone()
        {
            using (Designer designer = Designer.New())
            {
                // The zone is placed before layout so the layout has to go around it.
                designer.PlaceZone(ZoneTopLeft);
                designer.DoLayout();

                var zone = new RectangleF(ZoneTopLeft, new SizeF(3, 3));
                List<RectangleF> modules = designer.Target.SaveData.PanelLocations.Select(p => p.Panel).ToList();
                // The rows lie 2–7.5, 8.5–14 and 15–20.5 ft down, so the zone's 10.5–13.5 meets
                // only the middle row. Across, the 5th and 6th places (16–19 and 19.5–22.5 ft)
                // meet its 18.5–21.5. This leaves 30 − 2 = 28 modules.
                Assert.Equal(30 - 2, modules.Count);
                // Inside allows 0.001 ft of float error where a module sits flush with a setback.
                Assert.All(modules, m => Assert.True(Inside(InsideSetbacks, m), $"{m} is not inside the setbacks"));
                Assert.All(modules, m => Assert.False(m.IntersectsWith(zone), $"{m} is on the zone"));
                // Every pair is checked once, with j after i.
                for (int i = 0; i < modules.Count; i++)
                    for (int j = i + 1; j < modules.Count; j++)
                        Assert.False(modules[i].IntersectsWith(modules[j]), $"{modules[i]} overlaps {modules[j]}");
                // The design's count follows the target's modules through the Add branch of
                // PanelChanged.
                Assert.Equal(28, designer.Design.EquipmentCollection.GetModuleCount());
            }
        }

        [Fact]
        public void DeletedModulesComeBackWithUndoAndGoAgainWithRedo()
        {
            using (Designer designer = Designer.New())
            {
                designer.DoLayout();
                // Positions and string labels are snapshotted by module id so the state after undo
                // can be compared with the exact state before the delete.
                Dictionary<Guid, RectangleF> laidOut = designer.Layout();
                Dictionary<Guid, string> strings = designer.Strings();

                // The bottom row (15 to 20.5 ft down the roof) is boxed with the mouse and deleted.
                designer.Target.ViewMode = SolarTargetViewMode.EditModules;
                // The box from 14.5 to 23 ft down takes in the bottom row (15–20.5) but not the
                // middle row, which ends at 14. From 1 to 39 ft across it covers all ten columns.
                designer.Drag(new PointF(1, 14.5f), new PointF(39, 23));
                designer.Target.HandleKeyDelete();
                Dictionary<Guid, RectangleF> afterDelete = designer.Layout();
                // Removing the bottom row's 10 modules from 30 leaves 20. The design drops to 20
                // through the Delete branch of PanelChanged.
                Assert.Equal(20, afterDelete.Count);
                Assert.All(afterDelete.Values, m => Assert.True(m.Bottom < 15, $"{m} is in the bottom row"));
                Assert.Equal(20, designer.Design.EquipmentCollection.GetModuleCount());

                // Undo must bring back the same ids, positions and strings. The UndoStateEvent
                // handler then holds a redo text.
                designer.Target.Undo();
                Assert.Equal(laidOut, designer.Layout());
                Assert.Equal(strings, designer.Strings());
                Assert.NotNull(designer.RedoText);

                // Redo must repeat the delete exactly, in both the target and the design.
                designer.Target.Redo();
                Assert.Equal(afterDelete, designer.Layout());
                Assert.Equal(20, designer.Design.EquipmentCollection.GetModuleCount());
            }
        }

        [Fact]
        public void SelectedModulesAreAssignedToTheChosenInverterString()
        {
            using (Designer designer = Designer.New())
            {
                // Ten modules in the top row, two at the left of the second; strings take six each.
                designer.DoLayout(12);
                List<PanelLocation> modules = designer.Target.SaveData.PanelLocations;
                string[] sixAndSix = Enumerable.Repeat("1-1", 6).Concat(Enumerable.Repeat("1-2", 6)).ToArray();
                Assert.Equal(sixAndSix, designer.StringsInOrder());

                // As PanelPositionControl: the selected modules go to the string picked in its list.
                designer.Target.ViewMode = SolarTargetViewMode.EditModules;
                // The box from (1, 8) to (10, 15) takes the two second-row modules, which lie
                // 8.5–14 ft down and 2–8.5 ft across. It takes nothing from the top row, which
                // ends at 7.5 ft down.
                designer.Drag(new PointF(1, 8), new PointF(10, 15));
                InverterCharacteristics inverter = Assert.Single(designer.Design.AllInverters);
                // The cloned selection moves to the inverter's first string, which the design
                // reports as 1-1.
                designer.Task.RoofReport.MoveToNewInverterString(inverter.InverterStrings[0],
                    designer.Target.SaveData.ClonedSelectedPanelLocations);

                // The expected order is six 1-1, four 1-2, then the two moved modules as 1-1.
                string[] moved = sixAndSix.Take(10).Concat(new[] { "1-1", "1-1" }).ToArray();
                Assert.Equal(moved, designer.StringsInOrder());
                // The inverter view colours the modules by the string the design gives them.
                designer.Target.ViewMode = SolarTargetViewMode.EditInverters;
                using (Bitmap view = designer.Paint())
                {
                    // Module 0 is on string 1 and module 6 on string 2, so their fills differ.
                    // Module 10 now matches module 0, and module 9, still on string 2, matches
                    // module 6.
                    Color first = designer.FillColour(view, modules[0]), second = designer.FillColour(view, modules[6]);
                    Assert.NotEqual(first, second);
                    Assert.Equal(first, designer.FillColour(view, modules[10]));
                    Assert.Equal(second, designer.FillColour(view, modules[9]));
                }
            }
        }

        [Fact]
        public void LayoutIsSavedWithTheDesignFileAndReadBack()
        {
            string file = Path.Combine(_folder, "Layout.sprd");
            using (Designer designer = Designer.New())
            {
                designer.PlaceZone(ZoneTopLeft);
                designer.DoLayout();
                designer.PlaceSurvey("South wall", new PointF(20, 23));
                // As DesignPresenter.SaveReport.
                Assert.True(designer.Task.SaveReport(file, new Version(2, 1, 0), out string error, true), error);

                // A fresh Designer loads the file and gives the design's save data to a new
                // target. Every check below therefore compares what was saved with what was read.
                using (Designer reopened = Designer.Open(file))
                {
                    SolarTargetSaveData saved = designer.Target.SaveData, read = reopened.Target.SaveData;
                    // The bounds come back as the same 40 by 24 rectangle the workspace was
                    // created with.
                    Assert.Equal(Roof, read.WorkspaceBoundsInCmUnits);
                    Assert.Equal(MeasurementUnits.Feet, read.MeasurementUnits);
                    Assert.Equal(saved.PanelSizeInCmUnits, read.PanelSizeInCmUnits);
                    Assert.Equal(saved.CornerPoints.Select(c => c.Point), read.CornerPoints.Select(c => c.Point));
                    Assert.Equal(Setbacks, read.RoofSetbacks);
                    // The 0.5 and 1 ft spacing that DoLayout stored on the design's save data must
                    // survive the file.
                    Assert.Equal(new[] { 0.5f, 1f }, new[] { read.ModuleSpacing.Horizontal, read.ModuleSpacing.Vertical });
                    NoModuleZone zone = Assert.Single(read.NoModuleZones);
                    Assert.Equal(NoModuleZoneType.Rectangular, zone.NoModuleZoneType);
                    Assert.Equal(new RectangleF(ZoneTopLeft, new SizeF(3, 3)), zone.BoundingRectangle);
                    Assert.Equal(designer.Layout(), reopened.Layout());
                    Assert.Equal(new Dictionary<string, PointF> { ["South wall"] = new PointF(20, 23) }, read.SurveyLocations);
                    Assert.Equal(designer.Strings(), reopened.Strings());
                    // Every module in the equipment, and the design's module template, must keep
                    // its 3 by 5.5 ft size to three decimal places.
                    Assert.All(reopened.Design.EquipmentCollection.PanelCollection.Append(reopened.Design.PanelCharacteristics), m =>
                    {
                        Assert.Equal(3, m.WidthFeet, 3);
                        Assert.Equal(5.5, m.HeightFeet, 3);
                    });
                }

                // A file opened and saved again at once keeps its survey.
                string again = Path.Combine(_folder, "Layout again.sprd");
                // This second round trip opens and saves with a plain DesignTask and no target
                // attached. It checks that survey locations survive even when the editor never
                // touches the file.
                var opened = new DesignTask();
                Assert.True(opened.OpenReport(file, out string openError), openError);
                Assert.True(opened.SaveReport(again, new Version(2, 1, 0), out string saveError, true), saveError);
                using (Designer reopened = Designer.Open(again))
                {
                    Assert.Equal(new Dictionary<string, PointF> { ["South wall"] = new PointF(20, 23) }, reopened.Target.SaveData.SurveyLocations);
                }
            }
        }

        [Fact]
        public void AutoLayoutKeepsTheBottomSetbackFromASlopedLowerEdge()
        {
            using (Designer designer = Designer.New())
            {
                // As a design file gives the outline: corners listed anticlockwise, the lower
                // right cut off by an edge from (20, 24) up to (40, 8).
                var lower = new PointF(20, 24);
                var upper = new PointF(40, 8);
                // The corners go (0,0), (0,24), (20,24), (40,8), (40,0), so the edge from lower to
                // upper cuts off the bottom right of the 40 by 24 rectangle.
                designer.Target.SaveData.CornerPoints = new[] { new PointF(0, 0), new PointF(0, 24), lower, upper, new PointF(40, 0) }
                    .Select(p => new CornerPoint(p)).ToList();
                // Setbacks other than the default are passed. The assertion expects the 4 ft one
                // to hold along the sloped edge.
                designer.DoLayout(setbacks: new RoofSetbacks(1, 2, 4, 3));

                List<RectangleF> modules = designer.Target.SaveData.PanelLocations.Select(p => p.Panel).ToList();
                Assert.NotEmpty(modules);
                // Only each module's bottom right corner is measured. Against an edge running from
                // (20,24) up to (40,8), that corner is the one nearest the edge.
                Assert.All(modules, m => Assert.True(DistanceAbove(lower, upper, new PointF(m.Right, m.Bottom)) >= 4 - 0.01,
                    $"{m} is within 4 ft of the sloped edge"));
            }
        }

        // How far the point is from the line through a and b, on the side of the roof's inside.
        private static double DistanceAbove(PointF a, PointF b, PointF point)
        {
            // The cross product of b−a and point−a, divided by the length of b−a, gives a signed
            // distance. It is negated so points on the roof side come out positive. For a=(20,24),
            // b=(40,8) and the point (20,16): cross = 20·(−8) − (−16)·0 = −160, and √656 ≈ 25.6,
            // which gives about 6.25 ft.
            double cross = (b.X - a.X) * (point.Y - a.Y) - (b.Y - a.Y) * (point.X - a.X);
            return -cross / Math.Sqrt((b.X - a.X) * (b.X - a.X) + (b.Y - a.Y) * (b.Y - a.Y));
        }

        private static bool Inside(RectangleF area, RectangleF module)
        {
            // RectangleF is a struct, so Inflate widens only this copy of the area by 0.001 ft on
            // each side.
            area.Inflate(0.001f, 0.001f);
            return area.Contains(module);
        }

        /// <summary>
        /// The editor as NavAndEditorControl and DesignPresenter set it up: a target in a host
        /// control, its module changes passed to the design's equipment and its inverter questions
        /// answered from it, and the design keeping the target's own save data.
        /// </summary>
        private sealed class Designer : IDisposable
        {
            /// <summary>
            /// The task owns the report and design that the target's changes are passed to.
            /// </summary>
            public readonly DesignTask Task = new DesignTask();
            public readonly SingleSolarTarget Target = new SingleSolarTarget();
            /// <summary>
            /// The host gives the target a control and turns feet into pixels for the mouse
            /// helpers.
            /// </summary>
            private readonly TargetHost _host = new TargetHost();

            public string RedoText { get; private set; }

            public RoofDesign Design => Task.RoofReport.CurrentRoofDesign;

            private Designer()
            {
                // The target is created in the roof workspace before any handler is attached.
                _host.NewTarget(Target, Roof);
                Target.PanelChanged += PanelChanged;
                // The target asks for a module's inverter and string by id, and the design's
                // equipment answers through the out values.
                Target.InverterInformationRequest += (Guid panel, out int inverter, out int inverterString) =>
                    Design.EquipmentCollection.GetModuleDisplayIndexes(panel, out inverter, out inverterString);
                // Only the redo text is kept. It is non-null once undo has left something to redo.
                Target.UndoStateEvent += (undo, redo) => RedoText = redo;
            }

            /// <summary>
            /// A new design on the 40 by 24 ft roof, strung two strings of six modules to an
            /// inverter (as the presenter's InverterRestringEvent, ChangeAllPanelCharacteristics
            /// and InverterAddEvent).
            /// </summary>
            public static Designer New()
            {
                var designer = new Designer();
                designer.Task.InitializeReport();
                RoofReport report = designer.Task.RoofReport;
                // As DesignPresenter.InitBaseSaveDataOnlyIfNull.
                designer.Design.BaseSaveData = designer.Target.SolarTargetSaveData;
                // Two strings of six modules each, which later gives the 1-1 and 1-2 labels.
                report.RestringInverters(2, 6);
                PanelCharacteristics module = Module();
                designer.Design.ChangeAllModuleCharacteristics(module);
                // The target's modules take the module's 3 by 5.5 ft size, which layout then uses
                // as its footprint.
                designer.Target.ResizeAllModules(new SizeF((float)module.WidthFeet, (float)module.HeightFeet));
                report.AddInverter(Inverter());
                return designer;
            }

            /// <summary>
            /// As DesignPresenter opening a design file: the current design's save data goes to
            /// the editor.
            /// </summary>
            public static Designer Open(string file)
            {
                var designer = new Designer();
                Assert.True(designer.Task.OpenReport(file, out string error), error);
                // This is the reverse of New: once the report is opened, the target takes the
                // design's save data.
                designer.Target.SolarTargetSaveData = designer.Design.SolarTargetSaveData;
                return designer;
            }

            // As DesignPresenter.PanelChanged.
            private void PanelChanged(TargetChangeType change, PanelLocation[] panels)
            {
                // A change reported without panels does nothing, and change types other than Add
                // and Delete are ignored.
                if (panels == null)
                    return;
                if (change == TargetChangeType.Add)
                {
                    foreach (PanelLocation panel in panels)
                        Task.AddPanel(panel);
                }
                else if (change == TargetChangeType.Delete)
                {
                    foreach (PanelLocation panel in panels)
                        Design.RemoveModule(panel.PanelGuid);
                }
            }

            /// <summary>
            /// As DesignPresenter.DoLayoutEvent: the whole roof, no row limit; no module count
            /// fills it; the setbacks are 2 ft all round unless others are given.
            /// </summary>
            public void DoLayout(int moduleCount = 0, RoofSetbacks? setbacks = null)
            {
                var spacing = new ModuleSpacing(0.5, 1);
                // The spacing is stored on the design before layout; the saved file later returns
                // it. The final 0 passed to AutoLayoutModules is the row limit.
                Design.SolarTargetSaveData.ModuleSpacing = spacing;
                Target.AutoLayoutModules(spacing, setbacks ?? Setbacks, Task.RoofReport.WorkspaceboundsInCm, moduleCount, 0);
            }

            public void PlaceZone(PointF topLeft)
            {
                // In corner mode with AddRectangularZone set, a click drops a new 3 by 3 ft zone
                // at that point.
                Target.ViewMode = SolarTargetViewMode.EditCorners;
                Target.AddRectangularZone = true;
                Click(topLeft);
            }

            public void PlaceSurvey(string key, PointF location)
            {
                // In survey mode with the key prepared, the next click places that survey.
                Target.ViewMode = SolarTargetViewMode.EditSurveys;
                Target.PrepareForSurveyPlacement = key;
                Click(location);
            }

            private void Click(PointF feet)
            {
                // Feet become pixels: (18.5, 10.5) ft times 20 is (370, 210), and adding the
                // 30-pixel offset gives (400, 240).
                PointF point = _host.ControlPoint(feet);
                var click = new MouseEventArgs(MouseButtons.Left, 1, (int)point.X, (int)point.Y, 0);
                Target.HandleMouseDown(point, click);
                Target.HandleMouseUp(point, click);
            }

            /// <summary>
            /// A rubber-band drag with the left button, between two points in feet.
            /// </summary>
            public void Drag(PointF fromFeet, PointF toFeet)
            {
                PointF from = _host.ControlPoint(fromFeet), to = _host.ControlPoint(toFeet);
                var press = new MouseEventArgs(MouseButtons.Left, 1, (int)from.X, (int)from.Y, 0);
                var release = new MouseEventArgs(MouseButtons.Left, 1, (int)to.X, (int)to.Y, 0);
                // The rubber band is made of a press, a move at the start, a move to the end and a
                // release. The last move and the release carry the release arguments.
                Target.HandleMouseDown(from, press);
                Target.HandleMouseMove(from, press);
                Target.HandleMouseMove(to, release);
                Target.HandleMouseUp(to, release);
            }

            public Dictionary<Guid, RectangleF> Layout()
            {
                // The map is keyed by module id so undo and reopen can be compared whatever the
                // list order.
                return Target.SaveData.PanelLocations.ToDictionary(p => p.PanelGuid, p => p.Panel);
            }

            /// <summary>
            /// Each module's "inverter-string" as the design answers the target; "-1--1" for none.
            /// </summary>
            public Dictionary<Guid, string> Strings()
            {
                return Target.SaveData.PanelLocations.ToDictionary(p => p.PanelGuid, p =>
                {
                    // Display indexes become "inverter-string", so inverter 1 and string 2 give
                    // "1-2".
                    Design.EquipmentCollection.GetModuleDisplayIndexes(p.PanelGuid, out int inverter, out int inverterString);
                    return inverter + "-" + inverterString;
                });
            }

            public IEnumerable<string> StringsInOrder()
            {
                Dictionary<Guid, string> strings = Strings();
                // The labels follow the target's module list, which is the layout order the string
                // test relies on.
                return Target.SaveData.PanelLocations.Select(p => strings[p.PanelGuid]).ToList();
            }

            public Bitmap Paint()
            {
                // The bitmap is the host's 860 by 540 pixels, cleared to white so fill colours can
                // be sampled. The caller disposes it.
                var bitmap = new Bitmap(_host.Width, _host.Height);
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    graphics.Clear(Color.White);
                    Target.PaintToGraphics(graphics);
                }

                return bitmap;
            }

            /// <summary>
            /// Just inside the module's top left corner, clear of its border and label.
            /// </summary>
            public Color FillColour(Bitmap view, PanelLocation module)
            {
                PointF corner = _host.ControlPoint(module.Panel.Location);
                // The offset is 6 pixels right and down, which at 20 pixels a foot is 0.3 ft into
                // the module.
                return view.GetPixel((int)corner.X + 6, (int)corner.Y + 6);
            }

            public void Dispose()
            {
                // The target is disposed before the host control it was created in.
                Target.Dispose();
                _host.Dispose();
            }
        }

        private static PanelCharacteristics Module()
        {
            // The 3 by 5.5 ft size here is what New gives to the design and to the target's
            // modules.
            return new PanelCharacteristics
            {
                Manufacturer = "Halvorsen Solar", Model = "HS-315M60", STCRating = 315,
                Voc = 40.1, Isc = 10.1, MPPVoltage = 33.2, MPPCurrent = 9.5,
                PowerTemperatureCoefficient = -0.39, VoltageTemperatureCoefficient = -0.29,
                CurrentTemperatureCoefficient = 0.05, NOCT = 45, WidthFeet = 3, HeightFeet = 5.5,
            };
        }

        private static InverterCharacteristics Inverter()
        {
            return new InverterCharacteristics
            {
                Manufacturer = "Meridian Inverter Co.", Model = "MIC-5000-US", Rating = 5000, DeRate = 0.96,
                MinOperatingVoltage = 100, MaxOperatingVoltage = 480, MaxDCVoltage = 600, MaxDCCurrent = 18,
                MinACOperatingRange = 211, MaxACOperatingRange = 264, GridFrequencyMask = GridFrequencyMask.SixtyHertz,
            };
        }

        /// <summary>
        /// The least a control must do to host a target (the program's SolarTargetControl is in a
        /// later part): 20 pixels to the foot, the workspace 30 pixels in from the top left, as
        /// beside the rulers.
        /// </summary>
        private sealed class TargetHost : Control, ISolarTargetControl
        {
            /// <summary>
            /// 20 pixels to one workspace unit. The methods named Cm multiply or divide by this
            /// whatever the unit is, so here feet map straight to pixels.
            /// </summary>
            private const float PixelsPerUnit = 20;
            private ISolarTarget _target;

            public TargetHost()
            {
                // The roof's 40 by 24 ft make 800 by 480 pixels, and 30 pixels on each side give
                // 860 by 540.
                Size = new Size(860, 540);
            }

            // As SolarTargetControl.NewTarget, called by NavAndEditorControl.
            public void NewTarget(ISolarTarget target, RectangleF workspace)
            {
                // The target is kept so WorkspaceBoundsInPixels and MeasurementUnits can pass
                // their calls on to it.
                _target = target;
                target.CreateTargetInWorkspace(this, workspace, MeasurementUnits.Feet, RoofPlaneShape.RectangularPolygon);
            }

            public PointF ControlPoint(PointF units)
            {
                PointF pixels = CmToPixels(units);
                // The point is scaled, then the workspace offset is added. For example, (1, 14.5)
                // ft gives (20, 290) plus (30, 30), which is (50, 320).
                return new PointF(pixels.X + WorkspacePixelOffset.X, pixels.Y + WorkspacePixelOffset.Y);
            }

            public Cursor CursorProperty { set => Cursor = value; }
            /// <summary>
            /// Without a mouse or keyboard to ask, these report no press on the control and no
            /// keyboard.
            /// </summary>
            public bool MouseDownOnMe => false;
            public Microsoft.VisualBasic.Devices.Keyboard Keyboard => null;
            public Point WorkspacePixelOffset => new Point(30, 30);
            public RectangleF WorkspaceBoundsInPixels => _target.WorkspaceBoundsInPixels;

            public MeasurementUnits MeasurementUnits
            {
                get => _target.MeasurementUnits;
                set => _target.MeasurementUnits = value;
            }

            /// <summary>
            /// There are no rulers or scrollbars, so the two methods below do nothing.
            /// </summary>
            public void SetRulerScale()
            {
            }

            public void AdjustGraphicsForScrollbars(Graphics g)
            {
            }

            /// <summary>
            /// These divide pixels by 20, so 400 pixels gives 20 units.
            /// </summary>
            public RectangleF PixelsToCm(RectangleF r) => new RectangleF(r.X / PixelsPerUnit, r.Y / PixelsPerUnit, r.Width / PixelsPerUnit, r.Height / PixelsPerUnit);
            public PointF PixelsToCm(PointF p) => new PointF(p.X / PixelsPerUnit, p.Y / PixelsPerUnit);
            public float PixelsToCm(float f) => f / PixelsPerUnit;
            public RectangleF CmToPixels(RectangleF r) => new RectangleF(r.X * PixelsPerUnit, r.Y * PixelsPerUnit, r.Width * PixelsPerUnit, r.Height * PixelsPerUnit);
            public PointF CmToPixels(PointF p) => new PointF(p.X * PixelsPerUnit, p.Y * PixelsPerUnit);
            public float CmToPixels(float f) => f * PixelsPerUnit;
        }
    }
}
