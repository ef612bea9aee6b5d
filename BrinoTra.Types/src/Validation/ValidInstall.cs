/*
 * Chooses once which license validator handles challenges and install checks, and keeps that
 * choice in a static field. The factory supplies a web-service validator and a non-web-service
 * validator. The web-service one is chosen when there is no license file, the header cannot be
 * read, or the header differs from the factory's non-web-service header. Fallback forces the
 * non-web-service validator, and ClearActiveValidator makes the next call choose again.
 */
using System.IO;

namespace BrinoTra.Types.Validation
{
    /// <summary>
    /// Public helper class used to validate if the system install has been licensed as a commerical product
    /// </summary>
    public static class ValidInstall
    {
        /// <summary>
        /// Shared process-wide and null until the first choice is made.
        /// </summary>
        private static ValidInstallBase _activeValidator;

        public static ChallengeResult IssueChallenge(IValidatorFactory validatorFactory, string serialNumber)
        {
            return GetActiveValidator(validatorFactory).IssueChallenge(serialNumber);
        }

        public static void Fallback(IValidatorFactory validatorFactory)
        {
            _activeValidator = validatorFactory.NonWSValidator;
        }

        private static ValidInstallBase GetActiveValidator(IValidatorFactory validatorFactory)
        {
            if (_activeValidator == null)
            {
                if (!File.Exists(ValidInstallBase.GetLicenseFullPath()))
                {
                    _activeValidator = validatorFactory.WSValidator;
                }
                else
                {
                    // ReadHeader returns null for a missing, oversized or unreadable file and
                    // deletes the oversized or unreadable one. The ClearActiveValidator call made
                    // during that delete has no lasting effect, because the field is assigned just
                    // below.
                    var header = ValidInstallBase.ReadHeader();
                    if (header == null)
                    {
                        _activeValidator = validatorFactory.WSValidator;
                    }
                    else if (header == validatorFactory.NonWSLicenseHeader)
                    {
                        _activeValidator = validatorFactory.NonWSValidator;
                    }
                    else
                    {
                        _activeValidator = validatorFactory.WSValidator;
                    }
                }
            }

            return _activeValidator;
        }

        public static bool IsValidInstall(IValidatorFactory validatorFactory)
        {
            return GetActiveValidator(validatorFactory).IsValidInstall();
        }
        
        public static void ClearActiveValidator()
        {
            _activeValidator = null;
        }
    }
}
