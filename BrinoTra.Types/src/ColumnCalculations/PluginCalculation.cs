/*
 * Wraps a column supplied through plugin delegates so it behaves like a built-in calculation. The
 * constructor reads the format string to fix the value type and how months combine: "C" means a
 * dollar sum, "P" means a percentage average, and anything else means a plain sum. Headers and
 * monthly values come from the delegates, and any exception they throw is logged and replaced by a
 * fallback. Totals and summary lines are built here from the stored summary type and the up to two
 * fixed summary strings.
 */
using BrinoTra.Plugin;
using BrinoTra.Plugin.Interfaces;
using BrinoTra.Plugin.Types;
using BrinoTra.Types.Interfaces;
using BrinoTra.Types.Serialization;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace BrinoTra.Types.ColumnCalculations
{
    /// <summary>
    /// A monthly data calculation based on loaded plugins
    /// </summary>
    public class PluginCalculation : BaseCalculation
    {
        /// <summary>
        /// The value type is chosen once from the format string and reported by GetDataType.
        /// </summary>
        private readonly ColumnValueDataType _columnValueDataType;
        private readonly ColumnHeaderDelegate _headerDelegate;
        private readonly ColumnDataDelegate _dataDelegate;
        private readonly string[] _summaryLines;
        private readonly ColumnSummaryType _columnSummaryType;
        /// <summary>
        /// This is how the months are combined by default, set in the constructor alongside the
        /// value type.
        /// </summary>
        private readonly ColumnCombineType _columnCombineType;

        /// <inheritdoc />
        public PluginCalculation(Guid columnId, string columnTitle, string columnDescription, string formatString,
            ColumnSummaryType columnSummaryType, string[] summaryLines, string[] reportTypes, ColumnHeaderDelegate header, ColumnDataDelegate data)
            : base(columnId, columnTitle, columnDescription)
        {
            _headerDelegate = header;
            FormatString = formatString;
            _dataDelegate = data;
            _columnSummaryType = columnSummaryType;
            // A null array becomes an empty one, so the Length checks further down need no null
            // test.
            _summaryLines = summaryLines ?? new string[0];
            InvariantReportTypes = reportTypes;
            // The format string must not be null, since it is upper-cased here. Upper-casing also
            // changes what GetMonthData passes to ToString, so "p1" becomes "P1".
            FormatString = FormatString.ToUpperInvariant();
            // "C" is tested before "P", so a format string containing both letters makes a dollar
            // column.
            if (FormatString.Contains("C"))
            {
                _columnValueDataType = ColumnValueDataType.DollarValue;
                _columnCombineType = ColumnCombineType.Sum;
            }
            else if (FormatString.Contains("P"))
            {
                _columnValueDataType = ColumnValueDataType.PercentValue;
                _columnCombineType = ColumnCombineType.Average;
            }
            else
            {
                _columnValueDataType = ColumnValueDataType.DoubleValue;
                _columnCombineType = ColumnCombineType.Sum;
            }
        }

        /// <inheritdoc />
        public override List<string> GetColumnHeaders(IProvideDesignData designData)
        {
            string[] headers;
            try
            {
                // The cast to IDesign sits inside the try, so a design object of another type is
                // caught and logged just like a delegate failure.
                headers = _headerDelegate((IDesign)designData);
            }
            catch (Exception ex)
            {
                Logger.LogException("[PluginCalculation::GetColumnHeaders] Exception encountered", ex);
                // Callers get null rather than a list when the plugin fails.
                return null;
            }
            return new List<string>(headers);
        }

        /// <inheritdoc />
        public override string GetMonthData(Month month, IProvideImageData imageData, ShadeMitigationType shadeMitigation, WindowedAccess windowedAccess)
        {
            return GetMonthDataValue(month, imageData, shadeMitigation, windowedAccess)
                .ToString(FormatString, CultureInfo.CurrentCulture);
        }

        /// <inheritdoc />
        public override ColumnValueData GetMonthDataValue(Month month, IProvideImageData imageData, ShadeMitigationType shadeMitigation,
            WindowedAccess windowedAccess)
        {
            try
            {
                // The image data must also be an ITrace; a failed cast, like any delegate
                // exception, falls to the catch block.
                return _dataDelegate(month, (ITrace)imageData, shadeMitigation, windowedAccess);
            }
            catch (Exception ex)
            {
                Logger.LogException("[PluginCalculation::GetMonthData] Exception encountered", ex);
                // A failure yields 0 as a plain value with denominator 1, even for dollar or
                // percentage columns.
                return new ColumnValueData(ColumnValueDataType.DoubleValue, 0, 1);
            }
        }

        /// <inheritdoc />
        public override ColumnSingleMonthDataSummaryLineDouble SummaryLine1(ColumnData columnData)
        {
            // The total is recomputed from the month data using the stored summary type.
            return new ColumnSingleMonthDataSummaryLineDouble
            {
                Value = GetTotalDataValue(columnData).Value,
                DataType = _columnValueDataType,
                Description = Description,
                FormatString = FormatString
            };
        }

        /// <inheritdoc />
        public override ColumnSingleMonthDataSummaryLineString SummaryLine2(ColumnData columnData, double unshadedSolarRadiation = -1)
        {
            if (_summaryLines.Length != 0)
            {
                return new ColumnSingleMonthDataSummaryLineString
                {
                    Value = _summaryLines[0],
                    Description = _summaryLines[0]
                };
            }
            return null;
        }

        /// <inheritdoc />
        public override ColumnSingleMonthDataSummaryLineString SummaryLine3(ColumnData columnData)
        {
            if (_summaryLines.Length > 1)
            {
                return new ColumnSingleMonthDataSummaryLineString
                {
                    Value = _summaryLines[1],
                    Description = _summaryLines[1]
                };
            }
            return null;
        }

        private ColumnValueData GetTotalDataValue(ColumnData columnData)
        {
            // The averaged types expect every month entry to be a fraction and the default expects
            // a double; a different entry type makes the cast throw.
            switch (_columnSummaryType)
            {
                case ColumnSummaryType.MayToOctAverage:
                {
                    var avgNumerator = 0.0;
                    var avgDenominator = 0.0;
                    // Only May through October are pooled, and numerators and denominators are
                    // summed before dividing, so months with larger denominators weigh more.
                    for (var month = Month.May; month <= Month.October; month++)
                    {
                        var data = (ColumnSingleMonthDataFraction)columnData.Data[(int)month];
                        avgNumerator += data.Numerator;
                        avgDenominator += data.Denominator;
                    }
                    return new ColumnValueData(ColumnValueDataType.PercentValue, avgNumerator, avgDenominator);
                }
                case ColumnSummaryType.Average:
                {
                    var avgNumerator = 0.0;
                    var avgDenominator = 0.0;
                    // All twelve months are pooled into one fraction in the same way.
                    for (var month = Month.January; month <= Month.December; month++)
                    {
                        var data = (ColumnSingleMonthDataFraction)columnData.Data[(int)month];
                        avgNumerator += data.Numerator;
                        avgDenominator += data.Denominator;
                    }
                    return new ColumnValueData(ColumnValueDataType.PercentValue, avgNumerator, avgDenominator);
                }
                default:
                {
                    // Other summary types sum the twelve monthly values into a plain number.
                    var sum = 0.0;
                    for (var month = Month.January; month <= Month.December; month++)
                    {
                        var data = (ColumnSingleMonthDataDouble)columnData.Data[(int)month];
                        sum += data.Value;
                    }
                    return new ColumnValueData(ColumnValueDataType.DoubleValue, sum, 1);
                }
            }
        }

        /// <inheritdoc />
        public override ColumnValueDataType GetDataType()
        {
            return _columnValueDataType;
        }

        /// <inheritdoc />
        public override ColumnData CombineColumnData(WindowedAccess windowedAccess, ColumnData[] columnData, ColumnCombineType combineType = ColumnCombineType.Default)
        {
            ColumnData columnDataToReturn;
            double fractionNumerator = 0;
            double valueValue = 0;
            var columnCombineType = _columnCombineType;
            // Percentage columns always combine through the base percentage routine, and the
            // combineType argument has no effect on them.
            if (columnCombineType == ColumnCombineType.Average)
            {
                columnDataToReturn = CombineColumnDataPercent(windowedAccess, columnData, out fractionNumerator);
                valueValue = fractionNumerator;
            }
            else
            {
                // OverrideSumWithAverage turns a summing column into averaging for this call only;
                // the field itself keeps Sum.
                if (combineType == ColumnCombineType.OverrideSumWithAverage
                    && columnCombineType == ColumnCombineType.Sum)
                {
                    columnCombineType = ColumnCombineType.Average;
                }
                columnDataToReturn = CombineColumnData(windowedAccess, columnCombineType,
                    _columnSummaryType, columnData, out fractionNumerator, out valueValue);
            }

            // The plugin's summary strings override whatever lines the combine routine produced,
            // using each string as both value and description.
            if (_summaryLines.Length > 1)
            {
                columnDataToReturn.SummaryLine3 = new ColumnSingleMonthDataSummaryLineString
                {
                    Description = _summaryLines[1],
                    Value = _summaryLines[1]
                };
            }
            if (_summaryLines.Length > 0)
            {
                columnDataToReturn.SummaryLine2 = new ColumnSingleMonthDataSummaryLineString
                {
                    Description = _summaryLines[0],
                    Value = _summaryLines[0]
                };
            }

            // The averaged summary types show the fraction output, and every other type shows the
            // summed value. The percentage branch sets valueValue to the fraction output, so a
            // percentage column whose summary type is neither averaged type shows that value.
            columnDataToReturn.SummaryLine1 = new ColumnSingleMonthDataSummaryLineDouble
            {
                DataType = _columnValueDataType,
                Description = Description,
                FormatString = FormatString,
                Value = _columnSummaryType == ColumnSummaryType.MayToOctAverage || _columnSummaryType == ColumnSummaryType.Average
                    ? fractionNumerator
                    : valueValue
            };
            return columnDataToReturn;
        }
    }
}
