using System;
using System.ComponentModel;

namespace BradaVik.CSITool
{
    /// <summary>
    /// If the request to the web site returns a configuration error, then throw this
    /// CSIException.
    /// </summary>
    [Localizable(false)]
    public class CSIException : Exception
    {
        /// <summary>
        /// The text by which the CSI calculator says it does not serve a ZIP code (CSITool.Upload);
        /// CodeToMessage does not use it.
        /// </summary>
        public const String InvalidZipCode = "zip code";
        private readonly CSIErrorCode csiErrorCode;

        /// <summary>
        /// Constructor that converts a client-side error code to an English string.
        /// </summary>
        /// <param name="code">General error code enum type that indicates additional
        /// error information.</param>
        public CSIException(CSIErrorCode code)
            : base(CodeToMessage(code))
        {
            csiErrorCode = code;
        }

        /// <summary>
        /// Constructor that converts a client-side error code to an English string.
        /// </summary>
        /// <param name="code">General error code enum type that indicates additional
        /// error information.</param>
        /// <param name="innerException">The source information if the exception comes 
        /// from an internal exception class.</param>
        public CSIException(CSIErrorCode code, Exception innerException)
            : base(CodeToMessage(code), innerException)
        {
            csiErrorCode = code;
        }

        /// <summary>
        /// Readonly property to set and return the uniform error code for the CSI tool
        /// </summary>
        public CSIErrorCode Code
        {
            get { return csiErrorCode; }
        }

        /// <summary>
        /// Utility to return a string that describes the csi error code.
        /// </summary>
        /// <param name="code">General error code</param>
        /// <returns>A string that is appropriate to display to the client should they encounter
        /// this it code.</returns>
        static String CodeToMessage(CSIErrorCode code)
        {
            // Only InvalidZipCode gets its own message; every other code, including ConnectFailure
            // and ProxyFailure, reads "Invalid request".
            return code == CSIErrorCode.InvalidZipCode ? "Invalid Zip Code" : "Invalid request";
        }
    }
}
