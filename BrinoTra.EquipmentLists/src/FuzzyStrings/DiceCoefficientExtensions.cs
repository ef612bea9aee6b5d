using System.Collections.Generic;

namespace BrinoTra.EquipmentLists.FuzzyStrings
{
    public static class DiceCoefficientExtensions
    {
        /// <summary>
        /// Dice coefficient of the two strings' letter pairs (bigrams), ignoring case: twice the
        /// number of shared pairs over the total number of pairs, from 0 (nothing shared) to 1
        /// (same pairs). For example, "night" and "nacht" share only "ht", giving 2 × 1 / 8 = 0.25.
        /// </summary>
        /// <param name="input">The string we are inspecting.</param>
        /// <param name="comparedTo">The string to compare against.</param>
        /// <returns>The coefficient, or 0 when either string has fewer than two characters.</returns>
        public static double DiceCoefficient(this string input, string comparedTo)
        {
            if (input == null || comparedTo == null || input.Length < 2 || comparedTo.Length < 2)
            {
                return 0;
            }

            var inputBigrams = Bigrams(input.ToLowerInvariant());
            var comparedBigrams = Bigrams(comparedTo.ToLowerInvariant());

            // Each pair of comparedTo can be matched once, so a pair repeated in one string counts
            // only as often as it appears in the other.
            var unmatched = new Dictionary<string, int>();
            foreach (var bigram in comparedBigrams)
            {
                unmatched.TryGetValue(bigram, out var count);
                unmatched[bigram] = count + 1;
            }

            int shared = 0;
            foreach (var bigram in inputBigrams)
            {
                if (unmatched.TryGetValue(bigram, out var count) && count > 0)
                {
                    unmatched[bigram] = count - 1;
                    shared++;
                }
            }

            return 2.0 * shared / (inputBigrams.Count + comparedBigrams.Count);
        }

        private static List<string> Bigrams(string value)
        {
            var bigrams = new List<string>(value.Length - 1);
            for (int i = 0; i < value.Length - 1; i++)
            {
                bigrams.Add(value.Substring(i, 2));
            }

            return bigrams;
        }
    }
}
