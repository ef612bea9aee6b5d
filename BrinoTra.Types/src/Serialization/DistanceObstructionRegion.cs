using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Xml.Serialization;
using BrinoTra.Types.Interfaces;

namespace BrinoTra.Types.Serialization
{
    /// <summary>
    /// The part of the obstruction trace between a start and an end marker, at one distance from
    /// the survey. Its area runs from its trace points down to the horizon, and its geometry comes
    /// from the host control.
    /// </summary>
    [Serializable]
    [XmlType(TypeName = "DistanceObstructionRegion", Namespace = XmlTypeNames.SchemaUrl)]
    public class DistanceObstructionRegion : ICloneable, IDisposable
    {
        private static readonly Pen RegionPen = new Pen(Color.BlueViolet, 2);
        private static readonly Brush RegionBrush = new SolidBrush(Color.FromArgb(70, Color.BlueViolet));
        private static readonly Brush SelectedRegionBrush = new SolidBrush(Color.FromArgb(110, Color.Orange));
        private static readonly Brush DefaultRegionBrush = new SolidBrush(Color.FromArgb(40, Color.LightBlue));

        private readonly List<RegionBlocking> _regionBlockingList = new List<RegionBlocking>();

        [NonSerialized]
        private IObstructionRegionHost _host;

        [NonSerialized]
        private string _distanceUnits;

        // Kept from the last paint, so mouse hit tests match what is on screen.
        [NonSerialized]
        private Region _scaledRegion;

        [NonSerialized]
        private RectangleF _lastBounds;

        private bool _alreadyDisposed;

        /// <summary>
        /// Used when loading; the host and points are attached afterwards.
        /// </summary>
        public DistanceObstructionRegion()
        {
            ShadeDataPoints = new List<ShadeDataPoint>();
        }

        public DistanceObstructionRegion(IObstructionRegionHost host, string distanceUnits, Guid regionId)
            : this()
        {
            _host = host;
            _distanceUnits = distanceUnits;
            RegionId = regionId;
        }

        /// <summary>
        /// Points in trace order, the start marker first and the end marker last. Not saved: they
        /// are the curve's own points, which ShadeDistanceInfo.FixUpReferences gathers by RegionId.
        /// </summary>
        [XmlIgnore]
        public List<ShadeDataPoint> ShadeDataPoints { get; set; }

        /// <summary>
        /// Below 0 for a default region, one the user has given no distance.
        /// </summary>
        public double Distance { get; set; }

        /// <summary>
        /// Settable only so the saved id can be read back.
        /// </summary>
        public Guid RegionId { get; set; }

        [XmlIgnore]
        public IObstructionRegionHost Host
        {
            get { return _host; }
            set { _host = value; }
        }

        /// <summary>
        /// Nearer regions that hide part of this one.
        /// </summary>
        public List<RegionBlocking> RegionBlockingList
        {
            get { return _regionBlockingList; }
        }

        public static Pen EditingPen { get; } = new Pen(Color.Orange, 3);

        public static Pen ReverseEditingPen { get; } = new Pen(Color.OrangeRed, 3) { DashStyle = DashStyle.Dash };

        [XmlIgnore]
        public bool Disposing { get; set; }

        public bool AlreadyDisposed
        {
            get { return _alreadyDisposed; }
        }

        /// <summary>
        /// The area in unscaled image coordinates; null without a host or two points. The caller
        /// disposes it.
        /// </summary>
        public Region CreateUnscaledGDIRegion
        {
            get
            {
                if (_host == null || ShadeDataPoints.Count < 2)
                {
                    return null;
                }
                using (var path = new GraphicsPath())
                {
                    path.AddPolygon(GetOutline(factor => _host.GetDataPointUnscaled(factor)));
                    return new Region(path);
                }
            }
        }

        /// <summary>
        /// Hit test in control coordinates, against the region as last painted.
        /// </summary>
        public bool ContainsPoint(PointF point)
        {
            return _scaledRegion != null && _scaledRegion.IsVisible(point);
        }

        public bool ContainsUnscaledPoint(PointF point)
        {
            using (var region = CreateUnscaledGDIRegion)
            {
                return region != null && region.IsVisible(point);
            }
        }

        /// <summary>
        /// Top left for a text box of the given size, centred on the part of the region inside the
        /// image and kept within the image.
        /// </summary>
        public Point GetTextPoint(RectangleF imageRect, int textBoxWidth, int textBoxHeight)
        {
            var area = imageRect;
            if (_host != null && ShadeDataPoints.Count >= 2)
            {
                RectangleF regionBounds;
                using (var path = new GraphicsPath())
                {
                    path.AddPolygon(GetOutline(factor => _host.GetDataPointScaled(factor, _lastBounds)));
                    regionBounds = path.GetBounds();
                }
                regionBounds.Intersect(imageRect);
                if (!regionBounds.IsEmpty)
                {
                    area = regionBounds;
                }
            }

            var x = area.X + (area.Width - textBoxWidth) / 2;
            var y = area.Y + (area.Height - textBoxHeight) / 2;
            x = Math.Max(imageRect.Left, Math.Min(x, imageRect.Right - textBoxWidth));
            y = Math.Max(imageRect.Top, Math.Min(y, imageRect.Bottom - textBoxHeight));
            return Point.Round(new PointF(x, y));
        }

        /// <summary>
        /// Fills the region, clipped to the host's obstruction area, draws its trace and edges, and
        /// labels a set distance unless the region is selected (the host edits it in a text box).
        /// </summary>
        public void PaintToGraphics(Graphics graphics, RectangleF bounds)
        {
            _lastBounds = bounds;
            _scaledRegion?.Dispose();
            _scaledRegion = null;
            if (_host == null || ShadeDataPoints.Count < 2)
            {
                return;
            }

            var outline = GetOutline(factor => _host.GetDataPointScaled(factor, bounds));
            using (var path = new GraphicsPath())
            {
                path.AddPolygon(outline);
                _scaledRegion = new Region(path);
            }
            var obstruction = _host.obstructionRegion(bounds);
            if (obstruction != null && obstruction.Length >= 3)
            {
                using (var path = new GraphicsPath())
                {
                    path.AddPolygon(obstruction);
                    _scaledRegion.Intersect(path);
                }
            }

            var selected = _host.SelectedRegion == this;
            graphics.FillRegion(selected ? SelectedRegionBrush : Distance < 0 ? DefaultRegionBrush : RegionBrush, _scaledRegion);
            if (Distance < 0)
            {
                return;
            }

            // The outline is the trace followed by its horizon points in reverse, so the first and
            // last pairs are the edges at the start and end markers.
            var count = ShadeDataPoints.Count;
            var pen = selected ? EditingPen : RegionPen;
            var trace = new PointF[count];
            Array.Copy(outline, trace, count);
            graphics.DrawLines(pen, trace);
            graphics.DrawLine(pen, outline[0], outline[outline.Length - 1]);
            graphics.DrawLine(pen, outline[count - 1], outline[count]);

            if (!selected)
            {
                var text = Distance.ToString("0.#", CultureInfo.CurrentCulture) + " " + _distanceUnits;
                var size = graphics.MeasureString(text, _host.Font).ToSize();
                var location = GetTextPoint(bounds, size.Width, size.Height);
                graphics.DrawString(text, _host.Font, Brushes.Black, location);
            }
        }

        /// <summary>
        /// The points and the host are shared; the blocking entries are copied but still point at
        /// the same regions, which ShadeDistanceInfo.FixUpReferences relinks by Guid.
        /// </summary>
        public object Clone()
        {
            var clone = new DistanceObstructionRegion(_host, _distanceUnits, RegionId)
            {
                Distance = Distance,
                ShadeDataPoints = new List<ShadeDataPoint>(ShadeDataPoints)
            };
            foreach (var blocking in _regionBlockingList)
            {
                clone._regionBlockingList.Add(new RegionBlocking { Region = blocking.Region, Guid = blocking.Guid, Type = blocking.Type });
            }
            return clone;
        }

        public void Dispose()
        {
            if (_alreadyDisposed)
            {
                return;
            }
            _scaledRegion?.Dispose();
            _scaledRegion = null;
            _alreadyDisposed = true;
        }

        /// <summary>
        /// The trace points, then the same points dropped to the horizon in reverse order.
        /// </summary>
        private PointF[] GetOutline(Func<OffsetFactor, PointF> toPoint)
        {
            var count = ShadeDataPoints.Count;
            var outline = new PointF[count * 2];
            for (int i = 0; i < count; i++)
            {
                outline[i] = toPoint(ShadeDataPoints[i]);
                outline[count * 2 - 1 - i] = toPoint(GetHorizonFactor(ShadeDataPoints[i]));
            }
            return outline;
        }

        /// <summary>
        /// The point at the same azimuth on the horizon. Rectilinear images place it at elevation
        /// 0; fisheye ones place it along the same angle from the level point at the full reference
        /// distance, which lies outside the image circle.
        /// </summary>
        private static OffsetFactor GetHorizonFactor(OffsetFactor point)
        {
            return new OffsetFactor(point.OffsetReference, point.SizingReferenceDistance, point.SizingReferenceDistance, point.Coordinates.AngleInRadians)
            {
                ReferencePoint = point.ReferencePoint,
                ImageType = point.ImageType,
                Azimuth = point.Azimuth,
                Elevation = 0
            };
        }
    }
}
