using System.ComponentModel;

namespace BradaVik.CSITool
{
    /// <summary>
    /// A class of user-visible names of the CSI customer types.
    /// </summary>
    [Localizable(false)]
    public static class CSICustomerTypeStrings
    {
        /// <summary>
        /// This is the list of all CSI customer type strings in the proper order for the
        /// upper-level CSITypes class.
        /// </summary>
        private static readonly string[] options = { "Undefined",
                                                        "Residential",
                                                        "Commercial",
                                                        "Government/Non-Profit" };

        /// <summary>
        /// Returns an immutable array of all customer type strings.
        /// </summary>
        public static string[] Options { get { return options; } }
    }
}
