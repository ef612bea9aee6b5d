/*
 * Three display states for reference points: enabled, disabled, or invisible.
 */
namespace BrinoTra.Controls
{
    public enum ReferencePointOptions
    {
        Enabled,
        Disabled,
        Invisible
    }
}
