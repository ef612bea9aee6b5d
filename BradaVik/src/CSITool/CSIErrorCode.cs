namespace BradaVik.CSITool
{
    /// <summary>
    /// Error codes reported by the CSI tool.
    /// </summary>
    public enum CSIErrorCode
    {
        /// <summary>
        /// The numbers are explicit; CSIException gives a specific message only for InvalidZipCode.
        /// </summary>
        Unknown = 0,
        InvalidZipCode = 1,
        ConnectFailure = 2,
        ProxyFailure = 3
    }
}
