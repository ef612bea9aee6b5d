using System;
using System.ComponentModel;
using System.Data.Common;
using System.Drawing;
using System.Globalization;
using System.IO;

namespace BrinoTra.Types
{
    /// <summary>
    /// Static store of user preferences in a single SQLite table of name/value text pairs. Every
    /// value is written and parsed with the invariant culture, so a file stays readable after the
    /// user's locale changes.
    /// </summary>
    [Localizable(false)]
    public static class UserConfigDb
    {
        /// <summary>
        /// Set once table creation fails; after that every read returns null, so getters fall back
        /// to their defaults, and every save or clear is skipped for the rest of the process.
        /// </summary>
        private static bool _dbDisabled;
        public const float DefaultSolarTargetPixelsPerFoot = 30.0f;
        private const string _pdfDefaultFontSize = "PDFDefaultFontSize";
        private const string _pdfTitleFontSize = "PDFTitleFontSize";
        private const string _pdfColumnFontSize = "PDFColumnFontSize";
        private const string _pdfCoverTitleFontSize = "PDFCoverTitleFontSize";
        private const string _solarTargetPixelsPerFoot = "SolarTargetPixelsPerFoot";

        /// <summary>
        /// Runs before the first member access, so the table exists before any getter or setter
        /// reaches ReadValue or SaveValue.
        /// </summary>
        static UserConfigDb()
        {
            CreateDbAndTableIfNecessary();
        }

        /// <summary>
        /// Opening the connection creates the database file when it is absent; only the table needs
        /// an explicit check. Any failure here disables the store instead of throwing out of the
        /// static constructor.
        /// </summary>
        private static void CreateDbAndTableIfNecessary()
        {
            if (!_dbDisabled)
            {
                var dbName = string.Empty;
                var connectionStr = string.Empty;

                try
                {
                    dbName = UserConfigDbName;
                    connectionStr = GetSQLiteConnection(dbName);

                    using (var conn = new System.Data.SQLite.SQLiteConnection(connectionStr))
                    {
                        conn.Open();

                        using (var comm = conn.CreateCommand())
                        {
                            var strComm = string.Format("SELECT name FROM sqlite_master WHERE type='table' AND name='config';");
                            comm.CommandText = strComm;

                            // ExecuteScalar returns null when no row matches, which means the
                            // table is not there yet.
                            if (comm.ExecuteScalar() == null)
                            {
                                // The UNIQUE constraint on name keeps one row per setting, which
                                // SaveValue relies on when it picks between insert and update.
                                strComm = string.Format("CREATE TABLE [config] (  [name] TEXT  UNIQUE NULL,  [value] TEXT  NULL )");
                                comm.CommandText = strComm;
                                comm.ExecuteNonQuery();
                            }
                        }

                        conn.Close();
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogException("[UserConfigDb::CreateDbAndTableIfNecessary]", ex);
                    WebLog.Write(string.Format("EX {0} dbName = {1}, connectionStr = {2}, exception = {3}", "[UserConfigDb::CreateDbAndTableIfNecessary]", dbName, connectionStr, Logger.ExceptionInfo(ex)));
                    _dbDisabled = true;
                }
            }
        }

        /// <summary>
        /// Deletes every stored setting, so each getter returns its default afterwards. Unlike
        /// SaveValue, errors are not caught and reach the caller.
        /// </summary>
        public static void Clear()
        {
            if (!_dbDisabled)
            {
                using (var conn = new System.Data.SQLite.SQLiteConnection(GetSQLiteConnection(UserConfigDbName)))
                {
                    conn.Open();

                    using (var comm = conn.CreateCommand())
                    {
                        comm.CommandText = "delete from config";
                        comm.ExecuteNonQuery();
                    }

                    conn.Close();
                }
            }
        }

        public static string UserConfigDbName
        {
            // One file per user under the application data directory.
            get { return Path.Combine(GeneralHelpers.GetApplicationDataDirectory(), "UserConfig.s3db"); }
        }

        private static string GetSQLiteConnection(string path)
        {
            // Version=3 selects the SQLite 3 file format.
            return string.Format("Data Source={0};Version=3;", path);
        }

        #region Configurable Properties

        // Form Locations & Sizes
        public static Point MainFormLocation
        {
            get { return ReadPoint("MainFormLocation", Point.Empty); }
            set { SavePoint("MainFormLocation", value); }
        }

        public static Size MainFormSize
        {
            get { return ReadSize("MainFormSize", Size.Empty); }
            set { SaveSize("MainFormSize", value); }
        }

        public static Point EquipmentFormLocation
        {
            get { return ReadPoint("EquipmentFormLocation", Point.Empty); }
            set { SavePoint("EquipmentFormLocation", value); }
        }

        public static Size EquipmentFormSize
        {
            get { return ReadSize("EquipmentFormSize", Size.Empty); }
            set { SaveSize("EquipmentFormSize", value); }
        }

        public static Point GoogleMapFormLocation
        {
            get { return ReadPoint("GoogleMapFormLocation", Point.Empty); }
            set { SavePoint("GoogleMapFormLocation", value); }
        }

        public static Size GoogleMapFormSize
        {
            get { return ReadSize("GoogleMapFormSize", Size.Empty); }
            set { SaveSize("GoogleMapFormSize", value); }
        }

        public static Point CropImageFormLocation
        {
            get { return ReadPoint("CropImageFormLocation", Point.Empty); }
            set { SavePoint("CropImageFormLocation", value); }
        }

        public static Size CropImageFormSize
        {
            get { return ReadSize("CropImageFormSize", Size.Empty); }
            set { SaveSize("CropImageFormSize", value); }
        }

        public static string OptionsLastPageName
        {
            get { return ReadValue("OptionsLastPageName"); }
            set { SaveValue("OptionsLastPageName", value); }
        }

        public static string LastReportPath
        {
            get { return ReadValue("LastReportPath"); }
            set { SaveValue("LastReportPath", value); }
        }

        public static bool DisplayEquipmentDisclaimer
        {
            get { return ReadBool("DisplayEquipmentDisclaimer", true); }
            set { SaveBool("DisplayEquipmentDisclaimer", value); }
        }

        // MainForm Splitters
        public static int MainFormSplitter1
        {
            get { return ReadInt("MainFormSplitter1", 0); }
            set { SaveInt("MainFormSplitter1", value); }
        }

        public static int MainFormSplitter2
        {
            get { return ReadInt("MainFormSplitter2", 0); }
            set { SaveInt("MainFormSplitter2", value); }
        }

        public static int MainFormSplitter3
        {
            get { return ReadInt("MainFormSplitter3", 0); }
            set { SaveInt("MainFormSplitter3", value); }
        }

        public static bool QuickStartOnStartup
        {
            get { return ReadBool("QuickStartOnStartup", true); }
            set { SaveBool("QuickStartOnStartup", value); }
        }

        public static bool DisplayImageColumnsInReport
        {
            get { return ReadBool("DisplayImageColumnsInReport", true); }
            set { SaveBool("DisplayImageColumnsInReport", value); }
        }

        public static bool DrawDimensions
        {
            get { return ReadBool("DrawDimensions", true); }
            set { SaveBool("DrawDimensions", value); }
        }

        public static bool UseMetricUnits
        {
            get { return ReadBool("UseMetricUnits", false); }
            set { SaveBool("UseMetricUnits", value); }
        }

        public static bool CompassAzimuth
        {
            get { return ReadBool("CompassAzimuth", false); }
            set { SaveBool("CompassAzimuth", value); }
        }

        public static Serialization.AngleEstimationScheme AngleEstimationScheme
        {
            get { return (Serialization.AngleEstimationScheme)ReadInt("AngleEstimationScheme", (int)Serialization.AngleEstimationScheme.Default); }
            set { SaveInt("AngleEstimationScheme", (int)value); }
        }

        public static Serialization.ModuleSpacing ModuleSpacing
        {
            get
            {
                var pointF = ReadPointF("ModuleSpacing");
                Serialization.ModuleSpacing space = pointF.IsEmpty
                                          ? new Serialization.ModuleSpacing(0.0, 0.0)
                                          : new Serialization.ModuleSpacing(pointF.X, pointF.Y);
                return space;
            }
            set
            {
                // Narrowed to float for storage, so the double values lose precision on a round
                // trip.
                var pointF = new PointF((float)value.Horizontal, (float)value.Vertical);
                SavePointF("ModuleSpacing", pointF);
            }
        }

        public static float PDFDefaultFontSize
        {
            get { return (float)ReadDouble(_pdfDefaultFontSize, 8d); }
            set { SaveDouble(_pdfDefaultFontSize, value); }
        }

        public static float PDFTitleFontSize
        {
            get { return (float)ReadDouble(_pdfTitleFontSize, 12d); }
            set { SaveDouble(_pdfTitleFontSize, value); }
        }

        public static float PDFColumnFontSize
        {
            get { return (float)ReadDouble(_pdfColumnFontSize, 8d); }
            set { SaveDouble(_pdfColumnFontSize, value); }
        }

        public static float PDFCoverTitleFontSize
        {
            get { return (float)ReadDouble(_pdfCoverTitleFontSize, 18d); }
            set { SaveDouble(_pdfCoverTitleFontSize, value); }
        }

        public static bool ShowAzimuthAltitudeData
        {
            get { return ReadBool("ShowAzimuthAltitudeData", true); }
            set { SaveBool("ShowAzimuthAltitudeData", value); }
        }

        public static bool ReverseSunpath
        {
            get { return ReadBool("ReverseSunpath", true); }
            set { SaveBool("ReverseSunpath", value); }
        }

        public static bool UseSmallerSiteImagesInPDF
        {
            get { return ReadBool("UseSmallerSiteImagesInPDF", true); }
            set { SaveBool("UseSmallerSiteImagesInPDF", value); }
        }

        public static int UtilityVoltage
        {
            get { return ReadInt("UtilityVoltage", 240); }
            set { SaveInt("UtilityVoltage", value); }
        }

        public static float SolarTargetPixelsPerFoot
        {
            get { return (float)ReadDouble(_solarTargetPixelsPerFoot, DefaultSolarTargetPixelsPerFoot); }
            set { SaveDouble(_solarTargetPixelsPerFoot, value); }
        }

        /// <summary>
        /// Fixed limit that is not read from the store and has no setter.
        /// </summary>
        public static int MaxDesignCount
        {
            get { return 99; }
        }

        public static bool DeleteModulesOnLayout
        {
            get { return ReadBool("DeleteModulesOnLayout", false); }
            set { SaveBool("DeleteModulesOnLayout", value); }
        }

        public static bool DeleteAllModuleConfirmation
        {
            get { return ReadBool("DeleteAllModuleConfirmation", true); }
            set { SaveBool("DeleteAllModuleConfirmation", value); }
        }

        public static int WinAccessStartTime
        {
            get { return ReadInt("WinAccessStartTime", 10); }
            set { SaveInt("WinAccessStartTime", value); }
        }

        public static int WinAccessEndTime
        {
            get { return ReadInt("WinAccessEndTime", 15); }
            set { SaveInt("WinAccessEndTime", value); }
        }

        public static int WinAccessStartMonth
        {
            get { return ReadInt("WinAccessStartMonth", 2); }
            set { SaveInt("WinAccessStartMonth", value); }
        }

        public static int WinAccessEndMonth
        {
            get { return ReadInt("WinAccessEndMonth", 9); }
            set { SaveInt("WinAccessEndMonth", value); }
        }

        public static Plugin.Types.PDFPageSize PDFPageSize
        {
            get { return (Plugin.Types.PDFPageSize)ReadInt("PDFPageSize", (int)Plugin.Types.PDFPageSize.Letter); }
            set { SaveInt("PDFPageSize", (int)value); }
        }

        public static bool PDFLandscape
        {
            get { return ReadBool("PDFLandscape", false); }
            set { SaveBool("PDFLandscape", value); }
        }

        public static bool PDFPageSizeQuery
        {
            get { return ReadBool("PDFPageSizeQuery", true); }
            set { SaveBool("PDFPageSizeQuery", value); }
        }

        public static bool DisableModuleLayout
        {
            get { return ReadBool("DisableModuleLayout", false); }
            set { SaveBool("DisableModuleLayout", value); }
        }

        public static string SkinName
        {
            // An empty or missing value falls back to DefaultSkinName, so a stored empty name is
            // never handed out.
            get
            {
                var s = ReadValue("SkinName");
                if (String.IsNullOrEmpty(s))
                {
                    s = DefaultSkinName;
                }
                return s;
            }
            set { SaveValue("SkinName", value); }
        }

        public const string DefaultSkinName = "Sharp";

        public static bool DeleteModulesOnWorkspaceSizeChange
        {
            get { return ReadBool("DeleteModulesOnWorkspaceSizeChange", false); }
            set { SaveBool("DeleteModulesOnWorkspaceSizeChange", value); }
        }

        #endregion Properties

        #region Int support

        public static void SaveInt(string name, int value)
        {
            var dataValue = FormatInt(value);
            SaveValue(name, dataValue);
        }

        public static int ReadInt(string name, int defaultValue)
        {
            var readDataValue = ReadValue(name);
            return ParseInt(readDataValue, defaultValue);
        }

        /// <summary>
        /// TryParse sets value to 0 when it fails, so a stored non-numeric string reads as 0, not
        /// as the default. Only null or empty gives the default.
        /// </summary>
        private static int ParseInt(string readDataValue, int defaultValue)
        {
            var value = defaultValue;
            if (!String.IsNullOrEmpty(readDataValue))
            {
                Int32.TryParse(readDataValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
            }

            return value;
        }

        private static string FormatInt(int value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        #endregion Int

        #region Double support

        public static void SaveDouble(string name, double value)
        {
            var dataValue = FormatDouble(value);
            SaveValue(name, dataValue);
        }

        public static double ReadDouble(string name, double defaultValue)
        {
            var readDataValue = ReadValue(name);
            return ParseDouble(readDataValue, defaultValue);
        }

        /// <summary>
        /// As with ParseInt, unparsable text yields 0.0 instead of the default.
        /// </summary>
        private static double ParseDouble(string readDataValue, double defaultValue)
        {
            var value = defaultValue;
            if (!String.IsNullOrEmpty(readDataValue))
            {
                Double.TryParse(readDataValue, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
            }
            return value;
        }

        private static string FormatDouble(double value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        #endregion Double

        #region Boolean support

        public static void SaveBool(string name, bool value)
        {
            var dataValue = FormatBool(value);
            SaveValue(name, dataValue);
        }

        public static bool ReadBool(string name, bool defaultValue)
        {
            var readDataValue = ReadValue(name);
            return ParseBool(readDataValue, defaultValue);
        }

        /// <summary>
        /// Unlike the int and double parsers, unparsable text falls back to the default, not to
        /// false.
        /// </summary>
        private static bool ParseBool(string readDataValue, bool defaultValue)
        {
            var value = defaultValue;
            if (!String.IsNullOrEmpty(readDataValue) && !Boolean.TryParse(readDataValue, out value))
            {
                return defaultValue;
            }
            return value;
        }

        private static string FormatBool(bool value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        #endregion Boolean

        #region Point support

        public static void SavePoint(string name, Point value)
        {
            var dataValue = FormatPoint(value);
            SaveValue(name, dataValue);
        }

        public static Point ReadPoint(string name, Point defaultValue)
        {
            var readDataValue = ReadValue(name);
            return ParsePoint(readDataValue, defaultValue);
        }

        /// <summary>
        /// Stored as "x|y", for example "120|-40" gives (120, -40). RemoveEmptyEntries makes "|5"
        /// one part, so it is rejected. Anything other than exactly two integers keeps the default.
        /// </summary>
        private static Point ParsePoint(string readDataValue, Point defaultValue)
        {
            var value = defaultValue;
            if (!String.IsNullOrEmpty(readDataValue))
            {
                const StringSplitOptions stringSplitOptions = StringSplitOptions.RemoveEmptyEntries;
                const char splitChar = '|';
                var parts = readDataValue.Split(new[] { splitChar }, 999, stringSplitOptions);
                int x;
                int y;
                if (parts.Length == 2 &&
                  Int32.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out x) &&
                  Int32.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out y))
                {
                    value = new Point(x, y);
                }
            }
            return value;
        }

        private static string FormatPoint(Point value)
        {
            var x = value.X;
            var y = value.Y;
            return String.Format("{0}|{1}", x.ToString(CultureInfo.InvariantCulture), y.ToString(CultureInfo.InvariantCulture));
        }

        #endregion Point

        #region PointF support

        public static void SavePointF(string name, PointF value)
        {
            var dataValue = FormatPointF(value);
            SaveValue(name, dataValue);
        }

        public static PointF ReadPointF(string name)
        {
            var readDataValue = ReadValue(name);
            return ParsePointF(readDataValue);
        }

        /// <summary>
        /// Same "x|y" layout with floats, for example "0.25|1.5". Returns PointF.Empty instead of
        /// taking a default, so callers test IsEmpty.
        /// </summary>
        private static PointF ParsePointF(string readDataValue)
        {
            var value = PointF.Empty;
            if (!String.IsNullOrEmpty(readDataValue))
            {
                const StringSplitOptions stringSplitOptions = StringSplitOptions.RemoveEmptyEntries;
                const char splitChar = '|';
                var parts = readDataValue.Split(new[] { splitChar }, 999, stringSplitOptions);
                float x;
                float y;
                if (parts.Length == 2 &&
                  Single.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x) &&
                  Single.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
                {
                    value = new PointF(x, y);
                }
            }
            return value;
        }

        private static string FormatPointF(PointF value)
        {
            var x = value.X;
            var y = value.Y;
            return String.Format("{0}|{1}", x.ToString(CultureInfo.InvariantCulture), y.ToString(CultureInfo.InvariantCulture));
        }

        #endregion PointF

        #region Size support

        public static void SaveSize(string name, Size value)
        {
            var dataValue = FormatSize(value);
            SaveValue(name, dataValue);
        }

        public static Size ReadSize(string name, Size defaultValue)
        {
            var readDataValue = ReadValue(name);
            return ParseSize(readDataValue, defaultValue);
        }

        /// <summary>
        /// Same "w|h" layout as points. Size.Empty is the default the form getters pass in.
        /// </summary>
        private static Size ParseSize(string readDataValue, Size defaultValue)
        {
            var value = defaultValue;
            if (!String.IsNullOrEmpty(readDataValue))
            {
                const StringSplitOptions stringSplitOptions = StringSplitOptions.RemoveEmptyEntries;
                const char splitChar = '|';
                var parts = readDataValue.Split(new[] { splitChar }, 999, stringSplitOptions);
                int x;
                int y;
                if (parts.Length == 2 &&
                  Int32.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out x) &&
                  Int32.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out y))
                {
                    value = new Size(x, y);
                }
            }
            return value;
        }

        private static string FormatSize(Size value)
        {
            var x = value.Width;
            var y = value.Height;
            return String.Format("{0}|{1}", x.ToString(CultureInfo.InvariantCulture), y.ToString(CultureInfo.InvariantCulture));
        }

        #endregion Size

        #region Save & Read

        /// <summary>
        /// Writes, updates or deletes one row. A null or empty value removes the row, so it later
        /// reads back as the caller's default. Errors are logged and swallowed, so a failed save is
        /// silent to the caller.
        /// </summary>
        private static void SaveValue(string name, string dataValue)
        {
            if (_dbDisabled) return;

            // Used only in the log line. The SQL itself binds @name and @value as parameters.
            var escapedDataValue = EscapeQuote(dataValue);
            var connectionStr = GetSQLiteConnection(UserConfigDbName);

            try
            {
                using (var conn = new System.Data.SQLite.SQLiteConnection(connectionStr))
                {
                    conn.Open();

                    using (var comm = conn.CreateCommand())
                    {
                        comm.CommandText = "select value from config where name=@name";
                        comm.Parameters.AddWithValue("@name", name);
                        // The existence check decides between insert and update, because the
                        // table's UNIQUE name would reject a second insert.
                        if (comm.ExecuteScalar() == null)
                        {
                            if (!String.IsNullOrEmpty(dataValue))
                            {
                                comm.CommandText = "insert into config (name,value) values (@name,@value)";
                                // The @name parameter added above stays bound and is reused by the
                                // second command.
                                comm.Parameters.AddWithValue("@value", dataValue);
                                comm.ExecuteNonQuery();
                            }
                        }
                        else
                        {
                            if (String.IsNullOrEmpty(dataValue))
                            {
                                comm.CommandText = "delete from config where name = @name";
                            }
                            else
                            {
                                comm.CommandText = "update config set value = @value where name = @name";
                                comm.Parameters.AddWithValue("@value", dataValue);
                            }

                            comm.ExecuteNonQuery();
                        }

                    }

                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                WebLog.Write(string.Format("{0} exception = '{1}', name = '{2}', escapedDataValue = '{3}')", "[UserConfigDb::SaveValue]", Logger.ExceptionInfo(ex), name, escapedDataValue));

                Logger.LogException("[UserConfigDb::SaveValue]", ex);
            }
        }

        private static string EscapeQuote(string dataValue)
        {
            return dataValue == null ? null : dataValue.Replace("'", "''");
        }

        /// <summary>
        /// Returns null for a missing row or a disabled store. Unlike SaveValue, database errors
        /// are not caught here and reach the property getter.
        /// </summary>
        private static string ReadValue(string name)
        {
            if (_dbDisabled) return null;

            string dataValue = null;

            using (var conn = new System.Data.SQLite.SQLiteConnection(GetSQLiteConnection(UserConfigDbName)))
            {
                conn.Open();

                using (var comm = conn.CreateCommand())
                {
                    string strComm = "select value from config where name=@name";
                    comm.CommandText = strComm;
                    comm.Parameters.AddWithValue("@name", name);

                    var readValueObj = comm.ExecuteScalar();
                    if (readValueObj != null)
                    {
                        dataValue = Convert.ToString(readValueObj);
                    }
                }

                conn.Close();
            }

            return dataValue;
        }

        /// <summary>
        /// Same as saving an empty value: removes the row.
        /// </summary>
        public static void DeleteName(string name)
        {
            SaveValue(name, null);
        }

        #endregion Save & Read Int

    }
}
