/*
 * Six outcomes a validation challenge can report, with OK first.
 */
namespace BrinoTra.Types.Validation {
    public enum ChallengeResult { OK, InvalidUser, Fallback, ExceededLicense, Eval, InvalidLicense }
}
