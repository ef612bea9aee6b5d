using System;
using BrinoTra.Types.Serialization;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reflection;
using System.Xml;

namespace BrinoTra.Types
{
    [SuppressMessage("ReSharper", "ConvertClosureToMethodGroup")]
    public static class UpdateChecker
    {
        private const string DefaultUrl = "http://updates.example/dl/SPFS2_UpdateInfo.xml";
        public const string LastUpdateCheckFile = "LastUpdateCheck.txt";

        static UpdateChecker()
        {
            // this is required in order to be able to successfully download
            // the update information from the update server.
            ServicePointManager.Expect100Continue = true;
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
        }

        /// <summary>
        /// Gets the most recent Version of the app that we have already downloaded and checked.
        /// If we've never successfully completed an update check, returns null.
        /// </summary>
        /// <returns>The version whose information we've already successfully checked,
        /// or null if we've never successfully checked any version information</returns>
        public static Version GetLatestVersionChecked()
        {
            try // anything wrong, delete the file and return null
            {
                string fileName = GeneralHelpers.GetApplicationDataDirectory();
                fileName = Path.Combine(fileName, LastUpdateCheckFile);

                if (!File.Exists(fileName))
                    return null;

                string text = File.ReadAllText(fileName);
                // if this is old file location, delete it
                if (text.Contains(@":"))
                {
                    File.Delete(fileName);
                    return null;
                }
                return new Version(text);
            }
            catch (Exception ex)
            {
                Logger.LogException("[UpdateChecker::ShouldCheckForUpdates] Exception reading LastUpdateCheck.txt", ex, new object[] { });
                return null;
            }
        }

        /// <summary>
        /// Checks whether an update is available for this application.
        /// </summary>
        /// <param name="updateInfo">Retrieved update information that can be used to retrieve the update, if necessary.</param>
        /// <returns>true if a more recent version is available, or false otherwise.</returns>
        public static bool UpdateIsAvailable(out UpdateInfo updateInfo)
        {
            updateInfo = null;
            try
            {
                updateInfo = CheckForUpdate();

                if (updateInfo == null)
                    return false;

                Version latestVersion = new Version(updateInfo.Version);

                // Get current SPFS assembly version; in a domain with no entry assembly (a test
                // runner's) this part's version stands in.
                Assembly spfs = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
                var version = spfs.GetName().Version;

                return latestVersion > version;
            }
            catch (Exception ex)
            {
                Logger.LogException("[UpdateChecker::CheckForUpdates] Exception encountered", ex, new object[] { });
                return false;
            }
        }

        private static string GetResourceUrl()
        {
            try
            {
                // "SPV2UpdateUrl.txt" if exists overrides the default URL (used for testing)
                string resourceUrl = Path.Combine(GeneralHelpers.GetApplicationDataDirectory(), "SPV2UpdateUrl.txt");
                if (!File.Exists(resourceUrl))
                    return DefaultUrl;

                using (StreamReader sr = File.OpenText(resourceUrl))
                {
                    return sr.ReadToEnd();
                }
            }
            catch (Exception ex)
            {
                Logger.LogException("[UpdateChecker::GetResourceURL] Attempted to get resource url from file, but encountered exception", ex, new object[] { });
                return DefaultUrl;
            }
        }

        /// <summary>
        /// Retrieves an update to the application via URL.  Returns immediately.
        /// </summary>
        /// <param name="info"><see cref="UpdateInfo"/> obtained from <see cref="CheckForUpdate"/>.</param>
        public static void GetUpdate(UpdateInfo info)
        {
            Uri updateUri;
            if (Uri.TryCreate(info.Url, UriKind.Absolute, out updateUri)
                && (updateUri.Scheme == Uri.UriSchemeHttp || updateUri.Scheme == Uri.UriSchemeHttps))
                Process.Start(updateUri.AbsoluteUri);
        }

        /// <summary>
        /// Retrieves update information from a remote server.
        /// </summary>
        /// <returns>Information on the update, such as the available version, the date it was released and the URL
        /// at which the update can be found.</returns>
        public static UpdateInfo CheckForUpdate()
        {
            // get remote URL for file containing update information
            string updateUrl = GetResourceUrl();

            bool culture = GeneralHelpers.SetUSCulture();

            try
            {
                WebRequest wr = WebRequest.Create(new Uri(updateUrl));

                // get a response from the remote server for that file
                var response = wr.GetResponse();

                // use the Stream associated with that response to read necessary information
                var stream = response.GetResponseStream();
                string xmlString = null;
                if (stream != null)
                    using (StreamReader sr = new StreamReader(stream))
                    {
                        xmlString = sr.ReadToEnd();
                        sr.Close();
                        response.Close();
                    }

                if (xmlString != null)
                {
                    // read the information as XML
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(xmlString);
                    string version = doc.GetElementsByTagName("Version")[0].InnerText;
                    string dateTime = doc.GetElementsByTagName("Date")[0].InnerText;
                    string downloadUrl = doc.GetElementsByTagName("Url")[0].InnerText;
                    string comments = doc.GetElementsByTagName("Comments")[0].InnerText;

                    // populate the object we'll return back to caller
                    return new UpdateInfo
                    {
                        Version = version,
                        Date = DateTime.Parse(dateTime, CultureInfo.CurrentCulture),
                        Url = downloadUrl,
                        Comments = comments
                    };
                }

                return null;
            }
            catch (Exception ex)
            {
                Logger.LogException("[UpdateChecker::CheckForUpdate] Exception trying to check for update", ex, new object[] { });
                return null;
            }
            finally
            {
                if (culture)
                    GeneralHelpers.SetDefaultCulture();
            }
        }
    }
}
