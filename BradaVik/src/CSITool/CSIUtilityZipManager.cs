using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Xml;
using BrinoTra.Types;

namespace BradaVik.CSITool
{
    [Localizable(false)]
    public static class CSIUtilityZipManager
    {
        /// <summary>
        /// This map starts null and is filled lazily. A ZIP code can map to more than one utility
        /// when it appears under several Utility nodes.
        /// </summary>
        private static Dictionary<string, List<CSIUtilityType>> _zipToUtilityMap;

        public static bool IsSupportedZipCode(string zipCode)
        {
            FillMapIfNecessary();
            // The key must match the XML ID attribute exactly, so leading zeros or a "-nnnn"
            // suffix will not match.
            return _zipToUtilityMap.ContainsKey(zipCode);
        }

        public static bool TryGetUtilities(string zipCode, out List<CSIUtilityType> utilities)
        {
            FillMapIfNecessary();
            return _zipToUtilityMap.TryGetValue(zipCode, out utilities);
        }

        /// <summary>
        /// If the Zip Code Manager hasn't been initialized yet, create a new stream from the current
        /// assembly's internal resources and load the document and extract all utility names and the 
        /// zip codes associated with each utility name.
        /// </summary>
        static private void FillMapIfNecessary()
        {
            // The null check is not locked, so two threads calling at the same time could each
            // load the document.
            if (_zipToUtilityMap == null)
            {
                try
                {
                    XmlDocument doc = new XmlDocument();
                    using (
                        Stream xmlStream =
                            Assembly.GetExecutingAssembly().GetManifestResourceStream(
                                "BradaVik.CSITool.UtilityZIP.xml"))
                    {
                        // If the resource name is not found, GetManifestResourceStream returns
                        // null and Load throws; the catch below then converts this into the
                        // general exception.
                        doc.Load(xmlStream);
                    }

                    FillFromXmlDocument(doc);

                }
                catch (Exception exception)
                {
                    Logger.LogException("[CSIUtilityZipManager::FillMapIfNecessary] Encountered exception.", exception);
                    // The original exception is logged but is not attached as an inner exception.
                    // The map stays null, so every later call tries to load again and throws
                    // again.
                    throw new Exception("Could not load the zipcode to CSI utility map");
                }
            }
        }

        /// <summary>
        /// Extract the data from the document that contains all of the utility names and the zip 
        /// codes associated with each utility name and map each zip code to its associated 
        /// utility name.
        /// </summary>
        /// <param name="doc"></param>
        private static void FillFromXmlDocument(XmlDocument doc)
        {
            // A new map is created before the loops, so if a Utility node fails partway through,
            // the map is left partly filled and non-null, and later calls will not reload it.
            _zipToUtilityMap = new Dictionary<string, List<CSIUtilityType>>();
            foreach (XmlNode utilityNode in doc.DocumentElement.SelectNodes("Utility"))
            {
                // A Utility node with no ID attribute throws here, outside the per-zip catch, and
                // that aborts the whole fill.
                CSIUtilityType utilityType = GetUtilityType(utilityNode.Attributes.GetNamedItem("ID").Value);
                foreach (XmlNode zip in utilityNode.ChildNodes)
                {
                    // Only element children count, so text and comment nodes between zip entries
                    // are skipped.
                    if (zip.NodeType == XmlNodeType.Element)
                    {
                        try
                        {
                            string zipCode = zip.Attributes.GetNamedItem("ID").Value;
                            List<CSIUtilityType> utilities;
                            // A duplicate ZIP code is not an error; the utility is appended to the
                            // existing list, and the same utility may appear in it twice.
                            if (!_zipToUtilityMap.TryGetValue(zipCode, out utilities))
                            {
                                utilities = new List<CSIUtilityType>();
                                _zipToUtilityMap.Add(zipCode, utilities);
                            }
                            utilities.Add(utilityType);
                        }
                        catch (Exception exception)
                        {
                            // A zip element without an ID is logged and skipped, and the rest of
                            // the file is still processed.
                            Logger.LogException("[CSIUtilityZipManager::FillFromXmlDocument]", exception);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Create a mapping utility that converts the strings from the xml file into defined
        /// enum types.
        /// </summary>
        /// <param name="utilityName"></param>
        /// <returns></returns>
        private static CSIUtilityType GetUtilityType(string utilityName)
        {
            // ToUpper uses the current culture, so the XML IDs are matched in any case, for
            // example "pge" maps to PG_AND_E.
            utilityName = utilityName.ToUpper();
            if (utilityName == "PGE")
            {
                return CSIUtilityType.PG_AND_E;
            }
            if (utilityName == "SCE")
            {
                return CSIUtilityType.SCE;
            }
            if (utilityName == "SDGE")
            {
                return CSIUtilityType.SDG_AND_E;
            }
            Logger.LogError("[CSIUtilityZipManager::GetUtilityType] Unknown utility type from xml file.  '{0}'", utilityName);
            // An unknown ID still maps all of that utility's ZIP codes, as Undefined, so those ZIP
            // codes count as supported.
            return CSIUtilityType.Undefined;
        }
    }
}
