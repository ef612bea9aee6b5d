/*
 * Freshness of CSIDesignData: it is Stale when constructed and Current after a successful Upload.
 */
namespace BradaVik.CSITool
{
    public enum WebStatus
    {
        Unavailable = 0,
        Stale = 1,
        Current = 2
    }
}
