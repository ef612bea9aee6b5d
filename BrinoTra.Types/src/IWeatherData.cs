namespace BrinoTra.Types {
    /// <summary>
    /// A simple interface that provides the basic information we need to calculate kWh on a yearly or monthly level.
    /// </summary>
    public interface IWeatherData {
        /// <summary>
        /// The weather data source used to construct this.
        /// </summary>
        WeatherDataSource WeatherDataSource { get; }

        /// <summary>
        /// If WeatherDataSource is set to EnergyPlusWeatherStation, then then this will be filled with the location of the property.
        /// </summary>
        Serialization.WeatherStation WeatherStation { get; }

        /// <summary>
        /// If WeatherDataSource is set to NASASSE or UserProvided, this will return the exact latitude and longitude of the spot requested.
        /// </summary>
        Plugin.Types.ExactLocation Location { get; }

        /// <summary>
        /// If WeatherDataSource is set to UserProvided, this will return the exact data for that site.
        /// </summary>
        Serialization.DailyWeatherData UserProvidedDailyWeatherData { get; }

        /// <summary>
        /// If WeatherDataSource is set to UserProvided, this will return the description of the weather station that they specified.
        /// </summary>
        string UserProvidedDataDescription { get; }

        /// <summary>
        /// The temperatures of interest that can be extracted from this data.
        /// </summary>
        Plugin.Types.ExtremeTemperatures ExtremeTemperatures { get; }
    }
}
