using System;
using System.Collections.Generic;
using BrinoTra.Plugin.Types;

namespace BrinoTra.Plugin.Interfaces
{
    /// <summary>
    /// Implemented by the SPFA host application instance of the Report class.
    /// </summary>
    public interface IReport
    {
        /// <summary>
        /// Gets the CodedLocation instance for this report.
        /// </summary>
        CodedLocation CodedLocation { get; }

        /// <summary>
        /// Gets and sets the DerateSettings instance for this report.
        /// </summary>
        DerateSettings DerateSettings { set; get; }

        /// <summary>
        /// Gets and sets the ElectricCost used for value calculations.
        /// </summary>
        /// <remarks>
        /// Value is in US dollars.
        /// </remarks>
        double ElectricCost { get; set; }

        /// <summary>
        /// Gets the current roof design for this report.
        /// </summary>
        IDesign CurrentRoofDesign { get; }

        /// <summary>
        /// The number of images in this report.
        /// </summary>
        int TraceCount { get; }

        /// <summary>
        /// Get an array of Trace instances for the current report.
        /// </summary>
        ITrace[] Traces { get; }

        /// <summary>
        /// Gets the report type for this report.
        /// </summary>
        string ReportType { get; }

        /// <summary>
        /// Return an array of 24 temperatures in centigrade or fahrenheit
        /// of ambient dry bulb temperature.
        /// </summary>
        double[] HourlyMeanAmbientDryBulbTemperature(Month month);

        /// <summary>
        /// Returns the Unshaded Sun Hours for the report type the selected month.
        /// </summary>
        double GetAggregateActualUnshadedSunHours(Month month);

        /// <summary>
        /// Returns the Shaded Sun Hours for the report type the selected month.
        /// </summary>
        double GetAggregateActualShadedSunHours(Month month);

        /// <summary>
        /// Returns data for any add-on column by its unique guid as a list of strings.
        /// </summary>
        /// <param name="id">A unique identifier of the column's Guid instance.</param>
        /// <returns>A list of strings of the data values in that column.</returns>
        List<string> GetColumnDataById(Guid id);
    }
}
