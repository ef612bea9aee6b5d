using BrinoTra.Plugin.Types;

namespace BradaVik.Interfaces
{
    /// <summary>
    /// The summaries say watt-hours but the names say kWh; a null value means production could not
    /// be calculated.
    /// </summary>
    public interface IProductionTask
    {
        /// <summary>
        /// Total annual energy production in watt-hours (AC)
        /// </summary>
        double? AnnualKWH { get; }

        /// <summary>
        /// Monthly total energy production in watt-hours (AC)
        /// </summary>
        /// <returns>KWh production, or null if production could not be calculated</returns>
        double? MonthlyKWH(Month month);
    }
}
