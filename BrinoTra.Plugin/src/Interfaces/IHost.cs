using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace BrinoTra.Plugin.Interfaces
{
    /// <summary>
    /// Implemented by the host (SPFA) application.
    /// </summary>
    [Localizable(false)]
    public interface IHost
    {
        /// <summary>
        /// Get the host's Tools menu.
        /// </summary>
        ToolStripMenuItem ToolMenu { get; }

        /// <summary>
        /// Using metric (true) or English (false) measurement system.
        /// </summary>
        bool UseMetricUnits { get; }

        /// <summary>
        /// Starts the processing pop up box.
        /// </summary>
        /// <param name="message">A message to display on the processing pop up box.</param>
        void StartProcessing(string message);

        /// <summary>
        /// Stops the processing pop up box.
        /// </summary>
        void StopProcessing();

        /// <summary>
        /// Gets the current Report object.
        /// </summary>
        IReport CurrentReport { get; }

        /// <summary>
        /// Used for logging to a webserver to write logs to a file to be picked up by LogStash. This should be for Basic
        /// Info only (i.e. login info, button clicks, errors) and not Memory/Processing details.
        /// This assumes our webserver is configured to accept web logging along with a file watcher to copy files to our
        /// ELK stack.
        /// </summary>
        /// <param name="message">The message to log</param>
        void LogToWebServer(string message);

        /// <summary>
        /// Send an exception log message to SPF_App log for the opened user.
        /// </summary>
        /// <param name="message">Text of the logged message.</param>
        /// <param name="args">All of the variable parameters assoicated with the message.</param>
        /// <param name="exception">An Execption class instance to be logged to the user's log file.</param>
        void LogException(string message, Exception exception, params object[] args);
 
        /// <summary>
        /// Write an error message to Error_YYYY_DD.log file for error messages.
        /// </summary>
        /// <param name="message">Text of the logged message.</param>
        /// <param name="args">All of the variable parameters assoicated with the message.</param>
        void LogError(string message, params object[] args);

        /// <summary>
        /// Write a debug level message to SPF_App log for the opened user.
        /// </summary>
        /// <param name="message">Text of the logged message.</param>
        /// <param name="args">All of the variable parameters assoicated with the message.</param>
        void LogMessage(string message, params object[] args);

        /// <summary>
        /// Report pages added to a report by plugins will not be displayed 
        /// unless they are listed in the MenuSettings.xml file.
        /// </summary>
        /// <param name="buttonText">
        /// The text that identifies both the button text in the report window
        /// output menu and a key to lookup in the XML file to determine if 
        /// it will be visible and its placement. The text will be used
        /// if the XML file is missing the button text.
        /// </param>
        /// <param name="pageTitle">
        /// The page title.
        /// </param>
        /// <param name="getPageData">
        /// A delegate for the data and column headers.
        /// </param>
        /// <param name="reportTypes">A null terminated list of report types this page will be used in.</param>
        void AddReportPage(string buttonText, string pageTitle, GetPageData getPageData,
            List<string> reportTypes);

        /// <summary>
        /// Add a text validation test to the Design Checks Table.
        /// </summary>
        void AddHealthEntry(HealthEntryValidate validate);

        /// <summary>
        /// Add a report type that will appear in the Report List menu.
        /// </summary>
        /// <param name="typeName">A null-terminated string of the report type (e.g. "r_aggregate").</param>
        void AddReportType(string typeName);

        /// <summary>
        /// Gets the full path and directory where user information is saved and report img files are stored (e.g. images).
        /// For instance on Windows 7 x64 this is in "C:\Users\(user)\AppData\Local\BrinoTra\BrinoTra Pro".
        /// </summary>
        string GetApplicationDataDirectory();
    }
}
