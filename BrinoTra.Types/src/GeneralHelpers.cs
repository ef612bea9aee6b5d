/*
 * Static helpers used across the program: plane geometry on PointF and RectangleF values,
 * application and plugin folder paths, thread-culture switching, image loading from embedded
 * resources or disk, machine identifiers read through WMI and the network adapters, and compact
 * range text for integer lists. The segment helpers build on each other: PointOnLine settles the
 * collinear case, DetermineAnglesOfTriangle rejects points whose perpendicular foot lies past an
 * end, and double.MaxValue is the shared "no perpendicular hit" result that callers compare
 * against. SetUSCulture and SetDefaultCulture share static saved-culture fields: the first call
 * that switches away records the thread's cultures, and SetDefaultCulture puts them back. The
 * directory getters create their folders on demand, so calling them touches the file system.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Management;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Text;
using System.Threading;
using BrinoTra.Plugin.Interfaces;
using BrinoTra.Types.Resources;
using BrinoTra.Types.Serialization;
using OffsetFactor = BrinoTra.Types.Serialization.OffsetFactor;

namespace BrinoTra.Types
{
    [Localizable(false)]
    public static class GeneralHelpers
    {
        /// <summary>
        /// Overrides the default plugin folder while non-empty; SetPluginDirectory with null or an
        /// empty string returns GetPluginDirectory to the Plugins folder beside this assembly.
        /// </summary>
        private static string _pluginDirectoryPath;

        /// <summary>
        /// Filled by the first SetUSCulture call that had to switch and marked valid by
        /// _haveDefaultCulture; being static, they hold the cultures of whichever thread got there
        /// first.
        /// </summary>
        private static CultureInfo _savedDefaultCulture;
        private static CultureInfo _savedDefaultUiCulture;
        private static bool _haveDefaultCulture;

        public static string HelpFile
        {
            get
            {
                // Resolved beside the entry assembly, the executable the process started from,
                // rather than beside this library.
                string assemblyDirPath = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
                return Path.Combine(assemblyDirPath, "PVStudio2Help.chm");
            }
        }

        public static string PDFManualFile
        {
            // No directory is attached, unlike HelpFile.
            get { return "PV Studio 2 User Guide.pdf"; }
        }

        public static readonly PointF OriginF = new PointF(0.0f, 0.0f);

        public static PointF GetCenterOfRectangle(this RectangleF rectangle)
        {
            // Float halves, so odd sizes give fractional centers: X 0 and Width 5 give a center X
            // of 2.5.
            return new PointF(rectangle.X + rectangle.Width / 2, rectangle.Y + rectangle.Height / 2);
        }

        public static PointF HalfwayPointBetweenPoints(PointF pointA, PointF pointB)
        {
            float newPointX = (pointA.X + pointB.X) / 2;
            float newPointY = (pointA.Y + pointB.Y) / 2;
            return new PointF(newPointX, newPointY);
        }

        public static double DistanceBetweenPoints(PointF pointA, PointF pointB)
        {
            // ReSharper disable InconsistentNaming
            float dx = pointA.X - pointB.X;
            float dy = pointA.Y - pointB.Y;
            // ReSharper restore InconsistentNaming
            return Math.Sqrt((dx * dx) + (dy * dy));
        }

        public static double DistanceBetweenOffsets(OffsetFactor offsetA, OffsetFactor offsetB,
            PointF referencePoint, double sizingReference)
        {
            // Both offsets are turned into points with the same reference point and sizing, so the
            // result is their straight-line distance in that shared frame.
            PointF pointA = offsetA.FisheyePoint(referencePoint, sizingReference);
            PointF pointB = offsetB.FisheyePoint(referencePoint, sizingReference);
            return DistanceBetweenPoints(pointA, pointB);
        }

        public static double AngleForLine(PointF centerPoint, PointF circlePoint, Axis axis)
        {
            // Angle from the center to the circle point, between 0 and 2PI. 0 = Positive X axis, PI = Negative X axis
            float dx = circlePoint.X - centerPoint.X;
            // Y is taken as center minus circle point, so a point at a smaller Y, drawn above the
            // center in screen coordinates, counts as positive: center (0,0) and point (0,-5) give
            // dy 5, and the vertical branch returns a quarter turn, PI/2.
            float dy = centerPoint.Y - circlePoint.Y;
            int offsetDegrees = 0;
            double angle;
            // A dx within 0.0001 of zero is treated as vertical so Atan never divides by zero; if
            // dy is also zero (coincident points) the result is three quarters of a turn.
            if (Math.Abs(dx - 0f) < 0.0001)
            {
                // Vertical line
                angle = dy > 0f ? Circle * 0.25 : Circle * 0.75;
            }
            else
            {
                // Atan only spans -PI/2 to PI/2, so the quadrant is restored by adding a half turn
                // when dx is negative and a full turn when dx is positive and dy negative, giving
                // a base angle in [0, 2PI): point (1,1) from (0,0) gives dy -1, Atan(-1) = -PI/4,
                // plus 2PI = 7PI/4.
                if (dx < 0f)
                {
                    offsetDegrees = 180;
                }
                else if (dy < 0f)
                {
                    offsetDegrees = 360;
                }
                angle = Math.Atan((double)dy / dx) + offsetDegrees * Math.PI / 180.0;
            }

            // Offset angle by the offset
            switch (axis)
            {
                // Each axis other than PositiveX adds its own rotation and then jumps to the
                // PositiveX case, which does the wrap for all four; NegativeX, for example, turns
                // PI/2 into 3PI/2.
                case Axis.PositiveY:
                    angle += Circle * 0.75; // -90 (In which case normalize it)
                    // ReSharper disable FallThroughInSwitchStatement
                    // ... aka: fall-through
                    goto case Axis.PositiveX;

                case Axis.NegativeX:
                    angle += Math.PI; // 180.0
                    goto case Axis.PositiveX;

                case Axis.NegativeY:
                    angle += Circle * (0.25); // 90
                    goto case Axis.PositiveX;

                case Axis.PositiveX:
                    // One subtraction suffices: the base angle is below 2PI and the largest added
                    // rotation is 3PI/2, so the sum stays below 3.5PI and lands back in [0, 2PI).
                    if (angle >= Circle)
                    {
                        angle -= Circle;
                    }
                    else if (angle <= -Circle)
                    {
                        angle += Circle;
                    }
                    break;

                // Any Axis value other than the four named ones throws here instead of returning
                // an unrotated angle.
                default:
                    throw new InvalidOperationException("[GeneralHelpers::AngleForLine] Fell through the switch statement");
            }

            return angle;
        }

        public static double NormalDistanceToLineSegment(PointF pointToCheck, PointF pointA, PointF pointB)
        {
            // Collinear points (within 0.01 of the line through A and B) are settled by a range
            // check on one coordinate, Y for a near-vertical segment and X otherwise, giving 0
            // inside and double.MaxValue outside; the triangle test below can't do this, because a
            // flat triangle gets all-zero angles.
            if (PointOnLine(pointToCheck, pointA, pointB))
            {
                if (WithinTolerance(pointB.X, pointA.X, 0.01))
                {
                    float minY = Math.Min(pointA.Y, pointB.Y);
                    float maxY = Math.Max(pointA.Y, pointB.Y);
                    if (pointToCheck.Y < minY || pointToCheck.Y > maxY)
                    {
                        return double.MaxValue;
                    }
                    return 0.0;
                }
                else
                {
                    float minX = Math.Min(pointA.X, pointB.X);
                    float maxX = Math.Max(pointA.X, pointB.X);
                    if (pointToCheck.X < minX || pointToCheck.X > maxX)
                    {
                        return double.MaxValue;
                    }
                    return 0.0;
                }
            }

            // http://en.wikipedia.org/wiki/Altitude_%28triangle%29#Altitudes_in_a_right_triangle
            AnglesOfTriangle triangleAngles = DetermineAnglesOfTriangle(pointA, pointB, pointToCheck);
            // The triangle's third point is pointToCheck, so these are the interior angles at B
            // and at A; if either exceeds a right angle the perpendicular lands beyond that end.
            // Example: A(0,0), B(10,0) and point (5,3) pass and give 3, while (15,3) has an obtuse
            // angle at B and gets double.MaxValue.
            if (triangleAngles.angleAB_BC > (Circle * 0.25) ||
                triangleAngles.angleAB_CA > (Circle * 0.25))
            {
                return double.MaxValue;
            }

            return NormalDistanceToLine(pointToCheck, pointA, pointB);
        }

        public static PointF? ClosestPointOnLineSegment(PointF pointToCheck, PointF pointA, PointF pointB)
        {
            // Check nearest point first
            double distA = DistanceBetweenPoints(pointToCheck, pointA);
            // Every path below returns a point: the point itself, a projection or an endpoint. On
            // equal distances pointB wins, since only a strictly smaller distA picks pointA.
            double distB = DistanceBetweenPoints(pointToCheck, pointB);

            if (PointOnLine(pointToCheck, pointA, pointB))
            {
                if (WithinTolerance(pointB.X, pointA.X, 0.01))
                {
                    float minY = Math.Min(pointA.Y, pointB.Y);
                    float maxY = Math.Max(pointA.Y, pointB.Y);
                    return pointToCheck.Y < minY || pointToCheck.Y > maxY
                        ? (PointF?)(distA < distB ? pointA : pointB)
                        : pointToCheck;
                }
                else
                {
                    float minX = Math.Min(pointA.X, pointB.X);
                    float maxX = Math.Max(pointA.X, pointB.X);
                    return pointToCheck.X < minX || pointToCheck.X > maxX
                        ? (PointF?)(distA < distB ? pointA : pointB)
                        : pointToCheck;
                }
            }

            // A finite segment distance means the perpendicular foot lies between A and B, so the
            // projection onto the infinite line is the answer; otherwise the nearer endpoint is.
            if (Math.Abs(NormalDistanceToLineSegment(pointToCheck, pointA, pointB) - double.MaxValue) > 0.0001) // NOT double.MaxValue
            {
                return ClosestPointOnLine(pointToCheck, pointA, pointB);
            }

            return distA < distB ? pointA : pointB;
        }

        private static bool PointOnLine(PointF pointToCheck, PointF pointA, PointF pointB)
        {
            // A horizontal span within 0.01 counts as vertical; the test then compares X only,
            // which also avoids dividing by that near-zero span below.
            float sx = pointA.X - pointB.X;
            if (WithinTolerance(sx, 0.0, 0.01)) // -> vertical line, so if center point is on the Point is on the line
            {
                return (WithinTolerance(pointToCheck.X, pointA.X, 0.01));
            }

            // Standard Linear Equation: Slope and Intercept
            float m = (pointA.Y - pointB.Y) / sx;
            float b = pointA.Y - (m * pointA.X);

            // Determine distance between intercept line and the Y point we're given
            float ourY = (m * pointToCheck.X) + b;
            // Compares Y with the line's Y at the same X, within an absolute 0.01 measured
            // vertically rather than perpendicular to the line: A(0,0) and B(10,5) give m 0.5 and
            // b 0, and (4, 2.005) passes because 2.005 is within 0.01 of 2.
            return WithinTolerance(pointToCheck.Y, ourY, 0.01);
        }

        public static bool WithinTolerance(double valueA, double valueB, double tolerance)
        {
            // Inclusive at the boundary, and the tolerance's sign is ignored, so
            // WithinTolerance(2, 2.5, -0.5) is true.
            return Math.Abs(valueA - valueB) <= Math.Abs(tolerance);
        }

        public static double NormalDistanceToLineSegmentOrEndPoint(PointF pointToCheck, PointF pointA, PointF pointB)
        {
            double normal = NormalDistanceToLineSegment(pointToCheck, pointA, pointB);
            // double.MaxValue from NormalDistanceToLineSegment means the point lies past an end or
            // outside a collinear span; the distance then falls back to the shorter endpoint
            // distance.
            if (Math.Abs(normal - double.MaxValue) > 0.0001) // Not double.MaxValue
            {
                return normal;
            }

            // Just get the distance to the nearest point
            return Math.Min(DistanceBetweenPoints(pointToCheck, pointA), DistanceBetweenPoints(pointToCheck, pointB));
        }

        public static PointF ClosestPointOnLine(PointF pointToCheck, PointF pointA, PointF pointB)
        {
            // Based on http://stackoverflow.com/a/6853926

            // Set directional vectors
            double[] E = new double[] { pointToCheck.X - pointA.X, pointToCheck.Y - pointA.Y };
            double[] line = new double[] { pointB.X - pointA.X, pointB.Y - pointA.Y };
            double lenSq = line[0] * line[0] + line[1] * line[1];
            // Projects onto the infinite line through A and B: t = (AP . AB) / |AB|^2 and the
            // result is A + t*AB, with t outside 0..1 meaning past an end. Example: A(0,0),
            // B(10,0), P(4,7) give E (4,7), line (10,0), t = 40/100 = 0.4 and the point (4,0). If
            // A equals B, lenSq is 0 and the coordinates come out NaN.
            double dotProductLength = (E[0] * line[0] + E[1] * line[1]) / lenSq;

            return new PointF((float)(pointA.X + line[0] * dotProductLength), (float)(pointA.Y + line[1] * dotProductLength));
        }

        /// <summary>
        /// NOTE: This only works for lines segments, not line segments and not for end points
        /// </summary>
        private static double NormalDistanceToLine(PointF pointToCheck, PointF pointA, PointF pointB)
        {
            // Standard Linear Equation:
            if (WithinTolerance(pointB.X, pointA.X, 0.01))
            {
                // A near-vertical line (X values within 0.01) measures just the horizontal gap to
                // pointB's X.
                return Math.Abs(pointToCheck.X - pointB.X);
            }
            double m = ((double)pointB.Y - pointA.Y) / (pointB.X - pointA.X);
            double b = pointA.Y - (m * pointA.X);

            // Distance from (x0, y0) to y = m*x + b is |y0 - m*x0 - b| / sqrt(m^2 + 1): m 1, b 0
            // and point (0,2) give 2 / sqrt(2), about 1.414.
            double y1 = Math.Abs((-m * pointToCheck.X) + pointToCheck.Y - b);
            double div1 = Math.Sqrt((m * m) + 1);
            return y1 / div1;
        }

        public static AnglesOfTriangle DetermineAnglesOfTriangle(PointF pointA, PointF pointB, PointF pointC)
        {
            double lenAB = DistanceBetweenPoints(pointA, pointB);
            double lenBC = DistanceBetweenPoints(pointB, pointC);
            double lenCA = DistanceBetweenPoints(pointC, pointA);

            // Determine area
            double s = 0.5 * (lenAB + lenBC + lenCA);
            // Heron's product without the final factor s: triangleArea holds (s-a)(s-b)(s-c),
            // which is the squared area divided by s, and is zero or below for collinear or
            // coincident points.
            double triangleArea = (s - lenAB) * (s - lenBC) * (s - lenCA);

            double angleCA_BC, angleAB_CA, angleAB_BC;
            // Degenerate triangles report all three angles as zero instead of dividing by zero in
            // the half-angle formula.
            if (triangleArea <= 0.0)
            {
                angleCA_BC = 0.0;
                angleAB_CA = 0.0;
                angleAB_BC = 0.0;
            }
            else
            {
                // tA is the inradius, sqrt((s-a)(s-b)(s-c)/s), and each angle uses tan(X/2) = r /
                // (s - opposite side); each angle is named by the two sides that meet at it, so
                // angleCA_BC is at C, angleAB_CA at A and angleAB_BC at B. Example: a 3-4-5
                // triangle has s 6 and r 1, so the angle opposite the 5 side is 2*atan(1/1) =
                // PI/2.
                double tA = Math.Sqrt(triangleArea / s);
                angleCA_BC = 2 * Math.Atan(tA / (s - lenAB));
                angleAB_CA = 2 * Math.Atan(tA / (s - lenBC));
                angleAB_BC = 2 * Math.Atan(tA / (s - lenCA));
            }
            return new AnglesOfTriangle(angleCA_BC, angleAB_CA, angleAB_BC);
        }

        public static float GetScaleFactor(RectangleF scaleToRectangle, RectangleF referenceRect)
        {
            // Reference size over target size per axis, keeping the larger: reference 200 x 100
            // against target 100 x 100 gives 2 and 1, so 2. A zero target dimension gives infinity
            // or NaN rather than an exception.
            float scaleWidth = referenceRect.Width / scaleToRectangle.Width;
            float scaleHeight = referenceRect.Height / scaleToRectangle.Height;

            return Math.Max(scaleWidth, scaleHeight);
        }

        /// <summary>
        /// Factor determines the point between PoinA (At 0.0) and PointB At 1.0).  It can go beyond those values if negative
        /// or greater than one.
        /// </summary>
        /// <remarks>
        /// NOTE: For some reason the px,py seem to be twice as big as they otherwise should be for whatever reason.
        /// </remarks>
        public static PointF GetPointAlongLine(this PointF pointA, PointF pointB, double factor)
        {
            // http://math.stackexchange.com/a/110345
            float ax = pointA.X;
            float ay = pointA.Y;
            float bx = pointB.X;
            float by = pointB.Y;

            // px is plain linear interpolation; py is the line equation evaluated at px, which for
            // a non-vertical line equals the same interpolation of Y. Example: A(0,0), B(10,20),
            // factor 0.5 give px 5, m 2, c 0 and py 10.
            double px = ax + ((bx - ax) * factor);

            double py;
            // With X values within 0.0001 the slope would blow up, so Y is interpolated directly.
            if (Math.Abs(ax - bx) < 0.0001)
            {
                // AX is equal to BX, so it's a vertical line
                py = ay + ((by - ay) * factor);
            }
            else
            {
                double m = (by - ay) / (bx - ax);
                double c = ay - (m * ax);
                py = (m * px) + c;
            }

            return new PointF((float)(px), (float)(py));
        }

        public static RectangleF CenterAroundPoint(this PointF point, float width, float height)
        {
            // Shifting by half the size puts point at the rectangle's center.
            float x = point.X - (width / 2);
            float y = point.Y - (height / 2);
            return new RectangleF(x, y, width, height);
        }

        public static string GetApplicationDataDirectory()
        {
            string baseAppDir = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                DataDirectory);
            // Created on first use, parent folders included, so each call may touch the file
            // system.
            if (!Directory.Exists(baseAppDir))
            {
                Directory.CreateDirectory(baseAppDir);
            }

            return baseAppDir;
        }

        public static string GetMachineWideAppDataDirectory()
        {
            string baseAppDir = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                DataDirectory);
            // Same pattern under the machine-wide application data root shared by all users; any
            // exception from CreateDirectory reaches the caller.
            if (!Directory.Exists(baseAppDir))
            {
                Directory.CreateDirectory(baseAppDir);
            }

            return baseAppDir;
        }

        public static string GetMachineWideWeatherDataDirectory()
        {
            // Built from WeatherDataDirectory rather than DataDirectory, so the WeatherData folder
            // sits beside the application's own data folder instead of inside it.
            string dataDir = Path.Combine(WeatherDataDirectory, "WeatherData");
            string path = (Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), dataDir));
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            return path;
        }

        /// <summary>
        /// Relative folder joined under the per-user and machine-wide data roots; LicenseDirectory
        /// hands it out unrooted.
        /// </summary>
        private const string DataDirectory = @"BrinoTra\PVStudio 2.0";
        private const string WeatherDataDirectory = @"BrinoTra";
        /// <summary>
        /// A full turn in radians; the angle helpers use fractions of it, such as 0.25 for a right
        /// angle.
        /// </summary>
        private const double Circle = 2 * Math.PI;
        public const double Rad90 = Math.PI / 2;
        public const int MonthsInYear = 12;

        public static string GetPluginDirectory()
        {
            // The override wins whenever it holds a non-empty path.
            if (!String.IsNullOrEmpty(_pluginDirectoryPath))
            {
                return _pluginDirectoryPath;
            }

            // Uses this library's location, not the entry assembly's, so the default Plugins
            // folder follows wherever this assembly is loaded from; null when no directory can be
            // taken from that location.
            string directoryInfo = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            if (string.IsNullOrEmpty(directoryInfo))
            {
                return null;
            }

            string directory = Path.Combine(directoryInfo, "Plugins");
            return directory;
        }

        public static void SetPluginDirectory(string path)
        {
            _pluginDirectoryPath = path;
        }

        public static bool SetUSCulture()
        {
            var culturedChanged = false;

            // Don't sue ReferenceEquals, as any comparison operator will compare it's values, not it's reference.
            string currentThreadCulture = Thread.CurrentThread.CurrentCulture.Name;
            string currentThreadUiCulture = Thread.CurrentThread.CurrentUICulture.Name;

            // Compared by name, so any culture other than en-US in either the formatting or the UI
            // culture switches both.
            if (!currentThreadCulture.Equals("en-US") ||
                !currentThreadUiCulture.Equals("en-US"))
            {
                // Only the first switch saves the originals; later calls, even from another thread
                // or after SetDefaultCulture, keep that first pair.
                if (!_haveDefaultCulture)
                {
                    _savedDefaultCulture = Thread.CurrentThread.CurrentCulture;
                    _savedDefaultUiCulture = Thread.CurrentThread.CurrentUICulture;
                    _haveDefaultCulture = true;
                }
                var cultureInfo = new CultureInfo("en-US");
                var cultureUIInfo = new CultureInfo("en-US");
                Thread.CurrentThread.CurrentCulture = cultureInfo;
                Thread.CurrentThread.CurrentUICulture = cultureUIInfo;
                // True tells the caller it switched and should later call SetDefaultCulture;
                // Logger relies on this so a nested call that finds en-US already set does not
                // restore early.
                culturedChanged = true;
            }

            return culturedChanged;
        }

        public static CultureInfo SavedDefaultUICulture
        {
            // Before any switch has been recorded this falls back to the current thread's UI
            // culture.
            get { return _haveDefaultCulture ? _savedDefaultUiCulture : Thread.CurrentThread.CurrentUICulture; }
        }

        public static Image GetImage(Assembly assembly, string fileName)
        {
            string fullResourceName = GetFullResourceName(assembly, fileName);

            // Do not dispose our resources. It seems to take a while for garbage collection to get to them.
            return Image.FromStream(assembly.GetManifestResourceStream(fullResourceName));
        }

        private static string GetFullResourceName(Assembly satellite, string fileName)
        {
            // All file names are <namespace>.FileName.[ext]
            // All we need is the [ext]
            foreach (var str in satellite.GetManifestResourceNames())
            {
                // The first manifest name in listed order that ends with fileName wins, ignoring
                // case, so a request for Icon.png also matches a resource named for BigIcon.png;
                // with no match the bare fileName is returned.
                if (str.EndsWith(fileName, StringComparison.OrdinalIgnoreCase))
                {
                    return str;
                }
            }

            return fileName; // Has all the same info
        }

        public static bool SetDefaultCulture()
        {
            bool culturedChanged = false;
            // Does nothing until SetUSCulture has saved a pair; the pair is kept after restoring,
            // so it can be reapplied later.
            if (_haveDefaultCulture)
            {
                // Don't sue ReferenceEquals, as any comparison operator will compare it's values, not it's reference.
                string currentThreadCulture = Thread.CurrentThread.CurrentCulture.Name;
                string currentThreadUiCulture = Thread.CurrentThread.CurrentUICulture.Name;

                // Restores only when a name differs, so it returns false when the thread already
                // uses the saved cultures.
                if (!_savedDefaultCulture.Name.Equals(currentThreadCulture) ||
                    !_savedDefaultUiCulture.Name.Equals(currentThreadUiCulture))
                {
                    Thread.CurrentThread.CurrentCulture = _savedDefaultCulture;
                    Thread.CurrentThread.CurrentUICulture = _savedDefaultUiCulture;
                    culturedChanged = true;
                }
            }

            return culturedChanged;
        }

        public static bool HaveDefaultCulture
        {
            get { return _haveDefaultCulture; }
        }

        /// <summary>
        /// The relative DataDirectory text, not a rooted path.
        /// </summary>
        public static string LicenseDirectory { get { return DataDirectory; } }

        public delegate bool DoForEachDelegate<T>(T item);

        public static void DoForEach<T, V>(IEnumerable<V> enumerable, DoForEachDelegate<T> action)
            where T : class
            where V : class
        {
            foreach (var fromEnumerable in enumerable)
            {
                // Elements that aren't a T, nulls included, are skipped silently, and an action
                // returning false ends the loop at once: over the objects "a", 5 and "b" with T =
                // string, only the two strings reach the action.
                var item = fromEnumerable as T;
                if (item == null)
                {
                    continue;
                }

                if (!action(item))
                {
                    return;
                }
            }
        }

        public static Image ImageFromFile(string imagePath)
        {
            // If the path doesn't exist, then don't bother trying to load it.
            Image image = null;
            if (File.Exists(imagePath))
            {
                try
                {
                    // Image.FromFile reports a file it cannot decode with OutOfMemoryException, so
                    // such a file becomes a null result here; other exceptions reach the caller.
                    image = Image.FromFile(imagePath);
                }
                catch (OutOfMemoryException)
                {
                    GC.Collect(); // explicit garabage collection is frown upon
                    image = null;
                }
            }
            return image;
        }

        [Localizable(false)]
        public static byte[] GetCPUId()
        {
            var mc = new ManagementClass("Win32_Processor");
            foreach (var obj in mc.GetInstances())
            {
                // Returns the first processor instance with a non-empty ProcessorId, as ASCII
                // bytes; null means no instance reported one.
                object cpuValue = obj.Properties["ProcessorId"].Value;
                if (cpuValue != null)
                {
                    string cpuId = cpuValue.ToString();
                    if (!String.IsNullOrEmpty(cpuId))
                    {
                        return Encoding.ASCII.GetBytes(cpuId);
                    }
                }
            }
            return null;
        }

        public static byte[] GetMacAddress()
        {
            // This (or at least looking into UID modification is a reason to consider Mac License validation)
            List<byte[]> macAddresses = GetMacAddressList();
            if (macAddresses.Count == 2)
            {
                Logger.LogError("[ValidInstall::GetMacAddress] No network adapters found."); // This is a programming error, but it should be fairly recoverable
                return null;
            }

            // The first list entry is the first qualifying adapter's address when one was found,
            // otherwise the first fixed entry that GetMacAddressList appends.
            return macAddresses[0];
        }

        /// <summary>
        /// This method returns a list of (potentially) valid mac addresses (Eth and Wireless)
        /// </summary>
        public static List<byte[]> GetMacAddressList()
        {
            NetworkInterface[] networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
            var macAdresses = new List<byte[]>();

            foreach (var iface in networkInterfaces)
            {
                // Each address is first colon-formatted; only Ethernet-type interfaces whose
                // formatted address is non-empty and not listed in IgnoreMAC are kept.
                string mac = FormatMAC(iface.GetPhysicalAddress().ToString());

                // only valid NICs.
                if (iface.NetworkInterfaceType == NetworkInterfaceType.Ethernet &&
                    !String.IsNullOrEmpty(mac) && !IgnoreMAC(mac))
                {

                    macAdresses.Add(Encoding.ASCII.GetBytes(mac));
                }
            }
            // Three fixed entries are always appended after the adapter addresses, so the list is
            // never empty and adapter addresses, when present, come first.
            macAdresses.Add(Encoding.ASCII.GetBytes("50:50:54:50:30:30")); // PTP00.hex
            macAdresses.Add(Encoding.ASCII.GetBytes("20:41:53:59:4E:FF")); // ' ASYN.hex
            macAdresses.Add(Encoding.ASCII.GetBytes("00:F1:D0:00:F1:D0")); // 00:F1:D0:00:F1:D0
            return macAdresses;
        }

        private static bool IgnoreMAC(string mac)
        {
            // Matched case-insensitively against the colon-formatted text that FormatMAC produces.
            var badMacs = new[]
            {
                "50:50:54:50:30:30",
                "20:41:53:59:4E:FF",
                "33:50:6F:45:30:30",
                "00:F1:D0:00:F1:D0",
            };
            foreach (var item in badMacs)
            {
                if (String.Compare(mac, item, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return true;
                }

            }
            return false;
        }

        private static string FormatMAC(string str)
        {
            // Only a 12-character string gets colons; null, empty and other lengths come back
            // unchanged. Example: 001122AABBCC becomes 00:11:22:AA:BB:CC.
            if (str == null || str.Length != 12)
            {
                return str;
            }

            return str[0].ToString(CultureInfo.InvariantCulture) +
            str[1].ToString(CultureInfo.InvariantCulture) + ":" +
            str[2].ToString(CultureInfo.InvariantCulture) +
            str[3].ToString(CultureInfo.InvariantCulture) + ":" +
            str[4].ToString(CultureInfo.InvariantCulture) +
            str[5].ToString(CultureInfo.InvariantCulture) + ":" +
            str[6].ToString(CultureInfo.InvariantCulture) +
            str[7].ToString(CultureInfo.InvariantCulture) + ":" +
            str[8].ToString(CultureInfo.InvariantCulture) +
            str[9].ToString(CultureInfo.InvariantCulture) + ":" +
            str[10].ToString(CultureInfo.InvariantCulture) +
            str[11].ToString(CultureInfo.InvariantCulture);
        }

        public static string CreateCompactRange(List<int> numbers)
        {
            var sb = new StringBuilder();
            // Sorts the caller's own list in place; an empty list makes numbers[0] below throw
            // ArgumentOutOfRangeException.
            numbers.Sort();
            var groups = new List<List<int>>();
            var subGroup = new List<int>();
            groups.Add(subGroup);
            int subGroupIndex = 0;
            subGroup.Add(numbers[0]);
            for (var i = 1; i < numbers.Count; i++)
            {
                int thisNum = numbers[i];
                // subGroupIndex always points at the current run's last number, so a value extends
                // the run only if it is exactly one more; a duplicate starts a new run, so [3, 3]
                // prints as 3, 3.
                if (subGroup[subGroupIndex] + 1 == thisNum)
                {
                    subGroup.Add(thisNum);
                    subGroupIndex++;
                }
                else
                {
                    subGroup = new List<int>();
                    groups.Add(subGroup);
                    subGroup.Add(thisNum);
                    subGroupIndex = 0;
                }
            }

            // True only before the first group, so ", " goes between groups. Example: [5, 1, 2, 3,
            // 7, 8] sorts to 1, 2, 3, 5, 7, 8, groups into 1-3, 5 and 7-8, and prints 1-3, 5, 7-8.
            var addComma = true;
            foreach (var group in groups)
            {
                // Add to string builder
                if (addComma)
                {
                    addComma = false;
                }
                else
                {
                    sb.Append(", ");
                }

                if (group.Count == 1)
                {
                    sb.Append(group[0]);
                }
                else if (group.Count > 1)
                {
                    string rangeText = String.Format("{0}-{1}", group[0], group[group.Count - 1]);
                    sb.Append(rangeText);
                }
            }

            return sb.ToString();
        }

        public static bool NearZero(float f)
        {
            // Strictly below 0.0001 in magnitude, either sign.
            return Math.Abs(f) < 0.0001f;
        }

        public static RectangleF BoundingRectangle(PointF p1, PointF p2, PointF p3, PointF p4)
        {
            var points = new PointF[] { p1, p2, p3, p4 };

            float minX = float.MaxValue;
            float minY = float.MaxValue;
            float maxX = float.MinValue;
            float maxY = float.MinValue;
            foreach (var p in points)
            {
                minX = Math.Min(minX, p.X);
                minY = Math.Min(minY, p.Y);
                maxX = Math.Max(maxX, p.X);
                maxY = Math.Max(maxY, p.Y);
            }

            // The + 1 counts both extreme coordinates, so four identical points give a 1 x 1
            // rectangle and points spanning X 0 to 9 give width 10.
            float width = maxX - minX + 1;
            float height = maxY - minY + 1;
            return width <= 0 || height <= 0
                ? RectangleF.Empty
                : new RectangleF(minX, minY, width, height);
        }
    }
}
