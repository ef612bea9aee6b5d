using BrinoTra.Plugin.Types;

namespace BrinoTra.Plugin.Interfaces
{
    /// <summary>
    /// Pushes update information for map locations.
    /// </summary>
    public delegate void LocationUpdateDelegate(CodedLocation codedLocation);
}
