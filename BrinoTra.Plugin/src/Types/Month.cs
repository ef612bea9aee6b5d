using System;

namespace BrinoTra.Plugin.Types
{
    /// <summary>
    /// Calendar month; January to December run 0 to 11 and index twelve-element arrays.
    /// Undefined marks a value that belongs to no month.
    /// </summary>
    [Serializable]
    public enum Month
    {
        Undefined = -1,
        January = 0,
        February,
        March,
        April,
        May,
        June,
        July,
        August,
        September,
        October,
        November,
        December
    }
}
