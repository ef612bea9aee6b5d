/*
 * Reads three 8-byte signed rationals from a 24-byte block: the first into hours, the next into
 * minutes, the last into seconds. It combines them into one decimal value, either as a number or
 * as invariant-culture text. It can also list the three parts with a chosen separator.
 */
using System;
using System.Globalization;

namespace BrinoTra.Types.ImageProcessing.Exif
{
    internal sealed class GPSRational
    {
        private Rational _hours;
        private Rational _minutes;
        private Rational _seconds;

        public Rational Hours
        {
            get { return _hours; }
            set { _hours = value; }
        }

        public Rational Minutes
        {
            get { return _minutes; }
            set { _minutes = value; }
        }

        public Rational Seconds
        {
            get { return _seconds; }
            set { _seconds = value; }
        }

        /// <summary>
        /// The array needs at least 24 bytes. The parts are taken at offsets 0, 8 and 16, each 8
        /// bytes long.
        /// </summary>
        public GPSRational(byte[] bytes)
        {
            var h = new byte[8];
            var m = new byte[8];
            var s = new byte[8];

            Array.Copy(bytes, 0, h, 0, 8);
            Array.Copy(bytes, 8, m, 0, 8);
            Array.Copy(bytes, 16, s, 0, 8);

            _hours = new Rational(h);
            _minutes = new Rational(m);
            _seconds = new Rational(s);
        }

        public override string ToString()
        {
            return ToDouble().ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Each part is already rounded to two decimals by the rational type before the parts are
        /// combined.
        /// </summary>
        public double ToDouble()
        {
            var hours = _hours.ToDouble();
            var minutes = _minutes.ToDouble();
            var seconds = _seconds.ToDouble();

            // Minutes count as sixtieths and seconds as 3600ths. For example, 37, 30 and 36 give
            // 37 + 0.5 + 0.01 = 37.51.
            return hours + minutes / 60d + seconds / 3600d;
        }

        /// <summary>
        /// Unlike the parameterless overload, each part is formatted in the current culture.
        /// </summary>
        public string ToString(string separator)
        {
            return _hours.ToDouble().ToString() + separator
                + _minutes.ToDouble().ToString() + separator
                + _seconds.ToDouble().ToString();
        }
    }
}
