/*
 * Turns a date and a WGS84 position into a magnetic declination in degrees, or into null.
 * GetDeclination checks the position, converts the date to a decimal year, picks the model whose
 * five-year span holds that year, and passes the years since that model's epoch to
 * ComputeDeclination. ComputeDeclination builds the Legendre tables for the point, sums the field
 * from the model's coefficient rows and takes the angle of the horizontal field. The coefficient
 * tables are read-only and nothing else is kept between calls, so each call stands on its own.
 */
using System;

namespace BrinoTra.Types
{
    /// <summary>
    /// Magnetic declination from the World Magnetic Model, in the manner of the geomag 7.0
    /// program: WMM2020 (epoch 2020.0, valid 2020.0 to 2025.0) and WMM2025 (epoch 2025.0, valid
    /// 2025.0 to 2030.0), main field and secular variation to degree and order 12. Synthesis uses
    /// Schmidt semi-normalised associated Legendre functions on geocentric coordinates converted
    /// from WGS84 geodetic coordinates at height 0, and the field is rotated back to the geodetic
    /// frame before the declination is taken.
    /// </summary>
    public static class Geomag70
    {
        /// <summary>
        /// Highest degree n in the tables; it sets the size of both Legendre arrays, so every
        /// coefficient row must have n and m at or below it.
        /// </summary>
        private const int MaxDegree = 12;
        /// <summary>
        /// Years a model stays valid after its epoch; GetDeclination accepts a year up to and
        /// including Epoch + 5.
        /// </summary>
        private const double ModelSpan = 5.0;
        /// <summary>
        /// Reference radius a of the spherical harmonic expansion; each term is scaled by
        /// (a/r)^(n+2), with r the geocentric radius of the point.
        /// </summary>
        private const double ReferenceRadiusKm = 6371.2;
        /// <summary>
        /// WGS84 ellipsoid values, used only to turn the geodetic latitude into a geocentric radius
        /// and latitude.
        /// </summary>
        private const double WgsSemiMajorKm = 6378.137;
        private const double WgsFlattening = 1 / 298.257223563;
        private const double DegToRad = Math.PI / 180.0;

        /// <summary>
        /// One model epoch: each g and h holds at Epoch and changes linearly by its yearly rate for
        /// the years after it.
        /// </summary>
        private sealed class Model
        {
            public double Epoch;
            // rows of n, m, g, h, g per year, h per year (nT)
            public double[] Coefficients;
        }

        /// <summary>
        /// Listed in epoch order; GetDeclination keeps the last model whose span contains the year,
        /// so this order decides which model wins where two spans meet.
        /// </summary>
        private static readonly Model[] Models =
        {
            new Model { Epoch = 2020.0, Coefficients = new[] {
                1, 0, -29404.5, 0.0, 6.7, 0.0,
                1, 1, -1450.7, 4652.9, 7.7, -25.1,
                2, 0, -2500.0, 0.0, -11.5, 0.0,
                2, 1, 2982.0, -2991.6, -7.1, -30.2,
                2, 2, 1676.8, -734.8, -2.2, -23.9,
                3, 0, 1363.9, 0.0, 2.8, 0.0,
                3, 1, -2381.0, -82.2, -6.2, 5.7,
                3, 2, 1236.2, 241.8, 3.4, -1.0,
                3, 3, 525.7, -542.9, -12.2, 1.1,
                4, 0, 903.1, 0.0, -1.1, 0.0,
                4, 1, 809.4, 282.0, -1.6, 0.2,
                4, 2, 86.2, -158.4, -6.0, 6.9,
                4, 3, -309.4, 199.8, 5.4, 3.7,
                4, 4, 47.9, -350.1, -5.5, -5.6,
                5, 0, -234.4, 0.0, -0.3, 0.0,
                5, 1, 363.1, 47.7, 0.6, 0.1,
                5, 2, 187.8, 208.4, -0.7, 2.5,
                5, 3, -140.7, -121.3, 0.1, -0.9,
                5, 4, -151.2, 32.2, 1.2, 3.0,
                5, 5, 13.7, 99.1, 1.0, 0.5,
                6, 0, 65.9, 0.0, -0.6, 0.0,
                6, 1, 65.6, -19.1, -0.4, 0.1,
                6, 2, 73.0, 25.0, 0.5, -1.8,
                6, 3, -121.5, 52.7, 1.4, -1.4,
                6, 4, -36.2, -64.4, -1.4, 0.9,
                6, 5, 13.5, 9.0, 0.0, 0.1,
                6, 6, -64.7, 68.1, 0.8, 1.0,
                7, 0, 80.6, 0.0, -0.1, 0.0,
                7, 1, -76.8, -51.4, -0.3, 0.5,
                7, 2, -8.3, -16.8, -0.1, 0.6,
                7, 3, 56.5, 2.3, 0.7, -0.7,
                7, 4, 15.8, 23.5, 0.2, -0.2,
                7, 5, 6.4, -2.2, -0.5, -1.2,
                7, 6, -7.2, -27.2, -0.8, 0.2,
                7, 7, 9.8, -1.9, 1.0, 0.3,
                8, 0, 23.6, 0.0, -0.1, 0.0,
                8, 1, 9.8, 8.4, 0.1, -0.3,
                8, 2, -17.5, -15.3, -0.1, 0.7,
                8, 3, -0.4, 12.8, 0.5, -0.2,
                8, 4, -21.1, -11.8, -0.1, 0.5,
                8, 5, 15.3, 14.9, 0.4, -0.3,
                8, 6, 13.7, 3.6, 0.5, -0.5,
                8, 7, -16.5, -6.9, 0.0, 0.4,
                8, 8, -0.3, 2.8, 0.4, 0.1,
                9, 0, 5.0, 0.0, -0.1, 0.0,
                9, 1, 8.2, -23.3, -0.2, -0.3,
                9, 2, 2.9, 11.1, 0.0, 0.2,
                9, 3, -1.4, 9.8, 0.4, -0.4,
                9, 4, -1.1, -5.1, -0.3, 0.4,
                9, 5, -13.3, -6.2, 0.0, 0.1,
                9, 6, 1.1, 7.8, 0.3, 0.0,
                9, 7, 8.9, 0.4, 0.0, -0.2,
                9, 8, -9.3, -1.5, 0.0, 0.5,
                9, 9, -11.9, 9.7, -0.4, 0.2,
                10, 0, -1.9, 0.0, 0.0, 0.0,
                10, 1, -6.2, 3.4, 0.0, 0.0,
                10, 2, -0.1, -0.2, 0.0, 0.1,
                10, 3, 1.7, 3.5, 0.2, -0.3,
                10, 4, -0.9, 4.8, -0.1, 0.1,
                10, 5, 0.6, -8.6, -0.2, -0.2,
                10, 6, -0.9, -0.1, 0.0, 0.1,
                10, 7, 1.9, -4.2, -0.1, 0.0,
                10, 8, 1.4, -3.4, -0.2, -0.1,
                10, 9, -2.4, -0.1, -0.1, 0.2,
                10, 10, -3.9, -8.8, 0.0, 0.0,
                11, 0, 3.0, 0.0, 0.0, 0.0,
                11, 1, -1.4, 0.0, -0.1, 0.0,
                11, 2, -2.5, 2.6, 0.0, 0.1,
                11, 3, 2.4, -0.5, 0.0, 0.0,
                11, 4, -0.9, -0.4, 0.0, 0.2,
                11, 5, 0.3, 0.6, -0.1, 0.0,
                11, 6, -0.7, -0.2, 0.0, 0.0,
                11, 7, -0.1, -1.7, 0.0, 0.1,
                11, 8, 1.4, -1.6, -0.1, 0.0,
                11, 9, -0.6, -3.0, -0.1, -0.1,
                11, 10, 0.2, -2.0, -0.1, 0.0,
                11, 11, 3.1, -2.6, -0.1, 0.0,
                12, 0, -2.0, 0.0, 0.0, 0.0,
                12, 1, -0.1, -1.2, 0.0, 0.0,
                12, 2, 0.5, 0.5, 0.0, 0.0,
                12, 3, 1.3, 1.3, 0.0, -0.1,
                12, 4, -1.2, -1.8, 0.0, 0.1,
                12, 5, 0.7, 0.1, 0.0, 0.0,
                12, 6, 0.3, 0.7, 0.0, 0.0,
                12, 7, 0.5, -0.1, 0.0, 0.0,
                12, 8, -0.2, 0.6, 0.0, 0.1,
                12, 9, -0.5, 0.2, 0.0, 0.0,
                12, 10, 0.1, -0.9, 0.0, 0.0,
                12, 11, -1.1, 0.0, 0.0, 0.0,
                12, 12, -0.3, 0.5, -0.1, -0.1,
            } },
            new Model { Epoch = 2025.0, Coefficients = new[] {
                1, 0, -29351.8, 0.0, 12.0, 0.0,
                1, 1, -1410.8, 4545.4, 9.7, -21.5,
                2, 0, -2556.6, 0.0, -11.6, 0.0,
                2, 1, 2951.1, -3133.6, -5.2, -27.7,
                2, 2, 1649.3, -815.1, -8.0, -12.1,
                3, 0, 1361.0, 0.0, -1.3, 0.0,
                3, 1, -2404.1, -56.6, -4.2, 4.0,
                3, 2, 1243.8, 237.5, 0.4, -0.3,
                3, 3, 453.6, -549.5, -15.6, -4.1,
                4, 0, 895.0, 0.0, -1.6, 0.0,
                4, 1, 799.5, 278.6, -2.4, -1.1,
                4, 2, 55.7, -133.9, -6.0, 4.1,
                4, 3, -281.1, 212.0, 5.6, 1.6,
                4, 4, 12.1, -375.6, -7.0, -4.4,
                5, 0, -233.2, 0.0, 0.6, 0.0,
                5, 1, 368.9, 45.4, 1.4, -0.5,
                5, 2, 187.2, 220.2, 0.0, 2.2,
                5, 3, -138.7, -122.9, 0.6, 0.4,
                5, 4, -142.0, 43.0, 2.2, 1.7,
                5, 5, 20.9, 106.1, 0.9, 1.9,
                6, 0, 64.4, 0.0, -0.2, 0.0,
                6, 1, 63.8, -18.4, -0.4, 0.3,
                6, 2, 76.9, 16.8, 0.9, -1.6,
                6, 3, -115.7, 48.8, 1.2, -0.4,
                6, 4, -40.9, -59.8, -0.9, 0.9,
                6, 5, 14.9, 10.9, 0.3, 0.7,
                6, 6, -60.7, 72.7, 0.9, 0.9,
                7, 0, 79.5, 0.0, 0.0, 0.0,
                7, 1, -77.0, -48.9, -0.1, 0.6,
                7, 2, -8.8, -14.4, -0.1, 0.5,
                7, 3, 59.3, -1.0, 0.5, -0.8,
                7, 4, 15.8, 23.4, -0.1, 0.0,
                7, 5, 2.5, -7.4, -0.8, -1.0,
                7, 6, -11.1, -25.1, -0.8, 0.6,
                7, 7, 14.2, -2.3, 0.8, -0.2,
                8, 0, 23.2, 0.0, -0.1, 0.0,
                8, 1, 10.8, 7.1, 0.2, -0.2,
                8, 2, -17.5, -12.6, 0.0, 0.5,
                8, 3, 2.0, 11.4, 0.5, -0.4,
                8, 4, -21.7, -9.7, -0.1, 0.4,
                8, 5, 16.9, 12.7, 0.3, -0.5,
                8, 6, 15.0, 0.7, 0.2, -0.6,
                8, 7, -16.8, -5.2, 0.0, 0.3,
                8, 8, 0.9, 3.9, 0.2, 0.2,
                9, 0, 4.6, 0.0, 0.0, 0.0,
                9, 1, 7.8, -24.8, -0.1, -0.3,
                9, 2, 3.0, 12.2, 0.1, 0.3,
                9, 3, -0.2, 8.3, 0.3, -0.3,
                9, 4, -2.5, -3.3, -0.3, 0.3,
                9, 5, -13.1, -5.2, 0.0, 0.2,
                9, 6, 2.4, 7.2, 0.3, -0.1,
                9, 7, 8.6, -0.6, -0.1, -0.2,
                9, 8, -8.7, 0.8, 0.1, 0.4,
                9, 9, -12.9, 10.0, -0.1, 0.1,
                10, 0, -1.3, 0.0, 0.1, 0.0,
                10, 1, -6.4, 3.3, 0.0, 0.0,
                10, 2, 0.2, 0.0, 0.1, 0.0,
                10, 3, 2.0, 2.4, 0.1, -0.2,
                10, 4, -1.0, 5.3, 0.0, 0.1,
                10, 5, -0.6, -9.1, -0.3, -0.1,
                10, 6, -0.9, 0.4, 0.0, 0.1,
                10, 7, 1.5, -4.2, -0.1, 0.0,
                10, 8, 0.9, -3.8, -0.1, -0.1,
                10, 9, -2.7, 0.9, 0.0, 0.2,
                10, 10, -3.9, -9.1, 0.0, 0.0,
                11, 0, 2.9, 0.0, 0.0, 0.0,
                11, 1, -1.5, 0.0, 0.0, 0.0,
                11, 2, -2.5, 2.9, 0.0, 0.1,
                11, 3, 2.4, -0.6, 0.0, 0.0,
                11, 4, -0.6, 0.2, 0.0, 0.1,
                11, 5, -0.1, 0.5, -0.1, 0.0,
                11, 6, -0.6, -0.3, 0.0, 0.0,
                11, 7, -0.1, -1.2, 0.0, 0.1,
                11, 8, 1.1, -1.7, -0.1, 0.0,
                11, 9, -1.0, -2.9, -0.1, 0.0,
                11, 10, -0.2, -1.8, -0.1, 0.0,
                11, 11, 2.6, -2.3, -0.1, 0.0,
                12, 0, -2.0, 0.0, 0.0, 0.0,
                12, 1, -0.2, -1.3, 0.0, 0.0,
                12, 2, 0.3, 0.7, 0.0, 0.0,
                12, 3, 1.2, 1.0, 0.0, -0.1,
                12, 4, -1.3, -1.4, 0.0, 0.1,
                12, 5, 0.6, 0.0, 0.0, 0.0,
                12, 6, 0.6, 0.6, 0.1, 0.0,
                12, 7, 0.5, -0.1, 0.0, 0.0,
                12, 8, -0.1, 0.8, 0.0, 0.0,
                12, 9, -0.4, 0.1, 0.0, 0.0,
                12, 10, -0.2, -1.0, -0.1, 0.0,
                12, 11, -1.3, 0.1, 0.0, 0.0,
                12, 12, -0.7, 0.2, -0.1, -0.1,
            } },
        };

        /// <summary>
        /// Declination at sea level for the date and the WGS84 position, east positive. Returns
        /// null when the date is outside 2020.0 to 2030.0, the position is not a finite latitude in
        /// [-90, 90] and longitude in [-180, 180], or the result is not a number.
        /// </summary>
        public static DeclinationData GetDeclination(DateTime date, double latitude, double longitude)
        {
            // Infinite coordinates fail the range tests as well, so only finite values inside the
            // ranges go on.
            if (double.IsNaN(latitude) || double.IsNaN(longitude) ||
                latitude < -90 || latitude > 90 || longitude < -180 || longitude > 180)
            {
                return null;
            }

            // Uses the length of the date's own year, so 31 December 23:59 stays just below the
            // next whole year.
            double daysInYear = DateTime.IsLeapYear(date.Year) ? 366.0 : 365.0;
            // Decimal year counted from midnight on 1 January; for example, 2024-07-02 00:00 is
            // day 184 of a 366-day year, giving 2024 + 183 / 366 = 2024.5.
            double year = date.Year + (date.DayOfYear - 1 + date.TimeOfDay.TotalDays) / daysInYear;

            Model model = null;
            // Both spans contain 2025.0, and because the loop does not stop at the first match,
            // the 2025 model is used for that year; years before 2020.0 or after 2030.0 match
            // neither model.
            foreach (Model candidate in Models)
            {
                if (year >= candidate.Epoch && year <= candidate.Epoch + ModelSpan)
                {
                    model = candidate;
                }
            }
            if (model == null)
            {
                return null;
            }

            // For 2024.5 the 2020 model is used with years = 4.5 of secular variation.
            double declination = ComputeDeclination(model, year - model.Epoch, latitude, longitude);
            // A sum that is not finite is reported as null rather than wrapped in a
            // DeclinationData.
            if (double.IsNaN(declination) || double.IsInfinity(declination))
            {
                return null;
            }
            return new DeclinationData(declination);
        }

        /// <summary>
        /// years is the time since model.Epoch, from 0 to 5; latitude and longitude are in degrees,
        /// already checked by GetDeclination.
        /// </summary>
        private static double ComputeDeclination(Model model, double years, double latitude, double longitude)
        {
            // Like geomag, stay about 100 m off the geographic poles where east is undefined.
            latitude = Math.Max(-89.999, Math.Min(89.999, latitude));
            double geodeticLat = latitude * DegToRad;
            double lon = longitude * DegToRad;

            // Geodetic to geocentric spherical at zero height.
            double e2 = WgsFlattening * (2 - WgsFlattening);
            double sinLat = Math.Sin(geodeticLat);
            // Standard ellipsoid formulas with e² = f(2 - f): N is the prime vertical radius, p
            // the distance from the axis and z the distance from the equatorial plane.
            double primeVertical = WgsSemiMajorKm / Math.Sqrt(1 - e2 * sinLat * sinLat);
            double p = primeVertical * Math.Cos(geodeticLat);
            double z = primeVertical * (1 - e2) * sinLat;
            double r = Math.Sqrt(p * p + z * z);
            // At the equator r is the semi-major axis, 6378.137 km, and both latitudes are 0;
            // elsewhere the geocentric latitude is smaller in magnitude than the geodetic one.
            double geocentricLat = Math.Asin(z / r);

            // x = cos(colatitude), s = sin(colatitude)
            double x = Math.Sin(geocentricLat);
            // s stays above zero because the latitude was clamped, which keeps the later division
            // of east by s finite.
            double s = Math.Cos(geocentricLat);

            // Schmidt semi-normalised P[n, m](x) and dP[n, m]/d(colatitude).
            var legendre = new double[MaxDegree + 1, MaxDegree + 1];
            // Entries with m above n stay zero and are never read.
            var derivative = new double[MaxDegree + 1, MaxDegree + 1];
            // P[0,0] = 1 seeds both recursions; its derivative stays zero.
            legendre[0, 0] = 1.0;
            for (int n = 1; n <= MaxDegree; n++)
            {
                // Schmidt diagonal factor: 1 for n = 1 and sqrt((2n-1)/(2n)) from n = 2 on, so
                // P[1,1] = s and P[2,2] = (sqrt(3)/2)s².
                double diagonal = n == 1 ? 1.0 : Math.Sqrt((2.0 * n - 1) / (2.0 * n));
                legendre[n, n] = diagonal * s * legendre[n - 1, n - 1];
                // Product rule on the diagonal, using d(s)/dθ = x for the colatitude θ.
                derivative[n, n] = diagonal * (s * derivative[n - 1, n - 1] + x * legendre[n - 1, n - 1]);
                for (int m = 0; m < n; m++)
                {
                    // Weight of the n-2 term, sqrt((n-1)² - m²); it is set to zero for n = 1 and
                    // for m = n-1, where row n-2 has no entry m.
                    double previous = n >= 2 && m <= n - 2 ? Math.Sqrt((n - 1.0) * (n - 1) - m * m) : 0.0;
                    // The n-2 row is read only when the weight is nonzero, which avoids indexing
                    // row -1 when n is 1.
                    double twoBack = previous != 0.0 ? legendre[n - 2, m] : 0.0;
                    double twoBackDerivative = previous != 0.0 ? derivative[n - 2, m] : 0.0;
                    double norm = Math.Sqrt(n * n - m * m);
                    // For example, n = 2 and m = 0 give (3x·x - 1·1)/2 = (3cos²θ - 1)/2.
                    legendre[n, m] = ((2 * n - 1) * x * legendre[n - 1, m] - previous * twoBack) / norm;
                    // The same recursion differentiated, with d(x)/dθ = -s.
                    derivative[n, m] = ((2 * n - 1) * (x * derivative[n - 1, m] - s * legendre[n - 1, m])
                                        - previous * twoBackDerivative) / norm;
                }
            }

            // Geocentric north, east and down components (nT).
            double north = 0, east = 0, down = 0;
            double[] c = model.Coefficients;
            // Each row holds n, m, g, h, the g rate and the h rate; rows with m = 0 have h and its
            // rate at zero, so only the cosine part counts.
            for (int i = 0; i < c.Length; i += 6)
            {
                int n = (int)c[i];
                int m = (int)c[i + 1];
                // Secular variation is linear; for years = 4.5, a g of 100 nT with a rate of -2 nT
                // per year becomes 91 nT.
                double g = c[i + 2] + years * c[i + 4];
                double h = c[i + 3] + years * c[i + 5];
                // The potential falls off as (a/r)^(n+1), and taking the gradient of the potential
                // adds one more factor of a/r to each field component.
                double radial = Math.Pow(ReferenceRadiusKm / r, n + 2);
                double cosM = Math.Cos(m * lon);
                double sinM = Math.Sin(m * lon);
                double term = g * cosM + h * sinM;
                // North comes from the colatitude derivative of the potential; east and down come
                // from its longitude and radial derivatives.
                north += radial * term * derivative[n, m];
                // m·(g sin - h cos) is the longitude derivative of the term, so rows with m = 0
                // add nothing to east.
                east += radial * m * (g * sinM - h * cosM) * legendre[n, m];
                // Down is positive toward the centre, hence the subtraction with the factor n+1
                // from the radial derivative.
                down -= radial * (n + 1) * term * legendre[n, m];
            }
            // The east sum is divided by sin(colatitude) once, after all terms, rather than term
            // by term.
            east /= s;

            // Rotate into the geodetic frame; the east component is unchanged.
            double psi = geocentricLat - geodeticLat;
            // psi is the angle between the geocentric and geodetic verticals, so part of the down
            // component tilts into geodetic north.
            double geodeticNorth = north * Math.Cos(psi) - down * Math.Sin(psi);

            // Angle of the horizontal field from geodetic north, in degrees from -180 to 180,
            // positive when the east component is positive.
            return Math.Atan2(east, geodeticNorth) / DegToRad;
        }
    }
}
