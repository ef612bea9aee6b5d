namespace BrinoTra.Plugin.Types
{
    /// <summary>
    /// Shade mitigation equipment selection.
    /// </summary>
    public interface IOptimizer
    {
        /// <summary>
        /// Whether micro inverters are used.
        /// </summary>
        bool UseMicroinverter { get; }

        /// <summary>
        /// Whether power optimizers are used.
        /// </summary>
        bool UsePVOptimizer { get; }
    }
}
