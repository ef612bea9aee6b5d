/*
 * Enumerations for the trace-creation wizard: navigation direction, its pages, and its buttons.
 */
namespace RM.NonPresenterForms.TraceWizard
{
    public enum PageDirection
    {
        Next,
        Previous
    }

    public enum CreateTracePage
    {
        Crop,
        Calibrate,
        Tracer,
        Deciduous,
        Distance,
    }

    public enum WizardButton
    {
        Previous,
        Next,
        Cancel,
        Ok
    }
}
