/*
 * Loads a catalog of solar panels and inverters from an XML file into static per-manufacturer
 * lists, answers exact and fuzzy lookups against them, and can replace the file with a newer copy
 * from a web location. The static constructor runs Initialize, which empties every collection and
 * then has FillMap parse the file through AddPanel and AddInverter. As a result, the lists are
 * filled before any member is used. The fuzzy matchers first pick a manufacturer from the
 * manufacturer list, then a model among that manufacturer's entries, both through
 * FindFuzzyMatchInList. The update path compares an MD5 hash published online with the local file.
 * On a mismatch it downloads and checks a gzip copy, writes it and calls Initialize again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using BrinoTra.EquipmentLists.FuzzyStrings;
using BrinoTra.Types;

namespace BrinoTra.EquipmentLists
{
    /// <summary>
    /// Marks the class's strings as not for localization, for tools that read System.ComponentModel
    /// attributes; the file name, URL suffixes and log texts here are fixed.
    /// </summary>
    [Localizable(false)]
    public static class EquipmentLists
    {
        /// <summary>
        /// File name of the catalog inside EquipmentPath; loading and the update path both combine
        /// it with that folder, so a downloaded copy replaces the very file FillMap reads.
        /// </summary>
        private const string EquipmentFilename = "EquipmentLists.xml";

        /// <summary>
        /// Cached catalog folder, filled lazily by the EquipmentPath getter.
        /// </summary>
        private static string _equipmentPath;

        static EquipmentLists()
        {
            // These ServicePointManager settings are process-wide and force TLS 1.2 for the
            // WebRequest calls made by the update methods; they are set before Initialize so they
            // are in place for any later download.
            ServicePointManager.Expect100Continue = true;
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            // A missing or unreadable file ends up as a logged exception and empty lists rather
            // than a failed type initializer, since FillMap catches exceptions from loading and
            // parsing.
            Initialize();
        }

        public static void Initialize()
        {
            // Every collection is replaced with a new empty one before parsing; without this a
            // reload would add each entry a second time. References obtained earlier through
            // PanelManufacturers or GetPanels keep pointing at the old lists.
            InitializeDataStructs();
            FillMap(Path.Combine(EquipmentPath, EquipmentFilename));
        }

        public static string EquipmentPath
        {
            get
            {
                // A blank value, whether never set or set to whitespace, falls back to the
                // application data directory and is stored, so later reads skip the helper call.
                if (string.IsNullOrWhiteSpace(_equipmentPath))
                {
                    _equipmentPath = GeneralHelpers.GetApplicationDataDirectory();
                }
                return _equipmentPath;
            }
            // Only stores the folder; Initialize must be called afterwards to load the catalog
            // from it.
            set => _equipmentPath = value;
        }

        #region Panel & Inverter Make/Model Assocations
        // List & Dictionary of Inverter Manufacturers
        private static List<string> _panelManufacturers;
        /// <summary>
        /// Inverter manufacturer names in first-seen order while loading, sorted at the end of
        /// FillMap; each name appears once because AddInverter checks Contains first.
        /// </summary>
        private static List<string> _inverterManufacturers;

        // List of all Inverters, accessed by Manufacturer name
        private static Dictionary<string, List<SolarPanelInverter>> _invertersByManufacturer;

        // List of all Panels, accessed by Manufacturer name
        private static Dictionary<string, List<SolarPanel>> _panelsByManufacturer;

        /// <summary>
        /// Number of panel entries accepted from the XML, including repeated models, so it can
        /// exceed the number of distinct models.
        /// </summary>
        private static int _panelCount;
        /// <summary>
        /// Same as _panelCount, for inverters.
        /// </summary>
        private static int _inverterCount;

        /// <summary>
        /// Resets the counters and creates new empty collections; called only through Initialize,
        /// right before FillMap refills them.
        /// </summary>
        private static void InitializeDataStructs()
        {
            // Create data structures to hold complete solar panel list
            _panelCount = 0;
            _inverterCount = 0;
            _panelManufacturers = new List<string>();
            _inverterManufacturers = new List<string>();
            _invertersByManufacturer = new Dictionary<string, List<SolarPanelInverter>>();
            _panelsByManufacturer = new Dictionary<string, List<SolarPanel>>();
        }

        //*** Inverter Make/Model Lookups ***//
        public static List<string> InverterManufacturers => _inverterManufacturers;

        /// <summary>
        /// Returns the catalog's own list for the manufacturer, not a copy, so a caller that
        /// changes it changes the stored data; FillMap relies on this to sort each list in place.
        /// </summary>
        public static List<SolarPanelInverter> GetInverters(string manufacturer)
        {
            if (string.IsNullOrEmpty(manufacturer))
            {
                return null;
            }

            List<SolarPanelInverter> invertersFound;
            // The dictionary uses the default comparer, so the name must match a key exactly,
            // including case; an unknown name is logged and gets a fresh empty list, so callers
            // can enumerate the result without a null check.
            if (!_invertersByManufacturer.TryGetValue(manufacturer, out invertersFound))
            {
                Logger.LogError(
                    "[EquipmentList::GetInverters] manufacturer '{0}' was not found in list", manufacturer);
                invertersFound = new List<SolarPanelInverter>();
            }

            return invertersFound;
        }

        /// <summary>
        /// Exact lookup: the model must equal an entry's Model under ordinal, case-sensitive string
        /// equality, and the first equal entry in list order wins, which after FillMap is sorted
        /// order. Returns null for missing input or no match; an unknown manufacturer also logs an
        /// error through GetInverters.
        /// </summary>
        public static SolarPanelInverter GetInverterModel(string manufacturer, string model)
        {
            if (string.IsNullOrEmpty(manufacturer) || string.IsNullOrEmpty(model))
            {
                return null;
            }

            // For an unknown manufacturer this is an empty list, so the loop runs zero times and
            // null is returned.
            var invertersFound = GetInverters(manufacturer);
            foreach (var i in invertersFound)
            {
                if (i.Model == model)
                {
                    return i;
                }
            }

            // no match
            return null;
        }

        // attempt to match the input strings to an inverter in the Equipment List;
        // first the Manufacturer, then the Model
        // returns a Tuple with Item1 = manufacturer, Item2 = inverter Model
        public static Tuple<string, string> MatchInverter(string manufacturer, string model)
        {
            // Manufacturer names are matched with metaphone voting on (the default flag), so a
            // name that sounds like an entry can collect a fourth vote. If this yields null, model
            // matching is skipped and the tuple is (null, null).
            var manufacturerMatch = FindFuzzyMatchInList(_inverterManufacturers, manufacturer);
            string modelMatch = null;

            if (!string.IsNullOrEmpty(manufacturerMatch) && !string.IsNullOrEmpty(model))
            {
                var invertersInManufacturer = GetInverters(manufacturerMatch);
                var modelList = new List<string>();
                foreach (var m in invertersInManufacturer)
                {
                    modelList.Add(m.Model);
                }
                // Models are matched without metaphone, so only Dice, LCS and Levenshtein vote;
                // the highest possible tally is three, and a model still needs two of them to be
                // returned.
                modelMatch = FindFuzzyMatchInList(modelList, model, MatchFlag.DisableMetaphone);
            }
            return new Tuple<string, string>(manufacturerMatch, modelMatch);
        }

        /// <summary>
        /// Counts distinct manufacturer names, while GetInverterModelCount counts every loaded
        /// inverter entry.
        /// </summary>
        public static int GetInverterMakeCount => _inverterManufacturers.Count;

        public static int GetInverterModelCount => _inverterCount;

        //*** Panel Make/Model Lookups ***//
        public static List<string> PanelManufacturers => _panelManufacturers;

        /// <summary>
        /// Same contract as GetInverters, for panels: null for null or empty input, a logged error
        /// and a new empty list for an unknown name, otherwise the stored list itself.
        /// </summary>
        public static List<SolarPanel> GetPanels(string manufacturer)
        {
            if (string.IsNullOrEmpty(manufacturer))
            {
                return null;
            }

            List<SolarPanel> panelsFound;
            if (!_panelsByManufacturer.TryGetValue(manufacturer, out panelsFound))
            {
                Logger.LogError(
                    "[EquipmentList::GetPanels] manufacturer '{0}' was not found in manufacturers list", manufacturer);
                panelsFound = new List<SolarPanel>();
            }
            return panelsFound;
        }

        /// <summary>
        /// Same exact, case-sensitive model lookup as GetInverterModel, over the manufacturer's
        /// panel list.
        /// </summary>
        public static SolarPanel GetPanelModel(string manufacturer, string model)
        {
            if (string.IsNullOrEmpty(manufacturer) || string.IsNullOrEmpty(model))
            {
                return null;
            }

            var panelsFound = GetPanels(manufacturer);
            foreach (var p in panelsFound)
            {
                if (p.Model == model)
                {
                    return p;
                }
            }

            // no match
            return null;
        }

        // attempt to match the input strings to a panel in the Equipment List;
        // first the Manufacturer, then the Model
        // returns a Tuple with Item1 = manufacturer, Item2 = panel Model
        public static Tuple<string, string> MatchPanel(string manufacturer, string model)
        {
            // Same two-step match as MatchInverter: manufacturer with metaphone voting, then model
            // without it among that manufacturer's panels.
            var manufacturerMatch = FindFuzzyMatchInList(_panelManufacturers, manufacturer);
            string modelMatch = null;

            if (!string.IsNullOrEmpty(manufacturerMatch) && !string.IsNullOrEmpty(model))
            {
                var panelsInManufacturer = GetPanels(manufacturerMatch);
                var modelList = new List<string>();
                foreach (var m in panelsInManufacturer)
                {
                    modelList.Add(m.Model);
                }
                modelMatch = FindFuzzyMatchInList(modelList, model, MatchFlag.DisableMetaphone);
            }
            return new Tuple<string, string>(manufacturerMatch, modelMatch);
        }
        #endregion

        /// <summary>
        /// Picks the closest entry in listToMatch to name by letting up to four similarity measures
        /// each vote for their top five candidates. The entry with the most votes wins, and it
        /// needs at least two votes. The list is enumerated once, and repeated entries count
        /// once. Returns null for an empty name or when nothing gets two votes.
        /// </summary>
        public static string FindFuzzyMatchInList(IEnumerable<string> listToMatch, string name, MatchFlag flag = MatchFlag.EnableMetaphone)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            // A null list throws ArgumentNullException from Distinct; the materialized list is
            // what the four passes below walk.
            listToMatch = listToMatch.Distinct().ToList();

            // Each measure keeps at most this many candidates, so one measure casts at most five
            // votes and never two for the same entry.
            const int BEST_MATCH_COUNT = 5;

            // algorithm #1: diceCoefficient
            var diceBestCoefficients = new Dictionary<string, double>();
            foreach (var listItem in listToMatch)
            {
                double coefficient = name.DiceCoefficient(listItem);
                // Only coefficients strictly above 0.35 are candidates; an entry at exactly 0.35
                // is skipped.
                if (coefficient <= 0.35)
                {
                    continue;
                }

                if (diceBestCoefficients.Count < BEST_MATCH_COUNT)
                {
                    // The dictionary keys are the list entries, which were made distinct above,
                    // so Add never meets the same key twice.
                    diceBestCoefficients.Add(listItem, coefficient);
                }
                else
                {
                    // The set is full, so its lowest coefficient is found and replaced only by a
                    // strictly larger one. Example: kept 0.9, 0.8, 0.7, 0.6, 0.5; a new 0.55
                    // evicts the 0.5, while another 0.5 is dropped, so among equal scores the
                    // earlier entry stays.
                    double currentMinCoefficient = double.MaxValue;
                    string currentMinCoefficientKey = string.Empty;
                    foreach (var item in diceBestCoefficients)
                    {
                        if (item.Value < currentMinCoefficient)
                        {
                            currentMinCoefficient = item.Value;
                            currentMinCoefficientKey = item.Key;
                        }
                    }
                    if (coefficient > currentMinCoefficient)
                    {
                        diceBestCoefficients.Remove(currentMinCoefficientKey);
                        diceBestCoefficients.Add(listItem, coefficient);
                    }
                }
            }

            // algorithm #2: lcsCoefficient
            var lcsBestCoefficients = new Dictionary<string, double>();
            foreach (var listItem in listToMatch)
            {
                var lcs = name.LongestCommonSubsequence(listItem, false);
                var lcsCoefficient = lcs.Item2;
                // Item2 of the returned tuple is the score used; it must exceed 0.33, and the top
                // five are kept the same way as in the Dice pass.
                if (lcsCoefficient <= 0.33)
                {
                    continue;
                }

                if (lcsBestCoefficients.Count < BEST_MATCH_COUNT)
                {
                    lcsBestCoefficients.Add(listItem, lcsCoefficient);
                }
                else
                {
                    double currentMinCoefficient = double.MaxValue;
                    string currentMinCoefficientKey = string.Empty;
                    foreach (var item in lcsBestCoefficients)
                    {
                        if (item.Value < currentMinCoefficient)
                        {
                            currentMinCoefficient = item.Value;
                            currentMinCoefficientKey = item.Key;
                        }
                    }
                    if (lcsCoefficient > currentMinCoefficient)
                    {
                        lcsBestCoefficients.Remove(currentMinCoefficientKey);
                        lcsBestCoefficients.Add(listItem, lcsCoefficient);
                    }
                }
            }

            // algorithm #3: levenshteinDistance
            var levenshteinBestDistance = new Dictionary<string, int>();
            foreach (var listItem in listToMatch)
            {
                int levenDistance = name.LevenshteinDistance(listItem, false);
                // Here smaller is better: only distances 0, 1 or 2 become candidates.
                if (levenDistance >= 3)
                {
                    continue;
                }

                if (levenshteinBestDistance.Count < BEST_MATCH_COUNT)
                {
                    levenshteinBestDistance.Add(listItem, levenDistance);
                }
                else
                {
                    // currentMinCoefficient ends up holding the largest kept distance, the weakest
                    // candidate, which is replaced only by a strictly smaller distance. Example:
                    // kept 0, 1, 2, 2, 2; a new 1 evicts the first 2 met in enumeration, and a new
                    // 2 is dropped.
                    double currentMinCoefficient = 0;
                    string currentMinCoefficientKey = string.Empty;
                    foreach (var item in levenshteinBestDistance)
                    {
                        if (item.Value > currentMinCoefficient)
                        {
                            currentMinCoefficient = item.Value;
                            currentMinCoefficientKey = item.Key;
                        }
                    }
                    if (levenDistance < currentMinCoefficient)
                    {
                        levenshteinBestDistance.Remove(currentMinCoefficientKey);
                        levenshteinBestDistance.Add(listItem, levenDistance);
                    }
                }
            }

            // algorithm #4: doubleMetaphone
            var metaphoneBestMatches = new Dictionary<string, string>();
            // Skipped when the caller passes DisableMetaphone, which leaves three voters.
            if (flag == MatchFlag.EnableMetaphone)
            {
                var metaphone = name.ToDoubleMetaphone();
                foreach (var listItem in listToMatch)
                {
                    var listItemMetaphone = listItem.ToDoubleMetaphone();
                    // Entries whose metaphone compares equal to the name's are taken in list order
                    // with no ranking; once five are kept, later equal entries get no vote.
                    if (listItemMetaphone.Equals(metaphone))
                    {
                        if (metaphoneBestMatches.Count < BEST_MATCH_COUNT)
                        {
                            metaphoneBestMatches.Add(listItem, listItemMetaphone);
                        }
                    }
                }
            }

            // best of the best
            var bestOfTheBest = new Dictionary<string, int>();
            // Tallies one vote per measure for each kept entry; with all four measures an entry
            // can reach four.
            foreach (var item in diceBestCoefficients)
            {
                IncrementOrAdd(item.Key, bestOfTheBest);
            }
            foreach (var item in lcsBestCoefficients)
            {
                IncrementOrAdd(item.Key, bestOfTheBest);
            }
            foreach (var item in levenshteinBestDistance)
            {
                IncrementOrAdd(item.Key, bestOfTheBest);
            }
            foreach (var item in metaphoneBestMatches)
            {
                IncrementOrAdd(item.Key, bestOfTheBest);
            }

            string best = null;
            int bestCount = 0;
            // The strict comparison keeps the first entry that reaches the top tally, so among
            // tied entries the one the dictionary enumerates first wins. Example: A has Dice and
            // LCS votes (2) and B only a Levenshtein vote (1), so A is returned; if every tally is
            // 1, the result is null.
            foreach (var item in bestOfTheBest)
            {
                if (item.Value > bestCount)
                {
                    bestCount = item.Value;
                    best = item.Key;
                }
            }
            if (bestCount < 2)
            {
                best = null; // don't match on just one algorithm match, need at least TWO
            }

            return best;
        }

        /// <summary>
        /// Adds one vote for key, starting a key not yet present at 1.
        /// </summary>
        private static void IncrementOrAdd(string key, Dictionary<string, int> bestOfTheBest)
        {
            if (bestOfTheBest.ContainsKey(key))
            {
                bestOfTheBest[key]++;
            }
            else
            {
                bestOfTheBest.Add(key, 1);
            }
        }

        /// <summary>
        /// Panel counterparts of GetInverterMakeCount and GetInverterModelCount; the model count
        /// comes from _panelCount, so repeated entries are included.
        /// </summary>
        public static int GetPanelMakeCount => _panelManufacturers.Count;

        public static int GetPanelModelCount => _panelCount;

        #region EquipmentList Update
        /// <summary>
        /// Fetches a published Base64 MD5 text from the configured EquipmentListsUrl and downloads
        /// the full list only when no local file exists or its hash differs. Any network, file or
        /// hashing exception is logged and swallowed, so the currently loaded lists stay in place.
        /// </summary>
        public static void CheckSPFWebsiteForUpdate()
        {
            try
            {
                string localAppDataDirPath = Path.Combine(EquipmentPath, EquipmentFilename);
                var webrequest = WebRequest.Create(new Uri(BrinoTra.Types.Properties.Settings.Default.EquipmentListsUrl + "EquipmentListsMD5.txt"));
                var webresponse = webrequest.GetResponse();
                var stream = webresponse.GetResponseStream();
                if (stream == null)
                {
                    return;
                }
                using (var reader = new StreamReader(stream))
                {
                    // The reply is compared exactly as received. The local file's raw bytes are
                    // hashed and Base64-encoded (24 characters for a 16-byte MD5), then compared
                    // ordinally, so any difference in the reply text counts as a new version.
                    string replyText = reader.ReadToEnd();
                    reader.Close();
                    webresponse.Close();
                    if (File.Exists(localAppDataDirPath))
                    {
                        var currentFileBytes = File.ReadAllBytes(localAppDataDirPath);
                        var currentHashStr = Convert.ToBase64String(MD5Hash(currentFileBytes));
                        if (String.Compare(currentHashStr, replyText, StringComparison.Ordinal) != 0)
                        {
                            // The reply is passed on so the download can be checked against the
                            // same hash before it replaces the file.
                            GetEqListFromSPFWebsite(replyText);
                        }
                    }
                    else
                    {
                        GetEqListFromSPFWebsite(replyText);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogException("[EquipmentsLists::CheckSPFWebsiteForUpdate]", ex);
            }
        }

        /// <summary>
        /// Returns the 16-byte MD5 digest of bytes; the provider is disposed after each call.
        /// </summary>
        private static byte[] MD5Hash(byte[] bytes)
        {
            using (var md5Hasher = new MD5CryptoServiceProvider())
            {
                return md5Hasher.ComputeHash(bytes);
            }
        }

        /// <summary>
        /// Downloads the gzip catalog, decompresses it to text and hashes that text's UTF-8 bytes.
        /// Only when the Base64 hash equals the one from the check is the file overwritten and
        /// Initialize rerun; on a mismatch nothing is written and the loaded lists stay as they
        /// were.
        /// </summary>
        private static void GetEqListFromSPFWebsite(string newHashStr)
        {
            try
            {
                string localAppDataDirPath = Path.Combine(EquipmentPath, EquipmentFilename);
                var webrequest = WebRequest.Create(new Uri(BrinoTra.Types.Properties.Settings.Default.EquipmentListsUrl + "EquipmentLists.gz"));
                var webresponse = webrequest.GetResponse();
                var stream = webresponse.GetResponseStream();
                if (stream == null)
                {
                    return;
                }
                using (var reader = new StreamReader(stream))
                {
                    var eqListJsonStr = ExtractGzStream(reader.BaseStream);
                    reader.Close();
                    webresponse.Close();
                    // File.WriteAllText writes UTF-8 without a byte order mark by default, the
                    // same encoding hashed here, so a later check over the saved file's bytes can
                    // find the hashes equal.
                    var md5Bytes = MD5Hash(new UTF8Encoding().GetBytes(eqListJsonStr));
                    string md5Str = Convert.ToBase64String(md5Bytes);
                    if (md5Str.Equals(newHashStr))
                    {
                        File.WriteAllText(localAppDataDirPath, eqListJsonStr);
                        // Reloads from the file just written, replacing every in-memory list.
                        Initialize();
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogException("[EquipmentLists::GetEqListFromSPFWebsite]", ex);
            }
        }

        /// <summary>
        /// Decompresses the whole gzip stream into memory and decodes it as text. The
        /// 3,000,000-byte capacity is only an initial size, since the MemoryStream grows for larger
        /// content. Disposing the GZipStream also closes the stream passed in.
        /// </summary>
        private static string ExtractGzStream(Stream stream)
        {
            using (var outStreamForNonGz = new MemoryStream(3000000))
            {
                using (var gzStreamForDecompress = new GZipStream(stream, CompressionMode.Decompress))
                {
                    gzStreamForDecompress.CopyTo(outStreamForNonGz);
                }

                using (var extractStreamReader = new StreamReader(outStreamForNonGz))
                {
                    // CopyTo leaves the position at the end; without rewinding, ReadToEnd would
                    // return an empty string.
                    outStreamForNonGz.Position = 0;
                    return extractStreamReader.ReadToEnd();
                }
            }
        }
        #endregion

        /// <summary>
        /// Parses the XML at filePath into the collections through AddPanel and AddInverter, then
        /// sorts the manufacturers and each model list. It only appends, so it expects the
        /// collections emptied by InitializeDataStructs first.
        /// </summary>
        private static void FillMap(string filePath)
        {
            // Switches to US culture so double.TryParse reads values such as "96.5" with a dot as
            // decimal separator; the finally block restores the default culture only when this
            // call reported that it switched.
            bool usingUsCulture = GeneralHelpers.SetUSCulture();
            try
            {
                XmlDocument doc1 = new XmlDocument();
                // A missing or malformed file throws here; the outer catch logs it and the
                // collections stay empty.
                doc1.Load(filePath);

                // Parse panels
                foreach (XmlNode panelNode in doc1.SelectNodes("Equipment/PVModules/PVModule"))
                {
                    double rating = 0;
                    double area = 0;
                    string inverterManufacturer = null;
                    string inverterModel = null;
                    string inverterDescription = null;

                    bool parseSuccess;
                    // Panel fields are read inside this try. A panel missing Manufacturer,
                    // Description, Rating, ModuleArea or the ID attribute throws a
                    // NullReferenceException that skips only that panel.
                    try
                    {
                        inverterManufacturer = panelNode["Manufacturer"].InnerText;
                        inverterModel = panelNode.Attributes.GetNamedItem("ID").Value;
                        inverterDescription = panelNode["Description"].InnerText;
                        parseSuccess = true;

                        // A non-numeric rating is logged and the panel rejected; ModuleArea is
                        // still checked, so each bad value gets its own log line.
                        if (!double.TryParse(panelNode["Rating"].InnerText, out rating))
                        {
                            Logger.LogError(
                                "[EquipmentList::FillMap] Panel rating (wattage) for {0}/{1} was invalid: {2}",
                                inverterManufacturer, 
                                inverterModel,
                                panelNode["Rating"] == null ? "<NULL>" : panelNode["Rating"].InnerText);
                            parseSuccess = false;
                        }

                        if (!double.TryParse(panelNode["ModuleArea"].InnerText, out area))
                        {
                            Logger.LogError(
                                "[EquipmentList::FillMap] Panel ModuleArea for {0}/{1} was invalid: {2}",
                                inverterManufacturer,
                                inverterModel,
                                panelNode["ModuleArea"] == null ? "<NULL>" : panelNode["ModuleArea"].InnerText);
                            parseSuccess = false;
                        }
                    }
                    catch
                    {
                        parseSuccess = false;
                    }

                    if (parseSuccess)
                    {
                        AddPanel(inverterManufacturer, inverterModel, inverterDescription, rating, area);
                    }
                }

                // Parse inverters
                foreach (XmlNode inverterNode in doc1.SelectNodes("Equipment/Inverters/Inverter"))
                {
                    // Inverter fields are read without an inner try, so a missing element or ID
                    // attribute throws to the outer catch. That ends parsing, keeps the entries
                    // added so far and skips the sorting below.
                    string manufacturer = inverterNode["Manufacturer"].InnerText;
                    string model = inverterNode.Attributes.GetNamedItem("ID").Value;
                    string description = inverterNode["Description"].InnerText;

                    bool parseSuccess = true;

                    double rating;
                    if (!double.TryParse(inverterNode["Rating"].InnerText, out rating))
                    {
                        Logger.LogError(
                            "[EquipmentList::FillMap] inverter rating for {0}/{1} was invalid: {2}",
                            manufacturer,
                            model,
                            inverterNode["Rating"] == null ? "<NULL>" : inverterNode["Rating"].InnerText);
                        parseSuccess = false;
                    }

                    double efficiency;
                    if (!double.TryParse(inverterNode["Efficiency"].InnerText, out efficiency))
                    {
                        Logger.LogError(
                            "[EquipmentList::FillMap] inverter efficiency for {0}/{1} was invalid: {2}",
                            manufacturer,
                            model,
                            inverterNode["Efficiency"] == null ? "<NULL>" : inverterNode["Efficiency"].InnerText);
                        efficiency = 0.0;
                        parseSuccess = false;
                    }
                    else
                    {
                        // Converts the stored value to a fraction: 96.5 becomes 0.965.
                        efficiency = efficiency / 100.0;
                    }

                    bool hasMeter;
                    // bool.TryParse accepts only "true" or "false" in any letter case, ignoring
                    // surrounding whitespace; values such as "1" or "yes" reject the inverter.
                    if (!bool.TryParse(inverterNode["HasMeter"].InnerText, out hasMeter))
                    {
                        Logger.LogError(
                            "[EquipmentList::FillMap] inverter HasMeter for {0}/{1} was invalid: {2}",
                            manufacturer,
                            model,
                            inverterNode["HasMeter"] == null ? "<NULL>" : inverterNode["HasMeter"].InnerText);
                        parseSuccess = false;
                    }

                    if (parseSuccess)
                    {
                        AddInverter(manufacturer, model, description, rating, efficiency, hasMeter);
                    }
                }

                // post process, let's make sure the lists are sorted for the forms
                _panelManufacturers.Sort();
                // Sorting works in place on the stored lists, because GetPanels and GetInverters
                // return the dictionary's own list objects; the exact model lookups then return
                // the first match in sorted order.
                foreach (var manu in _panelManufacturers)
                {
                    GetPanels(manu).Sort();
                }
                _inverterManufacturers.Sort();
                foreach (var manu in _inverterManufacturers)
                {
                    GetInverters(manu).Sort();
                }
            }
            catch (Exception ex)
            {
                Logger.LogException("[EquipmentLists::FillMap] ", ex);
            }
            finally
            {
                if (usingUsCulture)
                {
                    GeneralHelpers.SetDefaultCulture();
                }
            }
        }

        /// <summary>
        /// Adds one panel, keyed by the constructed panel's Manufacturer property rather than the
        /// make argument, creating that manufacturer's list on first use. A repeated make and model
        /// is added again, not merged.
        /// </summary>
        private static void AddPanel(string make, string model, string description, double stcRating, double area)
        {
            // Add panel data
            var panel = new SolarPanel(make, model, description, stcRating, area);

            // add to the makes list, if it's not there already
            if (!_panelManufacturers.Contains(panel.Manufacturer))
            {
                // Contains is a linear scan over the manufacturer names; it keeps each name once
                // in the list.
                _panelManufacturers.Add(panel.Manufacturer);
            }

            // add to the panels list, with Manufacturer as the index
            List<SolarPanel> panelList;
            if (!_panelsByManufacturer.TryGetValue(panel.Manufacturer, out panelList))
            {
                panelList = new List<SolarPanel>();
                _panelsByManufacturer.Add(panel.Manufacturer, panelList);
            }
            panelList.Add(panel);
            _panelCount++;
        }

        /// <summary>
        /// Counts characters for which char.IsUpper is true, e.g. 3 for "ABc1D".
        /// </summary>
        private static int UpcaseCount(string make) => make.Count(char.IsUpper);

        /// <summary>
        /// Inverter counterpart of AddPanel, keyed by the inverter object's Manufacturer property;
        /// efficiency arrives already divided by 100 in FillMap.
        /// </summary>
        private static void AddInverter(string make, string model, string description, double rating, double efficiency, bool hasMeter)
        {
            // Add inverter data
            var inverter = new SolarPanelInverter(make, model, description, rating, efficiency, hasMeter);

            // add to the makes list, if it's not there already
            if (!_inverterManufacturers.Contains(inverter.Manufacturer))
            {
                _inverterManufacturers.Add(inverter.Manufacturer);
            }

            // add to the inverters list, with Manufacturer as the index
            List<SolarPanelInverter> inverterList;
            if (!_invertersByManufacturer.TryGetValue(inverter.Manufacturer, out inverterList))
            {
                inverterList = new List<SolarPanelInverter>();
                _invertersByManufacturer.Add(inverter.Manufacturer, inverterList);
            }
            inverterList.Add(inverter);
            _inverterCount++;
        }
    }
}
