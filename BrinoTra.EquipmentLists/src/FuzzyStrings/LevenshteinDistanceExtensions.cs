namespace BrinoTra.EquipmentLists.FuzzyStrings
{
    public static class LevenshteinDistanceExtensions
    {
        /// <summary>
        /// Find how different two strings are, taking into account insertions, deletions, and transpositions.
        /// </summary>
        /// <param name="input">The string we are inspecting.</param>
        /// <param name="comparedTo">Our "expected" result string.</param>
        /// <param name="caseSensitive">Whether to take capitalization into account when comparing characters</param>
        /// <returns>The Levenshtein distance between the two words.</returns>
        public static int LevenshteinDistance(this string input, string comparedTo, bool caseSensitive = false)
        {
            // Blank or whitespace-only input on either side returns -1 rather than a distance, so
            // callers must treat negative results as "no score".
            if (string.IsNullOrWhiteSpace(input) || string.IsNullOrWhiteSpace(comparedTo))
            {
                return -1;
            }

            if (!caseSensitive)
            {
                // Lowercasing uses the current culture, so results for some letters can change
                // with the machine's locale.
                input = input.ToLower();
                comparedTo = comparedTo.ToLower();
            }

            var inputLength = input.Length;
            var comparedLength = comparedTo.Length;
            // Cell [i, j] holds the edit cost between the first i characters of input and the
            // first j of comparedTo; the extra row and column hold the empty prefix.
            var distance = new int[inputLength + 1, comparedLength + 1];

            // Step 1
            for (int i = 0; i <= inputLength; i++)
            {
                // Turning i characters into an empty string costs i deletions.
                distance[i, 0] = i;
            }

            for (int j = 0; j <= comparedLength; j++)
            {
                distance[0, j] = j;
            }

            // Step 2
            for (int i = 1; i <= inputLength; i++)
            {
                var curChar = input[i - 1];

                // Step 3
                for (int j = 1; j <= comparedLength; j++)
                {
                    var compChar = comparedTo[j - 1];

                    // Step 4
                    int matches;
                    if (curChar == compChar)
                    {
                        matches = 0;
                    }
                    else
                    {
                        matches = 1;
                    }

                    // Step 5
                    int dHorz = distance[i - 1, j] + 1;
                    int dVert = distance[i, j - 1] + 1;
                    int dDiag = distance[i - 1, j - 1] + matches;

                    // Step 6
                    int min = FindMinimum(dHorz, dVert, dDiag);

                    // Step 7; transpositions (rather than just substitutions)
                    if (i > 1 && j > 1)
                    {
                        // A swap of two adjacent characters costs 1 when both cross-match, e.g.
                        // "ab" to "ba" scores 1 instead of 2; each mismatched side adds 1 more.
                        int dTrans = distance[i - 2, j - 2] + 1;
                        if (input[i - 2] != comparedTo[j - 1])
                        {
                            dTrans += 1;
                        }

                        if (input[i - 1] != comparedTo[j - 2])
                        {
                            dTrans += 1;
                        }

                        // Keeps the transposition cost only when it beats insert, delete and
                        // substitute.
                        if (min > dTrans)
                        {
                            min = dTrans;
                        }
                    }

                    distance[i, j] = min;
                }
            }

            // The bottom-right cell is the cost for the whole of both strings, e.g. "kitten" to
            // "sitting" gives 3.
            return distance[inputLength, comparedLength];
        }

        /// <summary>
        /// Helper function to find the minimum of an array of integers
        /// </summary>
        /// <param name="p">the array or list of integers</param>
        /// <returns>the smallest value in the array, or Int32.MinValue if null</returns>
        private static int FindMinimum(params int[] p)
        {
            // Returns int.MinValue for a null array; an empty array returns int.MaxValue.
            if (p == null)
            {
                return int.MinValue;
            }

            var min = int.MaxValue;

            for (int i = 0; i < p.Length; i++)
            {
                if (min > p[i])
                {
                    min = p[i];
                }
            }

            return min;
        }
    }
}
