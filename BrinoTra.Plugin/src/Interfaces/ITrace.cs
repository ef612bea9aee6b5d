/*
 * Declares monthly AC energy figures under a chosen WindowedAccess: ideal, actual unshaded, and
 * actual with shade mitigation applied.
 */
using BrinoTra.Plugin.Types;

namespace BrinoTra.Plugin.Interfaces
{
    public interface ITrace
    {
        double IdealACEnergy(Month month, WindowedAccess windowedAccess);
        double ActualUnshadedACEnergy(Month month, WindowedAccess windowedAccess);
        double ActualACEnergy(Month month, ShadeMitigationType shadeMitigation, WindowedAccess windowedAccess);
    }
}
