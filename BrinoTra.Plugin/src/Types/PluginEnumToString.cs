using BrinoTra.Plugin.Resources;

namespace BrinoTra.Plugin.Types
{
    /// <summary>
    /// Converts enumerated types to strings.
    /// </summary>
    public static class PluginEnumToString
    {
        /// <summary>
        /// Convert a Month enumerated value to its associated String.
        /// </summary>
        public static string Convert(Month month)
        {
            string[] spellings = new string[]    {
                            TextMessages.January, TextMessages.February, TextMessages.March, TextMessages.April, TextMessages.May, TextMessages.June,
                            TextMessages.July, TextMessages.August, TextMessages.September, TextMessages.October, TextMessages.November, TextMessages.December
                        };
            // This assumes Month values run 0 to 11 in calendar order; any other value throws
            // IndexOutOfRangeException.
            int index = (int)month;
            return spellings[index];
        }
    }
}
