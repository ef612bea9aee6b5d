using System.Xml.Serialization;
using BradaVik.Report;
using BrinoTra.Plugin.Types;
using BrinoTra.Types;
using System.Windows.Forms;

namespace BradaVik.ReportHealth
{
    /// <summary>
    /// Base for report health entries; both values are fixed at construction and cannot change
    /// afterwards.
    /// </summary>
    public abstract class HealthEntry
    {
        private readonly HealthEntryType _healthEntryType;
        private readonly string _description;

        /// <summary>
        /// Main constructor with parameters that initializes the health entry.  This is
        /// an abstract object, so the construction just initializes the parameters only.
        /// </summary>
        /// <param name="entryType">The general type of the health entry (e.g., information, warning, or error).</param>
        /// <param name="description">A string that contains a more specific type of the error for more detailed reporting.</param>
        protected HealthEntry(HealthEntryType entryType, string description)
        {
            // Neither argument is checked, so a null description is stored and returned as it is.
            _healthEntryType = entryType;
            _description = description;
        }

        /// <summary>
        /// Read-only property to return the general type of the health entry
        /// </summary>
        public HealthEntryType HealthEntryType
        {
            get { return _healthEntryType; }
        }

        /// <summary>
        /// Read-only property to return the full description of the error
        /// </summary>
        public string Description
        {
            get { return _description; }
        }
    }
}
