/*
 * Lets the user review or enter twelve months of direct normal and diffuse insolation, minimum and
 * maximum temperature and wind speed, taken from NASA SSE or typed in by hand. Each quantity moves
 * as a 14-element array: index 0 is latitude, 1 is longitude and 2 to 13 are January to December,
 * which the paired getters and setters map onto five columns of month text boxes. Choosing NASA
 * SSE fetches data for SiteLocation and locks the grid; choosing Enter Data unlocks it along with
 * the data-set controls. Hand-entered sets are saved and loaded as binary files named after the
 * data set in an application-data folder.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using BrinoTra.Plugin.Types;
using BrinoTra.Types;
using BrinoTra.Types.NasaWeather;
using BrinoTra.Types.Serialization;

namespace RM.NonPresenterForms
{
    public partial class DailyWeatherInput : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Holds the txtDni boxes in month order, January first; it backs DirectNormalInsolation.
        /// </summary>
        private readonly TextEdit[] _globalHorizontalTextBoxes;
        private readonly TextEdit[] _diffuseTextBoxes;
        private readonly TextEdit[] _minTemperatureTextBoxes;
        private readonly TextEdit[] _maxTemperatureTextBoxes;
        private readonly TextEdit[] _windSpeedTextBoxes;
        /// <summary>
        /// While true, checking the NASA radio button only toggles the controls and does not fetch
        /// NASA data.
        /// </summary>
        private bool _ignoreInterrupt;
        private const string _dataSourceNameError = "Please enter the name or source of your data.";
        private string _dailyWeatherDataDirectory;

        public DailyWeatherInput()
        {
            InitializeComponent();
            this.Icon = System.Drawing.Icon.ExtractAssociatedIcon(Application.ExecutablePath);

            // Each array holds one column's twelve boxes in month order, so array index i is month
            // i+1 and data index i+2.
            _globalHorizontalTextBoxes = new[]
            {
                txtDni1, txtDni2, txtDni3, txtDni4, txtDni5, txtDni6, txtDni7, txtDni8, txtDni9, txtDni10, txtDni11,
                txtDni12
            };
            _diffuseTextBoxes = new[]
            {
                txtDi1, txtDi2, txtDi3, txtDi4, txtDi5, txtDi6, txtDi7, txtDi8, txtDi9, txtDi10, txtDi11, txtDi12
            };
            _minTemperatureTextBoxes = new[]
            {
                txtMi1, txtMi2, txtMi3, txtMi4, txtMi5, txtMi6, txtMi7, txtMi8, txtMi9, txtMi10, txtMi11, txtMi12
            };
            _maxTemperatureTextBoxes = new[]
            {
                txtMa1, txtMa2, txtMa3, txtMa4, txtMa5, txtMa6, txtMa7, txtMa8, txtMa9, txtMa10, txtMa11, txtMa12
            };
            _windSpeedTextBoxes = new[]
            {
                txtWs1, txtWs2, txtWs3, txtWs4, txtWs5, txtWs6, txtWs7, txtWs8, txtWs9, txtWs10, txtWs11, txtWs12
            };

            // Suppressed so that the initial check of NASA SSE does not start a fetch before
            // SiteLocation has been assigned.
            _ignoreInterrupt = true;
            rbNasaSse.Checked = true;
            SetCustomUpdateState(false);
            _ignoreInterrupt = false;
            // Also sets _dailyWeatherDataDirectory, which FullDataSetName needs before any Load,
            // Save or Delete.
            UpdateDailyWeatherDataDropDownBox();
        }

        private double[] DirectNormalInsolation
        {
            get => GetTextBoxColumnValues(_globalHorizontalTextBoxes);
            // "0.####" keeps up to four decimals, so 5.123456 shows as 5.1235 and 5.1 as 5.1.
            set => SetColumnValues(_globalHorizontalTextBoxes, value, "0.####");
        }

        private double[] DiffuseInsolation
        {
            get => GetTextBoxColumnValues(_diffuseTextBoxes);
            set => SetColumnValues(_diffuseTextBoxes, value, "0.####");
        }

        private double[] MinimumTemperature
        {
            get => GetTextBoxColumnValues(_minTemperatureTextBoxes);
            // "0.#" keeps one decimal, so 21.24 shows as 21.2.
            set => SetColumnValues(_minTemperatureTextBoxes, value, "0.#");
        }

        private double[] MaximumTemperature
        {
            get => GetTextBoxColumnValues(_maxTemperatureTextBoxes);
            set => SetColumnValues(_maxTemperatureTextBoxes, value, "0.#");
        }

        private double[] WindSpeed
        {
            get => GetTextBoxColumnValues(_windSpeedTextBoxes);
            set => SetColumnValues(_windSpeedTextBoxes, value, "0.#");
        }

        public WeatherDataSource WeatherDataSource
        {
            get => rbNasaSse.Checked ? WeatherDataSource.NASASSE : WeatherDataSource.UserProvided;
            set
            {
                _ignoreInterrupt = true;
                if (value == WeatherDataSource.NASASSE)
                    rbNasaSse.Checked = true;
                else
                    rbUserEnterData.Checked = true;
                // Called explicitly because setting a radio button that is already checked raises
                // no CheckedChanged event.
                SetCustomUpdateState(rbUserEnterData.Checked);
                _ignoreInterrupt = false;
            }
        }

        public string DataSetName
        {
            get
            {
                var index = dbDataSetName.SelectedIndex;
                // A SelectedIndex of -1 means the user typed a name instead of choosing one from
                // the list.
                return index == -1 ? dbDataSetName.Text : (string)dbDataSetName.Properties.Items[index];
            }
            set
            {
                dbDataSetName.Text = value;
                VerifyDataSetName();
            }
        }

        /// <summary>
        /// Enables the sixty month boxes and the data-set controls only in user-entry mode, then
        /// refreshes the name error mark, which VerifyDataSetName clears in NASA mode.
        /// </summary>
        private void SetCustomUpdateState(bool state)
        {
            for (var i = 0; i < 12; ++i)
            {
                _globalHorizontalTextBoxes[i].Enabled = state;
                _diffuseTextBoxes[i].Enabled = state;
                _minTemperatureTextBoxes[i].Enabled = state;
                _maxTemperatureTextBoxes[i].Enabled = state;
                _windSpeedTextBoxes[i].Enabled = state;
            }

            dbDataSetName.Enabled = state;
            btnLoad.Enabled = state;
            btnSave.Enabled = state;
            btnDelete.Enabled = state;
            VerifyDataSetName();
        }

        private static void SetColumnValues(TextEdit[] textBoxes, double[] data, string format)
        {
            // Any array not of length 14 leaves the column unchanged, with no error.
            if (data.Length != 14)
                return;
            for (var i = 0; i < 12; ++i)
                textBoxes[i].Text = data[i + 2].ToString(format, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Latitude and longitude come from the stored properties and are written into every
        /// column, not read from the boxes.
        /// </summary>
        private double[] GetTextBoxColumnValues(TextEdit[] textBoxes)
        {
            var values = new double[14];
            values[0] = Latitude;
            values[1] = Longitude;
            for (var i = 2; i < 14; ++i)
                values[i] = GetValue(textBoxes[i - 2].Text);
            return values;
        }

        private static double GetValue(string text)
        {
            double value;
            // Uses the current culture, as SetColumnValues does, so displayed values read back the
            // same; empty or unparseable text becomes 0.
            return double.TryParse(text, out value) ? value : 0d;
        }

        private void rbNasaSse_CheckedChanged(object sender, EventArgs e)
        {
            // Runs on both check and uncheck, so picking Enter Data, which clears this radio
            // button, enables the grid through this handler too.
            SetCustomUpdateState(!rbNasaSse.Checked);
            if (!_ignoreInterrupt && rbNasaSse.Checked)
                InitializeWithNasa(SiteLocation.Latitude, SiteLocation.Longitude);
        }

        /// <summary>
        /// Call this function before showing the dialog box.
        /// </summary>
        public void InitializeWithNasa(double latitude, double longitude)
        {
            // Replaces every column and the stored latitude and longitude with the fetched values.
            var dailyWeatherDataSets = NasaWeather.GetData(latitude, longitude);
            DailyWeatherData = dailyWeatherDataSets;

            _ignoreInterrupt = true;
            // If the button was not yet checked, the handler still runs and locks the grid, but
            // the flag stops it from fetching a second time.
            rbNasaSse.Checked = true;
            _ignoreInterrupt = false;
        }

        public DailyWeatherData DailyWeatherData
        {
            // Builds a new object from the current box text on every read, so edits after a read
            // are not reflected in earlier results.
            get => new DailyWeatherData
            {
                DirectNormalInsolation = this.DirectNormalInsolation,
                DiffuseInsolation = this.DiffuseInsolation,
                MinimumTemperature = this.MinimumTemperature,
                MaximumTemperature = this.MaximumTemperature,
                WindSpeed = this.WindSpeed
            };
            set
            {
                // Latitude and longitude come only from the first two entries of the direct normal
                // array.
                Latitude = value.DirectNormalInsolation[0];
                Longitude = value.DirectNormalInsolation[1];
                DirectNormalInsolation = value.DirectNormalInsolation;
                DiffuseInsolation = value.DiffuseInsolation;
                MinimumTemperature = value.MinimumTemperature;
                MaximumTemperature = value.MaximumTemperature;
                WindSpeed = value.WindSpeed;
            }
        }

        private double Latitude { get; set; }
        private double Longitude { get; set; }

        /// <summary>
        /// The report's site, for which NASA data is fetched when the user switches back to NasaSse.
        /// </summary>
        public ExactLocation SiteLocation { get; set; }

        private void btnUse_Click(object sender, EventArgs e)
        {
            // A data-set name is required only for user-entered data; NASA data closes the dialog
            // without one.
            if (rbUserEnterData.Checked && !VerifyDataSetName())
            {
                MessageBox.Show(_dataSourceNameError, "Invalid Data Set Name", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            // Setting DialogResult closes the form when it is shown modally.
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Besides returning the result, updates the error mark beside the combo box, so every
        /// caller, including FullDataSetName, refreshes it.
        /// </summary>
        private bool VerifyDataSetName()
        {
            errorProvider1.Clear();
            if (!rbUserEnterData.Checked) return true;

            if (string.IsNullOrWhiteSpace(DataSetName))
            {
                errorProvider1.SetError(dbDataSetName, _dataSourceNameError);
                return false;
            }

            if (!IsValidFileName(DataSetName, false))
            {
                errorProvider1.SetError(dbDataSetName, "Name is invalid or contains invalid symbols.");
                return false;
            }
            return true;
        }


        public static bool IsValidFileName(string expression, bool platformIndependent)
        {
            string pattern;
            if (platformIndependent)
            {
                // Accepts a path with an optional drive or leading backslash, whose segments are
                // ".", "..", or names that exclude \ / : * ? " | < > and do not begin or end with
                // a dot or space.
                pattern = @"^(([a-zA-Z]:|\\)\\)?(((\.)|(\.\.)|([^\\/:\*\?""\|<>\. ](([^\\/:\*\?""\|<>\. ])|([^\\/:\*\?""\|<>]*[^\\/:\*\?""\|<>\. ]))?))\\)*[^\\/:\*\?""\|<>\. ](([^\\/:\*\?""\|<>\. ])|([^\\/:\*\?""\|<>]*[^\\/:\*\?""\|<>\. ]))?$";
            }
            else
            {
                // Rejects reserved device names such as CON, NUL, COM1 or LPT2, with or without an
                // extension, names that begin with a dot, and control characters or \ ? * : " ; |
                // /. "Site A" passes; "CON.txt" and "a:b" fail.
                pattern = @"^(?!^(PRN|AUX|CLOCK\$|NUL|CON|COM\d|LPT\d|\..*)(\..+)?$)[^\x00-\x1f\\?*:\"";|/]+$";
            }
            return Regex.IsMatch(expression, pattern, RegexOptions.CultureInvariant);
        }

        private void dbDataSetName_Validated(object sender, EventArgs e)
        {
            VerifyDataSetName();
        }

        private void dbDataSetName_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Clears the mark while typing; dbDataSetName_Validated checks the name again when
            // focus leaves.
            errorProvider1.Clear();
        }

        private void btnLoad_Click(object sender, EventArgs e)
        {
            // Null when the name fails validation, which also marks the combo box.
            var fullPath = FullDataSetName;
            if (fullPath != null && File.Exists(fullPath))
            {
                // Overwrites the grid, including latitude and longitude, with the file's contents;
                // a read or binding failure propagates to the caller.
                DailyWeatherData = LoadDataSet(fullPath);
            }
            else
            {
                MessageBox.Show("Invalid Data Set Name", "Invalid Name", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            var dataSetName = FullDataSetName;
            if (dataSetName != null)
            {
                // The default button is Cancel, and any answer except Yes leaves the existing file
                // untouched.
                if (File.Exists(dataSetName) && MessageBox.Show("The Data Set Name already exists. Do you want to overwrite it?", "Overwrite Confirmation", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button3) != DialogResult.Yes) return;
                SaveDataSet(dataSetName, DailyWeatherData);
                // Reloads the list so a newly saved name appears in the drop-down.
                UpdateDailyWeatherDataDropDownBox();
            }
            else
            {
                MessageBox.Show("Invalid Data Set Name", "Invalid Name", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            var fullPath = FullDataSetName;
            if (fullPath != null)
            {
                if (File.Exists(fullPath))
                {
                    if (MessageBox.Show($"Confirm deletion of {DataSetName}?", "Confirm Deletion", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button3) == DialogResult.Yes)
                        File.Delete(fullPath);
                    // Refreshes the list whether or not the deletion was confirmed.
                    UpdateDailyWeatherDataDropDownBox();
                }
                else
                {
                    MessageBox.Show(
                        "That data set does not exist.", 
                        "Nonexistant Data Set", 
                        MessageBoxButtons.OK, 
                        MessageBoxIcon.Exclamation);
                }
            }
            else
            {
                MessageBox.Show(
                    "The data set name is invalid.",
                    "Invalid Name",
                    MessageBoxButtons.OK, 
                    MessageBoxIcon.Exclamation);
            }
        }

        #region Persistence


        private static DailyWeatherData LoadDataSet(string fullPath)
        {
            DailyWeatherData dailyWeatherData;
            // The binder limits which types the file may name during deserialization.
            IFormatter formatter = new BinaryFormatter { Binder = new DailyWeatherDataBinder() };
            using (Stream stream = new FileStream(fullPath,
                FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                dailyWeatherData = (DailyWeatherData)formatter.Deserialize(stream);
                stream.Close();
            }

            return dailyWeatherData;
        }

        private static void SaveDataSet(string fullPath, DailyWeatherData dailyWeatherData)
        {
            // Writing needs no binder because the object graph comes from this form.
            IFormatter formatter = new BinaryFormatter();
            using (Stream stream = new FileStream(fullPath,
                FileMode.OpenOrCreate, FileAccess.Write, FileShare.None))
            {
                formatter.Serialize(stream, dailyWeatherData);
                stream.Close();
            }
        }

        /// <summary>
        /// Restricts the types read from a data set file to the weather data types and simple values.
        /// </summary>
        private sealed class DailyWeatherDataBinder : SerializationBinder
        {
            /// <summary>
            /// Accepts any type named in the assembly that defines DailyWeatherData, or a
            /// core-library type that is a primitive, a string, or an array of these. For example,
            /// System.Double[] from the core library is allowed because its element type is
            /// primitive, while System.Collections.Hashtable is not; any other type throws
            /// SerializationException, which stops Deserialize.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                var simpleName = new AssemblyName(assemblyName).Name;
                var dataAssembly = typeof(DailyWeatherData).Assembly;
                Type type = null;
                if (simpleName == dataAssembly.GetName().Name)
                {
                    type = dataAssembly.GetType(typeName);
                }
                else if (simpleName == typeof(object).Assembly.GetName().Name)
                {
                    var candidate = typeof(object).Assembly.GetType(typeName);
                    // Arrays are judged by their element type, so string[] passes the check below
                    // as string does.
                    var elementType = candidate != null && candidate.IsArray ? candidate.GetElementType() : candidate;
                    if (elementType != null && (elementType.IsPrimitive || elementType == typeof(string)))
                        type = candidate;
                }

                if (type == null)
                    throw new SerializationException("Unexpected type in data set: " + typeName);
                return type;
            }
        }

        /// <summary>
        /// The full, qualifed path to the data set.
        /// </summary>
        protected string FullDataSetName => VerifyDataSetName() ? Path.Combine(_dailyWeatherDataDirectory, DataSetName + ".bin") : null;

        private void UpdateDailyWeatherDataDropDownBox()
        {
            // The directory is resolved only once and then reused by later refreshes and by
            // FullDataSetName.
            if (string.IsNullOrEmpty(_dailyWeatherDataDirectory))
            {
                var applicationDirectory = GeneralHelpers.GetApplicationDataDirectory();
                _dailyWeatherDataDirectory = Path.Combine(applicationDirectory, "DailyWeatherData");
            }

            if (!Directory.Exists(_dailyWeatherDataDirectory))
                Directory.CreateDirectory(_dailyWeatherDataDirectory);
            var dailyWeatherDataDirectoryInfo = new DirectoryInfo(_dailyWeatherDataDirectory);
            // Only .bin files directly in the folder count as data sets; subfolders are not
            // searched.
            var dailyWeatherSetInfos = dailyWeatherDataDirectoryInfo.GetFiles("*.bin", SearchOption.TopDirectoryOnly);

            //populate the drop down
            dbDataSetName.Properties.Items.Clear();
            dbDataSetName.Properties.BeginUpdate();
            foreach (var dailyWeatherSetInfo in dailyWeatherSetInfos)
            {
                // Items hold bare names, so choosing one gives a DataSetName that FullDataSetName
                // maps back to the same file.
                var setName = Path.GetFileNameWithoutExtension(dailyWeatherSetInfo.Name);
                dbDataSetName.Properties.Items.Add(setName);
            }
            dbDataSetName.Properties.EndUpdate();
        }
        #endregion
    }
}
