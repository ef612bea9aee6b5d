using System;
using System.Drawing;
using BrinoTra.Plugin.Types;
using BrinoTra.Types;

namespace BradaVik.SolarTarget{
	/// <summary>
	/// Slope and intercepts are worked out once in the constructor; the end points are readonly, so
	/// they stay valid.
	/// </summary>
	public class CartesianLine{
		private readonly PointF _point1;
		private readonly PointF _point2;
		private float _slope;
		private float _xIntercept;
		private float _yIntercept;

		public CartesianLine(PointF point1, PointF point2){
			_point1 = point1;
			_point2 = point2;
			CalculateSlopeAndIntercept();
		}

		/// <summary>
		/// Vertical lines store NaN for slope and Y intercept, and horizontal lines store NaN for
		/// the X intercept; callers test with float.IsNaN.
		/// </summary>
		private void CalculateSlopeAndIntercept(){
			float deltaX = Point2.X - Point1.X;

			//Vertical line
			if (IsNearZero(deltaX)){
				_slope = float.NaN;
				_yIntercept = float.NaN;
				_xIntercept = Point1.X;
				return;
			}

			// For (0,1) and (2,5) this gives slope 2, Y intercept 1 and X intercept -0.5.
			_slope = (Point2.Y - Point1.Y) / deltaX;
			_yIntercept = Point1.Y - _slope * Point1.X;

			//Horizontal line, 0 slope
			if (IsNearZero(_slope)){
				_xIntercept = float.NaN;
				return;
			}

			//Line is somewhere on an angle
			_xIntercept = -_yIntercept / _slope;
		}

		private static bool IsNearZero(float deltaX){
			// This threshold also decides horizontal lines, so a slope under 0.000001 gets a NaN X
			// intercept.
			return Math.Abs(deltaX) < 0.000001;
		}

		public PointF Point1 => _point1;
		public PointF Point2 => _point2;

		public float Slope => _slope;

		public float YIntercept => _yIntercept;

		public float XIntercept => _xIntercept;

		public PointF Midpoint => GeneralHelpers.HalfwayPointBetweenPoints(_point1, _point2);

		#region Public Methods

		/// <summary>
		/// Creates a line perpendicular to this line at the given intersection
		///   with a given length
		/// </summary>
		/// <param name="intersection">Point on this line that the returned line is perpendicular to</param>
		/// <param name="length">Length of perpendicular line</param>
		/// <returns></returns>
		public CartesianLine PerpendicularLine(PointF intersection, float length){
			//The point given is not on this line, cannot calculate
			//  a perpendicular line at a point not on this line
			if (!IsOnLine(intersection))
				return null;

			// Returns null when the point is more than half a unit off this line, so callers must
			// check for it.
			float slope = Slope;
			float halfLength = length / 2;

			PointF point1, point2;

			//Our line is a vertical line so the perpendicular will be horizontal
			if (float.IsNaN(slope)){
				point1 = new PointF(intersection.X - halfLength, intersection.Y);
				point2 = new PointF(intersection.X + halfLength, intersection.Y);
			}

			//The line is near horizontal, perpendicular line is near vertical
			else if (Math.Abs(slope) < 0.00001){
				point1 = new PointF(intersection.X, intersection.Y - halfLength);
				point2 = new PointF(intersection.X, intersection.Y + halfLength);
			}

			//Line is somewhere on an angle
			else{
				//Cosine of the angle of the line from the horizontal (OX axis)
				double cosadj = Math.Cos(Math.Atan(slope));

				//Length along the given line to the endpoints of the
				//  perpendicular line
				double hlen = halfLength / cosadj;

				//Distance in x and y to move from the given intersection point
				//  to find an endpoint of the perpendicular line
				float dx = (float) (Math.Sqrt(hlen * hlen - halfLength * halfLength) * cosadj);
				// Here dy is halfLength times cos and dx works out to halfLength times sin of the
				// line angle; for slope 1 both are halfLength times 0.707.
				float dy = (float) (halfLength * cosadj);

				//The line has a positive slope, we need to move the points away from this line
				//   in opposite directions
				if (slope > 0){
					point1 = new PointF(intersection.X - dx, intersection.Y + dy);
					point2 = new PointF((intersection.X) + dx, intersection.Y - dy);
				}

				//Line has a negative slope
				else{
					point1 = new PointF(intersection.X - dx, intersection.Y - dy);
					point2 = new PointF(intersection.X + dx, intersection.Y + dy);
				}
			}

			return new CartesianLine(point1, point2);
		}

		/// <summary>
		/// Finds the intersection point between lines, or empty if they don't cross
		/// </summary>
		/// <param name="line"></param>
		/// <returns>Intersection point or PointF.Empty</returns>
		public PointF IntersectionPoint(CartesianLine line){
			// PointF.Empty is (0,0), so a real crossing at the origin cannot be told apart from no
			// crossing.
			PointF intersection = PointF.Empty;

			//One of the lines is vertical (infinite slope)
			if (float.IsNaN(Slope) || float.IsNaN(line.Slope)){
				//Both are vertical, no intersection
				if (!float.IsNaN(Slope) || !float.IsNaN(line.Slope)){
					//This line is vertical
					if (float.IsNaN(Slope)){
						float x1 = XIntercept;
						float y1 = line.Slope * x1 + line.YIntercept;
						intersection = new PointF(x1, y1);
					}

					//Other line is vertical
					else{
						float x1 = line.XIntercept;
						float y1 = Slope * x1 + YIntercept;
						intersection = new PointF(x1, y1);
					}
				}
			} //end of vertical line check

			//This and the compared line are not parallel
			else if (Math.Abs(Slope - line.Slope) >= 0.00001f){
				//Intersection point
				//Move both equations to the left side (equals 0) then
				//solve for 'x'.
				float x = (line.YIntercept - YIntercept) / (Slope - line.Slope);
				float y = Slope * x + YIntercept;
				intersection = new PointF(x, y);
			}

			return intersection;
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Off-line tolerance is half a unit, measured vertically, or horizontally for vertical
		/// lines.
		/// </summary>
		private bool IsOnLine(PointF point){
			//Check vertical lines
			if (float.IsNaN(Slope))
				return Math.Abs(point.X - XIntercept) < 0.5;

			double diff = Math.Abs(point.Y - (Slope * point.X + YIntercept));
			if (diff < 0.5)
				return true;

			return false;
		}

		#endregion
	}
}
