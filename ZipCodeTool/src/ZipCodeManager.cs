using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using BrinoTra.Plugin.Types;
using System.Reflection;
using System.Globalization;
using System.Threading;

namespace ZipCodeTool
{
    /// <summary>
    /// Lazily builds and serves a map from five-digit zip strings to coded locations, read from an
    /// embedded list and an optional user file.
    /// </summary>
    public static class ZipCodeManager
    {
        #region Support Culture Independence

        private static CultureInfo _savedCurrentCulture = null;
        private static CultureInfo _savedCurrentUICulture = null;
        /// <summary>
        /// Nesting depth of SetUSCulture calls; the thread culture is saved only on the first call
        /// and restored only when the last one unwinds.
        /// </summary>
        private static int _savedCount = 0;

        #endregion
        #region Constants
        private const char ZipCodeFileSeparator = ',';  // zip code data has comma (',') file separator
        private const int ZipCodeIndex = 0;
        private const int LatitudeIndex = 1;  
        private const int LongitudeIndex = 2;  
        private const int CityIndex = 3;  
        private const int StateIndex = 4;  
        private const int CountyIndex = 5;  
        #endregion

        #region Map

        /// <summary>
        /// Stays null until the first lookup, so both files are read on first use rather than at
        /// load time.
        /// </summary>
        private static Dictionary<string, CodedLocation> map;

        private static Dictionary<string, CodedLocation> GetMap()
        {
            if (map == null)
            {
                map = new Dictionary<string, CodedLocation>();
                FillStandardMap();
                // The user file is read after the built-in list, so a user line with the same zip
                // replaces the built-in entry.
                FillUserMap();
            }
            return map;
        }

        #region Map Building

        private static void FillStandardMap()
        {
            // Coordinates are parsed with the thread culture, so en-US is forced to read "." as
            // the decimal point; under a culture using "," the parses would fail or give wrong
            // values.
            SetUSCulture();
            
            try
            {
                using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("ZipCodeTool.ZIP_CODES.txt"))
                {
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        string line = reader.ReadLine();
                        while (line != null)
                        {
                            ParseZipLine(line);
                            line = reader.ReadLine();
                        }
                    }
                }
            }
            finally
            {
                // Runs even when reading throws, so the depth counter and thread culture are never
                // left altered.
                RestoreDefaultCulture();
            }
        }

        private static void FillUserMap()
        {

            // The user file is looked for in the folder holding this assembly, not the working
            // directory.
            string userFile = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "UserZipcodes.csv");
            if (File.Exists(userFile))
            {
                ZipCodeTool.Host.LogMessage("[ZipCodeManager::FillUserMap] User zip code mapping file is present. {0}", userFile);
                SetUSCulture();
                try
                {
                    // don't need BrinoTra to handle exceptions, will just use the message that gets logged
                    using (StreamReader reader = File.OpenText(userFile))
                    {
                        // Like the built-in list, this file is parsed under en-US, so its decimals
                        // use "." whatever the user's regional settings.
                        string line = reader.ReadLine();
                        while (line != null)
                        {
                            ParseZipLine(line);
                            line = reader.ReadLine();
                        }
                    }
                }
                catch (Exception e)
                {
                    // A failure here keeps whatever lines were already added and leaves the
                    // built-in entries in place.
                    ZipCodeTool.Host.LogException("[ZipCodeManager::FillUserMap] Failed to use data from user zip code mapping.", e);
                }
                finally
                {
                    RestoreDefaultCulture();
                }
            }

        }

        private static void ParseZipLine(string line)
        {
            // Remove quotes and split into the zip code, coordinates, city and state fields.
            line = line.Replace("\"", "");
            // Fields cannot contain commas once quotes are stripped, since quoting is not honored
            // by the split.
            string[] entries = line.Split(ZipCodeFileSeparator);
            double latitude, longitude;

            // A line needs at least five fields; county is never read. A header or short line
            // fails this check and is only logged.
            if (entries.Length > StateIndex && Double.TryParse(entries[LatitudeIndex], out latitude) && Double.TryParse(entries[LongitudeIndex], out longitude))
            {
                string zip = Build5DigitZip(entries[ZipCodeIndex]);                
                CodedLocation location = new CodedLocation(zip, "ZipCode", entries[CityIndex], entries[StateIndex], "USA", latitude, longitude);
                map[zip] = location;

            }
            else
            {
                // can't use dirty parser, so just log a bad line
                ZipCodeTool.Host.LogError("[ZipCodeManager::ParseZipLine] zip line is invalid: {0}", line);
                return;
            }
        }

        /// <summary>
        /// Zip files are 5 digits, therefore any zip that is less than 5 needs to have 0s appended on the left hand side of the integer
        /// </summary>
        /// <param name="zip">4 or 5 character string for zip code.  Should never exceed 5 characters, as well as never drop below 4.</param>
        private static string Build5DigitZip(string zip)
        {
            
                // Zero or negative for zips of five or more characters, so the loop adds nothing;
                // "2134" becomes "02134".
                int zeroCount = (5 - zip.Length);
                StringBuilder sb = new StringBuilder();

                // builds a prefix of a Zip file of 0x, where x is the amount of 0's to tack on the beginning of codes that are < 5 digits. 
                for (int x = 0; x < zeroCount; x++)
                {
                    sb.Append("0");
                }
                // now add the rest of the zip
                sb.Append(zip);
                return sb.ToString();
            
        }
        #endregion

        public static CodedLocation GetZipCode(string zipcode)
        {
            CodedLocation result;
            // Lookup is an exact string match, so the caller must pass the padded five-digit form.
            if (!GetMap().TryGetValue(zipcode, out result))
            {
                return null;
            }
            return result;
        }

        #region Support Functions

        /// <summary>
        /// Temporarily expose USA culture/language
        /// </summary>
        private static void SetUSCulture()
        {
            if (_savedCount == 0)
            {
                _savedCurrentCulture = Thread.CurrentThread.CurrentCulture;
                _savedCurrentUICulture = Thread.CurrentThread.CurrentUICulture;
                // Only the first nested caller switches; inner calls just bump the count.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
                Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture;
            }
            ++_savedCount;
        }

        /// <summary>
        /// Restore/unwind culture/language back to default
        /// </summary>
        private static void RestoreDefaultCulture()
        {
            if (_savedCount == 1)
            {
                Thread.CurrentThread.CurrentCulture = _savedCurrentCulture;
                Thread.CurrentThread.CurrentUICulture = _savedCurrentUICulture;
                _savedCurrentCulture = null;
                _savedCurrentUICulture = null;
            }
            // Going below zero means more restores than sets, which is reported and thrown.
            if (--_savedCount < 0)
            {
                ZipCodeTool.Host.LogError("ZipCodeTool: Unmatched SetUSCulture()/RestoreDefaultCulture() calls");
                throw new Exception("Unmatched SetUSCulture()/RestoreDefaultCulture() calls");
            }
        }
        #endregion

        #endregion
    }
}
