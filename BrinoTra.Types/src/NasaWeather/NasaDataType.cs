namespace BrinoTra.Types.NasaWeather {
    /// <summary>
    /// Types of data returned from NASA SSE weather data.
    /// </summary>
    public enum NasaDataType {
        /// <summary>
        /// Direct (beam) normal flux
        /// </summary>
        DirectNormalRadiation,

        /// <summary>
        /// Diffuse flux
        /// </summary>
        DiffuseRadiation,

        /// <summary>
        /// Maximum temperature
        /// </summary>
        MaxTemperature,

        /// <summary>
        /// Minimum temperature
        /// </summary>
        MinTemperature,

        /// <summary>
        /// Wind speed at 10 meters
        /// </summary>
        WindSpeed
    }
}
