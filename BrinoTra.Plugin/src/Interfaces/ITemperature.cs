namespace BrinoTra.Plugin.Interfaces
{
    /// <summary>
    /// Used in PVDesignCharacteristics and CSSWizLocationDataSet.Product.StringsRow.
    /// </summary>
    public interface ITemperature
    {
        /// <summary>
        /// Gets the minimium temperature in degrees Centigrade.
        /// </summary>
        double MinTemperatureInC { get; }

        /// <summary>
        /// Gets the maximum temperature in degrees Centigrade.
        /// </summary>
        double MaxTemperatureInC { get; }

        /// <summary>
        /// Gets the minimium temperature in degrees Fahrenheit.
        /// </summary>
        double MinTemperatureInF { get; }

        /// <summary>
        /// Gets the maximum temperature in degrees Fahrenheit.
        /// </summary>
        double MaxTemperatureInF { get; }
    }
}
