using System.Xml.Serialization;
using BradaVik.Report;
using BrinoTra.Plugin.Types;
using BrinoTra.Types;
using System.Windows.Forms;

namespace BradaVik.ReportHealth
{
    /// <summary>
    /// To support general, non-specialized errors in the health report, it's helpful to
    /// have an entry that accepts both the type and the description.
    /// </summary>
    public class GeneralHealthEntry : HealthEntry
    {
        /// <summary>
        /// Pass along parameters to HealthEntry and do nothing else
        /// </summary>
        /// <param name="healthEntryType"></param>
        /// <param name="description"></param>
        public GeneralHealthEntry(HealthEntryType healthEntryType, string description) :
            base(healthEntryType, description)
        {
        }
    }
}
