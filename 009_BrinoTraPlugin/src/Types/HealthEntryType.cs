using BrinoTra.Plugin.Types.Exceptions;
using BrinoTra.Plugin.Types.HealthCheck;
using BrinoTra.Plugin.Types.Utilities;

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
