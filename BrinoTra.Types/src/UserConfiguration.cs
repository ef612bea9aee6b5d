/*
 * Keeps application settings in a string-keyed dictionary that is loaded from, and written to, an
 * XML file in the application data directory. Values read from the file start as strings and are
 * converted to the requested type on each read by GetValue. Values assigned during the session are
 * stored as typed objects and turned back into text only when Save runs. Colours, integer arrays
 * and company records pass through a BinaryFormatter whose binder admits a fixed set of types, and
 * the results are stored as base64 text. Typed properties wrap GetValue and SetValue with per-key
 * defaults, and some repair values on the way in or out, such as form sizes, screen positions and
 * report column lists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using System.Xml;
using BrinoTra.Plugin.Types;
using BrinoTra.Types.ColumnCalculations;
using BrinoTra.Types.Resources;
using BrinoTra.Types.Serialization;

namespace BrinoTra.Types
{
    /// <summary>
    /// Every public property reads through GetValue with its own default and writes through
    /// SetValue, and nothing reaches disk until Save is called.
    /// </summary>
    [Serializable]
    public class UserConfiguration
    {
        #region Keys

        /// <summary>
        /// Shared instance created lazily by GetSingleton and replaced by RestoreDefaultFile.
        /// </summary>
        private static UserConfiguration _singleton;

        /// <summary>
        /// Returned by ReportType when its key is absent or unreadable.
        /// </summary>
        private const string DefaultReportType = "PV";

        /// <summary>
        /// Each key string is both the dictionary key and the XML element name in the saved file.
        /// Changing a key's text makes values saved under the old text unreachable, and the
        /// property falls back to its default. The trailing comments give the value type each key
        /// holds.
        /// </summary>
        private const string MainFormSizeKey = "MainFormSize";                  //Size
        private const string MainFormLocationKey = "MainFormLocation";          //Point
        private const string OptimalToolFormLocationKey = "OptimalToolFormLocation"; //Point

        private const string MainFormMaximizedKey = "MainFormMaximized";        //bool

        private const string TraceFormSizeKey = "TraceFormSize";                //Size
        private const string TraceFormLocationKey = "TraceFormLocation";        //Point
        private const string TraceFormMaximizedKey = "TraceFormMaximized";      //bool

        private const string ReportFormSizeKey = "ReportFormSize";              //Size
        private const string ReportFormMaximizedKey = "ReportFormMaximized";    //bool
        private const string ReportFormLocationKey = "ReportFormLocation";      //Point

        private const string LocationCodeKey = "LocationCode";                  //string
        private const string LatitudeKey = "Latitude";                          //double
        private const string LongitudeKey = "Longitude";                        //double

        private const string OpenReportFolderKey = "OpenReportFolder";          //string
        private const string OpenTraceImageFolderKey = "OpenTraceImageFolder";  //string
        private const string OpenLayoutImageFolderKey = "OpenLayoutImageFolder";//string

        private const string LevelCompassConnectorColorKey = "LevelCompassConnectorColor";//Color
        private const string LevelCompassConnectorWidthKey = "LevelCompassConnectorWidth";//int

        private const string AzimuthKey = "Azimuth";                            //double

        /// <summary>
        /// Keys without a trailing type comment hold the type of the property that reads them, for
        /// example an enum for TiltMode and a List&lt;string&gt; for DefaultColumns.
        /// </summary>
        private const string TiltModeKey = "TiltMode";
        private const string DefaultColumnsKey = "DefaultColumns";
        private const string DisabledColumnsKey = "DisabledColumns";

        private const string IdealTiltKey = "IdealTilt";
        private const string IdealAzimuthKey = "IdealAzimuth";

        private const string SunpathMonthDayKey = "SunpathMonthDay";
        private const string SunpathYearKey = "SunpathYear";
        private const string SunpathSetYearKey = "SunpathSetYear";

        private const string TraceColorKey = "TraceColor";
        private const string EnableCSIKey = "EnableCSI";

        private const string ReportTypeKey = "ReportType";

        private const string DeciduousFirstMonthKey = "DeciduousFirstMonth";
        private const string DeciduousLastMonthKey = "DeciduousLastMonth";
        private const string DeciduousTransparencyKey = "DeciduousTransparency";

        private const string CurrentCultureKey = "CurrentCulture";
        private const string CurrentUICultureKey = "CurrentUICulture";

        private const string RectilinearMaxWidthKey = "RectilinearMaxWidth";
        private const string RectilinearMaxHeightKey = "RectilinearMaxHeight";
        private const string UseRectilinearKey = "UseRectilinear";

        private const string ShowSplashKey = "ShowSplash";
        private const string MaxReportColumnsPerPageKey = "MaxReportColumnsPerPage";
        private const string OptionFormLocationKey = "OptionFormLocation";

        private const string InverterManufacturerKey = "InverterManufacturer";
        private const string InverterModelKey = "InverterModel";
        private const string PanelManufacturerKey = "PanelManufacturer";
        private const string PanelModelKey = "PanelModel";

        private const string RadDerateInverterKey = "RadDerateInverter";
        private const string RadDerateSystemKey = "RadDerateSystem";
        private const string RadDerateComponentsKey = "RadDerateComponents";
        private const string DeratePVModuleKey = "DeratePVModule";
        private const string DerateInverterKey = "DerateInverter";
        private const string DerateMismatchKey = "DerateMismatch";
        private const string DerateDiodesKey = "DerateDiodes";
        private const string DerateDCWiringKey = "DerateDCWiring";
        private const string DerateACWiringKey = "DerateACWiring";
        private const string DerateSoilingKey = "DerateSoiling";
        private const string DerateAvailabilityKey = "DerateAvailability";
        private const string DerateTrackingKey = "DerateTracking";
        private const string DerateAgeKey = "DerateAge";
        private const string DerateSystemKey = "DerateSystem";

        private const string TiltAngleKey = "TiltAngle";

        private const string WellKnownTiltUseKey = "WellKnownTiltUse";


        private const string LocationInputTypeKey = "LocationInputType";

        private const string CompanyKey = "Company";

        private const string TraceDiagramOnReportKey = "TraceDiagramOnReport";

        private const string SqueezeReportColumnsKey = "SqueezeReportColumns";

        private const string DisableOpenCvKey = "DisableOpenCv";

        /// <summary>
        /// The stored element names are these string values, which end differently from the
        /// constant names; existing files are matched by the strings, not the constant names.
        /// </summary>
        private const string DisableInverterStringOverVoltageErrorsKey = "DisableInverterStringOverVoltageErrorsCv";
        private const string DisableInverterStringModuleCountErrorsKey = "DisableInverterStringModuleCountErrorsCv";

        private const string UserWBANSelectionFormLocationKey = "UserWBANSelectionFormLocation";
        /// <summary>
        /// The nine keys from here through AvailabilityKey are read and written together by the
        /// SystemLosses property; UseSystemLosses is a separate flag.
        /// </summary>
        private const string SoilingKey = "SystemLossesSoiling";
        private const string SnowKey = "SystemLossesSnow";
        private const string MismatchKey = "SystemLossesMismatch";
        private const string WiringKey = "SystemLossesWiring";
        private const string ConnectionsKey = "SystemLossesConnections";
        private const string LightInducedDegradationKey = "SystemLossesLightInducedDegradation";
        private const string NameplateRatingKey = "SystemLossesNameplateRating";
        private const string AgeKey = "SystemLossesAge";
        private const string AvailabilityKey = "SystemLossesAvailability";
        private const string UseSystemLossesKey = "UseSystemLosses";

        private const string EnableShadedDiffuseProductionKey = "EnableShadedDiffuseProduction";


        #endregion Keys

        /// <summary>
        /// Loads the instance on the first call and caches it. The US culture is switched on around
        /// FromStorage so the file text is parsed under the same setting Save writes with. The
        /// earlier culture is restored only if SetUSCulture reported a change.
        /// </summary>
        public static UserConfiguration GetSingleton()
        {
            if (_singleton == null)
            {
                var changedCulture = GeneralHelpers.SetUSCulture();
                _singleton = FromStorage();
                if (changedCulture)
                    GeneralHelpers.SetDefaultCulture();
            }
            return _singleton;
        }

        /// <summary>
        /// Replaces the singleton with a fresh default instance and saves it immediately,
        /// overwriting the existing file. Code still holding the previous instance keeps its old
        /// values.
        /// </summary>
        public static void RestoreDefaultFile()
        {
            Logger.LogMessage("[UserConfiguration] Setting the user config file to default values");
            _singleton = FromDefault();
            _singleton.Save();
        }

        /// <summary>
        /// Empties the dictionary and then stores the default report columns. A reset instance
        /// therefore always has DefaultColumnsKey set, while the other properties fall back to
        /// their built-in defaults.
        /// </summary>
        private void Reset()
        {
            Logger.LogMessage("[UserConfiguration::Reset] Resetting the configuration");
            _values.Clear();
            FillDefaultColumns();
        }

        /// <summary>
        /// Stores or replaces a value under the dictionary lock. A duplicate key simply overwrites,
        /// and the value keeps its runtime type until Save converts it to text.
        /// </summary>
        private void SetValue(string keyName, object value)
        {
            lock (_values)
            {
                _values[keyName] = value;
            }
        }

        /// <summary>
        /// Converts a stored value to the text written into the XML file. Strings pass through;
        /// numbers, booleans and enums use ToString; points and sizes become "x,y"; colours, int
        /// arrays and Company objects become base64 binary; string lists become a small XML
        /// fragment; ImageInfo yields its ImageData. Null and any other type give an empty string,
        /// which Save treats as nothing to write.
        /// </summary>
        private static string ValueToString(object value)
        {
            if (value == null)
                return string.Empty;
            if (value is string)
                return value as string;
            // These types are formatted with the current culture, which is why Save brackets this
            // call with SetUSCulture, and GetValue parses inside the same bracket.
            if (value is int || value is double || value is float || value is bool || value.GetType().IsEnum)
                return value.ToString();
            if (value is Point)
                return PointToString((Point)value);
            if (value is Size)
                return SizeToString((Size)value);
            // These three types have no text form here, so they go through the shared binary
            // formatter and come back as base64.
            if (value is Color || value is int[] || value is Company)
            {
                return Serialize(value);
            }
            if (value is List<string>)
            {
                return ListString2XML(value);
            }
            if (value is ImageInfo)
            {
                return (value as ImageInfo).ImageData;
            }

            return string.Empty;
        }

        /// <summary>
        /// Reads a key and converts it to T, returning defaultValue when the key is missing or
        /// conversion fails. A value set this session already has type T and is returned as is. A
        /// value loaded from the file is a string and is parsed by the branch matching T. For
        /// example, "1044,789" requested as Size gives new Size(1044, 789), while "abc" requested
        /// as int makes int.Parse throw; the exception is logged and defaultValue comes back.
        /// </summary>
        private T GetValue<T>(string keyName, T defaultValue)
        {
            lock (_values)
            {
                // The parsing below uses CultureInfo.CurrentCulture, so the culture is switched
                // for the whole conversion and restored in the finally block.
                var changedCulture = GeneralHelpers.SetUSCulture();
                var value = this[keyName];
                try
                {
                    if (value == null)
                        return defaultValue;

                    // Covers values set this session, and also file values when T is string.
                    if (value is T)
                        return (T)value;

                    var stringValue = value as string;
                    // A non-null value of another type, such as an int stored but read as double,
                    // is not converted and yields the default.
                    if (stringValue == null)
                    {
                        Logger.LogError("[UserConfiguration::GetValue<T>] value was not a string");
                        return defaultValue;
                    }

                    if (typeof(T) == typeof(string)) return (T)value;
                    if (typeof(T) == typeof(int)) return (T)(object)int.Parse(stringValue, CultureInfo.CurrentCulture);
                    if (typeof(T) == typeof(double)) return (T)(object)double.Parse(stringValue, CultureInfo.CurrentCulture);
                    if (typeof(T) == typeof(float)) return (T)(object)float.Parse(stringValue, CultureInfo.CurrentCulture);

                    // ParseSize falls back to DefaultMainFormSize whatever the key is. The size
                    // properties then pass the result through ValidateFormSize with their own
                    // defaults.
                    if (typeof(T) == typeof(Size))
                        return (T)(object)ParseSize(stringValue, DefaultMainFormSize);

                    if (typeof(T) == typeof(Point))
                        return (T)(object)ParsePoint(stringValue, Point.Empty);

                    // Base64 text is decoded and deserialized through the binder. A type outside
                    // its list throws, the exception lands in the catch, and the default is
                    // returned.
                    if (typeof(T) == typeof(Color) || typeof(T) == typeof(int[]) || typeof(T) == typeof(Company))
                        return Deserialize<T>(stringValue);

                    // String lists are stored as XML; XML2ListString returns object, hence the
                    // cast to T.
                    if (typeof(T) == typeof(List<string>))
                        return (T)XML2ListString<T>(stringValue);

                    if (typeof(T) == typeof(bool)) return (T)(object)bool.Parse(stringValue);
                    if (typeof(T) == typeof(ImageInfo)) return (T)(object)new ImageInfo(stringValue);

                    // Enum names match without regard to case, so "fixed" and "Fixed" give the
                    // same member; an unknown name throws and the default is returned.
                    if (typeof(T).IsEnum) return (T)Enum.Parse(typeof(T), stringValue, true);

                    Logger.LogError("[UserConfiguration::GetValue<T>] Unsupported type: {0} for key: {1}", typeof(T).FullName, keyName);
                    // Any other T is tried as base64 binary after logging; a failure there also
                    // returns the default.
                    return Deserialize<T>(stringValue);
                }
                catch (Exception ex)
                {
                    Logger.LogException("[UserConfiguration::GetValue<T>] Tried to retrieve key {0} of type {1}", ex, keyName, typeof(T).FullName);
                    return defaultValue;
                }
                finally
                {
                    if (changedCulture)
                        GeneralHelpers.SetDefaultCulture();
                }
            }
        }

        /// <summary>
        /// Writes each item as the text of a Column element under a ListString root and returns the
        /// XML. For example, ["a","b"] becomes
        /// &lt;ListString&gt;&lt;Column&gt;a&lt;/Column&gt;&lt;Column&gt;b&lt;/Column&gt;&lt;/ListString&gt;.
        /// An empty list gives a bare root element, which is not empty text, so Save still writes
        /// it.
        /// </summary>
        private static string ListString2XML(object value)
        {
            var list = (List<string>)value;
            var xmlDocument = new XmlDocument();
            xmlDocument.AppendChild(xmlDocument.CreateElement("ListString"));

            foreach (var item in list)
            {
                var column = xmlDocument.CreateElement("Column");
                if (xmlDocument.DocumentElement != null)
                {
                    xmlDocument.DocumentElement.AppendChild(column);
                }
                XmlNode data = xmlDocument.CreateTextNode(item);
                column.AppendChild(data);
            }
            return xmlDocument.InnerXml;
        }

        /// <summary>
        /// Reads every Column element's text back into a new list in document order; well-formed
        /// XML without Column elements gives an empty list. Text that is not XML is treated as
        /// base64 binary instead. If that also fails, the exception propagates to GetValue, which
        /// returns the default.
        /// </summary>
        private static object XML2ListString<T1>(string stringValue)
        {
            var myList = new List<string>();
            try
            {
                var xDoc = new XmlDocument();
                xDoc.LoadXml(stringValue);
                var someNodes = xDoc.GetElementsByTagName("Column");
                foreach (XmlNode node in someNodes)
                {
                    myList.Add(node.InnerText);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return Deserialize<T1>(stringValue);
            }
            return myList;
        }

        /// <summary>
        /// Decodes base64 and deserializes one object through the shared Formatter. Invalid base64
        /// throws FormatException and a refused type throws SerializationException; both are left
        /// to the caller.
        /// </summary>
        private static T Deserialize<T>(string value)
        {
            using (var stream = new MemoryStream(Convert.FromBase64String(value)))
            {
                return (T)Formatter.Deserialize(stream);
            }
        }

        /// <summary>
        /// GetBuffer returns the stream's whole backing array, which can be longer than the data,
        /// so only the first Length bytes are encoded.
        /// </summary>
        private static string Serialize(object value)
        {
            using (var stream = new MemoryStream())
            {
                Formatter.Serialize(stream, value);
                stream.Flush();
                return Convert.ToBase64String(stream.GetBuffer(), 0,
                                   (int)stream.Length, Base64FormattingOptions.None);
            }
        }


        /// <summary>
        /// One formatter is shared by Serialize and Deserialize; its binder decides which types may
        /// be created while reading.
        /// </summary>
        private static readonly BinaryFormatter Formatter = new BinaryFormatter { Binder = new ConfigBinder() };

        /// <summary>
        /// Resolves each type name found in the serialized data and throws for any type IsAllowed
        /// rejects. This aborts deserialization of the whole value.
        /// </summary>
        private sealed class ConfigBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // With throwOnError false, Type.GetType returns null for names it cannot resolve,
                // and that is handled the same way as a rejected type.
                var type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type == null || !IsAllowed(type))
                    throw new SerializationException("Type not allowed in user configuration: " + typeName);
                return type;
            }

            /// <summary>
            /// Accepts arrays of allowed elements, List&lt;T&gt; and Nullable&lt;T&gt; with allowed
            /// arguments, primitives, enums, decimal, DateTime, Guid, and any type from the
            /// assemblies holding Color, Company or this class. For example, List&lt;int&gt;
            /// passes, int[][] passes through two array steps, and Dictionary&lt;string,int&gt; is
            /// refused because its generic definition is not listed.
            /// </summary>
            private static bool IsAllowed(Type type)
            {
                if (type.IsArray)
                    return IsAllowed(type.GetElementType());
                if (type.IsGenericType)
                {
                    var definition = type.GetGenericTypeDefinition();
                    return (definition == typeof(List<>) || definition == typeof(Nullable<>)) && type.GetGenericArguments().All(IsAllowed);
                }
                return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) ||
                       type == typeof(DateTime) || type == typeof(Guid) ||
                       type.Assembly == typeof(Color).Assembly ||
                       type.Assembly == typeof(Company).Assembly ||
                       type.Assembly == typeof(UserConfiguration).Assembly;
            }
        }
        /// <summary>
        /// Holds every setting and is also the lock object for all reads and writes. Entries are
        /// strings after loading from file and typed objects after a property setter runs.
        /// </summary>
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        /// <summary>
        /// Fallback sizes, used when a stored size is missing or below ValidateFormSize's minimums.
        /// </summary>
        private static readonly Size DefaultMainFormSize = new Size(800, 800);
        private static readonly Size DefaultReportFormSize = new Size(721, 724);
        private static readonly Size DefaultTraceFormSize = new Size(1044, 789);
        /// <summary>
        /// Point.Empty is (0,0), so a rejected coordinate puts the form at the top or left edge of
        /// the primary screen.
        /// </summary>
        private static readonly Point DefaultFormLocation = Point.Empty;

        /// <summary>
        /// Looks up a key under the lock; a missing key returns null, which GetValue treats as a
        /// signal to use the default.
        /// </summary>
        private object this[string keyName]
        {
            get
            {
                lock (_values)
                {
                    if (_values.TryGetValue(keyName, out var answer))
                        return answer;
                    return null;
                }
            }
        }

        /// <summary>
        /// Both loading and saving use this path under the application data directory.
        /// </summary>
        public static string GetConfigFileName()
        {
            var fileName = Path.Combine(GeneralHelpers.GetApplicationDataDirectory(), "UserConfiguration.dat");
            return fileName;
        }

        /// <summary>
        /// Builds a fresh XML document with one element per key whose value converts to non-empty
        /// text, then writes it over the config file. The build runs under the dictionary lock, so
        /// values cannot change mid-save.
        /// </summary>
        [Localizable(false)]
        public void Save()
        {
            lock (_values)
            {
                var doc = new XmlDocument();
                doc.AppendChild(doc.CreateElement("UserConfiguration"));

                var changedCulture = GeneralHelpers.SetUSCulture();
                try
                {
                    foreach (var value in _values)
                    {
                        var stringValue = ValueToString(value.Value);

                        // Null values, empty strings and types ValueToString does not handle are
                        // left out, so after the next load those properties return their defaults.
                        if (string.IsNullOrEmpty(stringValue))
                        {
                            continue;
                        }

                        // The key becomes the element name, so keys must be valid XML names, as
                        // all the key constants are.
                        XmlElement column = doc.CreateElement(value.Key);
                        if (doc.DocumentElement != null)
                        {
                            doc.DocumentElement.AppendChild(column);
                        }
                        XmlNode data = doc.CreateTextNode(stringValue);
                        column.AppendChild(data);

                    }
                }
                finally
                {
                    if (changedCulture)
                        GeneralHelpers.SetDefaultCulture();
                }
                // Write failures, such as a missing directory or a locked file, are logged and
                // swallowed. The in-memory settings are left unchanged and the caller is not told.
                try
                {
                    doc.Save(GetConfigFileName());
                }
                catch (Exception ex)
                {
                    Logger.LogException("[UserConfiguration::Save] Exception encountered while saving the user configuration", ex);
                }
            }
        }

        /// <summary>
        /// Ensures the MonthCalculation column appears in a column id list. If its id is missing, a
        /// new list starts with that id, followed by the originals in order; if present, the list
        /// is copied unchanged and the id is not moved. For example, ["a","b"] becomes
        /// [monthId,"a","b"]. A null list returns null.
        /// </summary>
        public static List<string> FixColumnSelections(List<string> defaultColumns)
        {
            var addAlwaysOnCalc = new MonthCalculation();

            if (defaultColumns == null)
                return null;

            List<string> fixedColumns;
            if (!defaultColumns.Contains(addAlwaysOnCalc.Id.ToString()))
            {
                fixedColumns = new List<string> { addAlwaysOnCalc.Id.ToString() };
                foreach (var currentId in defaultColumns)
                    if (currentId != addAlwaysOnCalc.Id.ToString())
                        fixedColumns.Add(currentId);
            }
            else
                fixedColumns = new List<string>(defaultColumns);

            return fixedColumns;
        }


        /// <summary>
        /// Loads settings from the config file. When the file is absent, or loading or reading it
        /// throws, defaults are used instead of an exception reaching the caller.
        /// </summary>
        [Localizable(false)]
        private static UserConfiguration FromStorage()
        {
            var fileName = GetConfigFileName();
            if (File.Exists(fileName))
            {
                var doc = new XmlDocument();
                try
                {
                    doc.Load(fileName);
                    return InitializeFromXmlDocument(doc);
                }
                catch (Exception ex)
                {
                    Logger.LogException("[UserConfiguration::FromStorage] Caught exception.  Will use default", ex);
                    return FromDefault();
                }
            }

            Logger.LogMessage("[UserConfiguration] File doesn't exist.  Will use default.  Was looking for " + GetConfigFileName());
            return FromDefault();
        }

        /// <summary>
        /// Copies each child element's text into a new instance under the element's name, so all
        /// loaded values are strings until properties convert them. Elements with no content are
        /// skipped, and their properties return defaults. A comment or other non-element child
        /// fails the XmlElement cast, and FromStorage then falls back to defaults.
        /// </summary>
        private static UserConfiguration InitializeFromXmlDocument(XmlDocument doc)
        {
            var cfg = new UserConfiguration();

            if (doc.DocumentElement != null)
                foreach (XmlElement child in doc.DocumentElement.ChildNodes)
                {
                    if (child.FirstChild != null)
                        cfg.SetValue(child.LocalName, child.FirstChild.InnerText);
                }
            // A file without stored columns gets the default set, and a file whose columns lack
            // the month column gets it added at the front. These changes are made only in memory;
            // the file is rewritten only on the next Save.
            if (!cfg._values.ContainsKey(DefaultColumnsKey))
                cfg.FillDefaultColumns();
            else
            {
                var addAlwaysOnCalc = new MonthCalculation();

                if (!cfg.DefaultMonthReportColumns.Contains(addAlwaysOnCalc.Id.ToString()))
                {
                    cfg.DefaultMonthReportColumns = FixColumnSelections(cfg.DefaultMonthReportColumns);
                }
            }

            return cfg;
        }

        /// <summary>
        /// Takes the ids of the calculations in CalculationManager.DefaultCalculations and puts the
        /// month column first if it is absent. The result is stored as a typed List&lt;string&gt;,
        /// so reads skip XML parsing.
        /// </summary>
        private void FillDefaultColumns()
        {
            var defaultColumnByGuids = CalculationManager.DefaultCalculations.Select(calc => calc.Id.ToString()).ToList();
            defaultColumnByGuids = FixColumnSelections(defaultColumnByGuids);

            SetValue(DefaultColumnsKey, defaultColumnByGuids);
        }

        /// <summary>
        /// Creates an instance that holds only the default columns; every other property returns
        /// its built-in default until it is set.
        /// </summary>
        public static UserConfiguration FromDefault()
        {
            var cfg = new UserConfiguration();
            cfg.Reset();
            return cfg;
        }

        /// <summary>
        /// Replaces each dimension separately when it is below the minimum of 600 wide or 400 high.
        /// For example, with the trace default (1044, 789), (1000, 300) gives (1000, 789) and (500,
        /// 300) gives (1044, 789).
        /// </summary>
        private static Size ValidateFormSize(Size formSize, Size defaultFormSize)
        {
            if (formSize.Height < 400)
                formSize.Height = defaultFormSize.Height;
            if (formSize.Width < 600)
                formSize.Width = defaultFormSize.Width;

            return formSize;
        }

        /// <summary>
        /// Replaces any coordinate outside 0 to the primary screen's width or height with the
        /// default's, which is 0 for every caller here. On a 1920 by 1080 primary screen, (2500,
        /// 100) becomes (0, 100), and a negative X, such as a monitor to the left of the primary,
        /// becomes 0.
        /// </summary>
        private static Point ValidateFormLocation(Point location, Point defaultFormLocation)
        {
            var primaryScreen = Screen.PrimaryScreen;
            var primaryScreenX = primaryScreen.Bounds.Width;
            var primaryScreenY = primaryScreen.Bounds.Height;

            if (location.X < 0 || location.X > primaryScreenX)
                location.X = defaultFormLocation.X;
            if (location.Y < 0 || location.Y > primaryScreenY)
                location.Y = defaultFormLocation.Y;

            return location;
        }


        /// <summary>
        /// Normalises a list of column identifiers that may hold GUIDs or older calculation names.
        /// An entry whose parsed GUID prints back exactly as written is kept. Any other entry is
        /// looked up as a calculation name, and that calculation's id is added unless already
        /// present. Entries matching neither are logged and dropped. GUID entries are not checked
        /// for duplicates, while name lookups never add an id twice.
        /// </summary>
        private static List<string> ConvertToColumnGuidListIfNecessary(List<string> reportColumnGuidOrTitle)
        {
            var newList = new List<string>();
            foreach (var calcId in reportColumnGuidOrTitle)
            {
                try
                {
                    var g = new Guid(calcId);
                    var guidId = g.ToString();
                    // Guid.ToString prints the lower-case hyphenated form, so an upper-case or
                    // braced GUID fails this comparison and is then tried as a name.
                    if (guidId.Equals(calcId))
                    {
                        newList.Add(guidId);
                        continue; // not really needed but clear that this is the normal exit for the code here
                    }

                    Logger.LogError("[UserConfiguration::ConvertToColumnListIfNecessary] Invalid GUID conversion");
                }
                catch (Exception)
                {
                    //just swallow this one since this should be workable and can't trust that people configs haven't been wacked out
                }

                //by now, we have one of 2 conditions, a bad conversion (calcId not valid now) or it was a valid legacy name

                BaseCalculation calc = CalculationManager.GetCalculationByName(calcId);
                // A failed name lookup adds nothing, so the result can be shorter than the input.
                if (calc != null)
                {
                    var id = calc.Id.ToString();
                    if (!newList.Contains(id))
                        newList.Add(id);
                }
                else
                    Logger.LogError("[UserConfiguration::ConvertToColumnListIfNecessary] Invalid calculation");

            }
            return newList;
        }


        #region Report Columns

        /// <summary>
        /// Reading converts names to ids on each access. Writing converts before storing, so the
        /// stored value is already a typed id list and later reads return it directly.
        /// </summary>
        public List<string> DefaultMonthReportColumns
        {
            get
            {
                return ConvertToColumnGuidListIfNecessary(GetValue<List<string>>(DefaultColumnsKey, null));
            }
            set
            {
                var convertColumns = ConvertToColumnGuidListIfNecessary(value);
                SetValue(DefaultColumnsKey, convertColumns);
            }
        }

        /// <summary>
        /// A missing or unreadable disabled list reads as an empty list rather than null.
        /// </summary>
        public List<string> DisabledMonthReportColumns
        {
            get
            {
                return ConvertToColumnGuidListIfNecessary(GetValue<List<string>>(DisabledColumnsKey, null) ?? new List<string>());
            }
            set
            {
                var convertColumns = ConvertToColumnGuidListIfNecessary(value);
                SetValue(DisabledColumnsKey, convertColumns);
            }
        }


        #endregion Report Columns

        /// <summary>
        /// Size and location properties validate both when storing and when reading. For example, a
        /// location stored while a wider primary screen was in use is reset at the next read.
        /// </summary>
        public Size MainFormSize
        {
            get { return ValidateFormSize(GetValue(MainFormSizeKey, DefaultMainFormSize), DefaultMainFormSize); }
            set { SetValue(MainFormSizeKey, ValidateFormSize(value, DefaultMainFormSize)); }
        }

        public Point MainFormLocation
        {
            get { return ValidateFormLocation(GetValue(MainFormLocationKey, DefaultFormLocation), DefaultFormLocation); }
            set { SetValue(MainFormLocationKey, ValidateFormLocation(value, DefaultFormLocation)); }
        }

        public Point OptimalToolFormLocation
        {
            get { return ValidateFormLocation(GetValue(OptimalToolFormLocationKey, DefaultFormLocation), DefaultFormLocation); }
            set { SetValue(OptimalToolFormLocationKey, ValidateFormLocation(value, DefaultFormLocation)); }
        }

        /// <summary>
        /// Defaults to true, so the main form opens maximized until the user changes it.
        /// </summary>
        public bool MainFormMaximized
        {
            get { return GetValue(MainFormMaximizedKey, true); }
            set { SetValue(MainFormMaximizedKey, value); }
        }

        /// <summary>
        /// Missing folder keys fall back to the user's Documents or Pictures folder, as reported by
        /// Environment.GetFolderPath.
        /// </summary>
        public string MainFormOpenReportFolder
        {
            get { return GetValue(OpenReportFolderKey, Environment.GetFolderPath(Environment.SpecialFolder.Personal)); }
            set { SetValue(OpenReportFolderKey, value); }
        }

        public string CreateTraceImageFolder
        {
            get { return GetValue(OpenTraceImageFolderKey, Environment.GetFolderPath(Environment.SpecialFolder.MyPictures)); }
            set { SetValue(OpenTraceImageFolderKey, value); }
        }

        public string ReportLayoutImageFolder
        {
            get { return GetValue(OpenLayoutImageFolderKey, Environment.GetFolderPath(Environment.SpecialFolder.MyPictures)); }
            set { SetValue(OpenLayoutImageFolderKey, value); }
        }

        /// <summary>
        /// Writes "X,Y" with no spaces; for example, (10, -5) becomes "10,-5", which ParsePoint
        /// splits on the comma.
        /// </summary>
        [Localizable(false)]
        private static string PointToString(Point point)
        {
            return string.Format(CultureInfo.CurrentCulture, "{0},{1}", point.X, point.Y);
        }

        /// <summary>
        /// Parses "X,Y" back to a Point. It logs and returns defaultPoint when the text does not
        /// have exactly two parts or a part is not an integer; for example, "10,-5" gives (10, -5)
        /// and "10" gives the default.
        /// </summary>
        [Localizable(false)]
        private static Point ParsePoint(string pointString, Point defaultPoint)
        {
            try
            {
                var parts = pointString.Split(',');
                if (parts.Length != 2)
                    throw new Exception("point string did not have 2 elements");

                return new Point(
                    int.Parse(parts[0], CultureInfo.CurrentCulture),
                    int.Parse(parts[1], CultureInfo.CurrentCulture));
            }
            catch (Exception ex)
            {
                Logger.LogException("[UserConfiguration::Parsepoint] point string was invalid: {0}", ex, pointString);
                return defaultPoint;
            }
        }

        [Localizable(false)]
        private static string SizeToString(Size size)
        {
            return string.Format(CultureInfo.CurrentCulture, "{0},{1}", size.Width, size.Height);
        }

        /// <summary>
        /// Follows the same rules as ParsePoint for width and height; "800,600" gives Size(800,
        /// 600).
        /// </summary>
        [Localizable(false)]
        private static Size ParseSize(string sizeString, Size defaultSize)
        {
            try
            {
                var parts = sizeString.Split(',');
                if (parts.Length != 2)
                    throw new Exception("Size string did not have 2 elements");

                return new Size(
                    int.Parse(parts[0], CultureInfo.CurrentCulture),
                    int.Parse(parts[1], CultureInfo.CurrentCulture));
            }
            catch (Exception ex)
            {
                Logger.LogException("[UserConfiguration::ParseSize] size string was invalid: {0}", ex, sizeString);
                return defaultSize;
            }
        }

        /// <summary>
        /// Latitude also decides the default deciduous months, so changing it changes
        /// DeciduousFirstMonth and DeciduousLastMonth while those are unset.
        /// </summary>
        public double DefaultLatitude
        {
            get { return GetValue(LatitudeKey, 0.0); }
            set { SetValue(LatitudeKey, value); }
        }

        public double DefaultLongitude
        {
            get { return GetValue(LongitudeKey, 0.0); }
            set { SetValue(LongitudeKey, value); }
        }

        public string LocationCode
        {
            get { return GetValue(LocationCodeKey, string.Empty); }
            set { SetValue(LocationCodeKey, value); }
        }

        public double Azimuth
        {
            get { return GetValue(AzimuthKey, 180.0); }
            set { SetValue(AzimuthKey, value); }
        }

        public TiltMode TiltMode
        {
            get { return GetValue(TiltModeKey, TiltMode.Fixed); }
            set { SetValue(TiltModeKey, value); }
        }

        [Localizable(false)]
        public double TiltAngle
        {
            get { return GetValue(TiltAngleKey, 0.0); }
            set { SetValue(TiltAngleKey, value); }
        }

        public WellKnownTiltUse WellKnownTiltUse
        {
            get { return GetValue(WellKnownTiltUseKey, WellKnownTiltUse.UseLatitude); }
            set { SetValue(WellKnownTiltUseKey, value); }
        }

        public string LocationInputType
        {
            get { return GetValue(LocationInputTypeKey, TextMessages.LatitudeLongitude); }
            set { SetValue(LocationInputTypeKey, value); }
        }

        /// <summary>
        /// When the key is missing, each read returns a new Company that is not stored; only the
        /// setter puts one in the dictionary.
        /// </summary>
        public Company Company
        {
            get { return GetValue(CompanyKey, new Company()); }
            set { SetValue(CompanyKey, value); }
        }

        public Color LevelCompassConnectorColor
        {
            get { return GetValue(LevelCompassConnectorColorKey, Color.Red); }
            set { SetValue(LevelCompassConnectorColorKey, value); }
        }

        public int LevelCompassConnectorWidth
        {
            get { return GetValue(LevelCompassConnectorWidthKey, 1); }
            set { SetValue(LevelCompassConnectorWidthKey, value); }
        }

        public Size TraceFormSize
        {
            get { return ValidateFormSize(GetValue(TraceFormSizeKey, DefaultTraceFormSize), DefaultTraceFormSize); }
            set { SetValue(TraceFormSizeKey, ValidateFormSize(value, DefaultTraceFormSize)); }
        }

        public Point TraceFormLocation
        {
            get { return ValidateFormLocation(GetValue(TraceFormLocationKey, DefaultFormLocation), DefaultFormLocation); }
            set { SetValue(TraceFormLocationKey, ValidateFormLocation(value, DefaultFormLocation)); }
        }

        public bool TraceFormMaximized
        {
            get { return GetValue(TraceFormMaximizedKey, false); }
            set { SetValue(TraceFormMaximizedKey, value); }
        }

        public Size ReportEditorSize
        {
            get { return ValidateFormSize(GetValue(ReportFormSizeKey, DefaultReportFormSize), DefaultReportFormSize); }
            set { SetValue(ReportFormSizeKey, ValidateFormSize(value, DefaultReportFormSize)); }
        }


        public Point ReportEditorLocation
        {
            get { return ValidateFormLocation(GetValue(ReportFormLocationKey, DefaultFormLocation), DefaultFormLocation); }
            set { SetValue(ReportFormLocationKey, ValidateFormLocation(value, DefaultFormLocation)); }
        }

        public bool ReportEditorMaximized
        {
            get { return GetValue(ReportFormMaximizedKey, false); }
            set { SetValue(ReportFormMaximizedKey, value); }
        }

        /// <summary>
        /// Both ideal values read as -1.0 when unset or unreadable.
        /// </summary>
        public double IdealTilt
        {
            get { return GetValue(IdealTiltKey, -1.0); }
            set { SetValue(IdealTiltKey, value); }
        }

        public double IdealAzimuth
        {
            get { return GetValue(IdealAzimuthKey, -1.0); }
            set { SetValue(IdealAzimuthKey, value); }
        }

        public TraceSelectionType TraceDiagramOnReport
        {
            get { return GetValue(TraceDiagramOnReportKey, TraceSelectionType.Sunpath); }
            set { SetValue(TraceDiagramOnReportKey, value); }
        }

        /// <summary>
        /// Returns null when unset or unreadable; the array is stored as base64 binary.
        /// </summary>
        public int[] SunpathMonthDay
        {
            get { return GetValue(SunpathMonthDayKey, (int[])null); }
            set { SetValue(SunpathMonthDayKey, value); }
        }

        /// <summary>
        /// A stored year is returned only if it was set during the current calendar year. Otherwise
        /// the getter replaces both the year and its set-year marker with the current year. This
        /// getter therefore writes to the dictionary, and the change reaches disk at the next Save.
        /// </summary>
        public int SunpathYear
        {
            get
            {
                var returnValue = GetValue(SunpathYearKey, DateTime.Now.Year);
                var setYearValue = GetValue(SunpathSetYearKey, 0);
                if (setYearValue != DateTime.Now.Year)
                {
                    returnValue = DateTime.Now.Year;
                    SetValue(SunpathYearKey, returnValue);
                    SetValue(SunpathSetYearKey, returnValue);
                }
                return returnValue;
            }
            // Records the year of the change so the getter can tell when the value has gone stale.
            set
            {
                SetValue(SunpathYearKey, value);
                SetValue(SunpathSetYearKey, DateTime.Now.Year);
            }
        }

        public Color TraceColor
        {
            get { return GetValue(TraceColorKey, Color.Yellow); }
            set { SetValue(TraceColorKey, value); }
        }

        public bool EnableCSI
        {
            get { return GetValue(EnableCSIKey, false); }
            set { SetValue(EnableCSIKey, value); }
        }

        public string ReportType
        {
            get { return GetValue(ReportTypeKey, DefaultReportType); }
            set { SetValue(ReportTypeKey, value); }
        }

        /// <summary>
        /// A value of -1 means unset. The default then follows the sign of the stored latitude: 9
        /// when the latitude is zero or north, 3 when south.
        /// </summary>
        public int DeciduousFirstMonth
        {
            get
            {
                var answer = GetValue(DeciduousFirstMonthKey, -1);
                if (answer == -1)
                {
                    if (GetValue(LatitudeKey, 0.0) >= 0.0)
                        answer = 9;
                    else
                        answer = 3;
                }

                return answer;
            }
            set { SetValue(DeciduousFirstMonthKey, value); }
        }

        /// <summary>
        /// When unset, adds six to the first month and wraps past 11; for a first month from 0 to
        /// 11 this keeps the result in the same range. For example, a first month of 9 gives 15,
        /// wrapped to 3, and 3 gives 9. The first month may itself be stored or derived, and a
        /// stored last month is returned without wrapping.
        /// </summary>
        public int DeciduousLastMonth
        {
            get
            {
                var answer = GetValue(DeciduousLastMonthKey, -1);
                if (answer == -1)
                {
                    //Six later than first month
                    answer = DeciduousFirstMonth + 6;
                    if (answer > 11)
                        answer -= 12;
                }

                return answer;
            }
            set { SetValue(DeciduousLastMonthKey, value); }
        }

        public int DeciduousTransparency
        {
            get { return GetValue(DeciduousTransparencyKey, 50); }
            set { SetValue(DeciduousTransparencyKey, value); }
        }

        /// <summary>
        /// Both culture strings read as empty text when unset.
        /// </summary>
        public string CurrentCulture
        {
            get { return GetValue(CurrentCultureKey, ""); }
            set { SetValue(CurrentCultureKey, value); }
        }

        public string CurrentUICulture
        {
            get { return GetValue(CurrentUICultureKey, ""); }
            set { SetValue(CurrentUICultureKey, value); }
        }

        public int RectilinearMaxWidth
        {
            get { return GetValue(RectilinearMaxWidthKey, 1500); }
            set { SetValue(RectilinearMaxWidthKey, value); }
        }

        public int RectilinearMaxHeight
        {
            get { return GetValue(RectilinearMaxHeightKey, 720); }
            set { SetValue(RectilinearMaxHeightKey, value); }
        }

        public bool UseRectilinear
        {
            get { return GetValue(UseRectilinearKey, false); }
            set { SetValue(UseRectilinearKey, value); }
        }

        public bool ShowSplash
        {
            get { return GetValue(ShowSplashKey, true); }
            set { SetValue(ShowSplashKey, value); }
        }

        public int MaxReportColumnsPerPage
        {
            get { return GetValue(MaxReportColumnsPerPageKey, 20); }
            set { SetValue(MaxReportColumnsPerPageKey, value); }
        }

        public bool SqueezeReportColumns
        {
            get { return GetValue(SqueezeReportColumnsKey, false); }
            set { SetValue(SqueezeReportColumnsKey, value); }
        }

        /// <summary>
        /// Unlike the other form locations, this one and UserWBANSelectionFormLocation skip
        /// ValidateFormLocation, so an off-screen point comes back unchanged.
        /// </summary>
        public Point OptionFormLocation
        {
            get { return GetValue(OptionFormLocationKey, Point.Empty); }
            set { SetValue(OptionFormLocationKey, value); }
        }

        /// <summary>
        /// The panel and inverter strings read as null, not empty text, when unset. Save skips
        /// null, so a value set to null is not written.
        /// </summary>
        public string PanelManufacturer
        {
            get { return GetValue<string>(PanelManufacturerKey, null); }
            set { SetValue(PanelManufacturerKey, value); }
        }

        public string PanelModel
        {
            get { return GetValue<string>(PanelModelKey, null); }
            set { SetValue(PanelModelKey, value); }
        }

        public string InverterManufacturer
        {
            get { return GetValue<string>(InverterManufacturerKey, null); }
            set { SetValue(InverterManufacturerKey, value); }
        }

        public string InverterModel
        {
            get { return GetValue<string>(InverterModelKey, null); }
            set { SetValue(InverterModelKey, value); }
        }

        public bool RadDerateInverter
        {
            get { return GetValue(RadDerateInverterKey, false); }
            set { SetValue(RadDerateInverterKey, value); }
        }
        public bool RadDerateSystem
        {
            get { return GetValue(RadDerateSystemKey, true); }
            set { SetValue(RadDerateSystemKey, value); }
        }
        public bool RadDerateComponents
        {
            get { return GetValue(RadDerateComponentsKey, false); }
            set { SetValue(RadDerateComponentsKey, value); }
        }
        /// <summary>
        /// These defaults come from DerateDefaults in the plugin types, while DerateSystem below
        /// uses a literal 0.80.
        /// </summary>
        public double DeratePVModule
        {
            get { return GetValue(DeratePVModuleKey, BrinoTra.Plugin.Types.DerateDefaults.DeratePVModule); }
            set { SetValue(DeratePVModuleKey, value); }
        }
        public double DerateInverter
        {
            get { return GetValue(DerateInverterKey, BrinoTra.Plugin.Types.DerateDefaults.DerateInverter); }
            set { SetValue(DerateInverterKey, value); }
        }
        public double DerateMismatch
        {
            get { return GetValue(DerateMismatchKey, BrinoTra.Plugin.Types.DerateDefaults.DerateMismatch); }
            set { SetValue(DerateMismatchKey, value); }
        }
        public double DerateDiodes
        {
            get { return GetValue(DerateDiodesKey, BrinoTra.Plugin.Types.DerateDefaults.DerateDiodes); }
            set { SetValue(DerateDiodesKey, value); }
        }
        public double DerateDCWiring
        {
            get { return GetValue(DerateDCWiringKey, BrinoTra.Plugin.Types.DerateDefaults.DerateDCWiring); }
            set { SetValue(DerateDCWiringKey, value); }
        }
        public double DerateACWiring
        {
            get { return GetValue(DerateACWiringKey, BrinoTra.Plugin.Types.DerateDefaults.DerateACWiring); }
            set { SetValue(DerateACWiringKey, value); }
        }
        public double DerateSoiling
        {
            get { return GetValue(DerateSoilingKey, BrinoTra.Plugin.Types.DerateDefaults.DerateSoiling); }
            set { SetValue(DerateSoilingKey, value); }
        }
        public double DerateAvailability
        {
            get { return GetValue(DerateAvailabilityKey, BrinoTra.Plugin.Types.DerateDefaults.DerateAvailability); }
            set { SetValue(DerateAvailabilityKey, value); }
        }
        public double DerateTracking
        {
            get { return GetValue(DerateTrackingKey, BrinoTra.Plugin.Types.DerateDefaults.DerateTracking); }
            set { SetValue(DerateTrackingKey, value); }
        }
        public double DerateAge
        {
            get { return GetValue(DerateAgeKey, BrinoTra.Plugin.Types.DerateDefaults.DerateAge); }
            set { SetValue(DerateAgeKey, value); }
        }
        public double DerateSystem
        {
            get { return GetValue(DerateSystemKey, 0.80); }
            set { SetValue(DerateSystemKey, value); }
        }

        public bool DisableOpenCv
        {
            get { return GetValue(DisableOpenCvKey, false); }
            set { SetValue(DisableOpenCvKey, value); }
        }

        /// <summary>
        /// Both inverter string error flags default to true.
        /// </summary>
        public bool DisableInverterStringOverVoltageErrors
        {
            get { return GetValue(DisableInverterStringOverVoltageErrorsKey, true); }
            set { SetValue(DisableInverterStringOverVoltageErrorsKey, value); }
        }
        public bool DisableInverterStringModuleCountErrors
        {
            get { return GetValue(DisableInverterStringModuleCountErrorsKey, true); }
            set { SetValue(DisableInverterStringModuleCountErrorsKey, value); }
        }

        public Point UserWBANSelectionFormLocation
        {
            get { return GetValue(UserWBANSelectionFormLocationKey, Point.Empty); }
            set
            {
                SetValue(UserWBANSelectionFormLocationKey, value);
            }
        }

        /// <summary>
        /// Builds a new SystemLosses on each read from nine separately stored fractions, each with
        /// its own default; for example, soiling is 0.02, connections 0.005 and availability 0.03.
        /// The stored fractions change only through the setter, which writes all nine fields.
        /// </summary>
        public SystemLosses SystemLosses
        {
            get
            {
                var soiling = GetValue(SoilingKey, 0.02);
                var snow = GetValue(SnowKey, 0.0);
                var mismatch = GetValue(MismatchKey, 0.02);
                var wiring = GetValue(WiringKey, 0.02);
                var connections = GetValue(ConnectionsKey, .005);
                var lightInducedDegradation = GetValue(LightInducedDegradationKey, 0.015);
                var nameplateRating = GetValue(NameplateRatingKey, 0.01);
                var age = GetValue(AgeKey, 0.0);
                var availability = GetValue(AvailabilityKey, 0.03);

                return new SystemLosses(soiling, snow, mismatch, wiring, connections, lightInducedDegradation, nameplateRating, age, availability);
            }

            set
            {
                SetValue(SoilingKey, value.Soiling);
                SetValue(SnowKey, value.Snow);
                SetValue(MismatchKey, value.Mismatch);
                SetValue(WiringKey, value.Wiring);
                SetValue(ConnectionsKey, value.Connections);
                SetValue(LightInducedDegradationKey, value.LightInducedDegradation);
                SetValue(NameplateRatingKey, value.NameplateRating);
                SetValue(AgeKey, value.Age);
                SetValue(AvailabilityKey, value.Availability);
            }
        }


        /// <summary>
        /// Stored separately from the nine SystemLosses fields and defaults to true.
        /// </summary>
        public bool UseSystemLosses
        {
            get { return GetValue(UseSystemLossesKey, true); }
            set { SetValue(UseSystemLossesKey, value); }
        }

        public bool EnableShadedDiffuseProduction
        {
            get {
                return GetValue(EnableShadedDiffuseProductionKey, false);
            }
            set
            {
                SetValue(EnableShadedDiffuseProductionKey, value);
            }
        }
    }
}
