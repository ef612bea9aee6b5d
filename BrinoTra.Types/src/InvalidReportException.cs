/*
 * An exception whose message is always the resource text TextMessages.TheReportFormatIsInvalid,
 * read once into a static field, with or without a wrapped inner exception.
 */
using System;

namespace BrinoTra.Types
{
    public class InvalidReportException : Exception
    {
        private static readonly string message = Resources.TextMessages.TheReportFormatIsInvalid;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="innerException">The inner exception.</param>
        public InvalidReportException(Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public InvalidReportException()
            : base(message)
        {
        }
    }
}
