/*
 * A polar point stored as an angle in radians and a distance, with degree and Cartesian views
 * computed on each access. PointF uses the angle as given, while PointFWRTLevel negates it, which
 * mirrors the point across the x axis. Equality allows a tolerance of 0.0001 on both values.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.Xml.Serialization;

namespace BrinoTra.Types.Serialization
{
    [Serializable]
    [XmlType(TypeName = XmlTypeNames.PolarCoordinates, Namespace = XmlTypeNames.SchemaUrl)]
    public class PolarCoordinates
    {
        public PolarCoordinates() { }

        public PolarCoordinates(double angle, double distance)
        {
            AngleInRadians = angle;
            Distance = distance;
        }

        /// <summary>
        /// Gets or sets the angle in radians.
        /// </summary>
        /// <value>
        /// The angle in radians.
        /// </value>
        [XmlAttribute(@"AngleInRadians")]
        public double AngleInRadians { get; set; }


        /// <summary>
        /// Gets or sets the angle in degrees.
        /// </summary>
        /// <value>
        /// The angle in degrees.
        /// </value>
        [XmlIgnore]
        public double AngleInDegrees
        {
            get
            {
                // Example: pi/2 radians gives 90 degrees.
                return (AngleInRadians * 180)/Math.PI;
            }
            set
            {
                AngleInRadians = value * Math.PI/180;
            }
        }
        /// <summary>
        /// Gets or sets the cartestian coordinates.
        /// </summary>
        /// <value>
        /// The cartestian coordinates.
        /// </value>
        [XmlIgnore]
        public PointF PointF
        {
            get
            {
                return new PointF
                {
                    X = (float)(Distance * Math.Cos(AngleInRadians)),
                    Y = (float)(Distance * Math.Sin(AngleInRadians))
                };
            }
            set
            {
                PointF newPoint = value;
                // Example: point (-1, 1) gives distance sqrt 2 and asin(1/sqrt 2) = pi/4. Because
                // X is negative, the angle becomes pi - pi/4 = 3pi/4.
                Distance = Math.Sqrt(newPoint.X * newPoint.X +
                                     newPoint.Y*newPoint.Y);
                // Asin only covers -pi/2 to pi/2, so points with negative X are reflected into the
                // left half-plane, and the stored angle lies between -pi/2 and 3pi/2. At the
                // origin, Distance is 0 and the division gives NaN.
                AngleInRadians = newPoint.X < 0 ? Math.PI - Math.Asin(newPoint.Y/Distance) : Math.Asin(newPoint.Y/Distance);
            }
        }

        [XmlIgnore]
        public PointF PointFWRTLevel
        {
            get
            {
                // Negating the angle flips the sign of Y compared with PointF. Angle pi/2 and
                // distance 2 give about (0, -2) here and (0, 2) there.
                return new PointF()
                {
                    X = (float)(Distance * Math.Cos(-AngleInRadians)),
                    Y = (float)(Distance * Math.Sin(-AngleInRadians))
                };
            }
            set
            {
                PointF newPoint = value;
                Distance = Math.Sqrt(newPoint.X * newPoint.X +
                                     newPoint.Y * newPoint.Y);
                // This is the inverse of the getter: Y is negated before Asin, then a negative X
                // is reflected as in PointF.
                double newAngleInRadians = Math.Asin(-newPoint.Y / Distance);
                AngleInRadians = newPoint.X < 0 ? Math.PI - newAngleInRadians: newAngleInRadians;
            }
        }

        /// <summary>
        /// Gets or sets the distance.
        /// </summary>
        /// <value>
        /// The distance.
        /// </value>
        [XmlAttribute]
        public double Distance { get; set; }

        [SuppressMessage("Design", "CA1062", Justification="needed")]
        public override bool Equals(Object obj)
        {

            var other = obj as PolarCoordinates;
            if (other == null)
            {
                return false;
            }

            // Two coordinates are equal when both angle and distance differ by less than 0.0001.
            // The same direction written as 0 and 2pi radians therefore does not count as equal.
            return
                (Math.Abs(other.AngleInRadians - AngleInRadians) < 0.0001) &&
                (Math.Abs(other.Distance - Distance) < 0.0001);
        }

        public override int GetHashCode()
        {
            return AngleInRadians.GetHashCode() ^ Distance.GetHashCode();
        }

        public override string ToString()
        {
             return String.Format(CultureInfo.CurrentCulture, @"{0:0.00}@{1:0.00} Radians", Distance, AngleInRadians);
        }
    }
}
