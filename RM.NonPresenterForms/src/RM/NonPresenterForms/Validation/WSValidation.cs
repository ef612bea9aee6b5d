/*
 * Registers and validates this installation against a remote license service. IsValidInstall reads
 * a stored license blob. It accepts the install when Challenger verifies that blob against any
 * local MAC address, and it caches the positive result in CachedValidInstall. IssueChallenge first
 * probes the service with dummy values. It then loops asking for a serial, optionally collects
 * reseller contact details, and calls RegisterUser. The ChallengeResult that comes back decides
 * whether to store the returned signature, show a message and retry, or leave. All service calls
 * share one lazily created SPFAWebServiceLogic, and every HTTP call relies on the process-wide TLS
 * settings that the constructor applies.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using RM.NonPresenterForms.Settings;
using BrinoTra.Types;
using BrinoTra.Types.Forms;
using BrinoTra.Types.OutOfPlaceForms;
using BrinoTra.Types.Properties;
using BrinoTra.Types.Resources;
using BrinoTra.Types.Validation;

namespace RM.NonPresenterForms.Validation {
    /// <summary>
    /// Overrides IsValidInstall, IssueChallenge and GetLicenseHeader. CachedValidInstall, Logger,
    /// GetInfoFromLicenseFile and WriteLicenseFileBlob are used here without being declared in this
    /// class.
    /// </summary>
    public class WSValidation : ValidInstallBase {
        /// <summary>
        /// Static, so the connectivity probe and the real registration in every instance reuse the
        /// same client once LicenseServer has created it.
        /// </summary>
        static SPFAWebServiceLogic _licenseServer;

        /// <summary>
        /// Returned unchanged by GetLicenseHeader and kept as an opaque constant.
        /// </summary>
        const string LicenseHeader = "SPFA1.120070221";
        /// <summary>
        /// These dummy values are sent only by IsServerAlive, so the probe never submits a real
        /// serial or machine address.
        /// </summary>
        const string DummySerialNumber = "DummySerialNumber";
        const string DummyMacAddress = "DummyMacAddress";
        const string DummyVersion = "DummyVersion";

        public WSValidation() {
            // These ServicePointManager properties are process-wide, so they affect every later
            // WebRequest and service call in the process, not only this instance.
            ServicePointManager.Expect100Continue = true;
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
        }

        /// <summary>
        /// Read on each access, so a changed RegistrationBaseUrl setting applies to the next URL
        /// built; every URL in this class starts with it.
        /// </summary>
        static string BaseURL => BrinoTra.Types.Properties.Settings.Default.RegistrationBaseUrl;

        static SPFAWebServiceLogic LicenseServer {
            get {
                // Created on first use, then returned for every later call.
                if (_licenseServer == null) {
                    _licenseServer = new SPFAWebServiceLogic();
                }
                return _licenseServer;
            }
        }

        public override bool IsValidInstall() {
            // Once a prior check or a successful registration has set the cache, no file read or
            // MAC lookup happens.
            if (CachedValidInstall) {
                return true;
            }

            var licenseBlob = GetInfoFromLicenseFile();
            // A missing or empty blob fails before any adapter addresses are read.
            if ((licenseBlob == null) || (licenseBlob.Length == 0)) {
                Logger.LogError("[WSValidation::IsValidInstall] License blob not found");
                return false;
            }

            var challenger = new Challenger();
            var macAddressList = GeneralHelpers.GetMacAddressList();
            // A null list fails here; an empty list skips the loop and ends in the invalid-blob
            // error below.
            if (macAddressList == null) {
                Logger.LogError("[WSValidation::IsValidInstall] Unable to retrieve mac address");
                return false;
            }

            // Each adapter address is tried in turn, so a license bound to any one adapter on the
            // machine passes; the first match is logged as ASCII text, cached and returned.
            foreach (var macAddress in macAddressList) {
                var macVerified = challenger.VerifyResponse(macAddress, licenseBlob);
                if (macVerified) {
                    Logger.LogMessage("[WSValidation::IsValidInstall] Validated " + System.Text.Encoding.ASCII.GetString(macAddress));
                    CachedValidInstall = true;
                    return true;
                }
            }

            Logger.LogError("[WSValidation::IsValidInstall] Invalid license blob");
            return false;
        }

        /// <summary>
        /// Returns true once IsServerAlive reports Ok and false on Unreachable. A ProxyError shows
        /// a message and the proxy dialog, reapplies the TLS settings and probes again, so the loop
        /// repeats as long as each probe ends in a proxy error. A null processingFrom simply shows
        /// no progress form.
        /// </summary>
        static bool CheckForInternetConnectivity(ProcessingForm processingFrom) {
            Logger.LogMessage("[WSValidation::CheckForInternetConnectivity] Checking for internet connectivity...");

            PingServer();

            while (true) {
                // show form 
                if (processingFrom != null) {
                    processingFrom.Message = TextMessages.SearchingForServerDDD;
                    processingFrom.Show();
                    // DoEvents lets the modeless form paint before the blocking network probe
                    // starts.
                    Application.DoEvents();
                }

                PingStatus pingStatus;
                // Hiding in finally keeps the progress form from staying on screen after the
                // probe, whatever it returns.
                try {
                    pingStatus = IsServerAlive();
                } finally {
                    // hide form
                    if (processingFrom != null) {
                        processingFrom.Hide();
                        Application.DoEvents();
                    }
                }

                if (pingStatus == PingStatus.Ok) {
                    return true;
                }
                if (pingStatus == PingStatus.ProxyError) {
                    XtraMessageBox.Show(TextMessages.ProxyNotConfiguredCorrec);
                    HttpProxyStatic.ShowDialog();
                    PingServer();
                } else {
                    // unreachable
                    break;
                }
            }

            Logger.LogMessage("[WSValidation::CheckForInternetConnectivity] Could not reach update server.");
            return false;
        }

        /// <summary>
        /// Constructing an instance only reapplies the constructor's ServicePointManager settings
        /// before the next probe.
        /// </summary>
        static void PingServer() {
            new WSValidation();
        }

        /// <summary>
        /// Returns Fallback without showing the serial dialog when the connectivity check fails.
        /// The progress form and the challenge form are disposed on every exit from the method.
        /// </summary>
        public override ChallengeResult IssueChallenge(string paramSerial) {
            var tries = 0;

            using (var processingFrom = new ProcessingForm()) {
                if (!CheckForInternetConnectivity(processingFrom)) {
                    return ChallengeResult.Fallback;
                }

                processingFrom.Message = TextMessages.RegisteringDDD;

                using (var challengeForm = new WSChallengeForm()) {
                    // This allows at most 3 rounds. A round counts when registration returns
                    // InvalidUser, InvalidLicense, ExceededLicense or an unlisted result. When
                    // paramSerial is given, the dialog is skipped and the same serial is sent each
                    // round, so 3 rejections end with InvalidUser.
                    while (tries < 3) {
                        DialogResult dialogResult;
                        string serialNumber = null;
                        // A null or empty paramSerial means interactive entry; a non-empty one is
                        // treated as if the dialog returned OK with that serial.
                        if (string.IsNullOrEmpty(paramSerial)) {
                            dialogResult = challengeForm.ShowDialog();
                            // serialNumber stays null unless OK was pressed; other dialog results
                            // are handled by the switch below.
                            if (dialogResult == DialogResult.OK) {
                                serialNumber = challengeForm.GetSerialNumber();
                            }
                        } else {
                            dialogResult = DialogResult.OK;
                            serialNumber = paramSerial;
                        }

                        // Dialog results other than OK, Cancel and Ignore, such as Abort, match no
                        // case and still count as a try.
                        switch (dialogResult) {
                            case DialogResult.OK: {
                                    // The reseller check is a separate HTTP query made every
                                    // round. On a reply of 1 the user is asked for contact details
                                    // first, and a failed update is only logged, so registration
                                    // still goes ahead.
                                    if (isReseller(serialNumber)) {
                                        UpdateResellerSerial(serialNumber);
                                    }

                                    processingFrom.Show();
                                    Application.DoEvents();

                                    byte[] signature;
                                    // signature is set only when the result is OK; every other
                                    // result leaves it null.
                                    var success = RegisterUser(serialNumber, out signature);

                                    processingFrom.Hide();
                                    Application.DoEvents();
                                    // Only Eval (cancelled), Fallback and OK leave
                                    // the method; every other result shows its message and falls
                                    // through to the next try.
                                    switch (success) {
                                            case ChallengeResult.InvalidUser:
                                                XtraMessageBox.Show(TextMessages.RegistrationInformationI,
                                                    TextMessages.InvalidInformation, MessageBoxButtons.OK,
                                                    MessageBoxIcon.Error);
                                                break;
                                            case ChallengeResult.InvalidLicense:
                                                XtraMessageBox.Show(TextMessages.YourLicenseIsTooOldForTh,
                                                    TextMessages.OldLicense, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                                // Opens the upgrade URL with the default shell
                                                // handler. Reading UpgradeURL performs its own HTTP
                                                // fetch first, so this step can block until that
                                                // request finishes.
                                                var process = new System.Diagnostics.Process();
                                                var upgradeUrl = UpgradeURL;
                                                process.StartInfo = new System.Diagnostics.ProcessStartInfo(upgradeUrl);
                                                process.Start();
                                                break;

                                            case ChallengeResult.Eval:
                                                return ChallengeResult.Eval;

                                            case ChallengeResult.Fallback:
                                                return ChallengeResult.Fallback;

                                            case ChallengeResult.ExceededLicense:
                                                ShowLicenseExceeded();
                                                break;

                                            case ChallengeResult.OK:
                                                // The blob is written and the cache set before the
                                                // thank-you message, so a later IsValidInstall in
                                                // the same process returns true without reading the
                                                // file.
                                                WriteLicenseFileBlob(signature);
                                                CachedValidInstall = true;
                                                ShowThankYou();
                                                return ChallengeResult.OK;
                                            default:
                                                break;
                                        }

                                    break;
                                }
                            case DialogResult.Cancel:
                            case DialogResult.Ignore:
                                return ChallengeResult.Eval;
                        }
                        tries++;
                    }
                }
            }

            // Reached only after 3 counted rounds ended without OK, Eval or Fallback.
            return ChallengeResult.InvalidUser;
        }

        static void UpdateResellerSerial(string serialNumber) {
            using (var form = new UpdateForm()) {
                // The update is sent only when the contact form is confirmed; cancelling skips it
                // silently.
                if (form.ShowDialog() == DialogResult.OK) {
                    if (!SendUpdate(form, serialNumber)) {
                        Logger.LogMessage("[WSValidation::UpdateInfoIfReseller] Update Failed");
                    }
                }
            }
        }

        /// <summary>
        /// Formats with the invariant culture so numbers look the same under every locale, then
        /// URL-encodes. For example, "a b&amp;c" becomes "a+b%26c", and a null value becomes an
        /// empty string.
        /// </summary>
        static string EncodeQueryValue(object value) {
            return WebUtility.UrlEncode(Convert.ToString(value, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Succeeds only when the trimmed body parses as the integer 1: " 1\n" succeeds, while "0"
        /// or "ok" fails. Any exception, including an HTTP error status thrown by GetResponse, is
        /// logged and yields false.
        /// </summary>
        static bool SendUpdate(UpdateForm updateForm, string serialNumber) {
            var urlFormatFormat = BaseURL + "/query/register/update?s={0}&fname={1}&lname={2}&email={3}&company={4}&webord={5}";
            var urlFormat = string.Format(CultureInfo.InvariantCulture, urlFormatFormat, EncodeQueryValue(serialNumber), EncodeQueryValue(updateForm.Fname), EncodeQueryValue(updateForm.Lname), EncodeQueryValue(updateForm.Email), EncodeQueryValue(updateForm.Company), EncodeQueryValue(updateForm.Webord));

            try {
                var webRequest = WebRequest.Create(urlFormat);
                var webResponse = webRequest.GetResponse();
                string responseString;

                using (var stream = webResponse.GetResponseStream()) {
                    if (stream == null) {
                        return false;
                    }
                    using (var reader = new StreamReader(stream)) {
                        responseString = reader.ReadToEnd();
                    }
                }

                responseString = responseString.Trim();
                int issuccessfull;
                if (int.TryParse(responseString, out issuccessfull) && issuccessfull == 1) {
                    return true;
                }
            } catch (Exception e) {
                Logger.LogException("[WSValidation::SendUpdate] ", e);
            }
            return false;
        }

        /// <summary>
        /// Uses the same reply rule as SendUpdate. Because every failure returns false, an
        /// unreachable service sends the serial straight to registration as a non-reseller.
        /// </summary>
        static bool isReseller(string serialNumber) {
            var urlFormat = BaseURL + "/query/register/isreseller?s=" + WebUtility.UrlEncode(serialNumber);

            try {
                var webRequest = WebRequest.Create(urlFormat);
                var webResponse = webRequest.GetResponse();
                string responseString;

                using (var stream = webResponse.GetResponseStream()) {
                    if (stream == null) {
                        return false;
                    }
                    using (var reader = new StreamReader(stream)) {
                        responseString = reader.ReadToEnd();
                    }
                }

                responseString = responseString.Trim();
                int issuccessfull;
                if (int.TryParse(responseString, out issuccessfull) && issuccessfull == 1) {
                    return true;
                }
            } catch (Exception e) {
                Logger.LogException("[WSValidation::isReseller] ", e);
            }
            return false;
        }

        static void ShowLicenseExceeded() {
            XtraMessageBox.Show(TextMessages.YourLicenseAgreementIsCu, TextMessages.LicenseExceeded,
                MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        static void ShowThankYou() {
            XtraMessageBox.Show(TextMessages.ThankYouForChoosingSolar, TextMessages.ValidationSuccessful,
                MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// ProxyError is the only status that makes CheckForInternetConnectivity retry; the other
        /// two end its loop.
        /// </summary>
        enum PingStatus {
            Ok,
            Unreachable,
            ProxyError
        }

        static PingStatus IsServerAlive() {
            try {
                // The probe sends fixed dummy serial, MAC and version values. Any answer other
                // than Failed counts as the server being alive, so an InvalidUser reply
                // to these values still yields Ok.
                var registerUserVersionType = new RegisterUserVersionType {
                    MacAddress = DummyMacAddress,
                    SerialNumber = DummySerialNumber,
                    Version = DummyVersion
                };

                Logger.LogMessage("[WSValidation::IsServerAlive]  Hitting server");
                var registerUserResponseType = LicenseServer.RegisterUserVersion(registerUserVersionType);
                // Failed is the only response code treated as unreachable.
                if (registerUserResponseType.ResponseCode == RegisterUserResponseCodeType.Failed) {
                    return PingStatus.Unreachable;
                }

                return PingStatus.Ok;
            } catch (WebException e) {
                var status = e.Status;
                switch (status) {
                    case WebExceptionStatus.ProxyNameResolutionFailure:
                    case WebExceptionStatus.RequestProhibitedByProxy:
                        return PingStatus.ProxyError;
                    default:
                        return PingStatus.Unreachable;
                }
            } catch (Exception e) {
                Logger.LogException("[WSValidation::IsServerAlive]", e);
                return PingStatus.Unreachable;
            }
        }

        /// <summary>
        /// Maps the service's response code to a ChallengeResult and passes the license bytes back
        /// only on Success. A missing MAC address, a Failed reply and most exceptions become
        /// Fallback, which ends IssueChallenge.
        /// </summary>
        private static ChallengeResult RegisterUser(string serialNumber, out byte[] signature) {
            signature = null;

            try {
                var registerUserVersionType = new RegisterUserVersionType();
                // Sends a single MAC address, whereas IsValidInstall accepts any adapter in the
                // list. The address bytes are sent as ASCII text.
                var macAddress = GeneralHelpers.GetMacAddress();
                if (macAddress == null) {
                    Logger.LogError("[WSValidation::RegisterUser] Couldn't retrieve MAC address for machine");
                    return ChallengeResult.Fallback;
                }
                registerUserVersionType.MacAddress = System.Text.Encoding.ASCII.GetString(macAddress);
                registerUserVersionType.SerialNumber = serialNumber;
                // In a domain with no entry assembly (a test runner's) this part's version stands in.
                var version = (System.Reflection.Assembly.GetEntryAssembly() ?? System.Reflection.Assembly.GetExecutingAssembly()).GetName().Version.ToString();
                registerUserVersionType.Version = version;
                Logger.LogMessage(string.Format(CultureInfo.InvariantCulture, "[WSValidation::RegisterUser]  Attempting registration: Serial: '{0}', Mac: '{1}', Ver: '{2}'", registerUserVersionType.SerialNumber, registerUserVersionType.MacAddress, registerUserVersionType.Version));
                // DoEvents before and after the blocking service call lets the progress form
                // repaint around it; the UI does not respond during the call itself.
                Application.DoEvents();
                var registerUserVersionResponse = LicenseServer.RegisterUserVersion(registerUserVersionType);
                Application.DoEvents();
                switch (registerUserVersionResponse.ResponseCode) {
                    case RegisterUserResponseCodeType.Success:
                        signature = registerUserVersionResponse.License;
                        Logger.LogMessage("[WSValidation::RegisterUser] Validation successful");
                        return ChallengeResult.OK;
                    case RegisterUserResponseCodeType.Failed:
                        Logger.LogMessage("[WSValidation::RegisterUser] Validation FAILED ... do Fallback");
                        return ChallengeResult.Fallback;
                    case RegisterUserResponseCodeType.InvalidUser:
                        Logger.LogMessage("[WSValidation::RegisterUser] Invalid User");
                        return ChallengeResult.InvalidUser;
                    case RegisterUserResponseCodeType.InvalidLicense:
                        Logger.LogMessage("[WSValidation::RegisterUser] Invalid License");
                        return ChallengeResult.InvalidLicense;
                    case RegisterUserResponseCodeType.ExceededLicense:
                        Logger.LogMessage("[WSValidation::RegisterUser] ExceededLicense");
                        return ChallengeResult.ExceededLicense;
                }
                // Any response code not listed above is treated as InvalidUser, so it costs a try
                // in IssueChallenge.
                Logger.LogMessage("[WSValidation::RegisterUser] Unknown Response Code:" +
                                  registerUserVersionResponse.ResponseCode);
                return ChallengeResult.InvalidUser;
            } catch (WebException exception) {
                Logger.LogException("[WSValidation::RegisterUser] WebException trying to register user", exception);
                var status = exception.Status;
                // ConnectFailure and ProtocolError, which is an HTTP error status, become
                // InvalidUser and cost a try. Other network failures, such as a timeout, become
                // Fallback and end IssueChallenge.
                switch (status) {
                    case WebExceptionStatus.ConnectFailure:
                    case WebExceptionStatus.ProtocolError:
                        return ChallengeResult.InvalidUser;
                    default:
                        return ChallengeResult.Fallback;
                }
            } catch (Exception exception2) {
                Logger.LogException("[WSValidation::RegisterUser] Exception trying to register user", exception2);
            }
            // Reached only through the general catch above.
            return ChallengeResult.Fallback;
        }

        protected override string GetLicenseHeader() {
            return LicenseHeader;
        }

        static bool IsWebUrl(string url) {
            Uri uri;
            return Uri.TryCreate(url, UriKind.Absolute, out uri) &&
                   (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }

        /// <summary>
        /// Each read fetches a text file under the base URL. It returns the trimmed content when
        /// that content is an absolute http(s) URL. An empty body, a non-web value or a failed
        /// fetch falls back to BaseURL + "/SPV2-upgrade".
        /// </summary>
        public static string UpgradeURL {
            get {
                var upgradeUrl = BaseURL + "/SPV2-upgrade";
                string urlString = null;

                try {
                    //Create a connection
                    var connection = WebRequest.Create(new Uri(BaseURL + "/dl/spvUpgradeURL.txt"));

                    //The response object is in fact an HttpWebResponse 
                    var response = connection.GetResponse();

                    //To read data we fetch the response stream
                    var stream = response.GetResponseStream();

                    //We also need a StreamReader to read data
                    if (stream != null) {
                        using (var sr = new StreamReader(stream)) {
                            //Read the string
                            urlString = sr.ReadToEnd().Trim();

                            //close our resources
                            sr.Close();
                            response.Close();
                        }
                    }
                    if (string.IsNullOrEmpty(urlString) || !IsWebUrl(urlString)) {
                        urlString = upgradeUrl;
                    }
                } catch (WebException e) {
                    // A 404 means the text file is simply absent, so that case falls back without
                    // logging; every other failure is logged.
                    if (e.Status == WebExceptionStatus.ProtocolError && e.Response != null) {
                        if (((HttpWebResponse)e.Response).StatusCode != HttpStatusCode.NotFound) {
                            LogException(e, "[WSValidation::GetUpgradeURL]");
                        }
                    } else {
                        LogException(e, "[WSValidation::GetUpgradeURL]");
                    }
                    urlString = upgradeUrl;
                } catch (Exception e) {
                    LogException(e, "[WSValidation::GetUpgradeURL]");
                    urlString = upgradeUrl;
                }

                return urlString;
            }
        }

        /// <summary>
        /// Writes each exception to both the general log and WebLog; only UpgradeURL calls it.
        /// </summary>
        private static void LogException(Exception e, string msgLoc) {
            Logger.LogException(msgLoc, e);
            WebLog.Write($"EX {msgLoc} {Logger.ExceptionInfo(e)}");
        }

        /// <summary>
        /// Built from the base URL alone, with no request, unlike UpgradeURL.
        /// </summary>
        public static string LostSerialURL {
            get {
                var url = BaseURL + "/lost_serial_no";
                return url;
            }
        }
    }
}
