/*
 * Exposes a WindowedAccess value that implementers let callers both read and replace.
 */
using BrinoTra.Plugin.Types;

namespace BrinoTra.Plugin.Interfaces
{
    public interface IWindowedAccess
    {
        WindowedAccess WindowedAccess { get; set; }
    }
}
