using BrinoTra.Plugin.Types;

namespace BrinoTra.Plugin.Interfaces
{
    /// <summary>
    /// This delegate may be provided to de-couple the implementation of the logic that gets
    /// data relevant to a page of a report from the report data storage scheme (e.g. when
    /// porting this from C# to C++ or Java).
    /// </summary>
    public delegate void GetPageData(out int[] headerIndexes, out string[] dataLines);

    /// <summary>
    /// The type of the delegate that specifies this as the one to perform extended report checks.
    /// </summary>
    public delegate bool HealthEntryValidate(out string pageTitle, out string description,
        out HealthEntryType type);
}
