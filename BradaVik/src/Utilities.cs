using System;
using System.Drawing;

namespace BradaVik{
	public static class Utilities{
		#region Movement Calculations
		/// <summary>
		/// Calculates the movement of a point as it traverses a tilted plane.
		/// </summary>
		/// <param name="startPoint">The start point.</param>
		/// <param name="endPoint">The end point.</param>
		/// <param name="azimuth">The azimuth angle (US convention. 0 is North (+y), 90 is East(+x)).</param>
		/// <param name="tilt">The tilt angle.</param>
		/// <param name="upDown">The up/down (z) movement (negative if going down).</param>
		/// <param name="southNorth">The south/north (neg/pos y) movement.</param>
		/// <param name="westEast">The west/east (neg/pos x) movement.</param>
		/// <remarks>Assumption: the azimuth and tilt are far from degenerate (orientation near perpendicular to given plane)</remarks>
		public static void TiltedPlaneMovement(PointF startPoint, PointF endPoint, double azimuth, double tilt, out double upDown, out double southNorth, out double westEast){
			// Screen Y grows downward, so start minus end makes dy positive when the point moves
			// up the image, i.e. up the slope.
			double dy = startPoint.Y - endPoint.Y;
			double dx = endPoint.X - startPoint.X;
			
			//Convert angles from degrees to radians
			double azRad = azimuth * Math.PI / 180;
			// The sign of tilt is dropped, so a tilt of -30 and 30 give the same result.
			double tiltRad = Math.Abs(tilt) * Math.PI / 180;
			
			//Find the up-down displacement
			double sinAz = Math.Sin(azRad);
			double cosAz = Math.Cos(azRad);
			// Only the up-slope part dy climbs; with a 30 degree tilt and dy 10, upDown is 5 and
			// the level run is about 8.66.
			upDown = dy * Math.Sin(tiltRad);
			double projecLen = dy * Math.Cos(tiltRad);	//Hypoteneuse of right triangle
			
			//Find the west-east displacement
			westEast = projecLen * sinAz;
			// The level run points along the azimuth: azimuth 90 sends all of it east, 0 sends all
			// of it north.
			southNorth = projecLen * cosAz;
			
			//Add in x-y displacement
			westEast = westEast + dx * cosAz;
			southNorth = southNorth + (-dx) * sinAz;
		}
		#endregion
	}
}
