using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml.Serialization;
using BrinoTra.Types.Interfaces;

namespace BrinoTra.Types.Serialization
{
    /// <summary>
    /// A traced skyline point, with the distance to the obstruction it lies on. Survey moves
    /// recompute its azimuth and elevation from that distance, and MoveReset puts it back.
    /// </summary>
    [Serializable]
    [XmlType(TypeName = "ShadeDataPoint", Namespace = XmlTypeNames.SchemaUrl)]
    public class ShadeDataPoint : OffsetFactor
    {
        private OffsetFactor _originalOffsetFactor;

        // The links below are rebuilt by ShadeDistanceInfo.FixUpReferences and the cache by the
        // next GetCachedUnscaledPointF, so none of them is saved or copied by DataContract.
        [NonSerialized]
        private ShadeDataPoint _markerBuddy;

        [NonSerialized]
        private DistanceObstructionRegion _distanceObstructionRegion;

        [NonSerialized]
        private bool _hasCachedUnscaledPointF;

        [NonSerialized]
        private PointF _cachedUnscaledPointF;

        /// <summary>
        /// A new point has no region, so its distances start at -1.
        /// </summary>
        public ShadeDataPoint()
        {
            Distance = -1;
            OriginalDistance = -1;
        }

        /// <summary>
        /// Copies the position only. From another ShadeDataPoint the unmoved position and the
        /// original index come along too, so a marker made from a moved point resets with it. The
        /// marker type, region and distances are left for the caller to set.
        /// </summary>
        public ShadeDataPoint(OffsetFactor source)
            : base(source)
        {
            Distance = -1;
            OriginalDistance = -1;
            var sourcePoint = source as ShadeDataPoint;
            if (sourcePoint != null)
            {
                OriginalIndex = sourcePoint.OriginalIndex;
                _originalOffsetFactor = (OffsetFactor)sourcePoint._originalOffsetFactor?.Clone();
            }
        }

        /// <summary>
        /// Position in the curve before the first survey move, used to restore the order on reset.
        /// </summary>
        public int OriginalIndex { get; set; }

        public MarkerType MarkerType { get; set; }

        public Guid RegionId { get; set; }

        /// <summary>
        /// Horizontal distance from the survey to the obstruction; below 0 when the point is in no
        /// region with a set distance (a default region).
        /// </summary>
        public double Distance { get; set; }

        /// <summary>
        /// The distance entered for the unmoved survey, which MoveReset restores.
        /// </summary>
        public double OriginalDistance { get; set; }

        public bool Blocked { get; set; }

        /// <summary>
        /// The position before the survey was moved. Until a move it is a copy of the current
        /// position. Saved so a moved survey can still be reset after loading.
        /// </summary>
        public OffsetFactor OriginalOffsetFactor
        {
            get { return _originalOffsetFactor ?? (OffsetFactor)base.Clone(); }
            set { _originalOffsetFactor = value; }
        }

        [XmlIgnore]
        public DistanceObstructionRegion DistanceObstructionRegion
        {
            get { return _distanceObstructionRegion; }
            set { _distanceObstructionRegion = value; }
        }

        /// <summary>
        /// The plain curve point at this marker's position.
        /// </summary>
        public ShadeDataPoint MarkerBuddy
        {
            get { return _markerBuddy; }
        }

        /// <summary>
        /// Height of the obstruction point above the survey, in distance units.
        /// </summary>
        public double CalculateHeight
        {
            get { return Distance * Math.Tan(Elevation * Math.PI / 180); }
        }

        /// <summary>
        /// Pairs this marker with the first point at its position that is not a marker, if there
        /// is one.
        /// </summary>
        public void InitMarkerBuddy(List<ShadeDataPoint> points)
        {
            _markerBuddy = null;
            foreach (var index in GetAllPointsHere(points))
            {
                var point = points[index];
                if (point.MarkerType != MarkerType.Start && point.MarkerType != MarkerType.End)
                {
                    _markerBuddy = point;
                    break;
                }
            }
        }

        public void ClearMarkerBuddy()
        {
            _markerBuddy = null;
        }

        /// <summary>
        /// Indexes, in ascending order, of every point in the list at this point's location,
        /// including this point itself when it is in the list.
        /// </summary>
        public List<int> GetAllPointsHere(List<ShadeDataPoint> points)
        {
            var indexes = new List<int>();
            for (int i = 0; i < points.Count; i++)
            {
                if (SameLocation(points[i]))
                {
                    indexes.Add(i);
                }
            }
            return indexes;
        }

        public PointF GetCachedUnscaledPointF(IDiagramTracerAdjustor adjustor)
        {
            if (!_hasCachedUnscaledPointF)
            {
                _cachedUnscaledPointF = adjustor.GetDataPointUnscaled(this);
                _hasCachedUnscaledPointF = true;
            }
            return _cachedUnscaledPointF;
        }

        public void ClearCachedUnscaledPointF()
        {
            _hasCachedUnscaledPointF = false;
        }

        /// <summary>
        /// Positive moves the survey up.
        /// </summary>
        public void MoveUpDown(double upDown)
        {
            Move(0, 0, upDown);
        }

        /// <summary>
        /// Positive moves the survey forward, toward azimuth 0.
        /// </summary>
        public void MoveForwardBackward(double forwardBackward)
        {
            Move(0, forwardBackward, 0);
        }

        /// <summary>
        /// Positive moves the survey right, toward azimuth 90.
        /// </summary>
        public void MoveRightLeft(double rightLeft)
        {
            Move(rightLeft, 0, 0);
        }

        /// <summary>
        /// Back to the unmoved position and the entered distance, unblocked.
        /// </summary>
        public void MoveReset()
        {
            if (_originalOffsetFactor != null)
            {
                Update(_originalOffsetFactor);
                _originalOffsetFactor = null;
            }
            Distance = OriginalDistance;
            Blocked = false;
            ClearCachedUnscaledPointF();
        }

        /// <summary>
        /// Editing the point makes the edited position its unmoved one.
        /// </summary>
        public override void Update(OffsetReference offsetReference, PointF referencePoint, PointF pointOfInterest, double sizingReferenceDistance)
        {
            base.Update(offsetReference, referencePoint, pointOfInterest, sizingReferenceDistance);
            _originalOffsetFactor = null;
            ClearCachedUnscaledPointF();
        }

        /// <summary>
        /// A full copy with its own coordinates and unmoved position. The region link and cached
        /// point are kept; the marker buddy is not.
        /// </summary>
        public override object Clone()
        {
            var clone = (ShadeDataPoint)MemberwiseClone();
            clone.Coordinates = new PolarCoordinates(Coordinates.AngleInRadians, Coordinates.Distance);
            clone._originalOffsetFactor = (OffsetFactor)_originalOffsetFactor?.Clone();
            clone._markerBuddy = null;
            return clone;
        }

        /// <summary>
        /// Moves the survey by the given amounts and sees the obstruction point from there. With
        /// x to the right (azimuth 90), y forward (azimuth 0) and z up, the point sits at
        /// (d sin az, d cos az, d tan el) from the survey. For example, a point 10 ahead at
        /// elevation 45 seen after moving 5 up is at elevation atan(5/10) = 26.6. A point with no
        /// distance counts as infinitely far, so its angles do not change.
        /// </summary>
        private void Move(double right, double forward, double up)
        {
            if (Distance < 0)
            {
                return;
            }
            if (_originalOffsetFactor == null)
            {
                _originalOffsetFactor = (OffsetFactor)base.Clone();
            }

            var azimuth = Azimuth * Math.PI / 180;
            var x = Distance * Math.Sin(azimuth) - right;
            var y = Distance * Math.Cos(azimuth) - forward;
            var z = Distance * Math.Tan(Elevation * Math.PI / 180) - up;

            // The elevation is not clipped, so a point below the new horizon keeps its height for
            // later moves.
            Distance = Math.Sqrt(x * x + y * y);
            Azimuth = Math.Atan2(x, y) * 180 / Math.PI;
            Elevation = Math.Atan2(z, Distance) * 180 / Math.PI;
            ClearCachedUnscaledPointF();
        }
    }
}
