/*
 * Holds an unsigned rational read from 8 bytes: a 32-bit numerator and then a 32-bit denominator.
 * It can give the quotient rounded to two decimals, or the raw pair joined by a separator, "/" by
 * default.
 */
using System;

namespace BrinoTra.Types.ImageProcessing.Exif
{
    internal sealed class URational
    {
        private uint _num;
        private uint _denom;

        public URational(byte[] bytes)
        {
            var b = new byte[4];
            var d = new byte[4];

            Array.Copy(bytes, 0, b, 0, 4);
            Array.Copy(bytes, 4, d, 0, 4);

            // Unsigned reads let values above int.MaxValue stay positive. Bytes are read in the
            // machine's byte order.
            _num = BitConverter.ToUInt32(b, 0);
            _denom = BitConverter.ToUInt32(d, 0);
        }

        /// <summary>
        /// Rounds to two decimals, so 5/3 gives 1.67. A zero denominator yields infinity or NaN
        /// from double division.
        /// </summary>
        public double ToDouble()
        {
            return
               Math.Round(
                   (Convert.ToDouble(_num) / Convert.ToDouble(_denom)), 2);
        }

        public override string ToString()
        {
            return ToString("/");
        }

        public string ToString(string separator)
        {
            return _num.ToString() + separator + _denom.ToString();
        }
    }
}
