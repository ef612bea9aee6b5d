using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using BrinoTra.Plugin.Types;
using BrinoTra.Types;
using BrinoTra.Types.Interfaces;
using BrinoTra.Types.Resources;
using BrinoTra.Types.Serialization;
using ColumnValueDataType = BrinoTra.Plugin.Types.ColumnValueDataType;

namespace BrinoTra.Types.ColumnCalculations {

    /// <summary>
    /// A base calculation which summarizes analysis of each month.
    /// </summary>
    public abstract class BaseCalculation {
        /// <summary>
        /// The title of this Calculation.
        /// </summary>
        public string Title { get; private set; }

        /// <summary>
        /// The report types that this calculation always applies to.
        /// This is used to print tilt angles or dates in calculation names
        /// In the case of caclulations that have multiple names, they will be concatenated with a new line.
        ///
        /// Example calculation names are:
        /// Ideal Unshaded Solar Radiation Week 42
        /// Ideal Unobstructed Percent Tilt Angle = 45.0
        /// Deciduous Trees
        /// </summary>
        public string[] InvariantReportTypes { get; protected set; }

        /// <summary>
        /// The format of the value string for a cell.
        /// </summary>
        public string FormatString { get; protected set; }

        /// <summary>
        /// The description of this calculation.
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// The Id of this calculation, for matching user settings back to a calculation.
        /// </summary>
        public Guid Id { get; private set; }

        /// <summary>
        /// Constructs BaseCalculation by setting name and description.
        /// </summary>
        /// <param name="id">The id associated with this column. This is used for matching user configuration and storing reports.</param>
        /// <param name="title">The name associated with this column</param>
        /// <param name="description">The description that will apear in the help window</param>
        /// <param name="columnHeaders">The column headers for this calculation, at least one is required.</param>
        protected BaseCalculation(Guid id, string title, string description, params string[] columnHeaders) {
            Id = id;
            Title = title;
            Description = description;

            // With no headers the field stays null, so GetColumnHeaders returns null unless a
            // subclass overrides it.
            if (columnHeaders != null && columnHeaders.Length > 0) {
                this.columnHeaders = new List<string>(columnHeaders);
            }
        }

        readonly List<string> columnHeaders;

        /// <summary>
        /// The headers asscociated with this calculation.
        /// </summary>
        public virtual List<string> GetColumnHeaders(IProvideDesignData designData) {
            // This returns the stored list itself, not a copy, so callers that change it change
            // the headers for every later call.
            return columnHeaders;
        }

        /// <summary>
        /// Format a graph double into a row string for a month.
        /// </summary>
        /// <param name="month">The month for the data value</param>
        /// <param name="imageData">The data value that will be formatted</param>
        /// <param name="shadeMitigation">Whether to use the flattened or the raw path data. This is only relevent to the Shaded and Unshaded Solar Radiation columns.</param>
        /// <param name="windowedAccess">The month range that is selected for displaying graph data.</param>
        /// <returns>A string for the given value</returns>
        public abstract string GetMonthData(Month month, IProvideImageData imageData, ShadeMitigationType shadeMitigation, WindowedAccess windowedAccess);

        /// <summary>
        /// Given a graph double, return a matching column value data
        /// </summary>
        /// <param name="month">The month for the data value</param>
        /// <param name="imageData">The data value that will be formatted</param>
        /// <param name="shadeMitigation">Whether to use the flattened or the raw path data. This is only relevent to the Shaded and Unshaded Solar Radiation columns.</param>
        /// <param name="windowedAccess">The month range that is selected for displaying graph data.</param>
        /// <returns>The column value data for the given month</returns>
        public abstract ColumnValueData GetMonthDataValue(Month month, IProvideImageData imageData, ShadeMitigationType shadeMitigation, WindowedAccess windowedAccess);

        /// <summary>
        /// The summary line for each month column which may optionally appear at the top of the analysis report or appear with other analysis information using the Value option.
        /// </summary>
        /// <param name="columnData">The column data that is applicable to this calcuatation.</param>
        /// <returns>A created summary line describing some of the above data.</returns>
        public abstract ColumnSingleMonthDataSummaryLineDouble SummaryLine1(ColumnData columnData);

        /// <summary>
        /// The summary line for each month column which may optionally appear at the top of the analysis report or appear with other analysis information using the Value option.
        /// </summary>
        /// <param name="columnData">The column data that is applicable to this calcuatation.</param>
        /// <param name="idealUnshadedRadiation">The ideal unshaded radiation value for effective percentage computaiton, if not used, pass -1.</param>
        /// <returns>A created summary line describing some of the above data.</returns>
        public abstract ColumnSingleMonthDataSummaryLineString SummaryLine2(ColumnData columnData, double idealUnshadedRadiation = -1);

        /// <summary>
        /// The summary line for each month column which may optionally appear at the top of the analysis report or appear with other analysis information using the Value option.
        /// </summary>
        /// <param name="columnData">The column data that is applicable to this calcuatation.</param>
        /// <returns>A created summary line describing some of the above data.</returns>
        public abstract ColumnSingleMonthDataSummaryLineString SummaryLine3(ColumnData columnData);

        /// <summary>
        /// Get the type of data this calculation operates on.
        /// </summary>
        /// <returns>The datatype of this calculation.</returns>
        public abstract ColumnValueDataType GetDataType();

        /// <summary>
        /// Given an array of ColumnDatas, combine them into one column.
        /// </summary>
        /// <param name="windowedAccess">The windowing of month values to take into account</param>
        /// <param name="columns">An array of columns of the same type</param>
        /// <param name="combineType">The type of combining method, uses default method if default.</param>
        /// <returns>One ColumnData of a combined sum or other method of the given list</returns>
        public abstract ColumnData CombineColumnData(WindowedAccess windowedAccess, ColumnData[] columns, ColumnCombineType combineType = ColumnCombineType.Default);

        protected static string GetIdealTiltString(IProvideDesignData designData) {
            // If the setting does not exist the algorithm will create it for backwards compatibility.
            double tilt = designData.Report.CustomerIdealTiltAngle;
            // A stored value of -1 marks an unset tilt. It is replaced by the absolute latitude
            // and written back to the report, so later calls read the stored value. For example, a
            // latitude of -33.9 becomes a tilt of 33.9.
            if (Math.Abs(tilt - -1) < 0.000001) {
                tilt = Math.Abs(designData.Location.Latitude);
                designData.Report.CustomerIdealTiltAngle = tilt;
            }

            return TextMessages.Tilt + "=" + tilt.ToString("0.0#", CultureInfo.CurrentCulture);
        }

        protected static string GetIdealAzimuthString(IProvideDesignData designData) {
            // An unset azimuth of -1 is shown as facing the equator: 180 S for latitudes of 0 or
            // more, and 0 N for southern latitudes. Unlike the tilt, nothing is written back.
            if (Math.Abs(designData.Report.CustomerIdealAzimuth - -1) < 0.00001) {
                if (designData.Location.Latitude >= 0) {
                    return TextMessages.Azimuth180S;
                } else {
                    return TextMessages.Azimuth0N;
                }
            }
            return string.Format(CultureInfo.CurrentCulture, TextMessages.Azimuth + "={0}",
                designData.Report.CustomerIdealAzimuth.ToString("0.0#", CultureInfo.CurrentCulture));
        }

        public virtual bool ApplicableToPurpose(Purpose purpose) {
            //this is not not pure virtual because some columns may not be applicable to purpose.
            return true;
        }

        /// <summary>
        /// Combine sum and average into a column.
        /// </summary>
        /// <param name="windowedAccess">A WindowedAccess that defines the OptiTrack's windowing status.</param>
        /// <param name="combineType">The combine type that will be used.</param>
        /// <param name="summaryType">The type of summation that will occur for total and average</param>
        /// <param name="columns">The array of columns which will be summed from</param>
        /// <param name="average">The variable to store the average column in.</param>
        /// <param name="sum">The variable to store the sum column in.</param>
        /// <returns>One column created from combining the input columns.</returns>
        protected static ColumnData CombineColumnData(WindowedAccess windowedAccess, ColumnCombineType combineType, ColumnSummaryType summaryType,
            ColumnData[] columns, out double average, out double sum) {
            ColumnData data = new ColumnData {
                DataType = columns[0].DataType,
                Description = columns[0].Description,
                Enabled = columns[0].Enabled,
                ColumnId = columns[0].ColumnId,
                Name = columns[0].Name,
                Data = new List<ColumnSingleMonthData>()
            };
            // All twelve months are seeded with 0 so every month has an entry to add to and the
            // output order follows the enum, not the input order.
            var monthValueMap = new Dictionary<Month, double>();
            for (Month m = Month.January; m <= Month.December; ++m) {
                monthValueMap.Add(m, 0.0);
            }

            // The doubles loop is tried first for each column. A string-valued column throws
            // InvalidCastException on its first element, which happens before any of its values
            // are added, so the string loop below starts from a clean state for that column.
            foreach (ColumnData intermData in columns) {
                try {
                    foreach (ColumnSingleMonthDataDouble singleMonthDataDouble in intermData.Data) {
                        // Months outside the window keep 0 in the map but still get a row in the
                        // result, so the output always has twelve months in January to December
                        // order.
                        if (windowedAccess.IsInRange(singleMonthDataDouble.Month)) {
                            double monthValue = monthValueMap[singleMonthDataDouble.Month];
                            monthValue += singleMonthDataDouble.Value;
                            monthValueMap[singleMonthDataDouble.Month] = monthValue;
                        }
                    }
                } catch (InvalidCastException) {
                    // in the case that we have a hetergenous calculations column, correctly parse strings as each type
                    foreach (ColumnSingleMonthDataString singleMonthDataString in intermData.Data) {
                        if (windowedAccess.IsInRange(singleMonthDataString.Month)) {
                            double monthValue = monthValueMap[singleMonthDataString.Month];
                            // The type comes from the registered calculation for this column's id,
                            // not from the strings themselves. A column id that is no longer
                            // registered gives null here and throws.
                            var columnDataType = CalculationManager.GetCalculationById(intermData.ColumnId).GetDataType();
                            double value;
                            switch (columnDataType) {
                                case ColumnValueDataType.PercentValue:
                                    // Percent strings are parsed with the current culture and
                                    // scaled from "45.0%" to 0.45. Number and radiation strings
                                    // are parsed with the invariant culture, so they must use '.'
                                    // as the decimal separator whatever the UI language is.
                                    value = double.Parse(singleMonthDataString.Value.Replace("%", ""),
                                        NumberStyles.Any, CultureInfo.CurrentCulture);
                                    value /= 100;
                                    break;
                                case ColumnValueDataType.DoubleValue:
                                    value = double.Parse(singleMonthDataString.Value,
                                        NumberStyles.Any, CultureInfo.InvariantCulture);
                                    break;
                                default:
                                    throw new Exception("Unexpected ColumnValueDataType");
                            }
                            monthValue += value;
                            monthValueMap[singleMonthDataString.Month] = monthValue;
                        }
                    }
                }
            }

            sum = 0;
            // The average divides by the number of windowed months, so a six-month window with a
            // summed total of 300 gives 50. An empty range falls back to 12 so the division never
            // uses zero.
            int validMonths = windowedAccess.MonthRange().Count();
            if (validMonths < 1) {
                validMonths = 12;
            }

            // The combined rows take the data type and format of the first column's first month.
            // If it holds strings, they were parsed above as the registered calculation's type, so
            // the rows take that type and no format. Columns whose first column has no Data rows
            // throw here.
            var firstMonth = columns[0].Data[0] as ColumnSingleMonthDataDouble;
            var rowDataType = firstMonth?.DataType ?? CalculationManager.GetCalculationById(columns[0].ColumnId).GetDataType();
            foreach (KeyValuePair<Month, double> kvp in monthValueMap) {
                double combinedMonthValue;
                switch (combineType) {
                    case ColumnCombineType.Sum:
                    case ColumnCombineType.Default:
                        combinedMonthValue = kvp.Value;
                        break;
                    case ColumnCombineType.Average:
                        // Average divides each month's total by the number of input columns,
                        // including columns whose month was out of range or absent. For
                        // example, three columns with 90, 60 and 0 give 50.
                        combinedMonthValue = kvp.Value / columns.Length;
                        break;
                    default:
                        throw new Exception("Invalid CombineColumnType value");
                }
                // SummerAverage only adds May through October into sum. The divisor is still
                // the windowed month count, not the six summer months. Every month row is
                // added to the column either way.
                if (summaryType == ColumnSummaryType.MayToOctAverage) {
                    if (kvp.Key >= Month.May && kvp.Key <= Month.October) {
                        sum += combinedMonthValue;
                    }
                } else {
                    sum += combinedMonthValue;
                }
                data.Data.Add(new ColumnSingleMonthDataDouble(kvp.Key, combinedMonthValue, rowDataType, firstMonth?.FormatString));
            }
            average = sum / validMonths;

            return data;
        }

        /// <summary>
        /// Combine a month to percentage into a column. This is percentage and not summed in particular.
        /// </summary>
        /// <param name="windowedAccess">A WindowedAccess that defines the OptiTrack's windowing status.</param>
        /// <param name="columns">The array of columns which will be summed from</param>
        /// <param name="overallPercent">Percentage of sum.Value divided by sum.Denominator for all month percentages</param>
        /// <returns>One column created from combining the input columns.</returns>
        protected static ColumnData CombineColumnDataPercent(WindowedAccess windowedAccess, ColumnData[] columns, out double overallPercent) {
            ColumnData data = new ColumnData {
                DataType = columns[0].DataType,
                Description = columns[0].Description,
                Enabled = columns[0].Enabled,
                ColumnId = columns[0].ColumnId,
                Name = columns[0].Name,
                Data = new List<ColumnSingleMonthData>()
            };
            var monthValueMap = new Dictionary<Month, ColumnValueData>();
            for (Month m = Month.January; m <= Month.December; ++m) {
                monthValueMap.Add(m, new ColumnValueData(ColumnValueDataType.PercentValue, 0, 0));
            }

            double sumNumerator = 0;
            double sumDenominator = 0;
            foreach (ColumnData intermData in columns) {
                // Every element must be a ColumnSingleMonthDataFraction. Any other element type
                // throws InvalidCastException, and nothing here catches it.
                foreach (ColumnSingleMonthDataFraction singleMonthDataDouble in intermData.Data) {
                    if (windowedAccess.IsInRange(singleMonthDataDouble.Month)) {
                        ColumnValueData monthValue = monthValueMap[singleMonthDataDouble.Month];
                        // The sum of the numerators and the sum of the denominators are kept
                        // separately for each month, so the month's percentage is weighted by its
                        // denominators rather than averaged.
                        monthValue = new ColumnValueData(ColumnValueDataType.PercentValue, monthValue.Numerator + singleMonthDataDouble.Numerator, monthValue.Denominator + singleMonthDataDouble.Denominator);
                        monthValueMap[singleMonthDataDouble.Month] = monthValue;
                        sumNumerator += singleMonthDataDouble.Numerator;
                        sumDenominator += singleMonthDataDouble.Denominator;
                    }
                }
            }

            // The overall figure is the total numerator over the total denominator across all
            // columns and windowed months, so it is weighted and is not the mean of the monthly
            // percentages. For example, 1/2 and 9/10 give 10/12 ≈ 83.3%, not 70%. When nothing is
            // in range both totals are 0 and the result is NaN.
            overallPercent = sumNumerator / sumDenominator;

            if (columns[0].Data[0] is ColumnSingleMonthDataFraction) {
                foreach (KeyValuePair<Month, ColumnValueData> month in monthValueMap) {
                    data.Data.Add(new ColumnSingleMonthDataFraction(month.Key, month.Value.Numerator, month.Value.Denominator));
                }
            }

            return data;
        }

        public override string ToString() {
            return Title;
        }
    }

    public static class CalculationManager {
        private static readonly List<BaseCalculation> calculations;
        private static readonly List<BaseCalculation> defaultCalculations;
        private static readonly Dictionary<Type, BaseCalculation> calculationsByType;
        private static readonly Dictionary<Guid, BaseCalculation> calculationsById;
        private static readonly Dictionary<string, BaseCalculation> calculationsByName;
        public static readonly BaseCalculation MonthCalc;

        static CalculationManager() {
            calculations = new List<BaseCalculation>();
            defaultCalculations = new List<BaseCalculation>();
            calculationsByType = new Dictionary<Type, BaseCalculation>();
            calculationsById = new Dictionary<Guid, BaseCalculation>();
            calculationsByName = new Dictionary<string, BaseCalculation>();

            MonthCalc = new MonthCalculation();
            BaseCalculation idealUnobstructedPercent = new IdealUnobstructedPercentCalculation();
            BaseCalculation idealUnshadedSolar = new IdealUnshadedSolarRadiationCalculation();
            var actualShadedSolar = new ActualShadedSolarRadiationCalculation();
            var actualUnShadedSolar = new ActualUnshadedSolarRadiationCalculation();
            BaseCalculation deciduous = new DeciduousCalculation();
            BaseCalculation csiCalculation = new CSIColumnPercentCalculation();
            BaseCalculation actualUnshadedPercent = new ActualVsUnshadedPercentageCalculation();
            BaseCalculation actualIdealPercent = new ActualVsIdealPercentageCalculation();
            BaseCalculation shadedUnshadedIdealPercent = new ShadedIdealVsUnshadedIdealPercentageCalculation();

            // The order of registration here fixes the display order that OrderColumns uses.
            InitializeColumn(idealUnobstructedPercent);
            InitializeColumn(idealUnshadedSolar);
            InitializeColumn(actualUnShadedSolar);
            InitializeColumn(actualShadedSolar);
            InitializeColumn(deciduous);
            InitializeColumn(csiCalculation);
            InitializeColumn(actualUnshadedPercent);
            InitializeColumn(actualIdealPercent);
            InitializeColumn(shadedUnshadedIdealPercent);
        }

        private static void InitializeColumn(BaseCalculation calculation) {
            AddCalculation(calculation);
            defaultCalculations.Add(calculation);
        }

        public static void RemoveCalculation(BaseCalculation calculation) {
            try {
                calculationsById.Remove(calculation.Id);
                calculationsByName.Remove(calculation.Title);
                // The enabled-columns setting is only updated when the calculation was actually in
                // the list.
                if (calculations.Remove(calculation)) {
                    List<string> enabledColumns = UserConfiguration.GetSingleton().DefaultMonthReportColumns;
                    enabledColumns.Remove(calculation.Id.ToString());
                    UserConfiguration.GetSingleton().DefaultMonthReportColumns = enabledColumns;
                }
            } catch (Exception e) {
                Logger.LogException("[CalculationManager::RemoveCalculation]", e);
                throw;
            }
        }

        /// <summary>
        /// Add a calculation and load its column type from settings.
        /// </summary>
        /// <param name="calculation">The calculation that will be added.</param>
        /// <returns>Whether the column was added</returns>
        private static bool AddCalculation(BaseCalculation calculation) {
            try {
                // An id that is already registered throws ArgumentException before anything else
                // is added. A duplicate title throws after the id has already been entered, and
                // the id entry is left in place.
                calculationsById.Add(calculation.Id, calculation);
                calculationsByName.Add(calculation.Title, calculation);
                // Plugin calculations all share one runtime type, so only built-in types are
                // indexed by type. Otherwise a second plugin would collide in the type map.
                if (calculation.GetType() != typeof(PluginCalculation)) {
                    calculationsByType.Add(calculation.GetType(), calculation);
                }
                calculations.Add(calculation);
            } catch (Exception e) {
                // Only an exact ArgumentException means "already registered" and is reported as
                // false. Derived types such as ArgumentNullException for a null title are
                // rethrown.
                if (e.GetType() == typeof(ArgumentException)) {
                    return false;
                }
                // else pass back up through
                throw;
            }
            return true;
        }

        public static bool AddCalculationAndEnable(BaseCalculation calculation) {
            if (AddCalculation(calculation)) {
                List<string> enabledColumns = UserConfiguration.GetSingleton().DefaultMonthReportColumns;
                // A column the user has explicitly disabled is not re-enabled when it is added. An
                // id that is already enabled is not listed twice.
                if (!UserConfiguration.GetSingleton().DisabledMonthReportColumns.Contains(calculation.Id.ToString())) {
                    if (!enabledColumns.Contains(calculation.Id.ToString())) {
                        enabledColumns.Add(calculation.Id.ToString());
                        UserConfiguration.GetSingleton().DefaultMonthReportColumns = enabledColumns;
                    }
                }
                return true;
            }
            return false;
        }

        public static BaseCalculation GetCalculationByName(string name) {
            // The month column is matched before the maps because it is never registered in them,
            // so it can be found by name or id but is not in Calculations.
            if (MonthCalc.Title == name) {
                return MonthCalc;
            }

            // Unknown names give null rather than throwing.
            return !calculationsByName.TryGetValue(name, out BaseCalculation val) ? null : val;
        }

        public static BaseCalculation GetCalculationById(Guid id) {
            if (MonthCalc.Id == id) {
                return MonthCalc;
            }

            return !calculationsById.TryGetValue(id, out BaseCalculation val) ? null : val;
        }

        public static T GetCalculation<T>() where T : BaseCalculation {
            // This throws KeyNotFoundException for a type that was not registered, and for plugin
            // calculations, which are never indexed by type.
            return calculationsByType[typeof(T)] as T;
        }

        /// <summary>
        /// This returns a copy, so callers can change the list without affecting the registry.
        /// </summary>
        public static  List<BaseCalculation> Calculations => new List<BaseCalculation>(calculations);

        public static  List<BaseCalculation> DefaultCalculations => new List<BaseCalculation>(defaultCalculations);

        /// <summary>
        /// Order columns such that the result is the same as found in CalculationManager.Calculations
        /// </summary>
        /// <param name="columnsIn">The List of calculations to order, which will not be modified.</param>
        /// <returns>The list of calculations in the order of CalculationManager.Calculations</returns>
        public static List<BaseCalculation> OrderColumns(List<BaseCalculation> columnsIn) {
            List<int> indices = new List<int>();

            foreach (BaseCalculation c in columnsIn) {
                // Calculations that are not registered are dropped. Sorting the registry indices
                // puts the result in registration order, whatever order the input was in.
                var indexOf = calculations.IndexOf(c);
                if (indexOf != -1) {
                    indices.Add(indexOf);
                }
            }

            indices.Sort();

            // The month column always comes first, even when it was not requested.
            List<BaseCalculation> columns = new List<BaseCalculation> { MonthCalc };

            foreach (int i in indices) {
                columns.Add(calculations[i]);
            }

            return columns;
        }
    }

    /// <summary>
    /// A mixin class which adds some conveiences for percentage calculations.
    /// </summary>
    public abstract class BaseMonthlyPercentageCalculation : BaseCalculation {

        protected BaseMonthlyPercentageCalculation(Guid id, string columnTitle, string columnDescription) : base(id, columnTitle, columnDescription) {
            FormatString = ValueFormatString;
        }

        protected const string ValueFormatString = "p1";

        /// <summary>
        /// Average the column to generate a summary line.
        /// </summary>
        /// <param name="columnData">The column data that will be averaged.</param>
        /// <returns>The summed numerators and denominators of all months as a percentage value.</returns>
        private static ColumnValueData AverageData(ColumnData columnData) {
            double numeratorValue = 0, denominatorValue = 0;
            // The numerators and the denominators are summed over all twelve months before
            // dividing, so the yearly figure is weighted and the window is ignored.
            for (Month m = Month.January; m <= Month.December; ++m) {
                ColumnValueData singleMonth = GetMonthDataValue(m, columnData);
                numeratorValue += singleMonth.Numerator;
                denominatorValue += singleMonth.Denominator;
            }

            return new ColumnValueData(ColumnValueDataType.PercentValue, numeratorValue, denominatorValue);
        }

        /// <summary>
        /// Convert a month and column data to a percentage for that month.
        /// </summary>
        /// <param name="month">The month that will be converted</param>
        /// <param name="columnData">The column data which this conversion will pull from.</param>
        /// <returns>The percentage value for the month.</returns>
        private static ColumnValueData GetMonthDataValue(Month month, ColumnData columnData) {
            // This indexes Data by the month's enum value. The column must list its twelve months
            // in enum order with January at 0, and each entry must be a fraction.
            var value = (ColumnSingleMonthDataFraction)columnData.Data[(int)month];
            return new ColumnValueData(ColumnValueDataType.PercentValue, value.Numerator, value.Denominator);
        }

        public override ColumnSingleMonthDataSummaryLineDouble SummaryLine1(ColumnData columnData) {
            ColumnValueData value = AverageData(columnData);
            return new ColumnSingleMonthDataSummaryLineDouble {
                DataType = ColumnValueDataType.PercentValue,
                Description = TextMessages.Percent,
                FormatString = ValueFormatString,
                Value = value.Value
            };
        }

        public override ColumnSingleMonthDataSummaryLineString SummaryLine2(ColumnData columnData, double unshadedSolarRadiation = -1) {
            return new ColumnSingleMonthDataSummaryLineString {
                Description = TextMessages.Percent,
                Value = TextMessages.Unweighted
            };
        }

        public override ColumnSingleMonthDataSummaryLineString SummaryLine3(ColumnData columnData) {
            return new ColumnSingleMonthDataSummaryLineString {
                Description = TextMessages.Percent,
                Value = TextMessages.YearlyAvg
            };
        }

        public override ColumnValueDataType GetDataType() {
            return ColumnValueDataType.PercentValue;
        }

        public override ColumnData CombineColumnData(WindowedAccess windowedAccess, ColumnData[] columns, ColumnCombineType combineType = ColumnCombineType.Default) {
            ColumnData data = CombineColumnDataPercent(windowedAccess, columns, out double percentage);
            data.SummaryLine1 = new ColumnSingleMonthDataSummaryLineDouble {
                DataType = ColumnValueDataType.PercentValue,
                Description = TextMessages.Percent,
                FormatString = ValueFormatString,
                Value = percentage,
            };
            // Lines 2 and 3 of a percentage column are fixed labels, so the first column's lines
            // stand for the combined column.
            data.SummaryLine2 = columns[0].SummaryLine2;
            data.SummaryLine3 = columns[0].SummaryLine3;
            return data;
        }

        public override string GetMonthData(Month month, IProvideImageData imageData, ShadeMitigationType shadeMitigation, WindowedAccess windowedAccess) {
            // The shadeMitigation argument is ignored and Raw is always passed, since percentage
            // values do not depend on it.
            return GetMonthDataValue(month, imageData, ShadeMitigationType.None, windowedAccess).Value.ToString(ValueFormatString, CultureInfo.CurrentCulture);
        }
    }

    public abstract class BaseSolarRadiationCalculation : BaseCalculation {
        protected BaseSolarRadiationCalculation(Guid id, string columnTitle, string columnDescription, params string[] headers) : base(id, columnTitle, columnDescription, headers) {
        }

        private static ColumnValueData GetTotalDataValue(ColumnData columnData) {
            double sum = 0;

            for (Month m = Month.January; m <= Month.December; ++m) {
                // This assumes Data holds exactly one ColumnSingleMonthDataDouble per month,
                // indexed by the month's enum value, which requires January to map to 0. A
                // fraction or string entry throws InvalidCastException.
                var value = (ColumnSingleMonthDataDouble)columnData.Data[((int)m)];
                sum += value.Value;
            }

            return new ColumnValueData(ColumnValueDataType.DoubleValue, sum, 1.0f);
        }

        /// <summary>
        /// Convert the sum of a column to a summary line.
        /// </summary>
        /// <param name="columnData">The column data to be totaled</param>
        /// <returns>A summary line holding the total of all months, formatted "0.00"</returns>
        public override ColumnSingleMonthDataSummaryLineDouble SummaryLine1(ColumnData columnData) {
            return new ColumnSingleMonthDataSummaryLineDouble {
                Value = GetTotalDataValue(columnData).Value,
                FormatString = "0.00",
                DataType = ColumnValueDataType.DoubleValue,
                Description = TextMessages.NA
            };
        }

        /// <summary>
        /// Converts the sum of a column to a string.
        /// </summary>
        /// <param name="columnData">The column data to be totaled</param>
        /// <param name="unshadedSolarRadiation">The unshaded solar radiation.</param>
        /// <returns>A string stating format "Eff. % = ##.# %"</returns>
        public override ColumnSingleMonthDataSummaryLineString SummaryLine2(ColumnData columnData, double unshadedSolarRadiation = -1) {
            return new ColumnSingleMonthDataSummaryLineString {
                Value = GetEffectivePercentRowString(columnData, unshadedSolarRadiation),
                Description = TextMessages.EffectivePercent
            };
        }

        /// <summary>
        /// Convert the sum of a column to a string by dividing the total over the twelve months.
        /// </summary>
        /// <param name="columnData">The column data to be totaled</param>
        /// <returns>A string stating format "Sun hrs = ##.##" </returns>
        public override ColumnSingleMonthDataSummaryLineString SummaryLine3(ColumnData columnData) {
            return new ColumnSingleMonthDataSummaryLineString {
                Value = GetAverageSunHoursRowString(columnData),
                Description = TextMessages.AverageSunHours
            };
        }

        private static string GetEffectivePercentRowString(ColumnData columnData, double unshadedSolarRadiation) {
            double effectivePercent = 1.0;
            // Without an unshaded total above 0.01 the effective percent stays at 100%. The ratio
            // is capped at 1.0, so shaded radiation that exceeds the reference still shows 100%.
            if (unshadedSolarRadiation > 0.01) {
                effectivePercent = GetTotalDataValue(columnData).Value / unshadedSolarRadiation;
                if (effectivePercent > 1.0) {
                    effectivePercent = 1.0;
                }
            }

            return string.Format(CultureInfo.CurrentCulture, TextMessages.EffectWC + " {0}", effectivePercent.ToString("p1", CultureInfo.CurrentCulture));
        }

        private static string GetAverageSunHoursRowString(ColumnData columnData) {
            // The yearly total is divided by a fixed 12 whatever window is applied. For example, a
            // total of 60 gives 5.00.
            return GetAverageSunHoursRowString(GetTotalDataValue(columnData).Numerator / 12);
        }

        private static string GetAverageSunHoursRowString(double average) {
            return string.Format(CultureInfo.CurrentCulture, TextMessages.SunHrsWC + " {0}", average.ToString("0.00", CultureInfo.CurrentCulture));
        }

        public override ColumnValueDataType GetDataType() {
            return ColumnValueDataType.DoubleValue;
        }

        /// <summary>
        /// Combine columns from the result of multiple common OptiTracks by averaging each month.
        /// </summary>
        /// <param name="windowedAccess">A WindowedAccess that defines the OptiTrack's windowing status.</param>
        /// <param name="columns">The array of columns to average from</param>
        /// <param name="combineType">Not used; the months are always averaged.</param>
        /// <returns>One column with the averaged months and its summary lines.</returns>
        public override ColumnData CombineColumnData(WindowedAccess windowedAccess, ColumnData[] columns, ColumnCombineType combineType = ColumnCombineType.Default) {
            // Months are always averaged across the columns regardless of the combineType
            // argument. The summary total is the sum of those averaged months.
            ColumnData combined = CombineColumnData(windowedAccess, ColumnCombineType.Average, ColumnSummaryType.Sum, columns, out double average, out double sum);
            combined.SummaryLine1 = new ColumnSingleMonthDataSummaryLineDouble {
                DataType = columns[0].SummaryLine1.DataType,
                Description = columns[0].SummaryLine1.Description,
                FormatString = "0.00",
                Value = sum,
            };

            // The effective-percent line is rebuilt by reading the percentage back out of each
            // input column's formatted SummaryLine2 text, so it depends on that text keeping the
            // label and format that SummaryLine2 produces.
            double combinedSummaryLine2Effects = CombineSummaryLine2Effects(columns);

            combined.SummaryLine2 = new ColumnSingleMonthDataSummaryLineString {
                Description = columns[0].SummaryLine2.Description,
                Value = string.Format(CultureInfo.CurrentCulture, TextMessages.EffectWC + " {0}",((combinedSummaryLine2Effects).ToString("p1", CultureInfo.CurrentCulture)))
            };

            combined.SummaryLine3 = new ColumnSingleMonthDataSummaryLineString {
                Description = TextMessages.AverageSunHours,
                Value = string.Format(CultureInfo.CurrentCulture, TextMessages.SunHrsWC + " {0}", average.ToString("0.00", CultureInfo.CurrentCulture))
            };

            return combined;
        }

        private static double CombineSummaryLine2Effects(ICollection<ColumnData> columns) {
            double sum = 0;

            // The pattern takes the number that follows the effective-percent label and comes
            // before '%'. The percent figure is then divided by 100, so "85.0 %" counts as 0.85.
            string pattern = TextMessages.EffectWC + "[ ]*(\\d*[.,]{0,1}\\d*)\\s*%";
            foreach (ColumnData columnData in columns) {
                string current = columnData.SummaryLine2.Value;
                string val;
                try {
                    // A label containing regex metacharacters can make the pattern invalid. In
                    // that case the partial sum gathered so far is returned without being divided
                    // by the column count.
                    val = Regex.Match(current, pattern, RegexOptions.Multiline | RegexOptions.IgnoreCase).Groups[1].Value;
                } catch (ArgumentException) {
                    return sum;
                }

                if (!string.IsNullOrWhiteSpace(val)) {
                    // The text is parsed with the current culture, and the regex accepts '.' or ','
                    // as the decimal point. Columns whose value does not match or parse add 0
                    // but are still counted in the divisor below.
                    if (double.TryParse(val, NumberStyles.Number, CultureInfo.CurrentCulture, out double result)) {
                        sum += result / 100;
                    }
                }
            }

            // This is a plain mean of the per-column effective percentages, not one weighted by
            // radiation. For example, 0.80 and 0.90 give 0.85.
            return sum / columns.Count;
        }
    }

    /// <summary>
    /// A class for the month column.
    /// </summary>
    public class MonthCalculation : BaseCalculation {
        public static readonly Guid ColumnId = new Guid("{67F3B759-E91F-444E-B182-B76005EDFED2}");

        public MonthCalculation() : base(ColumnId, TextMessages.Month, TextMessages.MonthsOfTheYear, TextMessages.Month) {
        }

        public override string GetMonthData(Month month, IProvideImageData imageData, ShadeMitigationType shadeMitigation, WindowedAccess windowedAccess) {
            return PluginEnumToString.Convert(month);
        }

        public override ColumnValueData GetMonthDataValue(Month month, IProvideImageData imageData, ShadeMitigationType shadeMitigation, WindowedAccess windowedAccess) {
            // The month's enum value is used as both the number and the sort key, with a
            // denominator of 1.
            return new ColumnValueData(ColumnValueDataType.DoubleValue, (int)month, 1);
        }


        public override ColumnSingleMonthDataSummaryLineDouble SummaryLine1(ColumnData columnData) {
            return null;
        }

        public override ColumnSingleMonthDataSummaryLineString SummaryLine2(ColumnData columnData, double unshadedSolarRadiation = -1) {
            return null;
        }

        public override ColumnSingleMonthDataSummaryLineString SummaryLine3(ColumnData columnData) {
            return null;
        }

        public override ColumnValueDataType GetDataType() {
            return ColumnValueDataType.StringValue;
        }

        public override ColumnData CombineColumnData(WindowedAccess windowedAccess, ColumnData[] columns, ColumnCombineType combine = ColumnCombineType.Default) {
            // The month column is the same for every site reading, so the first one stands for the
            // combined column.
            return columns[0];
        }
    }
}
