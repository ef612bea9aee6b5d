namespace BrinoTra.Types {
    /// <summary>
    /// Determines which data will be pulled from.
    /// </summary>
    public enum WeatherDataSource {
        /// <summary>
        /// Refers to the EnergyPlus weather station data set.
        /// </summary>
        EnergyPlusWeatherStation,

        /// <summary>
        /// Refers to the data from the NASA Surface meteorology and Solar Energy database.
        /// </summary>
        NASASSE,

        /// <summary>
        /// Refers to data supplied by the customer for a specific weather data set.
        /// </summary>
        UserProvided
    };
}
