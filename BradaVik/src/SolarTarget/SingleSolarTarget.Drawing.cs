/*
 * Renders the target's save data for the host. ToDraw turns unit values into control points
 * through the control's CmToPixels plus AddWorkspaceOffset. PaintToGraphics draws in a fixed order
 * so that later items cover earlier ones: roof and heat map, setbacks, no-module zones, modules,
 * surveys, corner handles, edge lengths, compass, then the rubber band. The draw style chooses
 * between the editing view and plain pictures, and _currentState, compared by reference, decides
 * which editing marks appear. Cursors are drawn into 32×32 bitmaps on first use and cached by name
 * until DisposeCursors releases them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using BrinoTra.Controls;
using BrinoTra.Plugin.Types;

namespace BradaVik.SolarTarget
{
    /// <summary>
    /// What the target draws for its host, in control points (workspace pixels plus the draw
    /// offset), and its cursors.
    /// </summary>
    public partial class SingleSolarTarget
    {
        /// <summary>
        /// Shared by the module fill and by the module cursor glyph, so both look the same.
        /// </summary>
        private static readonly Color ModuleColor = Color.CornflowerBlue;
        private static readonly Color SelectedModuleColor = Color.Orange;
        private static readonly Color UnassignedModuleColor = Color.LightGray;

        /// <summary>One colour per inverter string, reused in turn.</summary>
        private static readonly Color[] StringColors =
        {
            Color.LightSkyBlue, Color.LightGreen, Color.Khaki, Color.LightPink, Color.Plum,
            Color.PaleTurquoise, Color.SandyBrown, Color.LightSteelBlue, Color.YellowGreen, Color.LightSalmon
        };

        /// <summary>
        /// In control pixels, not units, so survey dots stay the same size at every zoom: a 12×12
        /// dot, and a 20×20 ring when selected.
        /// </summary>
        private const float SurveyRadius = 6F;
        /// <summary>
        /// Also in pixels; each handle is an 8×8 square centred on its corner.
        /// </summary>
        private const float CornerHandleSize = 8F;

        /// <summary>
        /// Keyed by cursor name; each entry is built once and kept until DisposeCursors.
        /// </summary>
        private readonly Dictionary<string, Cursor> _cursors = new Dictionary<string, Cursor>();

        /// <summary>
        /// The modules' extent in control points with a small margin, inside the workspace; the
        /// workspace when there are no modules.
        /// </summary>
        public RectangleF ModuleBounds
        {
            get
            {
                // ToDraw needs the control, so there is no extent to report without one.
                if (_control == null)
                {
                    return RectangleF.Empty;
                }

                RectangleF workspace = ToDraw(_saveData.WorkspaceBoundsInCmUnits);
                if (_saveData.PanelLocations.Count == 0)
                {
                    return workspace;
                }

                // Aggregate has no seed, which is safe only because the empty case has already
                // returned. Example: one module at 10,10 sized 50×30 inflates to 8,8 sized 54×34
                // before the workspace clip.
                RectangleF bounds = _saveData.PanelLocations.Select(p => ToDraw(p.Panel)).Aggregate(RectangleF.Union);
                bounds.Inflate(2F, 2F);
                bounds.Intersect(workspace);
                // A clip under one pixel either way, such as modules lying wholly outside the
                // workspace, falls back to the whole workspace.
                return bounds.Width >= 1F && bounds.Height >= 1F ? bounds : workspace;
            }
        }

        private PointF ToDraw(PointF point)
        {
            // Converts units to pixels first, then shifts by the draw offset.
            return AddWorkspaceOffset(_control.CmToPixels(point));
        }

        private RectangleF ToDraw(RectangleF rectangle)
        {
            // Only the location gets the offset; the size is scaled and nothing more.
            RectangleF pixels = _control.CmToPixels(rectangle);
            pixels.Location = AddWorkspaceOffset(pixels.Location);
            return pixels;
        }

        /// <summary>
        /// The editing view marks selections, corner handles and the rubber band; the picture
        /// styles draw on white and mark nothing. ModuleOnly draws the modules alone.
        /// </summary>
        public void PaintToGraphics(Graphics graphics)
        {
            if (_control == null)
            {
                return;
            }

            // Every style other than ModuleOnly and Report counts as editing. Editing draws over
            // what the host has already painted; the picture styles start from white.
            bool editing = _drawStyle != SolarTargetDrawStyle.ModuleOnly && _drawStyle != SolarTargetDrawStyle.Report;
            Font font = _control.Font ?? SystemFonts.DefaultFont;
            if (!editing)
            {
                graphics.Clear(Color.White);
            }

            // ModuleOnly stops here, with no roof, zones, surveys or compass.
            if (_drawStyle == SolarTargetDrawStyle.ModuleOnly)
            {
                DrawModules(graphics, font, false);
                return;
            }

            // Converted once and shared by DrawRoof and DrawEdgeLengths, which index it alongside
            // CornerPoints.
            PointF[] roof = _saveData.CornerPoints.Select(c => ToDraw(c.Point)).ToArray();
            DrawRoof(graphics, roof);
            DrawSetbacks(graphics);
            // Corner editing is active only while the current state is the corner state object
            // itself.
            bool editingCorners = editing && ReferenceEquals(_currentState, _cornerState);
            foreach (NoModuleZone zone in _saveData.NoModuleZones)
            {
                // Zones get the corner state only while corners are being edited, and null
                // otherwise.
                zone.PaintToGraphics(graphics, editingCorners ? _cornerState : null, _control, this);
            }

            DrawModules(graphics, font, editing);
            DrawSurveys(graphics, font, editing && ReferenceEquals(_currentState, _surveyState));
            if (editingCorners)
            {
                DrawCornerHandles(graphics);
            }

            if (_drawDimensions)
            {
                DrawEdgeLengths(graphics, font, roof);
            }

            DrawCompass(graphics, font);
            // The selecting rectangle is in workspace pixels, so only the draw offset is added
            // here.
            if (editing && ValidSelectingRectangle)
            {
                RectangleF band = NormalizedSelectingRectangle;
                band.Location = AddWorkspaceOffset(band.Location);
                using (var pen = new Pen(Color.DimGray) { DashStyle = DashStyle.Dash })
                {
                    graphics.DrawRectangle(pen, band.X, band.Y, band.Width, band.Height);
                }
            }
        }

        /// <summary>
        /// The roof, with the heat map laid over it when there is one.
        /// </summary>
        private void DrawRoof(Graphics graphics, PointF[] roof)
        {
            // With fewer than three corners there is no polygon, and not even an outline is drawn.
            if (roof.Length < 3)
            {
                return;
            }

            // Fill first, heat map over it, outline last, so the border stays visible on top of
            // the texture.
            using (var fill = new SolidBrush(Color.FromArgb(245, 243, 235)))
            {
                graphics.FillPolygon(fill, roof);
            }

            // The heat map, placed on the workspace bounds, fills the roof polygon as a texture:
            // a path clip makes libgdiplus build a mask of the whole zoomed roof, which it can't.
            Image heatmap = _saveData.HeatmapImage;
            if (heatmap != null)
            {
                RectangleF bounds = ToDraw(_saveData.WorkspaceBoundsInCmUnits);
                using (var texture = new TextureBrush(heatmap, WrapMode.Clamp))
                {
                    // Maps the image onto the workspace rectangle. Example: a 200×100 image on a
                    // 400×300 workspace at 40,40 is scaled by 2 and 3 and moved to 40,40. Clamp
                    // keeps the image from tiling outside that rectangle.
                    texture.TranslateTransform(bounds.X, bounds.Y);
                    texture.ScaleTransform(bounds.Width / heatmap.Width, bounds.Height / heatmap.Height);
                    graphics.FillPolygon(texture, roof);
                }
            }

            using (var pen = new Pen(Color.Black, 2F))
            {
                graphics.DrawPolygon(pen, roof);
            }
        }

        private void DrawSetbacks(Graphics graphics)
        {
            RoofSetbacks setbacks = _saveData.RoofSetbacks;
            // The dashed line is drawn only when at least one setback is positive.
            if (setbacks.Top <= 0 && setbacks.Right <= 0 && setbacks.Bottom <= 0 && setbacks.Left <= 0)
            {
                return;
            }

            // SetbackPolygon works in units, so each point is converted separately.
            PointF[] inner = SetbackPolygon(setbacks).Select(ToDraw).ToArray();
            if (inner.Length < 3)
            {
                return;
            }

            using (var pen = new Pen(Color.IndianRed, 1F) { DashStyle = DashStyle.Dash })
            {
                graphics.DrawPolygon(pen, inner);
            }
        }

        /// <summary>
        /// Modules are coloured by inverter string (grey when on none) in the inverter view and in
        /// the pictures, when someone answers InverterInformationRequest; they are labelled
        /// "inverter-string" where the label fits.
        /// </summary>
        private void DrawModules(Graphics graphics, Font font, bool editing)
        {
            // Colouring by string needs a subscriber to InverterInformationRequest, and either a
            // picture style or the inverter state as the current editing state.
            bool byString = InverterInformationRequest != null &&
                            (!editing || ReferenceEquals(_currentState, _inverterState));
            using (var border = new Pen(Color.Navy, 1F))
            using (var selectedBorder = new Pen(Color.DarkOrange, 3F))
            using (var fill = new SolidBrush(ModuleColor))
            {
                foreach (PanelLocation panel in _saveData.PanelLocations)
                {
                    RectangleF bounds = ToDraw(panel.Panel);
                    bool selected = editing && panel.Selected;
                    int inverterId = -1;
                    int stringId = -1;
                    if (byString)
                    {
                        // Fills both ids for this module; an inverterId above zero means the
                        // module is on an inverter.
                        RequestInverterInformation(panel.PanelGuid, out inverterId, out stringId);
                        // Example: inverter 2, string 1 gives (6 + 1) % 10 = 7, which is
                        // LightSteelBlue; the colours wrap around after ten.
                        fill.Color = inverterId > 0
                            ? StringColors[(inverterId * 3 + stringId) % StringColors.Length]
                            : UnassignedModuleColor;
                    }
                    else
                    {
                        // Outside the string view, a selection shows as an orange fill.
                        fill.Color = selected ? SelectedModuleColor : ModuleColor;
                    }

                    graphics.FillRectangle(fill, bounds);
                    // In the string view the fill carries the string colour, so a selection shows
                    // as a thick orange border instead.
                    graphics.DrawRectangle(selected && byString ? selectedBorder : border,
                        bounds.X, bounds.Y, bounds.Width, bounds.Height);

                    // inverterId stays -1 unless byString holds, so labels appear only in the
                    // string view.
                    if (inverterId > 0)
                    {
                        string label = string.Format(CultureInfo.CurrentCulture, "{0}-{1}", inverterId, stringId);
                        SizeF size = graphics.MeasureString(label, font);
                        // The label is drawn centred, and only when it fits wholly inside the
                        // module rectangle.
                        if (size.Width <= bounds.Width && size.Height <= bounds.Height)
                        {
                            graphics.DrawString(label, font, Brushes.Black,
                                bounds.X + (bounds.Width - size.Width) / 2F, bounds.Y + (bounds.Height - size.Height) / 2F);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Placed surveys are filled dots, auto-adjusted ones hollow; the selected one is ringed.
        /// </summary>
        private void DrawSurveys(Graphics graphics, Font font, bool editingSurveys)
        {
            // Dictionary keys are never null, so outside survey editing no survey matches and none
            // is ringed.
            string selectedKey = editingSurveys ? _surveyState.SelectedSurveyKey : null;
            using (var outline = new Pen(Color.Black, 1.5F))
            using (var ring = new Pen(Color.Red, 2F))
            {
                foreach (KeyValuePair<string, PointF> survey in _saveData.SurveyLocations)
                {
                    PointF centre = ToDraw(survey.Value);
                    RectangleF dot = new RectangleF(centre.X - SurveyRadius, centre.Y - SurveyRadius, 2 * SurveyRadius, 2 * SurveyRadius);
                    graphics.FillEllipse(Brushes.Gold, dot);
                    graphics.DrawEllipse(outline, dot);
                    if (survey.Key == selectedKey)
                    {
                        dot.Inflate(4F, 4F);
                        graphics.DrawEllipse(ring, dot);
                    }

                    graphics.DrawString(survey.Key, font, Brushes.Black, centre.X + SurveyRadius + 2F, centre.Y - SurveyRadius);
                }

                // Auto-adjusted surveys are hollow, carry grey labels and are never ringed.
                foreach (KeyValuePair<string, PointF> survey in _saveData.AutoAdjustedSurveys)
                {
                    PointF centre = ToDraw(survey.Value);
                    RectangleF dot = new RectangleF(centre.X - SurveyRadius, centre.Y - SurveyRadius, 2 * SurveyRadius, 2 * SurveyRadius);
                    graphics.DrawEllipse(outline, dot);
                    graphics.DrawString(survey.Key, font, Brushes.DimGray, centre.X + SurveyRadius + 2F, centre.Y - SurveyRadius);
                }
            }
        }

        private void DrawCornerHandles(Graphics graphics)
        {
            foreach (CornerPoint corner in _saveData.CornerPoints)
            {
                PointF point = ToDraw(corner.Point);
                RectangleF handle = new RectangleF(point.X - CornerHandleSize / 2F, point.Y - CornerHandleSize / 2F,
                    CornerHandleSize, CornerHandleSize);
                // Only the selected corner, compared by reference, is filled red.
                graphics.FillRectangle(ReferenceEquals(corner, _cornerState.SelectedCornerPoint) ? Brushes.Red : Brushes.White, handle);
                graphics.DrawRectangle(Pens.Black, handle.X, handle.Y, handle.Width, handle.Height);
            }
        }

        /// <summary>
        /// Each roof edge's length, outside the edge's middle.
        /// </summary>
        private void DrawEdgeLengths(Graphics graphics, Font font, PointF[] roof)
        {
            // Lengths come from the unit corners and positions from the converted roof; the two
            // line up by index.
            List<CornerPoint> corners = _saveData.CornerPoints;
            if (roof.Length < 2)
            {
                return;
            }

            // The plain average of the vertices, used only to tell which way is outward.
            PointF centre = new PointF(roof.Average(p => p.X), roof.Average(p => p.Y));
            string unit = _saveData.MeasurementUnits == MeasurementUnits.Meters ? "m" : "ft";
            // Meters show two decimals and feet one; the length is the raw distance in units.
            string format = _saveData.MeasurementUnits == MeasurementUnits.Meters ? "0.00" : "0.0";
            for (int i = 0; i < corners.Count; i++)
            {
                PointF a = corners[i].Point;
                PointF b = corners[(i + 1) % corners.Count].Point;
                double length = Math.Sqrt((b.X - a.X) * (b.X - a.X) + (b.Y - a.Y) * (b.Y - a.Y));
                string label = length.ToString(format, CultureInfo.CurrentCulture) + " " + unit;
                SizeF size = graphics.MeasureString(label, font);

                PointF start = roof[i];
                PointF end = roof[(i + 1) % roof.Length];
                PointF middle = new PointF((start.X + end.X) / 2F, (start.Y + end.Y) / 2F);
                float dx = middle.X - centre.X;
                float dy = middle.Y - centre.Y;
                float distance = (float)Math.Sqrt(dx * dx + dy * dy);
                // Each axis moves by half the label's size there plus 4 pixels. Example: a
                // midpoint 10 pixels right of centre with a 40-pixel-wide label moves 24 pixels
                // right. A midpoint on the centre stays put.
                if (distance > 0.001F)
                {
                    middle.X += dx / distance * (size.Width / 2F + 4F);
                    middle.Y += dy / distance * (size.Height / 2F + 4F);
                }

                graphics.DrawString(label, font, Brushes.Black, middle.X - size.Width / 2F, middle.Y - size.Height / 2F);
            }
        }

        /// <summary>
        /// A north arrow in the margin below right of the workspace. The bottom of the workspace
        /// faces the azimuth, so north is turned that far anticlockwise from straight down.
        /// </summary>
        private void DrawCompass(Graphics graphics, Font font)
        {
            Point offset = DrawOffset;
            // Without a margin of at least 20 pixels each way, there is no room for the compass.
            if (offset.X < 20 || offset.Y < 20)
            {
                return;
            }

            RectangleF workspace = ToDraw(_saveData.WorkspaceBoundsInCmUnits);
            // Example: an offset of 60,40 gives radius 12, centred 30 pixels right of the
            // workspace and 20 below it.
            float radius = Math.Min(offset.X, offset.Y) / 2F - 8F;
            PointF centre = new PointF(workspace.Right + offset.X / 2F, workspace.Bottom + offset.Y / 2F);
            double angle = _azimuth * Math.PI / 180.0;
            // Screen y points down, so azimuth 0 gives (0,1), straight down, and 90 gives (1,0),
            // to the right.
            PointF north = new PointF((float)Math.Sin(angle), (float)Math.Cos(angle));

            graphics.DrawEllipse(Pens.Gray, centre.X - radius, centre.Y - radius, 2 * radius, 2 * radius);
            using (var arrow = new Pen(Color.Black, 2F) { EndCap = LineCap.ArrowAnchor })
            {
                // The line spans the full diameter, with the arrowhead at the north end.
                graphics.DrawLine(arrow, centre.X - north.X * radius, centre.Y - north.Y * radius,
                    centre.X + north.X * radius, centre.Y + north.Y * radius);
            }

            SizeF size = graphics.MeasureString("N", font);
            // The "N" sits 6 pixels beyond the arrow tip, centred on that point.
            graphics.DrawString("N", font, Brushes.Black,
                centre.X + north.X * (radius + 6F) - size.Width / 2F, centre.Y + north.Y * (radius + 6F) - size.Height / 2F);
        }

        #region Cursors

        /// <summary>
        /// The corner and survey cursors centre their crosshair on the hot spot at 16,16.
        /// </summary>
        public Cursor CornerCursor => GetCursor("corner", 16, 16, false, DrawCornerGlyph);

        /// <summary>
        /// The module glyph is 11×19 upright; the horizontal variants swap it to 19×11.
        /// </summary>
        public Cursor ModuleCursor => GetCursor("module", 0, 0, false, g => DrawModuleGlyph(g, 11, 19));

        public Cursor NotModuleCursor => GetCursor("notModule", 0, 0, true, g => DrawModuleGlyph(g, 11, 19));

        public Cursor ModuleHorizontalCursor => GetCursor("moduleHorizontal", 0, 0, false, g => DrawModuleGlyph(g, 19, 11));

        public Cursor NotModuleHorizontalCursor => GetCursor("notModuleHorizontal", 0, 0, true, g => DrawModuleGlyph(g, 19, 11));

        public Cursor SurveyCursor => GetCursor("survey", 16, 16, false, DrawSurveyGlyph);

        public Cursor NotSurveyCursor => GetCursor("notSurvey", 16, 16, true, DrawSurveyGlyph);

        public Cursor RectangularNoModuleCursor => GetCursor("rectangularZone", 0, 0, false, g => DrawZoneGlyph(g, false));

        public Cursor RectangularNoModuleCursorNot => GetCursor("notRectangularZone", 0, 0, true, g => DrawZoneGlyph(g, false));

        public Cursor RoundNoModuleCursor => GetCursor("roundZone", 0, 0, false, g => DrawZoneGlyph(g, true));

        public Cursor RoundNoModuleCursorNot => GetCursor("notRoundZone", 0, 0, true, g => DrawZoneGlyph(g, true));

        /// <summary>
        /// Cursors are drawn on first use. The hot spot of the module and zone cursors is their top
        /// left, where the new module or zone will go; the "not" cursors add a red no-entry sign.
        /// </summary>
        private Cursor GetCursor(string name, int hotSpotX, int hotSpotY, bool not, Action<Graphics> draw)
        {
            // A cached name returns the same Cursor instance on every call.
            if (_cursors.TryGetValue(name, out Cursor cursor))
            {
                return cursor;
            }

            // The bitmap is transparent apart from what the glyph draws.
            using (var image = new Bitmap(32, 32, PixelFormat.Format32bppArgb))
            {
                using (Graphics graphics = Graphics.FromImage(image))
                {
                    graphics.Clear(Color.Transparent);
                    draw(graphics);
                    if (not)
                    {
                        // The no-entry sign sits in the bottom right, with a 10-pixel circle
                        // crossed diagonally.
                        using (var pen = new Pen(Color.Red, 2F))
                        {
                            graphics.DrawEllipse(pen, 20, 20, 10, 10);
                            graphics.DrawLine(pen, 22, 22, 28, 28);
                        }
                    }
                }

                // The bitmap is disposed at the end of the using block, after the cursor has been
                // made from it.
                cursor = CustomCursorManager.CreateCursor(image, hotSpotX, hotSpotY);
            }

            _cursors[name] = cursor;
            return cursor;
        }

        private static void DrawModuleGlyph(Graphics graphics, int width, int height)
        {
            using (var fill = new SolidBrush(ModuleColor))
            {
                graphics.FillRectangle(fill, 0, 0, width, height);
            }

            // DrawRectangle with the same size reaches one pixel further than the fill, so the
            // outline covers 12×20 for an 11×19 module.
            graphics.DrawRectangle(Pens.Navy, 0, 0, width, height);
        }

        private static void DrawZoneGlyph(Graphics graphics, bool round)
        {
            if (round)
            {
                graphics.FillEllipse(Brushes.LightGray, 0, 0, 15, 15);
                graphics.DrawEllipse(Pens.DimGray, 0, 0, 15, 15);
            }
            else
            {
                graphics.FillRectangle(Brushes.LightGray, 0, 0, 15, 15);
                graphics.DrawRectangle(Pens.DimGray, 0, 0, 15, 15);
            }
        }

        private static void DrawSurveyGlyph(Graphics graphics)
        {
            graphics.DrawLine(Pens.Black, 16, 4, 16, 28);
            graphics.DrawLine(Pens.Black, 4, 16, 28, 16);
            graphics.FillEllipse(Brushes.Gold, 10, 10, 12, 12);
            graphics.DrawEllipse(Pens.Black, 10, 10, 12, 12);
        }

        private static void DrawCornerGlyph(Graphics graphics)
        {
            graphics.DrawLine(Pens.Black, 16, 2, 16, 30);
            graphics.DrawLine(Pens.Black, 2, 16, 30, 16);
            graphics.FillRectangle(Brushes.White, 12, 12, 8, 8);
            graphics.DrawRectangle(Pens.Black, 12, 12, 8, 8);
        }

        /// <summary>
        /// Disposes every cached cursor; after Clear, the next property access draws a new one.
        /// </summary>
        private void DisposeCursors()
        {
            foreach (Cursor cursor in _cursors.Values)
            {
                cursor.Dispose();
            }

            _cursors.Clear();
        }

        #endregion
    }
}
