/*
 * Result of saving an options page, which may require a program restart.
 */
namespace RM.NonPresenterForms.Options
{
    public enum OptionsSaveStatus
    {
        OK,
        RestartProgram
    }
}
