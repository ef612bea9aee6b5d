/*
 * Gives read access to a RoofReport, the same member that IDesignTask declares.
 */
using BradaVik.Report;

namespace BradaVik.Interfaces
{
    public interface IProvideReport
    {
        RoofReport RoofReport { get; }
    }
}
