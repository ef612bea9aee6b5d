using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using BrinoTra.Types;
using BrinoTra.Types.ImageProcessing;
using BrinoTra.Types.Interfaces;
using BrinoTra.Types.Resources;
using BrinoTra.Types.Serialization;

namespace BrinoTra.Controls
{
    public class ShadeDistanceModel1 : IShadeDistanceManager
    {
        private readonly ShadeDistanceInfo _shadeDistanceInfo;
        private readonly IObstructionRegionHost _obstructionRegionHost;
        private readonly IDiagramTracerAdjustor _diagramTracerAdjustor;
        private const int UnmovedRegionOpacity = 60;
        private readonly Brush _unmovedRegionBrush = new SolidBrush(Color.FromArgb(UnmovedRegionOpacity, Color.WhiteSmoke));

        public ShadeDistanceModel1(IObstructionRegionHost obstructionRegionHost, IDiagramTracerAdjustor diagramTracerAdjustor,
            ShadeDistanceInfo shadeDistanceInfo)
        {
            _shadeDistanceInfo = shadeDistanceInfo;
            _obstructionRegionHost = obstructionRegionHost;
            _diagramTracerAdjustor = diagramTracerAdjustor;
        }

        [Localizable(false)]
        public void PaintToGraphics(Graphics graphics, RectangleF bounds)
        {
            // Drawing happens only on rectilinear images and only when there are points.
            if (_diagramTracerAdjustor.ImageType != ImageType.Rectilinear)
                return;
            List<ShadeDataPoint> points = _shadeDistanceInfo.ShadeDataPoints;
            if (points == null || points.Count == 0)
                return;
            foreach (ShadeDataPoint p in points)
            {
                RectangleF hitRectangle = _diagramTracerAdjustor.GetHitRectangle(_diagramTracerAdjustor.GetDataPointScaled(p, bounds), bounds);
                if (p.MarkerType == MarkerType.NoMarker)
                {
                    // Points with a negative distance belong to no set region and are drawn light
                    // blue.
                    graphics.DrawEllipse(p.Distance < 0 ? Pens.LightBlue : _diagramTracerAdjustor.DataPointPen,
                        hitRectangle);
                }
                else
                {
                    // Markers are outlined only while they have no region. Regions draw their own
                    // markers.
                    if (p.DistanceObstructionRegion == null)
                        graphics.DrawRectangle(Pens.BlueViolet, Rectangle.Round(hitRectangle));
                }
            }
            // The tooltip is drawn only when the mouse point is set. A mouse point of exactly zero
            // is treated as not set.
            if (_diagramTracerAdjustor.UnscaledMousePoint != PointF.Empty)
            {
                List<ShadeDataPoint> points2 = GetObstructionPoints();
                int indexMouseIsOn = FindPointIndexCloseToExpanded(points2, _diagramTracerAdjustor.UnscaledMousePoint);
                // This is needed since closing a policy can remove point, that previously mouse was "hovering" over.
                if (indexMouseIsOn >= 0 && indexMouseIsOn < points2.Count)
                {
                    ShadeDataPoint pt = points2[indexMouseIsOn];
                    PointF ptScaled = _diagramTracerAdjustor.GetDataPointScaled(pt, bounds);
                    string bubbleText = "";
                    // Do not show height for the points that are part of default obstruction regions
                    if (pt.Distance > 0)
                    {
                        var height = pt.CalculateHeight;
                        bubbleText = TextMessages.Height + " = " +
                            height.ToString("n1", CultureInfo.CurrentCulture) +
                            ", ";
                    }

                    // The last character of the label is dropped.
                    string elevation = TextMessages.ElevationWC.Substring(0, TextMessages.ElevationWC.Length - 1);
                    bubbleText = bubbleText + TextMessages.Azimuth + " = " +
                                 pt.Azimuth.ToString("n1", CultureInfo.CurrentCulture) +
                                 ", " +
                                 elevation + " = " +
                                 pt.Elevation.ToString("n1", CultureInfo.CurrentCulture);
                    SizeF bubbleSizeF = graphics.MeasureString(bubbleText, _diagramTracerAdjustor.Font);
                    Size bubbleSize = bubbleSizeF.ToSize();

                    float xFix = 20;
                    float yFix = -20;
                    // Points at positive azimuth get the bubble on their left, so it is less
                    // likely to run off the right edge.
                    if (pt.Azimuth > 0)
                        xFix = -(bubbleSize.Width + xFix);

                    // If there's not going to be room for the bubble above, then move it below
                    if (ptScaled.Y < bubbleSize.Height - yFix)
                        yFix = 20;

                    PointF bubblePosition = new PointF(ptScaled.X + xFix, ptScaled.Y + yFix);
                    RectangleF bubbleRectF = new RectangleF(bubblePosition.X - 3,
                        bubblePosition.Y - 3,
                        bubbleSize.Width + 6,
                        bubbleSize.Height + 6);

                    graphics.FillRectangle(Brushes.WhiteSmoke, bubbleRectF);
                    graphics.DrawString(bubbleText, _diagramTracerAdjustor.Font, Brushes.Black, bubblePosition);
                }
            }

            // After a move, the area under the original curve is shaded faintly. Points are
            // rebuilt from their original offsets and ordered by original index.
            if (_shadeDistanceInfo.MovedDataPoints && _shadeDistanceInfo.ShadeDataPoints.Count > 1 && _diagramTracerAdjustor.DrawCurve)
            {
                var pointsForRegion = new List<ShadeDataPoint>();
                foreach (ShadeDataPoint p in _shadeDistanceInfo.ShadeDataPoints)
                {
                    if (p.MarkerType == MarkerType.NoMarker)
                    {
                        var pt = new ShadeDataPoint(p.OriginalOffsetFactor);
                        pt.OriginalIndex = p.OriginalIndex;
                        pointsForRegion.Add(pt);
                    }
                }
                pointsForRegion.Sort(new ShadeDataPointIndexComparer());
                if (pointsForRegion.Count > 2)
                {
                    if (_diagramTracerAdjustor.DrawRegion)
                    {
                        using (var region = _diagramTracerAdjustor.GetRegion(bounds, pointsForRegion))
                        {
                            graphics.FillRegion(_unmovedRegionBrush, region);
                        }
                    }
                }
            }

            // Painting stops once a region is being disposed or the region count changes during
            // painting, because the list may be changing underneath.
            int regionCount = _shadeDistanceInfo.DistanceObstructionRegions.Count;
            for (int x = 0; x < _shadeDistanceInfo.DistanceObstructionRegions.Count; x++)
            {
                var region = _shadeDistanceInfo.DistanceObstructionRegions[x];
                if (region.Disposing || region.AlreadyDisposed)
                    break;
                region.PaintToGraphics(graphics, bounds);
                if (regionCount != _shadeDistanceInfo.DistanceObstructionRegions.Count)
                    break;
            }
        }

        public List<ShadeDataPoint> GetObstructionPoints()
        {
            return _shadeDistanceInfo.ShadeDataPoints;
        }

        public MoveSurveyStatus MoveSurvey(double upDown, double forwardBackward, double rightLeft)
        {
            // The move is refused when there are no points or no regions, or when all three
            // offsets are within 0.0001 of zero.
            if (_shadeDistanceInfo.ShadeDataPoints.Count == 0 ||
                _shadeDistanceInfo.DistanceObstructionRegions.Count == 0 ||
                (Math.Abs(upDown) < 0.0001 && Math.Abs(forwardBackward) < 0.0001 && Math.Abs(rightLeft) < 0.0001))
                return MoveSurveyStatus.AllDistancesAreZero;
            try
            {
                // The collision checks run before anything is changed, so a refused move leaves the
                // running totals and regions as they were.
                if (forwardBackward > 0 && ObstructionCollision(0, forwardBackward))
                    throw new ForwardBackwardCollision();
                if (rightLeft > 0 && ObstructionCollision(90, rightLeft))
                    throw new RightLeftCollision();
                if (rightLeft < 0 && ObstructionCollision(-90, -rightLeft))
                    throw new RightLeftCollision();
                // Default regions, those with a negative distance, are dropped before the move and
                // rebuilt by NotifyOfRegionUpdate afterwards.
                RemoveDefaultDistanceObstructionRegions();
                // Original indexes are stamped only before the first move, so ResetSurvey can
                // restore the first order later.
                if (_shadeDistanceInfo.MovedDataPoints == false)
                {
                    for (int x = 0; x < _shadeDistanceInfo.ShadeDataPoints.Count; x++)
                    {
                        _shadeDistanceInfo.ShadeDataPoints[x].OriginalIndex = x;
                    }
                }
                _shadeDistanceInfo.UpDown += upDown;
                _shadeDistanceInfo.ForwardBackward += forwardBackward;
                _shadeDistanceInfo.RightLeft += rightLeft;

                foreach (var p in _shadeDistanceInfo.ShadeDataPoints)
                {
                    if (Math.Abs(upDown) > 0.0001)
                        p.MoveUpDown(upDown);
                    if (Math.Abs(forwardBackward) > 0.0001)
                        p.MoveForwardBackward(forwardBackward);
                    if (Math.Abs(rightLeft) > 0.0001)
                        p.MoveRightLeft(rightLeft);

                    // Update distance for regions with start marker different to zero
                    if (p.MarkerType == MarkerType.Start && p.Distance >= 0)
                    {
                        foreach (var region in _shadeDistanceInfo.DistanceObstructionRegions)
                        {
                            if (region.RegionId == p.RegionId)
                            {
                                region.Distance = p.Distance;
                                break;
                            }
                        }
                    }
                }
                UpdateRegionsAfterMove();
                NotifyOfRegionUpdate();
            }
            catch (ForwardBackwardCollision)
            {
                return MoveSurveyStatus.CollisionForward;
            }
            catch (RightLeftCollision)
            {
                return rightLeft > 0 ? MoveSurveyStatus.CollisionRight : MoveSurveyStatus.CollisionLeft;
            }
            return MoveSurveyStatus.OK;
        }

        public void ResetSurvey()
        {
            _shadeDistanceInfo.AdjustedDistance = null;
            RemoveDefaultDistanceObstructionRegions();
            // Blocked points go back into the curve, and back into their region in OriginalIndex
            // order when that region still exists.
            foreach (ShadeDataPoint p in _shadeDistanceInfo.BlockedShadeDataPoints)
            {
                _shadeDistanceInfo.ShadeDataPoints.Add(p);
                DistanceObstructionRegion region = p.DistanceObstructionRegion;
                if (region != null && _shadeDistanceInfo.DistanceObstructionRegions.Contains(region))
                {
                    List<ShadeDataPoint> regionPoints = region.ShadeDataPoints;
                    bool inserted = false;
                    for (int x = 0; x < regionPoints.Count; x++)
                    {
                        if (p.OriginalIndex < regionPoints[x].OriginalIndex)
                        {
                            inserted = true;
                            regionPoints.Insert(x, p);
                            break;
                        }
                    }
                    if (inserted == false)
                        regionPoints.Add(p);
                }
            }
            _shadeDistanceInfo.BlockedShadeDataPoints.Clear();
            foreach (var region in _shadeDistanceInfo.DistanceObstructionRegions)
                region.RegionBlockingList.Clear();
            // Reset puts every point back where it was before the survey was moved, then takes
            // distances for start-marker regions from the reset points.
            foreach (ShadeDataPoint p in _shadeDistanceInfo.ShadeDataPoints)
            {
                p.MoveReset();
                // Update distance for regions with start marker different to zero
                if (p.MarkerType == MarkerType.Start && p.Distance >= 0)
                {
                    foreach (var region in _shadeDistanceInfo.DistanceObstructionRegions)
                    {
                        if (region.RegionId == p.RegionId)
                        {
                            region.Distance = p.Distance;
                            break;
                        }
                    }
                }
            }
            // Sorting by OriginalIndex is safe only if at most one point has index 0. More than
            // one means the indexes were never stamped, so the current order is kept.
            int countOfOriginalIndexes = 0;
            foreach (ShadeDataPoint p in _shadeDistanceInfo.ShadeDataPoints)
            {
                if (p.OriginalIndex == 0)
                {
                    countOfOriginalIndexes++;
                    if (countOfOriginalIndexes > 1)
                        break;
                }
            }
            // The sort is skipped when indexes were never stamped, because sorting by them would
            // scramble the curve.
            if (countOfOriginalIndexes <= 1)
                _shadeDistanceInfo.ShadeDataPoints.Sort(new ShadeDataPointIndexComparer());
            _shadeDistanceInfo.UpDown = 0;
            _shadeDistanceInfo.RightLeft = 0;
            _shadeDistanceInfo.ForwardBackward = 0;
            NotifyOfRegionUpdate();
        }

        public void SetMaxShade()
        {
            foreach (ShadeDataPoint p in _shadeDistanceInfo.ShadeDataPoints)
                p.Elevation = 90;
        }

        [Localizable(false)]
        [Obfuscation(Feature = "renaming")]
        public void AddDefaultDistanceObstructionRegions()
        {
            if (_diagramTracerAdjustor.ImageType == ImageType.Rectilinear &&
                _shadeDistanceInfo.ShadeDataPoints.Count > 1)
            {
                // With no regions yet, a single default region covers the whole curve, with copies
                // of the first and last points as its markers.
                if (_shadeDistanceInfo.DistanceObstructionRegions.Count == 0)
                {
                    List<ShadeDataPoint> pts = _shadeDistanceInfo.ShadeDataPoints;
                    var points = new List<ShadeDataPoint>();
                    var start = new ShadeDataPoint(pts[0]);
                    start.MarkerType = MarkerType.Start;
                    var end = new ShadeDataPoint(pts[pts.Count - 1]);
                    end.MarkerType = MarkerType.End;
                    points.Add(start);
                    points.AddRange(pts);
                    points.Add(end);
                    CreateDistanceRegion(points);
                    return;
                }
                // Continue to create default ranges, does nothing when can't find any more default ranges
                while (true)
                {
                    List<ShadeDataPoint> results = GetDefaultDistanceRange();
                    if (results == null)
                        break;

                    CreateDistanceRegion(results);
                }
            }
        }

        [Localizable(false)]
        public void DeleteRegion(DistanceObstructionRegion regionToDelete)
        {
            // Prevent multiple thread entries on same object
            lock (regionToDelete)
            {
                if (regionToDelete.Disposing == true)
                    return;
                regionToDelete.Disposing = true;
            }
            // Prevent deleting of an already deleted object
            if (regionToDelete.AlreadyDisposed == true)
                return;

            List<DistanceObstructionRegion> regions = _shadeDistanceInfo.DistanceObstructionRegions;
            bool regionInList = false;
            foreach (DistanceObstructionRegion region in regions)
            {
                if (region.RegionId == regionToDelete.RegionId)
                {
                    // The region in the list with the same id is the one torn down, even if a
                    // different instance was passed in.
                    if (!region.Equals(regionToDelete))
                        regionToDelete = region;
                    regionInList = true;
                    break;
                }
            }
            if (regionInList == false)
            {
                return;
            }

            List<ShadeDataPoint> obstructionCurve = _shadeDistanceInfo.ShadeDataPoints;
            // Default regions at a negative distance that touch this region's markers, through a
            // marker of the opposite type at the same position, are deleted first so they are not
            // left without a partner.
            foreach (ShadeDataPoint p in regionToDelete.ShadeDataPoints)
            {
                if (p.MarkerType == MarkerType.Start || p.MarkerType == MarkerType.End)
                {
                    List<int> indexesForMarker = p.GetAllPointsHere(obstructionCurve);
                    MarkerType markerBuddyType = p.MarkerType == MarkerType.Start ? MarkerType.End : MarkerType.Start;
                    foreach (var index in indexesForMarker)
                    {
                        if (obstructionCurve[index].MarkerType == markerBuddyType)
                        {
                            DistanceObstructionRegion adjoiningRegion = obstructionCurve[index].DistanceObstructionRegion;
                            if (adjoiningRegion != null && adjoiningRegion.Distance < 0 &&
                                adjoiningRegion.RegionId != regionToDelete.RegionId)
                                DeleteRegion(adjoiningRegion);
                        }
                    }
                }
            }

            // Markers leave the curve. Ordinary points stay but lose their region and go back to
            // distance -1.
            foreach (ShadeDataPoint p in regionToDelete.ShadeDataPoints)
            {
                p.MoveReset();
                if (p.MarkerType == MarkerType.Start || p.MarkerType == MarkerType.End)
                {
                    p.ClearMarkerBuddy();
                    obstructionCurve.Remove(p);
                }
                p.DistanceObstructionRegion = null;
                p.RegionId = Guid.Empty;
                p.Distance = -1;
                p.OriginalDistance = -1;
            }
            regions.Remove(regionToDelete);
            regionToDelete.Dispose();
        }

        public void InsertNewRegion(DistanceObstructionRegion newRegion)
        {
            _shadeDistanceInfo.DistanceObstructionRegions.Add(newRegion);
            // Regions are kept sorted so the neighbour checks in GetDefaultDistanceRange line up
            // with curve order.
            _shadeDistanceInfo.DistanceObstructionRegions.Sort(new ObstructionRegionComparer());
            InsertMarkersIntoObstructionCurve(newRegion);
        }

        public void NotifyOfRegionUpdate()
        {
            // Membership is repaired before default regions are rebuilt, since the rebuild reads
            // RegionId and Distance.
            CleanupInfiniteRegionPoints();
            AddDefaultDistanceObstructionRegions();
        }

        /// <summary>
        /// Takes the closest curve points on each side of the azimuth, at all positions they share,
        /// and reports a collision when the move reaches the nearest positive distance among them.
        /// It returns false when no point lies on either side.
        /// </summary>
        private bool ObstructionCollision(double azimuth, double movement)
        {
            int previousPoint = -1;
            int nextPoint = -1;
            List<ShadeDataPoint> list = _shadeDistanceInfo.ShadeDataPoints;
            for (int x = 0; x < list.Count; x++)
            {
                if (list[x].Azimuth < azimuth)
                    previousPoint = x;
                else if (list[x].Azimuth > azimuth)
                {
                    nextPoint = x;
                    break;
                }
            }
            if (previousPoint < 0 || nextPoint < 0)
                return false;
            List<int> previousPointIndexes = list[previousPoint].GetAllPointsHere(list);
            List<int> nextPointIndexes = list[nextPoint].GetAllPointsHere(list);
            if (previousPointIndexes.Count == 0 || nextPointIndexes.Count == 0)
                return false;
            double minDistance = Double.MaxValue;
            foreach (var i in previousPointIndexes)
            {
                var distance = list[i].Distance;
                if (distance > 0 && distance < minDistance)
                    minDistance = distance;
            }
            foreach (var i in nextPointIndexes)
            {
                var distance = list[i].Distance;
                if (distance > 0 && distance < minDistance)
                    minDistance = distance;
            }
            // With no positive distances nearby, minDistance stays at Double.MaxValue and no
            // collision is found.
            return movement >= minDistance;
        }

        private void UpdateRegionsAfterMove()
        {
            MoveAllRegions();
        }

        [Localizable(false)]
        private void CleanupInfiniteRegionPoints()
        {
            // Brings region membership in line with marker positions. Points between a start and
            // an end are pulled into that region, and points outside any region are detached.
            List<ShadeDataPoint> mainPoints = _shadeDistanceInfo.ShadeDataPoints;
            bool pointsInRegionFlag = false;
            DistanceObstructionRegion range = null;
            for (int x = 0; x < mainPoints.Count; x++)
            {
                ShadeDataPoint curPoint = mainPoints[x];
                // After a move, each point keeps the region it already has and markers are
                // skipped, so a move cannot shift region bounds.
                if (_shadeDistanceInfo.MovedDataPoints == true)
                {
                    // ensure the user can't move the start/end region markers
                    range = curPoint.DistanceObstructionRegion;
                    pointsInRegionFlag = (range != null);
                    switch (curPoint.MarkerType)
                    {
                        case MarkerType.Start:
                        case MarkerType.End:
                            continue;
                        default:
                            break;
                    }
                }
                else
                {
                    if (curPoint.MarkerType == MarkerType.Start)
                    {
                        range = curPoint.DistanceObstructionRegion;
                        pointsInRegionFlag = (range != null);
                        continue;
                    }
                    if (curPoint.MarkerType == MarkerType.End)
                    {
                        range = null;
                        pointsInRegionFlag = false;
                        continue;
                    }
                }
                if (pointsInRegionFlag)
                {
                    if (curPoint.DistanceObstructionRegion != null && range != curPoint.DistanceObstructionRegion)
                    {
                        curPoint.DistanceObstructionRegion.ShadeDataPoints.Remove(curPoint);
                        bool inserted = false;
                        for (int i = 0; i < range.ShadeDataPoints.Count; i++)
                        {
                            ShadeDataPoint cur = range.ShadeDataPoints[i];
                            // If no later OriginalIndex is found, the point is added at the end
                            // of the new region's list.
                            if (curPoint.OriginalIndex <= cur.OriginalIndex)
                            {
                                inserted = true;
                                range.ShadeDataPoints.Insert(i, curPoint);
                                break;
                            }
                        }
                        if (inserted == false)
                            range.ShadeDataPoints.Add(curPoint);
                        curPoint.DistanceObstructionRegion = range;
                        curPoint.RegionId = range.RegionId;
                        curPoint.Distance = range.Distance;
                    }
                }
                else
                {
                    ShadeDataPoint point = curPoint;
                    DistanceObstructionRegion region = point.DistanceObstructionRegion;
                    // Is it a rogue point that thinks it's part of a region, when it isn't?
                    if (region != null)
                    {
                        // A region that is no longer listed may still be referenced. Its point
                        // list is left as it is and only the point is detached.
                        if (_shadeDistanceInfo.DistanceObstructionRegions.Contains(region))
                            region.ShadeDataPoints.Remove(point);
                        point.DistanceObstructionRegion = null;
                        point.RegionId = Guid.Empty;
                        point.Distance = -1;
                    }
                }
            }
        }

        /// <summary>
        /// Every time something changes (i.e. region points are moved), all of the regions are updated.
        /// 
        /// First, every other region with a smaller distance is checked for overlap with the region.  If
        /// it overlaps, a "blocker" is stored for it.
        /// 
        /// Second, all of the region points are removed from the main obstruction curve and reinserted in
        /// region order.  This is needed to avoid chicken/egg issues that occur when regions flip-flop in order.
        /// 
        /// Third, all points lying inside one of their region's blockers are marked as blocked.
        /// 
        /// Fourth, lines between a blocked and an unblocked point are found, and the point where the
        /// blocking changes is moved onto the boundary of the blocking region.
        /// 
        /// Fifth, all completely blocked points that aren't markers are removed and put in a "blocked"
        /// list, so that the survey can be un-moved later.
        /// 
        /// Sixth, blocked start and end markers are moved onto the neighbouring points of their region.
        /// </summary>
        private void MoveAllRegions()
        {
            // Find any region collisions while creating blocking regions
            List<DistanceObstructionRegion> list = _shadeDistanceInfo.DistanceObstructionRegions;
            // Only a region at a smaller distance can block another. For each such pair the kind
            // of overlap is worked out from the azimuths of the first and last region points.
            for (int r1 = 0; r1 < list.Count; r1++)
            {
                DistanceObstructionRegion r1Region = list[r1];
                List<ShadeDataPoint> r1Points = r1Region.ShadeDataPoints;
                double r1StartAzimuth = r1Points[0].Azimuth;
                double r1EndAzimuth = r1Points[r1Points.Count - 1].Azimuth;
                for (int r2 = 0; r2 < list.Count; r2++)
                {
                    if (r1 != r2)
                    {
                        DistanceObstructionRegion r2Region = list[r2];
                        if (r2Region.Distance < r1Region.Distance)
                        {
                            List<ShadeDataPoint> r2Points = r2Region.ShadeDataPoints;
                            double r2StartAzimuth = r2Points[0].Azimuth;
                            double r2EndAzimuth = r2Points[r2Points.Count - 1].Azimuth;
                            var bt = RegionBlockingType.None;
                            // The tests are ordered from widest to narrowest, so a blocker that
                            // covers the whole span is recorded as Complete, not Beginning or End.
                            if (r2StartAzimuth <= r1StartAzimuth && r2EndAzimuth >= r1EndAzimuth)
                                bt = RegionBlockingType.Complete;
                            else if (r2StartAzimuth > r1StartAzimuth && r2EndAzimuth < r1EndAzimuth)
                                bt = RegionBlockingType.Middle;
                            else if (r2StartAzimuth <= r1StartAzimuth && r2EndAzimuth > r1StartAzimuth)
                                bt = RegionBlockingType.Beginning;
                            else if (r2StartAzimuth < r1EndAzimuth && r2EndAzimuth >= r1EndAzimuth)
                                bt = RegionBlockingType.End;
                            if (bt != RegionBlockingType.None)
                            {
                                // Add a new blocking region to the region.
                                var rb = new RegionBlocking(r2Region, bt);
                                r1Region.RegionBlockingList.Add(rb);
                            }
                        }
                    }
                }
            }
            List<ShadeDataPoint> mainPoints = _shadeDistanceInfo.ShadeDataPoints;
            // Remove all region points from main obstruction curve
            foreach (DistanceObstructionRegion r in list)
            {
                RemoveAllRegionPoints(mainPoints, r);
            }
            // Region points come out of the curve before the sort and go back in after it.
            // Reinserting in sorted order keeps regions that swapped order from being placed
            // against stale neighbours.
            list.Sort(new ObstructionRegionComparer());
            // reinsert all the region points and blocking regions
            foreach (DistanceObstructionRegion r in list)
            {
                InsertAllRegionPoints(mainPoints, r);
            }
            // Mark all affected points as blocked now
            Region[] regionsGDI = new Region[list.Count];
            try
            {
                for (int x = 0; x < list.Count; x++)
                {
                    Region regionGDI = list[x].CreateUnscaledGDIRegion;
                    regionsGDI[x] = regionGDI;
                }
                for (int x = 0; x < list.Count; x++)
                {
                    DistanceObstructionRegion region = list[x];
                    foreach (RegionBlocking blocker in region.RegionBlockingList)
                    {
                        int regionIndex = list.IndexOf(blocker.Region);
                        if (regionIndex < 0 || regionIndex >= list.Count)
                            continue;
                        // mark which vertices are invalid (due to blocking)
                        foreach (ShadeDataPoint point in region.ShadeDataPoints)
                        {
                            PointF ptF = _diagramTracerAdjustor.GetDataPointUnscaled(point);
                            // When a blocker has no GDI region, every point of the blocked region
                            // is treated as hidden.
                            if (regionsGDI[regionIndex] == null || regionsGDI[regionIndex].IsVisible(ptF))
                                point.Blocked = true;
                        }
                    }
                }
                // Mark all unblocked vertices as unblocked.  This prevents stuff from flip-flopping when moving things
                foreach (DistanceObstructionRegion region in _shadeDistanceInfo.DistanceObstructionRegions)
                {
                    List<ShadeDataPoint> points = region.ShadeDataPoints;
                    if (points.Count > 1)
                    {
                        ShadeDataPoint prevPoint = null;
                        PointF prevPointF = PointF.Empty;
                        foreach (ShadeDataPoint point in points)
                        {
                            // hold is the previous point and prevPoint the current one. Where
                            // blocked meets unblocked, the point on the blocked side is moved onto
                            // the blocker's boundary and marked unblocked.
                            ShadeDataPoint hold = prevPoint;
                            prevPoint = point;
                            PointF holdF = prevPointF;
                            prevPointF = _diagramTracerAdjustor.GetDataPointUnscaled(prevPoint);
                            if (prevPoint != null)
                            {
                                if (prevPoint.Blocked == false)
                                {
                                    if (hold != null && hold.Blocked)
                                    {
                                        PointF newUnblockedPointF = FindBoundaryPoint(region.RegionBlockingList, holdF, prevPointF);
                                        double az = Rectilinear.GetRectAzimuth(newUnblockedPointF);
                                        double elev = Rectilinear.GetRectElevation(newUnblockedPointF);
                                        prevPoint.Azimuth = az;
                                        prevPoint.Elevation = elev;
                                        prevPoint.ClearCachedUnscaledPointF();
                                        prevPoint.Blocked = false;
                                    }
                                }
                                else
                                {
                                    if (hold != null && hold.Blocked == false)
                                    {
                                        PointF newBlockedPointF = FindBoundaryPoint(region.RegionBlockingList, prevPointF, holdF);
                                        double az = Rectilinear.GetRectAzimuth(newBlockedPointF);
                                        double elev = Rectilinear.GetRectElevation(newBlockedPointF);
                                        prevPoint.Azimuth = az;
                                        prevPoint.Elevation = elev;
                                        prevPoint.ClearCachedUnscaledPointF();
                                        prevPoint.Blocked = false;
                                    }
                                }
                            }
                        }
                    }
                }
                // Remove all points from the whole list that are invalid due to blocking...
                for (int x = mainPoints.Count - 1; x >= 0; x--)
                {
                    ShadeDataPoint point = mainPoints[x];
                    if (point.Blocked && point.MarkerType != MarkerType.Start && point.MarkerType != MarkerType.End)
                    {
                        mainPoints.Remove(point);
                        // Removed points are kept in BlockedShadeDataPoints so ResetSurvey can put
                        // them back.
                        _shadeDistanceInfo.BlockedShadeDataPoints.Add(point);
                        // Remove these points from the region list while we're at it.
                        DistanceObstructionRegion region = point.DistanceObstructionRegion;
                        if (region != null && region.ShadeDataPoints.Count >= 1)
                            region.ShadeDataPoints.Remove(point);
                    }
                }
                // Move all "blocked" points to their respective start and end points...
                for (int x = mainPoints.Count - 1; x >= 0; x--)
                {
                    ShadeDataPoint point = mainPoints[x];
                    if (point.Blocked)
                    {
                        DistanceObstructionRegion region = point.DistanceObstructionRegion;
                        if (region != null)
                        {
                            List<ShadeDataPoint> regionPoints = region.ShadeDataPoints;
                            if (regionPoints.Count >= 1)
                            {
                                if (point.MarkerType == MarkerType.Start)
                                {
                                    point.Azimuth = regionPoints[1].Azimuth;
                                    point.Elevation = regionPoints[1].Elevation;
                                    point.ClearCachedUnscaledPointF();
                                    point.Blocked = false;
                                }
                                else if (point.MarkerType == MarkerType.End)
                                {
                                    int index = regionPoints.Count - 2;
                                    point.Azimuth = regionPoints[index].Azimuth;
                                    point.Elevation = regionPoints[index].Elevation;
                                    point.ClearCachedUnscaledPointF();
                                    point.Blocked = false;
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                // The GDI regions are disposed even if marking fails part-way, and slots never
                // filled are skipped.
                foreach (var region in regionsGDI)
                {
                    if (region != null)
                        region.Dispose();
                }
            }
        }

        /// <summary>
        /// Walks from the blocked point toward the unblocked one in steps of about one unit of
        /// unscaled distance, stopping at the first point outside each blocking region that
        /// contains the blocked point. For example, points 50 units apart give a step of 0.02 of
        /// the line. If the blocked point is inside no blocker it is returned unchanged.
        /// </summary>
        private static PointF FindBoundaryPoint(IEnumerable<RegionBlocking> regionBlockingList, PointF blockedPointF, PointF unblockedPointF)
        {
            double distance = GeneralHelpers.DistanceBetweenPoints(blockedPointF, unblockedPointF);
            var newPoint = blockedPointF;
            foreach (RegionBlocking rb in regionBlockingList)
            {
                if (rb.Region.ContainsUnscaledPoint(blockedPointF))
                {
                    // Find a point between "blocked" pt and "unblocked" pt, that isn't inside the blocking region.
                    double inc = 1.0 / distance;
                    double cur = 0;
                    do
                    {
                        cur += inc;
                        newPoint = GeneralHelpers.GetPointAlongLine(blockedPointF, unblockedPointF, cur);
                    } while (rb.Region.ContainsUnscaledPoint(newPoint));
                }
            }
            return newPoint;
        }

        private static void RemoveAllRegionPoints(List<ShadeDataPoint> obstructionCurve, DistanceObstructionRegion region)
        {
            foreach (ShadeDataPoint p in region.ShadeDataPoints)
            {
                obstructionCurve.Remove(p);
            }
        }

        private static void InsertAllRegionPoints(List<ShadeDataPoint> obstructionCurve, DistanceObstructionRegion region)
        {
            bool found = false;
            for (int i = 0; i < obstructionCurve.Count; i++)
            {
                ShadeDataPoint cur = obstructionCurve[i];
                if ((cur.RegionId != Guid.Empty) && (cur.MarkerType != MarkerType.Start))
                    continue;
                if (region.ShadeDataPoints[0].Azimuth < cur.Azimuth)
                {
                    found = true;
                    // Insert data points
                    foreach (ShadeDataPoint p in region.ShadeDataPoints)
                    {
                        obstructionCurve.Insert(i++, p);
                    }
                    // Move other stuff inside the newly added region into a "holding pen" and mark as "blocked".
                    var moveToPen = new List<ShadeDataPoint>();
                    var lastPoint = region.ShadeDataPoints[region.ShadeDataPoints.Count - 1];
                    // The index is not reset, so only points after the inserted region are tested
                    // for falling under its azimuth span.
                    for (; i < obstructionCurve.Count; i++) // <- Don't reset i!
                    {
                        ShadeDataPoint test = obstructionCurve[i];
                        if (test.Azimuth < lastPoint.Azimuth)
                        {
                            test.Blocked = true;
                            moveToPen.Add(test);
                        }
                    }
                    foreach (ShadeDataPoint p in moveToPen)
                    {
                        obstructionCurve.Remove(p);
                    }
                    // Now move them back after the starting marker... so that they're "under" the region
                    foreach (ShadeDataPoint p in moveToPen)
                    {
                        for (int x = 0; x < obstructionCurve.Count; x++)
                        {
                            if (p.Azimuth < obstructionCurve[x].Azimuth)
                            {
                                obstructionCurve.Insert(x, p);
                                break;
                            }
                        }
                    }
                }
            }
            // If we didn't find a place to put it before something, then put it at the end
            if (found == false)
            {
                foreach (ShadeDataPoint p in region.ShadeDataPoints)
                {
                    obstructionCurve.Add(p);
                }
            }
            PullPointsAtStart(obstructionCurve, region);
            PullPointsAtEnd(obstructionCurve, region);
        }

        /// <summary>
        /// Find any other regions that are touching the ending point, and incorporate
        /// them into this region to avoid update chicken/egg problems.
        /// </summary>
        /// <param name="obstructionCurve">The obstruction curve to pull points into.</param>
        /// <param name="region">The region we want to pull points into.</param>
        private static void PullPointsAtEnd(List<ShadeDataPoint> obstructionCurve, DistanceObstructionRegion region)
        {
            // Pull in any points from the next region...
            ShadeDataPoint end = region.ShadeDataPoints[region.ShadeDataPoints.Count - 1];
            if (end.MarkerType == MarkerType.End)
            {
                while (true)
                {
                    // Look for points to pull into this region
                    int regionIndex = obstructionCurve.IndexOf(end);
                    // Points at the end marker's position that lie after it in the curve are taken
                    // from their own regions and put just before this end marker. This repeats
                    // until the marker is the last point at that position.
                    List<int> allFoundIndexes = end.GetAllPointsHere(obstructionCurve);
                    if (allFoundIndexes.Count <= 0)
                        break;
                    int i = allFoundIndexes[allFoundIndexes.Count - 1];
                    if (end.Equals(obstructionCurve[i]))
                        break;
                    ShadeDataPoint pullIn = obstructionCurve[i];
                    // Remove it from its memberships...
                    obstructionCurve.RemoveAt(i);
                    DistanceObstructionRegion pullInRegion = pullIn.DistanceObstructionRegion;
                    if (pullInRegion != null)
                        pullInRegion.ShadeDataPoints.Remove(pullIn);
                    // Pull it into this region.
                    pullIn.RegionId = region.RegionId;
                    pullIn.DistanceObstructionRegion = region;
                    region.ShadeDataPoints.Insert(region.ShadeDataPoints.Count - 1, pullIn);
                    // Put it back into the curve in front of the end marker.
                    obstructionCurve.Insert(regionIndex, pullIn);
                }
            }
        }

        /// <summary>
        /// Find any other regions that are touching the starting point, and incorporate
        /// them into this region to avoid update chicken/egg problems.
        /// </summary>
        /// <param name="obstructionCurve">The obstruction curve to pull points into.</param>
        /// <param name="region">The region we want to pull points into.</param>
        private static void PullPointsAtStart(List<ShadeDataPoint> obstructionCurve, DistanceObstructionRegion region)
        {
            // Pull in any points from the previous region...
            ShadeDataPoint start = region.ShadeDataPoints[0];
            if (start.MarkerType == MarkerType.Start)
            {
                while (true)
                {
                    // Look for points to pull into this region
                    int regionIndex = obstructionCurve.IndexOf(start);
                    // Works the same way for the start: the earliest point at the same position is
                    // pulled in just after the start marker, until the marker itself comes first.
                    List<int> allFoundIndexes = start.GetAllPointsHere(obstructionCurve);
                    if (allFoundIndexes.Count <= 0)
                        break;
                    int i = allFoundIndexes[0];
                    if (start.Equals(obstructionCurve[i]))
                        break;
                    ShadeDataPoint pullIn = obstructionCurve[i];
                    // Remove it from its memberships...
                    obstructionCurve.RemoveAt(i);
                    if (i < regionIndex)
                        regionIndex--;
                    DistanceObstructionRegion pullInRegion = pullIn.DistanceObstructionRegion;
                    if (pullInRegion != null)
                        pullInRegion.ShadeDataPoints.Remove(pullIn);
                    // Pull it into this region.
                    pullIn.RegionId = region.RegionId;
                    pullIn.DistanceObstructionRegion = region;
                    region.ShadeDataPoints.Insert(1, pullIn);
                    // Put it back into the curve behind the start marker.
                    obstructionCurve.Insert(regionIndex + 1, pullIn);
                }
            }
        }

        /// <summary>
        /// Returns the index of the last point whose unscaled position falls within 1.5 point sizes
        /// of the given point, or -1 if none does.
        /// </summary>
        private int FindPointIndexCloseToExpanded(List<ShadeDataPoint> currentRegion, PointF pointToCheck)
        {
            RectangleF hitRect = GetHitRectangleExpanded(pointToCheck, _diagramTracerAdjustor.ClippingRectangle);
            // Reverse search, so that whenever there are new points, we are employing most recent to front face of z-order.
            // Frontmost elements should not intersect previous.
            for (int x = currentRegion.Count - 1; x >= 0; x--)
            {
                PointF dataPoint = _diagramTracerAdjustor.GetDataPointUnscaled(currentRegion[x]);
                if (hitRect.Contains(dataPoint))
                {
                    return x;
                }
            }
            return -1;
        }

        private RectangleF GetHitRectangleExpanded(PointF referencePoint, RectangleF bounds)
        {
            // One and a half times the size of the point, for better hit detection.
            float sizeOfPoint = _diagramTracerAdjustor.GetDataPointSize(bounds) * 1.5f;
            return GeneralHelpers.CenterAroundPoint(referencePoint, sizeOfPoint, sizeOfPoint);
        }

        private void RemoveDefaultDistanceObstructionRegions()
        {
            List<DistanceObstructionRegion> regions = _shadeDistanceInfo.DistanceObstructionRegions;
            // This runs backwards because DeleteRegion removes entries from the list.
            for (int x = regions.Count - 1; x >= 0; x--)
            {
                if (regions[x].Distance < 0)
                {
                    DeleteRegion(regions[x]);
                }
            }
        }

        [Localizable(false)]
        private void InsertMarkersIntoObstructionCurve(DistanceObstructionRegion newRegion)
        {
            List<ShadeDataPoint> mainPoints = _shadeDistanceInfo.ShadeDataPoints;
            #region Redefine Starting/Ending Marker Points
            ShadeDataPoint startMarker = newRegion.ShadeDataPoints[0];
            ShadeDataPoint endMarker = newRegion.ShadeDataPoints[newRegion.ShadeDataPoints.Count - 1];
            #endregion
            // Before the markers go in, the curve must hold a plain point at each marker's
            // position so the marker has a neighbour to pair with.
            CreateInitialAndFinalPairs(startMarker, endMarker);
            // Determine exact index to insert points...
            int insertIndex = DetermineInsertIndex(startMarker);
            List<int> foundIndexes = startMarker.GetAllPointsHere(mainPoints);
            // An insert index of 2 or more means there may be a start marker already at this
            // position, and its region gives way to the new one.
            if (insertIndex >= 2)
            {
                // Searched indexes should be at least two shall be there a start marker redefinition, i.e. found same point as Start.
                // See CreateInitialAndFinalPairs(startMarker, endMarker).
                bool firstPointFound = false;
                foreach (int i in foundIndexes)
                {
                    if (mainPoints[i].MarkerType == MarkerType.Start)
                    {
                        if (i == 0)
                            firstPointFound = true;
                        DistanceObstructionRegion region = mainPoints[i].DistanceObstructionRegion;
                        // OK to delete adjoining region, as caller may restore it.
                        if (region != null && region.RegionId != newRegion.RegionId)
                            DeleteRegion(region);
                        insertIndex = i;
                        foundIndexes = startMarker.GetAllPointsHere(mainPoints);
                        break;
                    }
                }
                if (firstPointFound)
                {
                    // Angles the same, additional region points here.
                    ShadeDataPoint setBackTo = mainPoints[insertIndex];
                    newRegion.ShadeDataPoints.Insert(1, setBackTo);
                }
                else
                {
                    // Pull into the region...
                    {
                        // pull into the region the points that are starting points?
                        bool endOfDefaultRegionsFound = false;
                        for (int i = foundIndexes.Count - 1; i >= 0; i--)
                        {
                            int curIndex = foundIndexes[i];
                            if (mainPoints[curIndex].MarkerType == MarkerType.End)
                            {
                                endOfDefaultRegionsFound = true;
                                insertIndex = curIndex + 1;
                                break;
                            }
                        }
                        // Plain points after the last end marker at this position are moved into
                        // the new region, and any default region they belonged to is deleted.
                        for (int i = foundIndexes.Count - 1; i >= 0; i--)
                        {
                            int curIndex = foundIndexes[i];
                            if (mainPoints[curIndex].MarkerType == MarkerType.End)
                                break;
                            if (endOfDefaultRegionsFound && mainPoints[curIndex].MarkerType != MarkerType.Start)
                            {
                                ShadeDataPoint oldStartPoint = mainPoints[curIndex];
                                DistanceObstructionRegion adjoiningRegion = oldStartPoint.DistanceObstructionRegion;
                                if (adjoiningRegion != null && adjoiningRegion.RegionId != newRegion.RegionId && adjoiningRegion.Distance < 0)
                                    DeleteRegion(adjoiningRegion);
                                newRegion.ShadeDataPoints.Insert(1, oldStartPoint);
                            }
                        }
                    }
                }
            }
            else if (insertIndex == 1 && foundIndexes.Contains(0))
            {
                // Pull into the region...
                ShadeDataPoint pullInFirstPoint = mainPoints[insertIndex - 1];
                DistanceObstructionRegion region = pullInFirstPoint.DistanceObstructionRegion;
                // OK to delete adjoining region, as caller may restore it.
                if (region != null && region.RegionId != newRegion.RegionId)
                    DeleteRegion(region);
                newRegion.ShadeDataPoints.Insert(1, pullInFirstPoint);
                insertIndex--;
            }
            if (insertIndex == mainPoints.Count)
            {
                mainPoints.Add(startMarker);
            }
            else
            {
                mainPoints.Insert(insertIndex, startMarker);
            }
            startMarker.InitMarkerBuddy(mainPoints);
            // Determine exact index to insert points...
            insertIndex = DetermineInsertIndex(endMarker);
            foundIndexes = endMarker.GetAllPointsHere(mainPoints);
            // foundIndexes should be [0] new insertPoint, and [1] new old-start point. (debug break SurveyEditorForm2.MainVerticalResizing )
            bool atEndOfList = false;
            bool hasStartInit = false;
            foreach (int i in foundIndexes)
            {
                if (mainPoints[i].MarkerType == MarkerType.Start)
                {
                    hasStartInit = true;
                    break;
                }
            }
            // When a start marker shares the end position, the end goes at the first non-start
            // point only if that is the curve's last point. Otherwise it goes at the first start
            // marker found.
            for (int i = 0; i < foundIndexes.Count; i++)
            {
                int curIndex = foundIndexes[i];
                if (hasStartInit && mainPoints[curIndex].MarkerType != MarkerType.Start)
                {
                    if (curIndex == mainPoints.Count - 1)
                    {
                        atEndOfList = true;
                        insertIndex = mainPoints.Count;
                        break;
                    }
                    continue;
                }

                insertIndex = curIndex;
                if (insertIndex == mainPoints.Count - 1)
                {
                    atEndOfList = true;
                    insertIndex = mainPoints.Count;
                }
                if (i > 0)
                    atEndOfList = true;
                break;
            }
            // Plain points at the end position are added to the region before its end marker, and
            // stop at the first marker. Other regions that own them are deleted and the index is
            // worked out again.
            if (atEndOfList)
            {
                // "overlapping" points in the other list...
                foreach (int i in foundIndexes)
                {
                    ShadeDataPoint region = mainPoints[i];
                    if (region.MarkerType != MarkerType.NoMarker)
                        break;
                    DistanceObstructionRegion r = region.DistanceObstructionRegion;
                    if (r != null && r.RegionId != newRegion.RegionId)
                    {
                        DeleteRegion(r);
                        insertIndex = DetermineInsertIndex(endMarker);
                    }
                    newRegion.ShadeDataPoints.Insert(newRegion.ShadeDataPoints.Count - 1, region);
                }
            }
            else if (foundIndexes.Count == 1 && newRegion.ShadeDataPoints.Contains(mainPoints[foundIndexes[0]]))
            {
                // this is only a positional conflict, remove here to enforce adjoining marker override.
                ShadeDataPoint conflict = mainPoints[foundIndexes[0]];
                newRegion.ShadeDataPoints.Remove(conflict);
                conflict.RegionId = Guid.Empty;
                conflict.DistanceObstructionRegion = null;
                conflict.Distance = -1;
                conflict.OriginalDistance = -1;
            }
            if (insertIndex >= mainPoints.Count)
            {
                mainPoints.Add(endMarker);
            }
            else
            {
                mainPoints.Insert(insertIndex, endMarker);
            }
            endMarker.InitMarkerBuddy(mainPoints);
            // Every point in the region, pulled-in ones too, takes its region, id and distance
            // last, so the steps above may reassign them freely.
            foreach (ShadeDataPoint p in newRegion.ShadeDataPoints)
            {
                p.DistanceObstructionRegion = newRegion;
                p.RegionId = newRegion.RegionId;
                p.Distance = newRegion.Distance;
            }
        }

        private int DetermineInsertIndex(ShadeDataPoint point)
        {
            PointF ptF = point.GetCachedUnscaledPointF(_diagramTracerAdjustor);
            return _diagramTracerAdjustor.DetermineInsertIndex(ptF);
        }

        /// <summary>
        /// This creates two points to mark the beginning and end of an obstruction region in the main list.
        /// Also handles "failure to create either node" issues.
        /// </summary>
        /// <param name="initialPoint">A point to insert somewhere where we can't find it.</param>
        /// <param name="finalPoint">A point to insert somewhere where we can't find it.</param>
        private void CreateInitialAndFinalPairs(ShadeDataPoint initialPoint, ShadeDataPoint finalPoint)
        {
            List<ShadeDataPoint> mainPoints = _shadeDistanceInfo.ShadeDataPoints;
            // Handle rogue "start" point
            if (initialPoint.GetAllPointsHere(mainPoints).Count == 0)
            {
                int index = DetermineInsertIndex(initialPoint);
                // When no insert index is found the method returns early, so the end point is not
                // handled either.
                if (index == -1)
                {
                    // Couldn't find an insert index.
                    return;
                }
                // Default regions at the neighbouring indexes are deleted first. Because that
                // changes the curve, the insert index is worked out again afterwards.
                var indexes = new List<int> { index - 1, index + 1 };
                if (DeleteDefaultRegions(indexes))
                {
                    // NOTE: Since we altered the datapoints, we must re-"determine" the insert index.
                    index = DetermineInsertIndex(initialPoint);
                    if (index == -1)
                    {
                        // Couldn't find an insert index.
                        return;
                    }
                }
                // The copy is a plain, unowned point at the marker's position, so the marker can
                // be paired with it.
                var newPoint = (ShadeDataPoint)initialPoint.Clone();
                newPoint.MarkerType = MarkerType.NoMarker;
                newPoint.RegionId = Guid.Empty;
                newPoint.DistanceObstructionRegion = null;
                newPoint.ClearCachedUnscaledPointF();
                mainPoints.Insert(index, newPoint);
            }
            // Handle rogue "end" point
            if (finalPoint.GetAllPointsHere(mainPoints).Count == 0)
            {
                int index = DetermineInsertIndex(finalPoint);
                if (index == -1)
                {
                    // Couldn't find an insert index.
                    return;
                }
                var indexes = new List<int> { index - 1, index + 1 };
                if (DeleteDefaultRegions(indexes))
                {
                    // NOTE: Since we altered the datapoints, we must re-"determine" the insert index.
                    index = DetermineInsertIndex(finalPoint);
                    if (index == -1)
                    {
                        // Couldn't find an insert index.
                        return;
                    }
                }
                var newPoint = (ShadeDataPoint)finalPoint.Clone();
                newPoint.MarkerType = MarkerType.NoMarker;
                newPoint.RegionId = Guid.Empty;
                newPoint.DistanceObstructionRegion = null;
                newPoint.ClearCachedUnscaledPointF();
                mainPoints.Insert(index, newPoint);
            }
        }

        private bool DeleteDefaultRegions(IEnumerable<int> indexes)
        {
            bool delete = false;
            List<ShadeDataPoint> points = _shadeDistanceInfo.ShadeDataPoints;
            foreach (int i in indexes)
            {
                if (i >= 0 && i < points.Count)
                {
                    DistanceObstructionRegion r = points[i].DistanceObstructionRegion;
                    if (r != null && r.Distance < 0)
                    {
                        DeleteRegion(r);
                        delete = true;
                    }
                }
            }
            return delete;
        }

        // Attempts to get a list of points for a default distance
        private List<ShadeDataPoint> GetDefaultDistanceRange()
        {
            var startNotFoundDataPoints = new List<ShadeDataPoint>();
            List<ShadeDataPoint> points = _shadeDistanceInfo.ShadeDataPoints;
            ShadeDataPoint partialRangeStart = null;
            ShadeDataPoint partialRangeEnd = null;
            for (int x = 0; x < points.Count; x++)
            {
                ShadeDataPoint startPoint = points[x];
                if (startPoint.Blocked)
                    continue;
                List<int> others = startPoint.GetAllPointsHere(points);
                bool startFound = false;
                bool endFound = false;
                bool endOfLoop = false;
                foreach (int i in others)
                {
                    if (points[i].MarkerType == MarkerType.Start)
                        startFound = true;
                    if (points[i].MarkerType == MarkerType.End)
                        endFound = true;
                }
                if (startNotFoundDataPoints.Count == 0 && partialRangeEnd == null && startFound)
                {
                    // This jumps past every point stacked at this position, because a curve that
                    // starts with a region has nothing to default before it.
                    x = others[others.Count - 1];
                    continue;
                }
                for (int subCounter = 0; subCounter < others.Count; subCounter++)
                {
                    if (others[subCounter] > x)
                    {
                        x = others[subCounter];
                        startPoint = points[x];
                    }
                    if (startPoint.Blocked)
                        continue;
                    // When the first unblocked point shares its position with the last curve point
                    // and no range is open, no default range can begin, so the search ends.
                    if ((subCounter == 0) && (startNotFoundDataPoints.Count == 0) && (partialRangeEnd == null) && (others[others.Count - 1] == points.Count - 1))
                    {
                        // Can never find region from this point.
                        return null;
                    }
                    if (startNotFoundDataPoints.Count == 0 && partialRangeEnd == null && !startFound && endFound)
                    {
                        // Partial Range (end)
                        partialRangeEnd = new ShadeDataPoint(startPoint);
                        while (points[others[subCounter]].MarkerType != MarkerType.End)
                        {
                            x = others[subCounter];
                            subCounter++;
                            if (subCounter >= others.Count)
                                break;
                            x = others[subCounter];
                        }
                    }
                    else if (startPoint.Distance < 0 && startPoint.RegionId == Guid.Empty)
                    {
                        // Didn't have a valid distance OR belonged to a region (starting point)
                        startNotFoundDataPoints.Add(startPoint);
                    }
                    else
                    {
                        // Could be end of a valid range (an end point)
                        if ((startNotFoundDataPoints.Count > 0 || partialRangeEnd != null) &&
                            startPoint.MarkerType == MarkerType.Start)
                        {
                            // End of the range
                            partialRangeStart = new ShadeDataPoint(startPoint);
                            endOfLoop = true;
                            break;
                        }
                        if (startNotFoundDataPoints.Count > 0)
                        {
                            // Else, check if we're there already
                            endOfLoop = true;
                            break;
                        }
                    }
                }
                // If we've found the end of a potential range, break from the loop.
                if (endOfLoop == true)
                    break;
            }
            if (startNotFoundDataPoints.Count == 0)
            {
                /* Based on the points, find the end regions:
                 * We got to this part because we didn't find an obstruction area to make a region out of:
                 * Points that were found to be "blocked" were replaced with non-blocked points with
                 * identical azimuthal angles. (Or we replaced the start or end marker points with points
                 * that didn't overlap any obstructions.)  We next sort through all of the already defined
                 * obstruction curve regions and look for sets of points where the starting point of one
                 * region is right next to the ending point of another region on the obstruction curve.
                 * From those points, we can build out an (empty) region. */
                if (startNotFoundDataPoints.Count == 0 && partialRangeStart == null || partialRangeEnd == null)
                {
                    IList<DistanceObstructionRegion> regions = _shadeDistanceInfo.DistanceObstructionRegions;
                    // Only neighbours in list order are compared, so the search depends on the
                    // regions staying sorted by ObstructionRegionComparer.
                    for (int x = 0; x < regions.Count - 1; x++)
                    {
                        List<ShadeDataPoint> points1 = regions[x].ShadeDataPoints;
                        List<ShadeDataPoint> points2 = regions[x + 1].ShadeDataPoints;
                        ShadeDataPoint point1 = points1[points1.Count - 1];
                        ShadeDataPoint point2 = points2[0];
                        PointF point1F = _diagramTracerAdjustor.GetDataPointUnscaled(point1);
                        PointF point2F = _diagramTracerAdjustor.GetDataPointUnscaled(point2);
                        double frontageDistance = GeneralHelpers.DistanceBetweenPoints(point1F, point2F);
                        if (frontageDistance >= _diagramTracerAdjustor.MinimumRegionRoadFrontage)
                        {
                            // Found a road... between two regions!
                            var start = new ShadeDataPoint(point1);
                            start.MarkerType = MarkerType.Start;
                            var end = new ShadeDataPoint(point2);
                            end.MarkerType = MarkerType.End;
                            startNotFoundDataPoints.Add(start);
                            startNotFoundDataPoints.Add(end);
                            break;
                        }
                    }
                    // Return null if there are no points found.
                    if (startNotFoundDataPoints.Count == 0)
                        return null;
                    return startNotFoundDataPoints;
                }
            }
            // A single loose point cannot form a region with distinct start and end, so no range
            // is returned.
            if (startNotFoundDataPoints.Count == 1 && partialRangeStart == null && partialRangeEnd == null)
                return null;
            /*	Based on the points, find the start region:
             *	We got to this part because we didn't find an obstruction
             *	area to make a region out of, OR we got a range that ended
             *	at a successfully created region.  In the former cause, we
             *	temporarily add "start/end" markers to the list of points
             *	and let the update code replace them with something else.
             */
            if (partialRangeEnd == null)
                partialRangeEnd = startNotFoundDataPoints[0];
            if (partialRangeStart == null)
                partialRangeStart = startNotFoundDataPoints[startNotFoundDataPoints.Count - 1];
            // The names are crossed on purpose. The point where the partial range ended becomes
            // the new start, and the point where the next region started becomes the new end, so
            // the default region fills the gap between them.
            ShadeDataPoint rangeStart = new ShadeDataPoint(partialRangeEnd);
            rangeStart.MarkerType = MarkerType.Start;
            ShadeDataPoint rangeEnd = new ShadeDataPoint(partialRangeStart);
            rangeEnd.MarkerType = MarkerType.End;
            startNotFoundDataPoints.Add(rangeEnd);
            startNotFoundDataPoints.Insert(0, rangeStart);
            return startNotFoundDataPoints;
        }

        /// <summary>
        /// Create distance obstruction region from the data points.
        /// 
        /// Make sure to setup this distance region's ends 
        /// </summary> 
        [Localizable(false)]
        private void CreateDistanceRegion(List<ShadeDataPoint> dataPoints)
        {
            // New regions start at distance -1, which marks them as default regions that later
            // moves and updates may delete and rebuild.
            var thisRegion = new DistanceObstructionRegion(_obstructionRegionHost, _diagramTracerAdjustor.DistanceUnits, Guid.NewGuid());
            ShadeDataPoint start = dataPoints[0];
            ShadeDataPoint end = dataPoints[dataPoints.Count - 1];
            thisRegion.Distance = -1;
            // FindAndDeleteAllRegionsExceptMax
            foreach (ShadeDataPoint dp in dataPoints)
            {
                DistanceObstructionRegion r = dp.DistanceObstructionRegion;
                if (r != null && r.RegionId != thisRegion.RegionId && r.Distance < 0)
                    DeleteRegion(r);
            }
            start.RegionId = thisRegion.RegionId;
            start.DistanceObstructionRegion = thisRegion;
            start.Distance = -1;
            end.RegionId = thisRegion.RegionId;
            end.DistanceObstructionRegion = thisRegion;
            end.Distance = -1;
            thisRegion.ShadeDataPoints.AddRange(dataPoints);
            InsertNewRegion(thisRegion);
        }
    }
}
