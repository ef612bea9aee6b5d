/*
 * Lists shade mitigation choices; None is 0 and the default.
 */
namespace BrinoTra.Plugin.Types
{
    public enum ShadeMitigationType
    {
        None,
        PVOptimizer,
        Microinverter
    }
}
