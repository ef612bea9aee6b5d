using System.Collections.Generic;
using BradaVik.Report;
using BrinoTra.Plugin.Types;

namespace BradaVik.Interfaces
{
    /// <summary>
    /// Interface over the roof report for design work, covering panels, surveys and file input and
    /// output.
    /// </summary>
    public interface IDesignTask
    {
        /// <summary>
        /// The data for this task is the RoofReport class
        /// </summary>
        RoofReport RoofReport { get; }

        /// <summary>
        /// Dictionary lookup for roof images that were surveyed
        /// </summary>
        IDictionary<string, RoofImage> ActiveSurveys { get; }

        /// <summary>
        /// Add the specified panel to the RoofReport.
        /// Also automatically removes a module set from the report if present
        /// </summary>
        /// <param name="solarPanel">Solar panel location to add.</param>
        /// <returns>True if panel was added successfully, false if it was already present</returns>
        bool AddPanel(PanelLocation solarPanel);

        /// <summary>
        /// Listing of roof designs from the task
        /// </summary>
        RoofDesign[] RoofDesigns { get; }

        /// <summary>
        /// Open and populate new RoofReport
        /// </summary>
        /// <param name="fullFilename"></param>
        /// <param name="errorMessage"></param>
        bool OpenReport(string fullFilename, out string errorMessage);

        /// <summary>
        /// Save the RoofReport to the specified file
        /// </summary>
        /// <param name="fullFilename">File location to save report</param>
        /// <param name="version">File version to save report as</param>
        /// <param name="errorMessage">Error message if save fails</param>
        /// <param name="updateReport">Update the report before saving (recalculate production and average data)</param>
        /// <returns>True if report was successfully saved</returns>
        bool SaveReport(string fullFilename, System.Version version, out string errorMessage, bool updateReport = true);

        /// <summary>
        /// Its effect is left to the implementation.
        /// </summary>
        void InitializeReport();
    }
}
