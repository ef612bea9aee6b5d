using System;
using System.Text;

namespace BrinoTra.EquipmentLists.FuzzyStrings
{
    public static class LongestCommonSubsequenceExtensions
    {
        /// <summary>
        /// Finds the longest run of characters that appears, in order but not necessarily
        /// adjacent, in both strings. For example, "SP-305" and "SPR305" share "SP305".
        /// </summary>
        /// <param name="input">The string we are inspecting.</param>
        /// <param name="comparedTo">The string to compare against.</param>
        /// <param name="caseSensitive">Whether to take capitalization into account when comparing characters</param>
        /// <returns>
        /// Item1 is the subsequence (in input's capitalization), Item2 its length over the length
        /// of the longer string, from 0 to 1. Blank input on either side gives an empty string and
        /// 0.
        /// </returns>
        public static Tuple<string, double> LongestCommonSubsequence(this string input, string comparedTo, bool caseSensitive = false)
        {
            if (string.IsNullOrWhiteSpace(input) || string.IsNullOrWhiteSpace(comparedTo))
            {
                return new Tuple<string, double>(string.Empty, 0);
            }

            string a = caseSensitive ? input : input.ToLowerInvariant();
            string b = caseSensitive ? comparedTo : comparedTo.ToLowerInvariant();

            // Cell [i, j] holds the subsequence length of the first i characters of a and the
            // first j of b.
            var lengths = new int[a.Length + 1, b.Length + 1];
            for (int i = 1; i <= a.Length; i++)
            {
                for (int j = 1; j <= b.Length; j++)
                {
                    lengths[i, j] = a[i - 1] == b[j - 1]
                        ? lengths[i - 1, j - 1] + 1
                        : Math.Max(lengths[i - 1, j], lengths[i, j - 1]);
                }
            }

            // Walk back from the bottom-right cell to recover the characters, last one first.
            var subsequence = new StringBuilder();
            int x = a.Length;
            int y = b.Length;
            while (x > 0 && y > 0)
            {
                if (a[x - 1] == b[y - 1])
                {
                    subsequence.Insert(0, input[x - 1]);
                    x--;
                    y--;
                }
                else if (lengths[x - 1, y] >= lengths[x, y - 1])
                {
                    x--;
                }
                else
                {
                    y--;
                }
            }

            double ratio = (double)subsequence.Length / Math.Max(a.Length, b.Length);
            return new Tuple<string, double>(subsequence.ToString(), ratio);
        }
    }
}
