/*
 * Lists string autofill strategies; None is 0 and the default.
 */
namespace BrinoTra.Plugin.Types
{
    public enum StringAutofillStrategy
    {
        None,
        Min,
        Max
    }
}
