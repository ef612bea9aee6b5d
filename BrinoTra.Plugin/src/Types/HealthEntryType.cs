
namespace BrinoTra.Plugin.Types
{
    /// <summary>
    /// Verbosity level for the health monitor.
    /// </summary>
    public enum HealthEntryType
    {
        /// <summary>
        /// Members are listed from least to most severe.
        /// </summary>
        Information,
        Warning,
        Error
    };
}
