using System;

namespace BrinoTra.Plugin.Types
{
    /// <summary>
    /// Flags for selecting the grid frequency.
    /// </summary>
    [Flags]
    public enum GridFrequencyMask
    {
        /// <summary>
        /// Values are powers of two, so both frequencies can be combined (value 3).
        /// </summary>
        SixtyHertz = 1,
        FiftyHertz = 2
    }
}
