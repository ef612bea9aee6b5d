using System.ComponentModel;

namespace BradaVik.CSITool
{
    /// <summary>
    /// A class to hold immutable strings that describe the customer mounting methods
    /// for the CSI.
    /// </summary>
    [Localizable(false)]
    public static class CSIMountingMethodStrings
    {
        /// <summary>
        /// Constant list of readable strings that must match the order of 
        /// the CSIMountingMethod enum of customer mounting methods.
        /// </summary>
        private static readonly string[] options = { ">6\" average standoff",
                                                        ">3\" to 6\" average standoff",
                                                        ">1\" to 3\" average standoff",
                                                        ">0\" to 1\" average standoff",
                                                        "0\" average standoff (flush mount or BIPV)"};

        /// <summary>
        /// Returns an immutable array of customer mounting methods in an order
        /// that aligns with the CSIReportData mounting method enumerated type.
        /// </summary>
        public static string[] Options { get { return options; } }
    }
}
