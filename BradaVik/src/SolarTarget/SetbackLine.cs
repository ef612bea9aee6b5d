/*
 * Derives, from one roof edge, a line set back into the roof by a distance chosen per side. The
 * constructor stores the roof setbacks, the roof outline, a centroid and the edge, then calls
 * CalculateEdgeType and CalculateSetbackLine in that order, because the second reads the EdgeType
 * the first sets. CalculateEdgeType labels the edge Top, Right, Bottom or Left from its steepness
 * and from the quadrant around the centroid that holds the edge, or its longest piece, as found by
 * PrimaryQuadrant with FindQuadrant and MaxQuadrant. CalculateSetbackLine then takes that side's
 * distance and offsets the edge toward the inside of the roof path, and Line exposes the result.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using BrinoTra.Controls;
using BrinoTra.Types;

namespace BradaVik.SolarTarget
{
    /// <summary>
    /// The setback line. The setbacks that set back from longest edge of roof to make Solar Fit Setback Polygon
    /// </summary>
    public class SetbackLine
    {
        /// <summary>
        /// Per-side setback distances, read only by CalculateSetbackLine to pick the distance for
        /// this edge's EdgeType.
        /// </summary>
        private RoofSetbacks _roofSetbacks;
        /// <summary>
        /// Roof outline, used only for IsVisible tests that decide which side of the edge is the
        /// roof interior.
        /// </summary>
        private readonly GraphicsPath _roofPath;
        /// <summary>
        /// Reference point for FindQuadrant: each edge end point is classed by comparing its X and
        /// Y with this point's X and Y.
        /// </summary>
        private PointF _centroid;
        /// <summary>
        /// The roof edge being set back; its slope, midpoint, end points and axis intercepts feed
        /// both the edge classification and the offset.
        /// </summary>
        private readonly CartesianLine _cartesianLine;
        /// <summary>
        /// Result of CalculateSetbackLine, assigned on every path through it, so Line holds a value
        /// once the constructor returns.
        /// </summary>
        private CartesianLine _setbackLine;

        /// <summary>
        /// Creates a setback from roof edge
        /// </summary>
        /// <param name="roofSetbacks">The setbacks to implement</param>
        /// <param name="roofPath">The roof on which to create the setbacks</param>
        /// <param name="centroid">The "center" of the roof object</param>
        /// <param name="edgeSegment">The longest segment of this roof</param>
        public SetbackLine(RoofSetbacks roofSetbacks, GraphicsPath roofPath, PointF centroid, CartesianLine edgeSegment)
        {
            _roofSetbacks = roofSetbacks;
            _roofPath = roofPath;
            _centroid = centroid;
            _cartesianLine = edgeSegment;
            // Must run before CalculateSetbackLine, which selects the setback distance from
            // EdgeType; swapping the two calls would use whatever EdgeType held before being set.
            CalculateEdgeType();
            // CalculateSetbackLine is called only here, so Line is not recomputed after
            // construction even if EdgeType is later assigned through its public setter.
            CalculateSetbackLine();
        }

        /// <summary>
        /// Which cardinal direction does the edge line face?
        /// </summary>
        public EdgeType EdgeType { get; set; }

        /// <summary>
        /// The setback line
        /// </summary>
        public CartesianLine Line { get { return _setbackLine; } }

        /// <summary>
        /// Calculates the setback line from the roof edge
        /// </summary>
        private void CalculateSetbackLine()
        {
            float setback;
            // Get correct setback value based on EdgeType
            switch (EdgeType)
            {
                case EdgeType.Top:
                    setback = _roofSetbacks.Top;
                    break;
                case EdgeType.Right:
                    setback = _roofSetbacks.Right;
                    break;
                case EdgeType.Bottom:
                    setback = _roofSetbacks.Bottom;
                    break;
                // Any EdgeType other than Top, Right or Bottom falls here and uses the Left
                // distance.
                default:
                    setback = _roofSetbacks.Left;
                    break;
            }

            // A distance within 0.000001 of zero leaves the setback line on the edge itself, as a
            // new line built from the same end points, and skips the perpendicular construction.
            if (IsNearZero(setback))
            {
                _setbackLine = new CartesianLine(_cartesianLine.Point1, _cartesianLine.Point2);
                return;
            }

            // Scale setback distance by 2 to cover all of roof
            float convertedSetback = setback*2;

            // Find child lines parallel to parent line
            CartesianLine parentsPerpLine;
                // parentsPerpLine is at the midpoint of the set back line
            parentsPerpLine = _cartesianLine.PerpendicularLine(_cartesianLine.Midpoint,
                convertedSetback);
            // For a setback of 3, convertedSetback is 6 and all three perpendicular lines, at the
            // midpoint and at each end point, are requested with that value; only their end points
            // are used below.
            CartesianLine leftPerpLine;
                // leftPerpLine is at the Point1 of the set back line
            leftPerpLine = _cartesianLine.PerpendicularLine(_cartesianLine.Point1, convertedSetback);
            CartesianLine rightPerpLine;
                // rightPerpLine is at the Point2 of the set back line
            rightPerpLine = _cartesianLine.PerpendicularLine(_cartesianLine.Point2, convertedSetback);

            // The end of the midpoint perpendicular that lies inside the roof path shows which
            // side of the edge is the roof, and the matching ends of the end-point perpendiculars
            // form the setback line. Point1 is tested first, so if both ends test inside, the
            // Point1 side wins; if neither does, the setback line falls back to the edge itself.
            if (_roofPath.IsVisible(parentsPerpLine.Point1))
                _setbackLine = new CartesianLine(leftPerpLine.Point1, rightPerpLine.Point1);
            else if (_roofPath.IsVisible(parentsPerpLine.Point2))
                _setbackLine = new CartesianLine(leftPerpLine.Point2, rightPerpLine.Point2);
            else
                _setbackLine = new CartesianLine(_cartesianLine.Point1, _cartesianLine.Point2);
        }

        /// <summary>
        /// Sets the roof line to EdgeType
        /// </summary>
        private void CalculateEdgeType()
        {
            // Combines where the edge sits relative to the centroid with how steep it is: edges
            // with an absolute slope of at least 1, or a NaN slope, become Left or Right,
            // shallower ones Top or Bottom.
            Quadrant quadrant = PrimaryQuadrant;
            float slope = _cartesianLine.Slope;

            // Checks Quadrant type and sets EdgeType appropriately based on slope of roof line
            switch (quadrant)
            {
                case Quadrant.I:
                    // float.IsNaN is checked first because a NaN slope fails every comparison;
                    // this way it still counts as steep.
                    if (float.IsNaN(slope) || Math.Abs(slope) >= 1)
                        EdgeType = EdgeType.Right;
                    else
                        EdgeType = EdgeType.Top;
                    break;
                // Quadrant II, left of the centroid's X with Y at or below its Y, maps to Left or
                // Top.
                case Quadrant.II:
                    if (float.IsNaN(slope) || Math.Abs(slope) >= 1)
                        EdgeType = EdgeType.Left;
                    else
                        EdgeType = EdgeType.Top;
                    break;
                // Quadrant III maps to Left or Bottom; a slope of 0.2 gives Bottom and a slope of
                // exactly 1 gives Left, because the steepness test is inclusive.
                case Quadrant.III:
                    if (float.IsNaN(slope) || Math.Abs(slope) >= 1)
                        EdgeType = EdgeType.Left;
                    else
                        EdgeType = EdgeType.Bottom;
                    break;
                case Quadrant.IV:
                    if (float.IsNaN(slope) || Math.Abs(slope) >= 1)
                        EdgeType = EdgeType.Right;
                    else
                        EdgeType = EdgeType.Bottom;
                    break;
            }
        }

        /// <summary>
        /// Checks if value is near zero
        /// </summary>
        /// <param name="val">The value to be checked</param>
        /// <returns>Whether it is near zero</returns>
        private static bool IsNearZero(float val)
        {
            // Threshold of 0.000001, compared as a double; used both for the zero-setback test and
            // to detect an edge through the origin in PrimaryQuadrant.
            return Math.Abs(val) < 0.000001;
        }

        /// <summary>
        /// Get's the primary quadrant
        /// </summary>
        private Quadrant PrimaryQuadrant
        {
            // Evaluated afresh on each read; CalculateEdgeType reads it once per construction.
            get
            {
                // If both end points lie in the same quadrant, that quadrant is the primary one
                Quadrant quadrantPoint1 = FindQuadrant(_cartesianLine.Point1);
                Quadrant quadrantPoint2 = FindQuadrant(_cartesianLine.Point2);
                // An edge wholly inside one quadrant returns that quadrant directly, with no
                // distance work.
                if (quadrantPoint1 == quadrantPoint2)
                    return quadrantPoint1;

                // End points and axis intercepts
                PointF middlePoint1 = _cartesianLine.Point1;
                // When the ends differ, the edge is cut where it crosses the lines x = 0 and y =
                // 0, using the intercepts reported by the edge, and each piece's length is
                // credited to the quadrant it passes through.
                PointF middlePoint2 = _cartesianLine.Point2;
                PointF middleYAxis = new PointF(0, _cartesianLine.YIntercept);
                PointF middleXAxis = new PointF(_cartesianLine.XIntercept, 0);

                // Quadrant values
                float quadrant1 = 0;
                // Quadrants the edge never enters stay 0 and so lose to any quadrant with a
                // positive length.
                float quadrant2 = 0;
                float quadrant3 = 0;
                float quadrant4 = 0;

                // Outer switch is on the first end's quadrant, inner on the second's; adjacent
                // quadrants give two pieces split at one intercept, while opposite quadrants cross
                // two boundaries.
                switch (quadrantPoint1)
                {
                    case Quadrant.I:
                        switch (quadrantPoint2)
                        {
                            case Quadrant.I:
                                return Quadrant.I;
                            case Quadrant.II:
                                quadrant1 = (float)GeneralHelpers.DistanceBetweenPoints(middlePoint1, middleYAxis);
                                quadrant2 = (float)GeneralHelpers.DistanceBetweenPoints(middleYAxis, middlePoint2);
                                break;
                            case Quadrant.III:
                                // When both intercepts are near zero the edge passes through the
                                // origin, so it is cut there into just two pieces.
                                if (IsNearZero(middleXAxis.X) && IsNearZero(middleYAxis.Y))
                                {
                                    quadrant1 = (float)GeneralHelpers.DistanceBetweenPoints(middlePoint1, middleYAxis);
                                    quadrant3 = (float)GeneralHelpers.DistanceBetweenPoints(middleYAxis, middlePoint2);
                                    break;
                                }
                                if (middleYAxis.Y > 0)
                                {
                                    quadrant1 = (float)GeneralHelpers.DistanceBetweenPoints(middlePoint1, middleYAxis);
                                    quadrant2 = (float)GeneralHelpers.DistanceBetweenPoints(middleYAxis, middleXAxis);
                                    quadrant3 = (float)GeneralHelpers.DistanceBetweenPoints(middleXAxis, middlePoint2);   
                                }
                                else
                                {
                                    quadrant1 = (float)GeneralHelpers.DistanceBetweenPoints(middlePoint1, middleXAxis);
                                    quadrant4 = (float)GeneralHelpers.DistanceBetweenPoints(middleXAxis, middleYAxis);
                                    quadrant3 = (float)GeneralHelpers.DistanceBetweenPoints(middleYAxis, middlePoint2);
                                }
                                break;
                            case Quadrant.IV:
                                quadrant1 = (float)GeneralHelpers.DistanceBetweenPoints(middlePoint1, middleXAxis);
                                quadrant4 = (float)GeneralHelpers.DistanceBetweenPoints(middleXAxis, middlePoint2);
                                break;
                        }
                        break;
                    case Quadrant.II:
                        switch (quadrantPoint2)
                        {
                            case Quadrant.I:
                                quadrant2 = (float)GeneralHelpers.DistanceBetweenPoints(middlePoint1, middleYAxis);
                                quadrant1 = (float)GeneralHelpers.DistanceBetweenPoints(middleYAxis, middlePoint2);
                                break;
                            case Quadrant.II:
                                return Quadrant.II;
                            case Quadrant.III:
                                quadrant2 = (float)GeneralHelpers.DistanceBetweenPoints(middlePoint1, middleXAxis);
                                quadrant3 = (float)GeneralHelpers.DistanceBetweenPoints(middleXAxis, middlePoint2);
                                break;
                            case Quadrant.IV:
                                if (IsNearZero(middleXAxis.X) && IsNearZero(middleYAxis.Y))
                                {
                                    quadrant2 = (float)GeneralHelpers.DistanceBetweenPoints(middlePoint1, middleYAxis);
                                    quadrant4 = (float)GeneralHelpers.DistanceBetweenPoints(middleYAxis, middlePoint2);
                                    break;
                                }
                                // From II to IV, a Y intercept at or above zero credits the middle
                                // piece to I, a negative one to III.
                                if (middleYAxis.Y >= 0)
                                {
                                    quadrant2 = (float)GeneralHelpers.DistanceBetweenPoints(middlePoint1, middleYAxis);
                                    quadrant1 = (float)GeneralHelpers.DistanceBetweenPoints(middleYAxis, middleXAxis);
                                    quadrant4 = (float)GeneralHelpers.DistanceBetweenPoints(middleXAxis, middlePoint2);
                                }
                                else
                                {
                                    quadrant2 = (float)GeneralHelpers.DistanceBetweenPoints(middlePoint1, middleXAxis);
                                    quadrant3 = (float)GeneralHelpers.DistanceBetweenPoints(middleXAxis, middleYAxis);
                                    quadrant4 = (float)GeneralHelpers.DistanceBetweenPoints(middleYAxis, middlePoint2);
                                }
                                break;
                        }
                        break;
                    case Quadrant.III:
                        switch (quadrantPoint2)
                        {
                            case Quadrant.I:
                                if (IsNearZero(middleXAxis.X) && IsNearZero(middleYAxis.Y))
                                {
                                    quadrant3 = (float)GeneralHelpers.DistanceBetweenPoints(middlePoint1, middleYAxis);
                                    quadrant1 = (float)GeneralHelpers.DistanceBetweenPoints(middleYAxis, middlePoint2);
                                    break;
                                }
                                // From III to I, a Y intercept at or above zero credits the middle
                                // piece to II, a negative one to IV.
                                if (middleYAxis.Y >= 0)
                                {
                                    quadrant3 = (float)GeneralHelpers.DistanceBetweenPoints(middlePoint1, middleXAxis);
                                    quadrant2 = (float)GeneralHelpers.DistanceBetweenPoints(middleXAxis, middleYAxis);
                                    quadrant1 = (float)GeneralHelpers.DistanceBetweenPoints(middleYAxis, middlePoint2);
                                }
                                else
                                {
                                    quadrant3 = (float)GeneralHelpers.DistanceBetweenPoints(middlePoint1, middleYAxis);
                                    quadrant4 = (float)GeneralHelpers.DistanceBetweenPoints(middleYAxis, middleXAxis);
                                    quadrant1 = (float)GeneralHelpers.DistanceBetweenPoints(middleXAxis, middlePoint2);
                                }
                                break;
                            case Quadrant.II:
                                quadrant3 = (float) GeneralHelpers.DistanceBetweenPoints(middlePoint1, middleXAxis);
                                quadrant2 = (float) GeneralHelpers.DistanceBetweenPoints(middleXAxis, middlePoint2);
                                break;
                            case Quadrant.III:
                                return Quadrant.III;
                            case Quadrant.IV:
                                quadrant3 = (float)GeneralHelpers.DistanceBetweenPoints(middlePoint1, middleYAxis);
                                quadrant4 = (float)GeneralHelpers.DistanceBetweenPoints(middleYAxis, middlePoint2);
                                break;
                        }
                        break;
                    case Quadrant.IV:
                        switch (quadrantPoint2)
                        {
                            case Quadrant.I:
                                // The EdgeType set here is overwritten by CalculateEdgeType.
                                EdgeType = EdgeType.Right;
                                quadrant4 = (float)GeneralHelpers.DistanceBetweenPoints(middlePoint1, middleXAxis);
                                quadrant1 = (float)GeneralHelpers.DistanceBetweenPoints(middleXAxis, middlePoint2);
                                break;
                            case Quadrant.II:
                                if (IsNearZero(middleXAxis.X) && IsNearZero(middleYAxis.Y))
                                {
                                    quadrant4 = (float)GeneralHelpers.DistanceBetweenPoints(middlePoint1, middleYAxis);
                                    quadrant2 = (float)GeneralHelpers.DistanceBetweenPoints(middleYAxis, middlePoint2);
                                    break;
                                }
                                // From IV to II, a Y intercept at or above zero credits the middle
                                // piece to I, a negative one to III.
                                if (middleYAxis.Y >= 0)
                                {
                                    quadrant4 = (float)GeneralHelpers.DistanceBetweenPoints(middlePoint1, middleXAxis);
                                    quadrant1 = (float)GeneralHelpers.DistanceBetweenPoints(middleXAxis, middleYAxis);
                                    quadrant2 = (float)GeneralHelpers.DistanceBetweenPoints(middleYAxis, middlePoint2);
                                }
                                else
                                {
                                    quadrant4 = (float)GeneralHelpers.DistanceBetweenPoints(middlePoint1, middleYAxis);
                                    quadrant3 = (float)GeneralHelpers.DistanceBetweenPoints(middleYAxis, middleXAxis);
                                    quadrant2 = (float)GeneralHelpers.DistanceBetweenPoints(middleXAxis, middlePoint2);
                                } 
                                break;
                            case Quadrant.III:
                                quadrant4 = (float)GeneralHelpers.DistanceBetweenPoints(middlePoint1, middleYAxis);
                                quadrant3 = (float)GeneralHelpers.DistanceBetweenPoints(middleYAxis, middlePoint2);
                                break;
                            case Quadrant.IV:
                                return Quadrant.IV;
                        }
                        break;
                }
                // Reached only when the ends lie in different quadrants; the quadrant with the
                // longest credited length wins.
                return MaxQuadrant(quadrant1, quadrant2, quadrant3, quadrant4);
            }
        }

        /// <summary>
        /// Returns the quadrant with the max value
        /// </summary>
        /// <param name="quadrant1">First value</param>
        /// <param name="quadrant2">Second value</param>
        /// <param name="quadrant3">Third value</param>
        /// <param name="quadrant4">Fourth value</param>
        /// <returns>The Quadrant with the max value</returns>
        private Quadrant MaxQuadrant(float quadrant1, float quadrant2, float quadrant3, float quadrant4)
        {
            Quadrant quadrant;
            float max;
            if (quadrant1 >= quadrant2)
            {
                quadrant = Quadrant.I;
                max = quadrant1;
            }
            else
            {
                quadrant = Quadrant.II;
                max = quadrant2;
            }
            if (quadrant3 > max)
            {
                quadrant = Quadrant.III;
                max = quadrant3;
            }
            if (quadrant4 > max)
            {
                quadrant = Quadrant.IV;
            }
            return quadrant;
        }

        /// <summary>
        /// Finds the quadrant of the selected point
        /// </summary>
        /// <param name="point">The point for which to find the quadrant</param>
        /// <returns>The quadrant in which the point is</returns>
        private Quadrant FindQuadrant(PointF point)
        {
            // A point exactly on the centroid is quadrant I, since both comparisons here are
            // inclusive.
            if (point.X >= _centroid.X && point.Y <= _centroid.Y)
                return Quadrant.I;
            if (point.X < _centroid.X && point.Y <= _centroid.Y)
                return Quadrant.II;
            if (point.X < _centroid.X && point.Y > _centroid.Y)
                return Quadrant.III;
            // Reached for any point with X at or beyond the centroid's X and Y greater than its Y.
            return Quadrant.IV;
        }
    }
}
