/*
 * Keeps a per-user SQLite file of custom PV modules and inverters, with one table for each kind,
 * and lets callers add, replace, list, look up and delete entries by manufacturer and model. The
 * static constructor resolves the application data folder and creates both tables on first use, so
 * every public member can assume the schema exists. Each operation opens its own short-lived
 * connection from the same connection string, runs one query or a short series of queries, and
 * disposes the connection. No connection or cache is held between calls; all state lives in the
 * database file.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using BrinoTra.Plugin.Types;
using BrinoTra.Types;
using System.Data.Common;
using System.Data.SQLite;
using System.Globalization;

namespace BrinoTra.EquipmentLists
{
    /// <summary>
    /// Access to the user's custom equipment database.
    /// </summary>
    public static class EquipmentV2Custom
    {
        #region constants

        /// <summary>
        /// File name joined to the application data directory by EquipmentFullPath; every
        /// connection in this class points at this one file.
        /// </summary>
        private const string EquipmentFilename = "CustomEquipmentV2.s3db";

        #endregion

        #region fields
        
        /// <summary>
        /// Set once in the static constructor and read only by EquipmentFullPath, so the database
        /// location is fixed for the life of the process.
        /// </summary>
        private static readonly string _equipmentPath;

        #endregion

        #region constructors

        /// <summary>
        /// Static constructor
        /// </summary>
        static EquipmentV2Custom()
        {
            // The directory must be known before CreateDbAndTableIfNecessary runs, because that
            // method builds its connection string from this field.
            _equipmentPath = GeneralHelpers.GetApplicationDataDirectory();
            // Runs once, before any public member is used, so later queries can rely on the
            // modules and inverters tables being present.
            CreateDbAndTableIfNecessary();
        }

        #endregion

        #region public methods

        /// <summary>
        /// Inserts or updates the given module in the user's equipment database.
        /// </summary>
        /// <param name="module">Module to insert</param>
        public static void InsertOrUpdateModule(PanelCharacteristics module)
        {
            // Passing true selects the modules table and the PanelCharacteristics cast inside
            // InsertOrUpdateEquipment.
            InsertOrUpdateEquipment(true, module);
        }

        /// <summary>
        /// Inserts or updates the given inverter in the user's equipment database.
        /// </summary>
        /// <param name="inverter">Inverter to insert</param>
        public static void InsertOrUpdateInverter(InverterCharacteristics inverter)
        {
            // Passing false selects the inverters table and the InverterCharacteristics cast
            // inside InsertOrUpdateEquipment.
            InsertOrUpdateEquipment(false, inverter);
        }

        #endregion

        #region private methods

        /// <summary>
        /// Upsert keyed on the manufacturer and model pair. It first checks whether a row exists,
        /// then issues either an INSERT or an UPDATE on the same command. The isModule flag must
        /// agree with the runtime type of equipment, or the cast in the chosen branch throws
        /// InvalidCastException.
        /// </summary>
        private static void InsertOrUpdateEquipment(bool isModule, IEquipmentCharacteristics equipment)
        {
            // FailIfMissing=False in the connection string lets SQLite create the file if it has
            // been removed since start-up, but the tables are only created by the static
            // constructor.
            using (SQLiteConnection connection = new SQLiteConnection(BuildSQLiteConnectionString()))
            {
                connection.Open();
                using (SQLiteCommand command = connection.CreateCommand())
                {
                    // Only the table name is formatted into the SQL; it comes from the isModule
                    // flag and is never taken from the caller.
                    command.CommandText = string.Format(
                        "select manufacturer from {0} where manufacturer=@manufacturer and model=@model",
                        isModule ? "modules" : "inverters");
                    // These two parameters stay attached to the command when CommandText is
                    // replaced below, so the INSERT and UPDATE reuse @manufacturer and @model
                    // without binding them again.
                    command.Parameters.AddWithValue("@manufacturer", equipment.Manufacturer);
                    command.Parameters.AddWithValue("@model", equipment.Model);
                    // ExecuteScalar returns null when no row matches, which leads to an insert.
                    // Any existing row leads to an update of every row that has the same
                    // manufacturer and model.
                    if (command.ExecuteScalar() == null)
                    {
                        //Add equipment to database
                        if (isModule)
                        {
                            // Safe cast only when the caller passed true together with a
                            // PanelCharacteristics, as InsertOrUpdateModule does.
                            PanelCharacteristics module = (PanelCharacteristics) equipment;
                            // The numbers are written straight into the SQL text, so they are
                            // formatted with the invariant culture. For example, a width of 1.65
                            // becomes "1.65" and not "1,65", which on a comma-decimal locale would
                            // break the value list into two values.
                            command.CommandText = string.Format(
                                "insert into modules (manufacturer,model,Width,Height,Rating,Voc,Isc,MPPVoltage,"
                                + "MPPCurrent,NOCT,VoltageTemperatureCoefficient,PowerTemperatureCoefficient,CurrentTemperatureCoefficient) "
                                + "values (@manufacturer,@model,{0},{1},{2},{3},{4},{5},{6},{7},{8},{9},{10})",
                                module.WidthMeters.ToString(CultureInfo.InvariantCulture),
                                module.HeightMeters.ToString(CultureInfo.InvariantCulture),
                                module.STCRating.ToString(CultureInfo.InvariantCulture),
                                module.Voc.ToString(CultureInfo.InvariantCulture),
                                module.Isc.ToString(CultureInfo.InvariantCulture),
                                module.MPPVoltage.ToString(CultureInfo.InvariantCulture),
                                module.MPPCurrent.ToString(CultureInfo.InvariantCulture),
                                module.NOCT.ToString(CultureInfo.InvariantCulture),
                                module.VoltageTemperatureCoefficient.ToString(CultureInfo.InvariantCulture),
                                module.PowerTemperatureCoefficient.ToString(CultureInfo.InvariantCulture),
                                module.CurrentTemperatureCoefficient.ToString(CultureInfo.InvariantCulture));
                            // The same command executes the insert; only text and key come from
                            // parameters, numeric values are already inline.
                            command.ExecuteNonQuery();
                        }
                        else
                        {
                            // Inverter branch, reached only when isModule is false, as
                            // InsertOrUpdateInverter passes.
                            InverterCharacteristics inverter = (InverterCharacteristics)equipment;
                            // GridFrequencyMask is stored as its integer value, and FillInverter
                            // turns it back into the enum. Ten placeholders fill the ten numeric
                            // columns after manufacturer and model.
                            command.CommandText = string.Format(
                                "insert into inverters (Manufacturer,Model,DeRate,Rating,DCInputCount,MinOperatingVoltage,"
		                        + "MaxOperatingVoltage,MaxDCVoltage,MaxDCCurrent, MinACOperatingRange, MaxACOperatingRange, "
		                        + "GridFrequencyMask) values (@manufacturer, @model,{0},{1},{2},{3},{4},{5},{6},{7},{8},{9})",
                                inverter.DeRate.ToString(CultureInfo.InvariantCulture), inverter.Rating.ToString(CultureInfo.InvariantCulture),
                                inverter.DCInputCount.ToString(CultureInfo.InvariantCulture), inverter.MinOperatingVoltage.ToString(CultureInfo.InvariantCulture),
                                inverter.MaxOperatingVoltage.ToString(CultureInfo.InvariantCulture), inverter.MaxDCVoltage.ToString(CultureInfo.InvariantCulture),
                                inverter.MaxDCCurrent.ToString(CultureInfo.InvariantCulture), inverter.MinACOperatingRange.ToString(CultureInfo.InvariantCulture),
                                inverter.MaxACOperatingRange.ToString(CultureInfo.InvariantCulture), (int) inverter.GridFrequencyMask);
                            command.ExecuteNonQuery();
                        }
                    }
                    else
                    {
                        //Update equipment in database
                        if (isModule)
                        {
                            // Update path for an existing module row; the key columns themselves
                            // are never changed here.
                            PanelCharacteristics module = (PanelCharacteristics) equipment;
                            // Rewrites every numeric column, so the stored row fully mirrors the
                            // passed object after the call. The WHERE clause reuses the bound key
                            // parameters.
                            command.CommandText = string.Format(
                            "update modules set width={0},height={1},rating={2},voc={3},isc={4},mppvoltage={5},mppcurrent={6},noct={7}, "
                            + "voltagetemperaturecoefficient={8},powertemperaturecoefficient={9},currenttemperaturecoefficient={10} where manufacturer=@manufacturer and model=@model",
                            module.WidthMeters.ToString(CultureInfo.InvariantCulture),
                            module.HeightMeters.ToString(CultureInfo.InvariantCulture),
                            module.STCRating.ToString(CultureInfo.InvariantCulture), 
                            module.Voc.ToString(CultureInfo.InvariantCulture),
                            module.Isc.ToString(CultureInfo.InvariantCulture),
                            module.MPPVoltage.ToString(CultureInfo.InvariantCulture),
                            module.MPPCurrent.ToString(CultureInfo.InvariantCulture),
                            module.NOCT.ToString(CultureInfo.InvariantCulture),
                            module.VoltageTemperatureCoefficient.ToString(CultureInfo.InvariantCulture),
                            module.PowerTemperatureCoefficient.ToString(CultureInfo.InvariantCulture),
                            module.CurrentTemperatureCoefficient.ToString(CultureInfo.InvariantCulture));
                            command.ExecuteNonQuery();
                        }
                        else
                        {
                            // Update path for an existing inverter row, reached when the lookup
                            // above found a match.
                            InverterCharacteristics inverter = (InverterCharacteristics)equipment;
                            // Like the module update, this rewrites all ten numeric columns for
                            // every row that matches the key pair.
                            command.CommandText = string.Format("update inverters set derate={0},rating={1},dcinputcount={2},minoperatingvoltage={3},maxoperatingvoltage={4}, maxdcvoltage={5}, maxdccurrent={6}, minacoperatingrange={7}, maxACoperatingRange={8}, gridfrequencymask={9} where manufacturer=@manufacturer and model=@model",
                            inverter.DeRate.ToString(CultureInfo.InvariantCulture), 
                            inverter.Rating.ToString(CultureInfo.InvariantCulture),
                            inverter.DCInputCount.ToString(CultureInfo.InvariantCulture), 
                            inverter.MinOperatingVoltage.ToString(CultureInfo.InvariantCulture),
                            inverter.MaxOperatingVoltage.ToString(CultureInfo.InvariantCulture), 
                            inverter.MaxDCVoltage.ToString(CultureInfo.InvariantCulture),
                            inverter.MaxDCCurrent.ToString(CultureInfo.InvariantCulture),
                            inverter.MinACOperatingRange.ToString(CultureInfo.InvariantCulture),
                            inverter.MaxACOperatingRange.ToString(CultureInfo.InvariantCulture), (int) inverter.GridFrequencyMask);
                            command.ExecuteNonQuery();
                        }
                    }
                }
                // The using block disposes the connection anyway; this Close only ends it before
                // disposal.
                connection.Close();
            }
        }

        private static PanelCharacteristics FillModule(DataRow dataRow)
        {
            return new PanelCharacteristics()
            {
                Manufacturer = dataRow["manufacturer"].ToString(),
                Model = dataRow["model"].ToString(),
                WidthMeters = Convert.ToDouble(dataRow["Width"]),
                HeightMeters = Convert.ToDouble(dataRow["Height"]),
                STCRating = Convert.ToDouble(dataRow["Rating"]),
                Voc = Convert.ToDouble(dataRow["Voc"]),
                Isc = Convert.ToDouble(dataRow["Isc"]),
                MPPVoltage = Convert.ToDouble(dataRow["MPPVoltage"]),
                MPPCurrent = Convert.ToDouble(dataRow["MPPCurrent"]),
                NOCT = Convert.ToDouble(dataRow["NOCT"]),
                VoltageTemperatureCoefficient = Convert.ToDouble(dataRow["VoltageTemperatureCoefficient"]),
                PowerTemperatureCoefficient = Convert.ToDouble(dataRow["PowerTemperatureCoefficient"]),
                CurrentTemperatureCoefficient = Convert.ToDouble(dataRow["CurrentTemperatureCoefficient"])
            };
        }

        /// <summary>
        /// Maps one inverters row. The first seven numeric columns are converted unconditionally,
        /// while the last three are read only when present.
        /// </summary>
        private static InverterCharacteristics FillInverter(DataRow dataRow)
        {
            InverterCharacteristics newInverter = new InverterCharacteristics();

            newInverter.Manufacturer = dataRow["manufacturer"].ToString();
            newInverter.Model = dataRow["model"].ToString();
            newInverter.DeRate = Convert.ToDouble(dataRow["DeRate"]);
            newInverter.Rating = Convert.ToDouble(dataRow["Rating"]);
            newInverter.DCInputCount = Convert.ToInt32(dataRow["DCInputCount"]);
            newInverter.MinOperatingVoltage = Convert.ToDouble(dataRow["MinOperatingVoltage"]);
            newInverter.MaxOperatingVoltage = Convert.ToDouble(dataRow["MaxOperatingVoltage"]);
            newInverter.MaxDCVoltage = Convert.ToDouble(dataRow["MaxDCVoltage"]);
            newInverter.MaxDCCurrent = Convert.ToDouble(dataRow["MaxDCCurrent"]);
            // A DBNull here is skipped, so MinACOperatingRange keeps whatever default the new
            // object has instead of throwing. The same applies to the next two columns.
            var temp = dataRow["minACOperatingRange"];
            if (!Convert.IsDBNull(temp))
                newInverter.MinACOperatingRange = Convert.ToDouble(temp);
            temp = dataRow["maxACOperatingRange"];
            if (!Convert.IsDBNull(temp))
                newInverter.MaxACOperatingRange = Convert.ToDouble(temp);
            // The stored integer is cast back to the GridFrequencyMask enum. It is the reverse of
            // the (int) cast used when writing.
            temp = dataRow["GridFrequencyMask"];
            if (!Convert.IsDBNull(temp))
                newInverter.GridFrequencyMask = (GridFrequencyMask) Convert.ToInt32(temp);

            return newInverter;
        }

        /// <summary>
        /// Creates both tables when the modules table is absent. The check looks only at modules,
        /// so a file that has modules but not inverters is left unchanged.
        /// </summary>
        private static void CreateDbAndTableIfNecessary()
        {
            //create the default (empty) database and table
            using (SQLiteConnection connection = new SQLiteConnection(BuildSQLiteConnectionString()))
            {
                connection.Open();
                using (SQLiteCommand command = connection.CreateCommand())
                {
                    // sqlite_master lists the schema objects, and ExecuteScalar returns null when
                    // no table named modules exists.
                    command.CommandText = String.Format(
                        "SELECT name FROM sqlite_master WHERE type='table' AND name='modules';");
                    if (command.ExecuteScalar() == null)
                    {
                        // Both CREATE TABLE statements run in one transaction, so a failure on the
                        // second rolls back the first and the next start-up tries again from
                        // scratch.
                        using (SQLiteTransaction transaction = connection.BeginTransaction())
                        {
                            // The command was created before the transaction began, so it must be
                            // enlisted explicitly before executing inside it.
                            command.Transaction = transaction;
                            command.CommandText =
                                "CREATE TABLE [modules] ( " +
                                "[manufacturer] Text  NOT NULL, " +
                                "[model] TEXT  NOT NULL, " +
                                "[Width] REAL  NOT NULL, " +
                                "[Height] REAL  NOT NULL, " +
                                "[Rating] REAL  NOT NULL, " +
                                "[Voc] REAL  NOT NULL, " +
                                "[Isc] REAL  NOT NULL, " +
                                "[MPPVoltage] REAL  NOT NULL, " +
                                "[MPPCurrent] REAL  NOT NULL, " +
                                "[NOCT] REAL  NOT NULL, " +
                                "[VoltageTemperatureCoefficient] REAL  NOT NULL, " +
                                "[PowerTemperatureCoefficient] REAL  NOT NULL, " +
                                "[CurrentTemperatureCoefficient] REAL  NOT NULL " 
                                + ")";
                            command.ExecuteNonQuery();

                            // The column names here are the ones FillInverter reads. SQLite
                            // resolves identifiers case-insensitively, so names such as
                            // minACOperatingRange and gridFrequencyMask still match the other
                            // spellings used elsewhere.
                            command.CommandText =
                                "CREATE TABLE [inverters] ( " +
                                "[manufacturer] TEXT  NOT NULL, " +
                                "[model] TEXT  NOT NULL, " +
                                "[DeRate] REAL  NOT NULL, " +
                                "[Rating] REAL  NOT NULL, " +
                                "[DCInputCount] INTEGER  NOT NULL, " +
                                "[MinOperatingVoltage] REAL  NOT NULL, " +
                                "[MaxOperatingVoltage] REAL  NOT NULL, " +
                                "[MaxDCVoltage] REAL  NOT NULL, " +
                                "[MaxDCCurrent] REAL  NOT NULL, " +
                                "[minACOperatingRange] REAL  NOT NULL, " +
                                "[maxACOperatingRange] REAL  NOT NULL, " +
                                "[gridFrequencyMask] INTEGER  NOT NULL "+
                                ")";
                            command.ExecuteNonQuery();

                            // Without Commit the transaction would roll back on dispose and
                            // neither table would exist.
                            transaction.Commit();
                        }
                    }
                }
                connection.Close();
            }
        }

        /// <summary>
        /// Builds the single connection string shared by every method, from EquipmentFullPath.
        /// </summary>
        private static string BuildSQLiteConnectionString()
        {
            string filepath = EquipmentFullPath;
            // Version=3 selects the SQLite 3 file format. FailIfMissing=False creates an empty
            // database file when none exists, which is what lets the static constructor start from
            // nothing.
            return string.Format("Data Source={0};Version=3;FailIfMissing=False", filepath);
        }
        
        /// <summary>
        /// Full path recomputed on every call from the fixed directory and file name.
        /// </summary>
        private static string EquipmentFullPath
        {
            get { return Path.Combine(_equipmentPath, EquipmentFilename); }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Get a List of module manufacturers from the Equipment Database
        /// </summary>
        public static IEnumerable<string> ModuleManufacturers
        {
            get
            {
                return GetManufacturerList("modules");
            }
        }

        /// <summary>
        /// Get a List of inverter manufacturers from the Equipment Database
        /// </summary>
        public static IEnumerable<string> InverterManufacturers
        {
            get
            {
                return GetManufacturerList("inverters");
            }
        }

        /// <summary>
        /// Returns the distinct manufacturer names of one table, sorted. tableName is only ever
        /// "modules" or "inverters" from the two properties above.
        /// </summary>
        private static List<string> GetManufacturerList(string tableName)
        {
            List<string> returnList = new List<string>();
            //Get the distinct manufacturers from the equipment database
            using (SQLiteConnection connection = new SQLiteConnection(BuildSQLiteConnectionString()))
            {
                connection.Open();

                // The adapter fills the DataSet with a single result table, read back as
                // Tables[0]; an empty table yields an empty list, not null.
                using (DataSet dataSetDistinctManufacturer = new DataSet())
                {
                    using (SQLiteDataAdapter dataAdapterDistinctManufacturer =
                        new SQLiteDataAdapter(string.Format("select distinct manufacturer from {0}", tableName), connection)
                        )
                    {
                        dataAdapterDistinctManufacturer.Fill(dataSetDistinctManufacturer);
                    }
                    using (DataTable dataTableDistinctManufacturer = dataSetDistinctManufacturer.Tables[0])
                    {
                        foreach (DataRow dataRow in dataTableDistinctManufacturer.Rows)
                        {
                            string manufacturer = dataRow["manufacturer"].ToString();
                            returnList.Add(manufacturer);
                        }
                    }
                }
                connection.Close();
            }
            // Sorting happens after the connection is closed and uses the default
            // culture-sensitive string comparison, so order can differ between locales.
            returnList.Sort();

            return returnList;
        }

        /// <summary>
        /// Gets specific modules from the equipment database
        /// </summary>
        /// <param name="manufacturer">Manufacturer name</param>
        /// <returns>List of matching modules</returns>
        public static IEnumerable<PanelCharacteristics> GetModules(string manufacturer)
        {
            // Loads every row of that manufacturer; a null manufacturer is sent as an empty string
            // and so matches only rows whose manufacturer is empty.
            var equip = GetEquipment("modules", manufacturer);
            // List.Sort uses the default comparer of the element type, so the order comes from how
            // the equipment objects compare themselves.
            equip.Sort();
            // The table name guarantees each element came from FillModule, so this as-cast always
            // succeeds. ToList copies the result into a new list that does not depend on the
            // database.
            return equip.Select(equipmentCharacteristicse => equipmentCharacteristicse as PanelCharacteristics).ToList();
        }

        /// <summary>
        /// Gets specific inverters from the equipment database
        /// </summary>
        /// <param name="manufacturer">Manufacturer name</param>
        /// <returns>List of matching inverters</returns>
        public static IEnumerable<InverterCharacteristics> GetInverters(string manufacturer)
        {
            var equip = GetEquipment("inverters", manufacturer);
            equip.Sort();
            // Same pattern as GetModules, but every element here came from FillInverter.
            return equip.Select(equipmentCharacteristicse => equipmentCharacteristicse as InverterCharacteristics).ToList();
        }

        /// <summary>
        /// Shared loader for GetModules and GetInverters. The table name decides which Fill method
        /// maps each row, and the manufacturer is bound as a parameter.
        /// </summary>
        private static List<IEquipmentCharacteristics> GetEquipment(string tableName, string manufacturer)
        {
            List<IEquipmentCharacteristics> returnList = new List<IEquipmentCharacteristics>();
            using (SQLiteConnection connection = new SQLiteConnection(BuildSQLiteConnectionString()))
            {
                connection.Open();

                using (DataSet dataSetDistinctManufacturer = new DataSet())
                using (SQLiteDataAdapter dataAdapterDistinctManufacturer =
                    new SQLiteDataAdapter(string.Format("select * from {0} where manufacturer=@manufacturer", tableName),
                                          connection)
                    )
                {
                    // The null coalescing avoids binding a null. Comparing with NULL in SQL never
                    // matches, while an empty string matches only empty names.
                    dataAdapterDistinctManufacturer.SelectCommand.Parameters.AddWithValue("@manufacturer", manufacturer ?? string.Empty);
                    dataAdapterDistinctManufacturer.Fill(dataSetDistinctManufacturer);
                    using (DataTable dataTableDistinctManufacturer = dataSetDistinctManufacturer.Tables[0])
                    {
                        foreach (DataRow dataRow in dataTableDistinctManufacturer.Rows)
                        {
                            IEquipmentCharacteristics equipment;
                            // Exact, case-sensitive comparison. Any table name other than
                            // "modules" is mapped as an inverter.
                            if (tableName.Equals("modules"))
                            {
                                equipment = FillModule(dataRow);
                            }
                            else
                            {
                                equipment = FillInverter(dataRow);
                            }
                            returnList.Add(equipment);
                        }
                    }
                }
                connection.Close();
            }

            return returnList;
        }
            
        /// <summary>
        /// Gets a module from the user's Equipment database.
        /// </summary>
        /// <param name="manufacturer">Manufacturer name</param>
        /// <param name="model">Model name</param>
        /// <returns>Found module or null if not found</returns>
        public static PanelCharacteristics GetModuleModel(string manufacturer, string model)
        {
            // The as-cast yields null both when no row matches and when the returned object is not
            // a module.
            return GetEquipment("modules", manufacturer, model) as PanelCharacteristics;
        }

        /// <summary>
        /// Gets an inverter from the user's Equipment database.
        /// </summary>
        /// <param name="manufacturer">Manufacturer name.</param>
        /// <param name="model">Model name</param>
        /// <returns>Found inverter or null if not found</returns>
        public static InverterCharacteristics GetInverterModel(string manufacturer, string model)
        {
            return GetEquipment("inverters", manufacturer, model) as InverterCharacteristics;
        }

        /// <summary>
        /// Returns the first row matching the manufacturer and model, or null when none does. If
        /// duplicate rows exist, only the first one the adapter returns is used.
        /// </summary>
        private static IEquipmentCharacteristics GetEquipment(string tableName, string manufacturer, string model)
        {
            using (SQLiteConnection connection = new SQLiteConnection(BuildSQLiteConnectionString()))
            {
                connection.Open();

                using (DataSet dataSetManufacturer = new DataSet())
                {
                    using (SQLiteDataAdapter dataAdapterManufacturer =
                        new SQLiteDataAdapter(
                            string.Format("select * from {0} where manufacturer=@manufacturer and model=@model", tableName),
                            connection))
                    {
                        // Nulls are bound as empty strings for the same reason as in the list
                        // loader.
                        dataAdapterManufacturer.SelectCommand.Parameters.AddWithValue("@manufacturer", manufacturer ?? string.Empty);
                        dataAdapterManufacturer.SelectCommand.Parameters.AddWithValue("@model", model ?? string.Empty);
                        dataAdapterManufacturer.Fill(dataSetManufacturer);
                    }
                    using (DataTable dataTableManufacturer = dataSetManufacturer.Tables[0])
                    {
                        // The loop body returns on its first pass. An empty result skips it and
                        // falls through to the null return.
                        foreach (DataRow dataRow in dataTableManufacturer.Rows)
                        {
                            IEquipmentCharacteristics equipment;
                            if (tableName.Equals("modules"))
                            {
                                equipment = FillModule(dataRow);
                            }
                            else
                            {
                                equipment = FillInverter(dataRow);
                            }
                            // Returning inside the using blocks still disposes the table, data set
                            // and connection on the way out.
                            return equipment;
                        }
                    }
                }
                connection.Close();
            }
            // Reached only when no row matched the key pair.
            return null;
        }

        /// <summary>
        /// Deletes the module from the equipment database if it exists.
        /// </summary>
        /// <param name="manufacturer">Manufacturer name</param>
        /// <param name="model">Model name</param>
        public static void DeleteModule(string manufacturer, string model)
        {
            DeleteEquipment("modules", manufacturer, model);
        }

        /// <summary>
        /// Deletes the inverter from the equipment database if it exists.
        /// </summary>
        /// <param name="manufacturer">Manufacturer name</param>
        /// <param name="model">Model name</param>
        public static void DeleteInverter(string manufacturer, string model)
        {
            DeleteEquipment("inverters", manufacturer, model);
        }

        /// <summary>
        /// Deletes every row with the given manufacturer and model. Nothing happens, and no error
        /// is raised, when no row matches.
        /// </summary>
        private static void DeleteEquipment(string tableName, string manufacturer, string model)
        {
            using (SQLiteConnection connection = new SQLiteConnection(BuildSQLiteConnectionString()))
            {
                connection.Open();
                using (SQLiteCommand command = connection.CreateCommand())
                {
                    command.CommandText =
                        string.Format(
                            "delete from {0} where manufacturer=@manufacturer and model=@model",
                            tableName);
                    // Null names become empty strings, so a null key deletes only rows whose
                    // stored value is empty.
                    command.Parameters.AddWithValue("@manufacturer", manufacturer ?? string.Empty);
                    command.Parameters.AddWithValue("@model", model ?? string.Empty);
                    // The affected row count is discarded, so callers cannot tell whether anything
                    // was removed.
                    command.ExecuteNonQuery();
                }
                connection.Close();
            }
        }
        #endregion
    }
}
