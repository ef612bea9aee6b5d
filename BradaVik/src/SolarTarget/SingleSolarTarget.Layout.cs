using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using BrinoTra.Controls;
using BrinoTra.Plugin.Types;
using BrinoTra.Types.Serialization;

namespace BradaVik.SolarTarget
{
    /// <summary>
    /// Automatic module layout. The usable area is the roof outline moved in by its setbacks
    /// (one SetbackLine per edge, the new corners where neighbouring lines cross). Rows of the
    /// default module size are laid one module height plus the vertical spacing apart, from the
    /// top of that area down or from its bottom up, whichever holds more modules. In each row a module may go wherever the whole row band is inside
    /// the area and clear of no-module zones; there modules are packed left to right with the
    /// horizontal spacing, on columns lined up across rows unless that would cost a module.
    /// </summary>
    public partial class SingleSolarTarget
    {
        /// <summary>In units: what counts as flush.</summary>
        private const float LayoutTolerance = 0.0001F;

        public PointF PanelHorizontalSpacingMinMax => new PointF(0F, _saveData.WorkspaceBoundsInCmUnits.Width);

        public PointF PanelVerticalSpacingMinMax => new PointF(0F, _saveData.WorkspaceBoundsInCmUnits.Height);

        /// <summary>
        /// Replaces all modules with a layout inside the setbacks and around the no-module zones,
        /// within layoutArea (units; empty means the workspace). A positive moduleCount or maxRows
        /// caps the modules or rows; zero leaves them free. The spacing and setbacks are kept in
        /// the save data. The change is one undo step and is reported as a Delete of the old
        /// modules and an Add of the new. Returns the rows that can hold modules
        /// (MinimumRows..MaximumRows) and the rows used (RowLimit).
        /// </summary>
        public ModuleLayoutData AutoLayoutModules(ModuleSpacing moduleSpacing, RoofSetbacks roofSetbacks,
            RectangleF layoutArea, int moduleCount, int maxRows)
        {
            if (moduleSpacing != null)
            {
                _saveData.ModuleSpacing = moduleSpacing;
            }

            _saveData.RoofSetbacks = roofSetbacks;
            float horizontalGap = moduleSpacing == null ? 0F : Math.Max(0F, moduleSpacing.Horizontal);
            float verticalGap = moduleSpacing == null ? 0F : Math.Max(0F, moduleSpacing.Vertical);
            if (layoutArea.Width <= 0 || layoutArea.Height <= 0)
            {
                layoutArea = _saveData.WorkspaceBoundsInCmUnits;
            }

            var result = new ModuleLayoutData();
            SizeF module = _saveData.PanelSizeInCmUnits.Size;
            var rows = new List<List<RectangleF>>();
            if (module.Width > 0 && module.Height > 0)
            {
                List<PointF> area = SetbackPolygon(roofSetbacks);
                rows = FitRows(area, layoutArea, module, horizontalGap, verticalGap, false);
                List<List<RectangleF>> fromBottom = FitRows(area, layoutArea, module, horizontalGap, verticalGap, true);
                if (fromBottom.Sum(row => row.Count) > rows.Sum(row => row.Count))
                {
                    rows = fromBottom;
                }
            }

            result.MaximumRows = rows.Count;
            result.MinimumRows = rows.Count > 0 ? 1 : 0;

            var placed = new List<PanelLocation>();
            int rowsUsed = 0;
            foreach (List<RectangleF> row in rows)
            {
                if ((maxRows > 0 && rowsUsed >= maxRows) || (moduleCount > 0 && placed.Count >= moduleCount))
                {
                    break;
                }

                rowsUsed++;
                foreach (RectangleF bounds in row)
                {
                    if (moduleCount > 0 && placed.Count >= moduleCount)
                    {
                        break;
                    }

                    placed.Add(new PanelLocation(bounds));
                }
            }

            result.RowLimit = rowsUsed;

            PanelLocation[] old = _saveData.ClonedPanelLocations;
            if (old.Length == 0 && placed.Count == 0)
            {
                return result;
            }

            var step = new UndoStep();
            if (old.Length > 0)
            {
                var deleted = new UndoPanelState { TargetChangeType = TargetChangeType.Delete };
                deleted.SaveAffectedPanels(old);
                step.Parts.Add(deleted);
            }

            if (placed.Count > 0)
            {
                var added = new UndoPanelState { TargetChangeType = TargetChangeType.Add };
                added.SaveAffectedPanels(placed);
                step.Parts.Add(added);
            }

            SaveUndoState(step);
            _saveData.PanelLocations.Clear();
            _saveData.PanelLocations.AddRange(placed);
            ForgetDragAnchor();
            if (old.Length > 0)
            {
                DoEventPanelChanged(TargetChangeType.Delete, old);
            }

            if (placed.Count > 0)
            {
                DoEventPanelChanged(TargetChangeType.Add, Clones(placed));
            }

            FireUndoStateEvent();
            Invalidate();
            return result;
        }

        /// <summary>
        /// The rows of module rectangles that fit, top to bottom; rows with no room are left out.
        /// </summary>
        private List<List<RectangleF>> FitRows(List<PointF> area, RectangleF layoutArea, SizeF module,
            float horizontalGap, float verticalGap, bool fromBottom)
        {
            var rows = new List<List<RectangleF>>();
            if (area.Count < 3)
            {
                return rows;
            }

            RectangleF box = RectangleF.FromLTRB(area.Min(p => p.X), area.Min(p => p.Y), area.Max(p => p.X), area.Max(p => p.Y));
            box.Intersect(layoutArea);
            if (box.Width <= 0 || box.Height <= 0)
            {
                return rows;
            }

            float rowPitch = module.Height + verticalGap;
            float columnPitch = module.Width + horizontalGap;
            int rowCount = (int)Math.Floor((box.Height - module.Height + LayoutTolerance) / rowPitch) + 1;
            for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
            {
                float top = fromBottom
                    ? box.Bottom - module.Height - (rowCount - 1 - rowIndex) * rowPitch
                    : box.Top + rowIndex * rowPitch;
                float bottom = top + module.Height;

                List<PointF> free = BandInside(area, top, bottom);
                free = Intersect(free, new List<PointF> { new PointF(box.Left, box.Right) });
                foreach (NoModuleZone zone in _saveData.NoModuleZones)
                {
                    PointF? blocked = ZoneBlock(zone, top, bottom);
                    if (blocked.HasValue)
                    {
                        free = Subtract(free, blocked.Value);
                    }
                }

                var row = new List<RectangleF>();
                foreach (PointF interval in free)
                {
                    int countAtStart = FitCount(interval.X, interval.Y, module.Width, columnPitch);
                    float onColumn = box.Left + (float)Math.Ceiling((interval.X - box.Left - LayoutTolerance) / columnPitch) * columnPitch;
                    float start = FitCount(onColumn, interval.Y, module.Width, columnPitch) >= countAtStart ? onColumn : interval.X;
                    int count = FitCount(start, interval.Y, module.Width, columnPitch);
                    for (int i = 0; i < count; i++)
                    {
                        row.Add(new RectangleF(start + i * columnPitch, top, module.Width, module.Height));
                    }
                }

                if (row.Count > 0)
                {
                    rows.Add(row);
                }
            }

            return rows;
        }

        private static int FitCount(float start, float end, float width, float pitch)
        {
            if (start + width > end + LayoutTolerance)
            {
                return 0;
            }

            return (int)Math.Floor((end - start - width + LayoutTolerance) / pitch) + 1;
        }

        /// <summary>
        /// The x ranges (X = from, Y = to) where the whole band top..bottom is inside the
        /// polygon: the cross-sections just inside the band's edges and on both sides of every
        /// corner within it, intersected; between those the edges are straight.
        /// </summary>
        private static List<PointF> BandInside(List<PointF> polygon, float top, float bottom)
        {
            const float Step = LayoutTolerance / 2F;
            var heights = new List<float> { top + Step, bottom - Step };
            foreach (PointF corner in polygon)
            {
                if (corner.Y > top + Step && corner.Y < bottom - Step)
                {
                    heights.Add(corner.Y - Step);
                    heights.Add(corner.Y + Step);
                }
            }

            List<PointF> inside = CrossSection(polygon, heights[0]);
            for (int i = 1; i < heights.Count && inside.Count > 0; i++)
            {
                inside = Intersect(inside, CrossSection(polygon, heights[i]));
            }

            return inside;
        }

        private static List<PointF> CrossSection(List<PointF> polygon, float y)
        {
            var crossings = new List<float>();
            for (int i = 0; i < polygon.Count; i++)
            {
                PointF a = polygon[i];
                PointF b = polygon[(i + 1) % polygon.Count];
                if ((a.Y <= y && b.Y > y) || (b.Y <= y && a.Y > y))
                {
                    crossings.Add(a.X + (y - a.Y) * (b.X - a.X) / (b.Y - a.Y));
                }
            }

            crossings.Sort();
            var ranges = new List<PointF>();
            for (int i = 0; i + 1 < crossings.Count; i += 2)
            {
                ranges.Add(new PointF(crossings[i], crossings[i + 1]));
            }

            return ranges;
        }

        private static List<PointF> Intersect(List<PointF> first, List<PointF> second)
        {
            var result = new List<PointF>();
            foreach (PointF a in first)
            {
                foreach (PointF b in second)
                {
                    float from = Math.Max(a.X, b.X);
                    float to = Math.Min(a.Y, b.Y);
                    if (to > from)
                    {
                        result.Add(new PointF(from, to));
                    }
                }
            }

            return result.OrderBy(r => r.X).ToList();
        }

        private static List<PointF> Subtract(List<PointF> ranges, PointF blocked)
        {
            var result = new List<PointF>();
            foreach (PointF r in ranges)
            {
                if (blocked.Y <= r.X || blocked.X >= r.Y)
                {
                    result.Add(r);
                    continue;
                }

                if (blocked.X > r.X)
                {
                    result.Add(new PointF(r.X, blocked.X));
                }

                if (blocked.Y < r.Y)
                {
                    result.Add(new PointF(blocked.Y, r.Y));
                }
            }

            return result;
        }

        /// <summary>
        /// The x range a zone takes up within the band, or null; a round zone is the circle as
        /// wide as its box.
        /// </summary>
        private static PointF? ZoneBlock(NoModuleZone zone, float top, float bottom)
        {
            RectangleF r = zone.BoundingRectangle;
            if (r.Bottom <= top || r.Top >= bottom)
            {
                return null;
            }

            if (zone.NoModuleZoneType != NoModuleZoneType.Round)
            {
                return new PointF(r.Left, r.Right);
            }

            float radius = r.Width / 2F;
            float centreX = r.X + radius;
            float centreY = r.Y + radius;
            float nearestY = Math.Max(top, Math.Min(centreY, bottom));
            float dy = Math.Abs(nearestY - centreY);
            if (dy >= radius)
            {
                return null;
            }

            float half = (float)Math.Sqrt(radius * radius - dy * dy);
            return new PointF(centreX - half, centreX + half);
        }

        /// <summary>
        /// The roof outline (units) moved in by the setbacks; the outline itself when there are
        /// none.
        /// </summary>
        private List<PointF> SetbackPolygon(RoofSetbacks setbacks)
        {
            var roof = new List<PointF>();
            foreach (CornerPoint corner in _saveData.CornerPoints)
            {
                if (roof.Count == 0 || roof[roof.Count - 1] != corner.Point)
                {
                    roof.Add(corner.Point);
                }
            }

            if (roof.Count > 1 && roof[0] == roof[roof.Count - 1])
            {
                roof.RemoveAt(roof.Count - 1);
            }

            if (roof.Count < 3 || (setbacks.Top == 0 && setbacks.Right == 0 && setbacks.Bottom == 0 && setbacks.Left == 0))
            {
                return roof;
            }

            // SetbackLine works on a copy centred on the centroid (its quadrants are measured
            // against the x = 0 and y = 0 axes) and scaled up, as libgdiplus finds points in a
            // path only to about a unit.
            const float Scale = 20F;
            PointF centroid = Centroid(roof);
            PointF[] scaled = roof.Select(p => new PointF((p.X - centroid.X) * Scale, (p.Y - centroid.Y) * Scale)).ToArray();
            var scaledSetbacks = new RoofSetbacks(setbacks.Top * Scale, setbacks.Right * Scale,
                setbacks.Bottom * Scale, setbacks.Left * Scale);
            var lines = new List<CartesianLine>();
            using (var path = new GraphicsPath())
            {
                path.AddPolygon(scaled);
                for (int i = 0; i < scaled.Length; i++)
                {
                    PointF start = scaled[i];
                    PointF end = scaled[(i + 1) % scaled.Length];
                    // CartesianLine keeps slope and intercept in floats, which cannot put a point
                    // on an almost vertical line; such an edge is taken as vertical.
                    if (Math.Abs(end.X - start.X) < Math.Abs(end.Y - start.Y) * 2e-3F)
                    {
                        end = new PointF(start.X, end.Y);
                    }

                    lines.Add(new SetbackLine(scaledSetbacks, path, PointF.Empty, new CartesianLine(start, end)).Line);
                }
            }

            var moved = new List<PointF>();
            for (int i = 0; i < lines.Count; i++)
            {
                CartesianLine previous = lines[(i + lines.Count - 1) % lines.Count];
                PointF corner = previous.IntersectionPoint(lines[i]);
                // No crossing: the two edges are in line, so the corner is where this one starts.
                if (corner.IsEmpty)
                {
                    corner = lines[i].Point1;
                }

                moved.Add(new PointF(corner.X / Scale + centroid.X, corner.Y / Scale + centroid.Y));
            }

            return moved;
        }

        private static PointF Centroid(List<PointF> polygon)
        {
            double area = 0, x = 0, y = 0;
            for (int i = 0; i < polygon.Count; i++)
            {
                PointF a = polygon[i];
                PointF b = polygon[(i + 1) % polygon.Count];
                double cross = (double)a.X * b.Y - (double)b.X * a.Y;
                area += cross;
                x += (a.X + b.X) * cross;
                y += (a.Y + b.Y) * cross;
            }

            if (Math.Abs(area) < 1e-9)
            {
                return new PointF(polygon.Average(p => p.X), polygon.Average(p => p.Y));
            }

            return new PointF((float)(x / (3 * area)), (float)(y / (3 * area)));
        }
    }
}
