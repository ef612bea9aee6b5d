using BrinoTra.Types.Validation;

namespace RM.NonPresenterForms.Validation {
    /// <summary>
    /// Supplies WSValidation as the web-service validator and NonWSValidation for license files
    /// with the other header. Each property makes a new validator; ValidInstall keeps the one it
    /// picks for the rest of the process.
    /// </summary>
    public class ValidatorFactory : IValidatorFactory {
        public ValidInstallBase WSValidator {
            get { return new WSValidation(); }
        }

        public ValidInstallBase NonWSValidator {
            get { return new NonWSValidation(); }
        }

        public string NonWSLicenseHeader {
            get { return NonWSValidation.LicenseHeader; }
        }
    }
}
