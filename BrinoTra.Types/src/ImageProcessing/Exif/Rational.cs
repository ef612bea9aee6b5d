/*
 * Holds a signed rational read from 8 bytes: a 32-bit numerator followed by a 32-bit denominator.
 * It can give the quotient rounded to two decimals, or "num/denom" text.
 */
using System;

namespace BrinoTra.Types.ImageProcessing.Exif
{
    internal sealed class Rational
    {
        private int _num;
        private int _denom;

        /// <summary>
        /// Needs at least 8 bytes. The numerator comes from bytes 0 to 3 and the denominator from
        /// bytes 4 to 7.
        /// </summary>
        public Rational(byte[] bytes)
        {
            var b = new byte[4];
            var d = new byte[4];

            Array.Copy(bytes, 0, b, 0, 4);
            Array.Copy(bytes, 4, d, 0, 4);

            // BitConverter reads in the machine's byte order.
            _num = BitConverter.ToInt32(b, 0);
            _denom = BitConverter.ToInt32(d, 0);
        }

        /// <summary>
        /// Double division by a zero denominator gives infinity or NaN instead of throwing. For
        /// example, 1/3 is rounded to 0.33.
        /// </summary>
        public double ToDouble()
        {
            return
                Math.Round(
                    (Convert.ToDouble(_num) / Convert.ToDouble(_denom)), 2);
        }

        /// <summary>
        /// Shows the raw integers, so 72/1 stays "72/1" rather than "72".
        /// </summary>
        public string ToString(string separator)
        {
            return _num.ToString() + separator + _denom.ToString();
        }

        public override string ToString()
        {
            return ToString("/");
        }
    }
}
