using System;
using System.IO;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using BrinoTra.Types;
using BrinoTra.Types.Resources;
using BrinoTra.Types.Validation;

namespace RM.NonPresenterForms.Validation {
    /// <summary>
    /// The license check that needs no web service: the license blob is a signature over this
    /// machine's CPU id (Challenger.GenerateChallenge), checked with the public key in
    /// Challenger. The blob arrives as a license file the user was given; IssueChallenge copies
    /// it into place only after it verifies.
    /// </summary>
    public class NonWSValidation : ValidInstallBase {
        public const string LicenseHeader = "SPFA1.1NONWS";

        /// <summary>
        /// A missing, unreadable or foreign license file, a machine whose CPU id cannot be read
        /// and a signature that does not verify all give false.
        /// </summary>
        public override bool IsValidInstall() {
            if (CachedValidInstall) {
                return true;
            }

            var licenseBlob = GetInfoFromLicenseFile();
            if ((licenseBlob == null) || (licenseBlob.Length == 0)) {
                Logger.LogError("[NonWSValidation::IsValidInstall] License blob not found");
                return false;
            }

            if (!VerifyBlob(licenseBlob)) {
                Logger.LogError("[NonWSValidation::IsValidInstall] Invalid license blob");
                return false;
            }

            Logger.LogMessage("[NonWSValidation::IsValidInstall] Validated");
            CachedValidInstall = true;
            return true;
        }

        /// <summary>
        /// Asks for the license file. Cancelling leaves the program in evaluation mode (Eval); a
        /// file that does not verify for this machine is reported and gives InvalidLicense. Fallback
        /// is never returned, because callers answer Fallback by coming back to this validator.
        /// The serial number is not used by this method.
        /// </summary>
        public override ChallengeResult IssueChallenge(string serialNumber) {
            string fileName;
            using (var dialog = new OpenFileDialog()) {
                dialog.Filter = "License files (*.dat)|*.dat|All files (*.*)|*.*";
                dialog.CheckFileExists = true;
                if (dialog.ShowDialog() != DialogResult.OK) {
                    return ChallengeResult.Eval;
                }
                fileName = dialog.FileName;
            }

            var licenseBlob = ReadSuppliedLicense(fileName);
            if ((licenseBlob == null) || (licenseBlob.Length == 0) || !VerifyBlob(licenseBlob)) {
                Logger.LogError("[NonWSValidation::IssueChallenge] Invalid license file: " + fileName);
                XtraMessageBox.Show(TextMessages.TheLicenseFileSuppliedIs, TextMessages.InvalidLicenseFile,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return ChallengeResult.InvalidLicense;
            }

            WriteLicenseFileBlob(licenseBlob);
            CachedValidInstall = true;
            XtraMessageBox.Show(TextMessages.ThankYouForChoosingSolar, TextMessages.ValidationSuccessful,
                MessageBoxButtons.OK, MessageBoxIcon.Information);
            return ChallengeResult.OK;
        }

        protected override string GetLicenseHeader() {
            return LicenseHeader;
        }

        /// <summary>
        /// Reads a supplied file laid out like the installed license file (header string, Int32
        /// length, blob) with the same size limits. Unlike the installed file, a bad supplied
        /// file is never deleted.
        /// </summary>
        static byte[] ReadSuppliedLicense(string fileName) {
            try {
                using (var stream = File.OpenRead(fileName)) {
                    if (stream.Length > 1024) {
                        return null;
                    }
                    var reader = new BinaryReader(stream);
                    if (reader.ReadString() != LicenseHeader) {
                        return null;
                    }
                    var length = reader.ReadInt32();
                    if ((length <= 0) || (length > 400)) {
                        return null;
                    }
                    var blob = reader.ReadBytes(length);
                    return blob.Length == length ? blob : null;
                }
            } catch (Exception e) {
                Logger.LogException("[NonWSValidation::ReadSuppliedLicense] ", e);
                return null;
            }
        }

        static bool VerifyBlob(byte[] licenseBlob) {
            try {
                var challenge = Challenger.GenerateChallenge();
                if (challenge == null) {
                    Logger.LogError("[NonWSValidation::VerifyBlob] Unable to retrieve CPU id");
                    return false;
                }
                return new Challenger().VerifyResponse(challenge, licenseBlob);
            } catch (Exception e) {
                Logger.LogException("[NonWSValidation::VerifyBlob] ", e);
                return false;
            }
        }
    }
}
