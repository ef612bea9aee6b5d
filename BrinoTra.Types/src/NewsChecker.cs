/*
 * Downloads a news feed as XML, turns its News elements into NewsInfo items, and keeps the time
 * the user last read the news in a text file in the application data directory. GetNewsList gets
 * its text from GetNewsXml, which asks GetResourceUrl for the address; an SPV2NewsUrl.txt file in
 * the data directory replaces the built-in URL. The public methods switch to US culture through
 * GeneralHelpers.SetUSCulture and restore the default in a finally block only when that call
 * returned true, so saved dates are written and parsed under the same culture. Failures are logged
 * rather than thrown, except that GetNewsList catches only XmlException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Xml;

namespace BrinoTra.Types
{
    public static class NewsChecker
    {
        private const string DefaultUrl = @"http://www.productnews.example/dl/SPFS2_News.xml";
        private const string LastNewsFile = @"LastNews.txt";

        /// <summary>
        /// Runs once before the class is first used and sets these ServicePointManager options for
        /// the whole process, so every later web request in the program also gets TLS 1.2.
        /// </summary>
        static NewsChecker()
        {
            ServicePointManager.Expect100Continue = true;
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
        }

        /// <summary>
        /// Returns null, not an empty list, when the download fails, the XML has no usable News
        /// elements, or parsing throws, so callers must check for null.
        /// </summary>
        public static List<NewsInfo> GetNewsList()
        {
            List<NewsInfo> rc = null;
            bool cultureSet = GeneralHelpers.SetUSCulture();
            try
            {
                string xml = GetNewsXml();
                if (!string.IsNullOrEmpty(xml))
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    // With no resolver, LoadXml does not fetch external DTDs or entities that the
                    // downloaded document refers to.
                    xmlDoc.XmlResolver = null;
                    xmlDoc.LoadXml(xml);
                    foreach (XmlNode n in xmlDoc.GetElementsByTagName("News"))
                    {
                        NewsInfo info = new NewsInfo();
                        // InnerXml keeps any markup inside the element, so News can hold tags as
                        // well as text.
                        string newsText = n.InnerXml;

                        XmlAttributeCollection xmlAttribs = n.Attributes;
                        // An element that has attributes must have a DateTime attribute that
                        // parses, or it is skipped; an element with no attributes is kept with
                        // Date left at its default. For example, <News>hi</News> is added, while
                        // <News Id="1">hi</News> is dropped.
                        if (xmlAttribs != null && xmlAttribs.Count >= 1)
                        {
                            XmlNode dateAttribute = xmlAttribs.GetNamedItem("DateTime");
                            DateTime dateTime;
                            if (dateAttribute == null || !DateTime.TryParse(dateAttribute.InnerText, out dateTime))
                                continue;
                            info.Date = dateTime;
                        }

                        info.News = newsText;

                        if (rc == null)
                            rc = new List<NewsInfo>();
                        rc.Add(info);
                    }
                }
            }
            catch (XmlException ex)
            {
                Logger.LogException("[NewsChecker::GetNewsList] Exception parsing the news Xml.", ex);
            }
            finally
            {
                if (cultureSet)
                    GeneralHelpers.SetDefaultCulture();
            }

            return rc;
        }

        /// <summary>
        /// With no file yet it returns DateTime.MinValue, so all dated news counts as unread. If
        /// reading or parsing fails, it deletes the file and returns the current time, so news
        /// counts as read until a new date is saved.
        /// </summary>
        public static DateTime GetReadDate()
        {
            string path = GeneralHelpers.GetApplicationDataDirectory();
            path = Path.Combine(path, LastNewsFile);

            bool cultureSet = GeneralHelpers.SetUSCulture();
            try
            {
                if (File.Exists(path))
                {
                    string timeS = File.ReadAllText(path);
                    return DateTime.Parse(timeS, System.Globalization.CultureInfo.CurrentCulture);
                }

                return DateTime.MinValue;
            }
            catch (Exception ex)
            {
                Logger.LogException("[NewsChecker::GetReadDate] Exception checking for updates", ex);

                try
                {
                    File.Delete(path);
                }
                catch
                {
                    // Ignore
                }

                return DateTime.Now;
            }
            finally
            {
                if (cultureSet)
                    GeneralHelpers.SetDefaultCulture();
            }
        }

        public static void SetReadDate(DateTime date)
        {
            string path = GeneralHelpers.GetApplicationDataDirectory();
            path = Path.Combine(path, LastNewsFile);

            bool cultureSet = GeneralHelpers.SetUSCulture();
            try
            {
                // The current culture's default format for DateTime is used here, and GetReadDate
                // parses with the same culture.
                File.WriteAllText(path, date.ToString(System.Globalization.CultureInfo.CurrentCulture));
            }
            catch (Exception ex)
            {
                Logger.LogException("[NewsChecker::SetReadDate] Exception checking for updates", ex);
            }
            finally
            {
                if (cultureSet)
                    GeneralHelpers.SetDefaultCulture();
            }
        }

        /// <summary>
        /// Returns null on any failure or when there is no response stream, and GetNewsList treats
        /// that as having no news.
        /// </summary>
        private static string GetNewsXml()
        {
            string url = GetResourceUrl();

            string xml = null;
            try
            {
                WebRequest req = WebRequest.Create(new Uri(url));
                WebResponse response = req.GetResponse();

                Stream stream = response.GetResponseStream();
                if (stream != null)
                {
                    using (StreamReader r = new StreamReader(stream))
                    {
                        xml = r.ReadToEnd();
                        r.Close();
                        response.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogException("[UpdateChecked::GetNewsXml] Exception trying to read the XML file with a web request.", ex);
            }

            return xml;
        }

        /// <summary>
        /// Get the resource URL that the news should be pulled from
        /// </summary>
        /// <returns>Resource URL</returns>
        private static string GetResourceUrl()
        {
            // The override file's whole text is returned without changes and used as the URL. If
            // the file can't be read, the built-in URL is used instead.
            try
            {
                string dataDir = GeneralHelpers.GetApplicationDataDirectory();
                string path = Path.Combine(dataDir, "SPV2NewsUrl.txt");

                // Check to see if we have a web override
                if (File.Exists(path))
                {
                    using (StreamReader sr = File.OpenText(path))
                    {
                        string fileText = sr.ReadToEnd();
                        return fileText;
                    }
                }

                // Just use whatever is in the resource string
                return DefaultUrl;
            }
            catch (Exception ex)
            {
                Logger.LogException("[NewsChecker::GetResourceURL] Attempted to get resource url from file, but encountered exception", ex);
                return DefaultUrl;
            }
        }
    }
}
