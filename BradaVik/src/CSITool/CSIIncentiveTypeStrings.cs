/*
 * Display names for CSIIncentiveType, kept in enum order so that the enum value cast to int
 * indexes its label.
 */
using System.ComponentModel;

namespace BradaVik.CSITool
{
    [Localizable(false)]
    public static class CSIIncentiveTypeStrings
    {
        private static readonly string[] options = { "EPBB", "PBI" };
        public static string[] Options { get { return options; } }
    }
}
