/*
 * Display names for CSIUtilityType, kept in enum order so that the enum value cast to int indexes
 * its label.
 */
using System.ComponentModel;

namespace BradaVik.CSITool
{
    [Localizable(false)]
    public static class CSIUtilityTypeStrings
    {
        private static readonly string[] options = { "Undefined", "PG&E", "SCE", "SDG&E" };
        public static string[] Options { get { return options; } }
    }
}
