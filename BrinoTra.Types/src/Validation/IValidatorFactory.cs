/*
 * Gives a WS and a non-WS validator, plus a non-WS license header.
 */
namespace BrinoTra.Types.Validation {
    public interface IValidatorFactory {
        ValidInstallBase WSValidator { get; }
        ValidInstallBase NonWSValidator { get; }
        string NonWSLicenseHeader { get; }

    }
}
