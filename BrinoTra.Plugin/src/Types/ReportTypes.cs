using BrinoTra.Plugin.Interfaces;

namespace BrinoTra.Plugin.Types
{
    /// <summary>
    /// Takes the same month, shade mitigation and windowed-access arguments as
    /// ITrace.ActualACEnergy, so an implementation can pass them straight through.
    /// </summary>
    public delegate ColumnValueData ColumnDataDelegate(Month month,
                                                       ITrace image,
                                                       ShadeMitigationType shadeMitigation,
                                                       WindowedAccess windowedAccess);

    /// <summary>
    /// Builds a column's header strings from a design.
    /// </summary>
    public delegate string[] ColumnHeaderDelegate(IDesign design);
}
