/*
 * Holds one status row: an integer severity and a message, both settable after construction.
 */
namespace RM.Presentation
{
    public class StatusGridRecord
    {
        public StatusGridRecord(int severity, string status)
        {
            Severity = severity;
            Status = status;
        }

        public int Severity { get; set; }
        public string Status { get; set; }
    }
}
