/*
 * Contract for a page in the options dialog that saves its own settings.
 */
using BradaVik;

namespace RM.NonPresenterForms.Options
{
    public interface IOptionsControl
    {
        OptionsSaveStatus Save();
        RoofReport RoofReport { get; set; }
        Options OptionForm { get; set; }
    }
}
