using System;
using System.Collections.Generic;

using BrinoTra.Plugin.Types;
using BrinoTra.Types.Interfaces;
using BrinoTra.Types.Resources;
using BrinoTra.Types.Serialization;
using System.Linq;

namespace BrinoTra.Types.ColumnCalculations
{
    public class CSIColumnPercentCalculation : BaseCalculation
    {
        private static readonly Guid ColumnId = new Guid("{e1eb9d8a-d2bc-401a-85fc-79c4713a21c9}");

        private const string ColumnTitle = "CSI-EPBB Shading Derate Factor (%)";
        private const string ColumnDescription =
            "Actual shaded solar radiation divided by actual unshaded solar radiation.  Totals only consider May-Oct.";
        private const string PercentFormatString = "p0";

        public CSIColumnPercentCalculation()
            : base(ColumnId,
                   ColumnTitle,
                   ColumnDescription)
        {

        }

        /// <summary>
        /// User display column headers.
        /// </summary>
        /// <param name="designData">Project Design Information.</param>
        /// <returns>User display column headers.</returns>
        public override List<string> GetColumnHeaders(IProvideDesignData designData)
        {
            var columnHeaders = new List<string>
            {
                "CSI-EPBB",
                "Shading Derate",
                "Factor (%)",
            };

            var windowedAccess = designData.WindowedAccess;
            if (!windowedAccess.IsFullDay)
            {
                var windowedAccessDescription = windowedAccess.ToString();
                columnHeaders.Add(windowedAccessDescription);
            }

            return columnHeaders;
        }

        /// <summary>
        /// Gets the month data.
        /// </summary>
        /// <param name="month">The month.</param>
        /// <param name="imageData">The image data.</param>
        /// <param name="shadeMitigation">The shade mitigation.</param>
        /// <param name="windowedAccess">The windowed access.</param>
        /// <returns>Month's data.</returns>
        public override string GetMonthData(Month month,
            IProvideImageData imageData,
            ShadeMitigationType shadeMitigation,
            WindowedAccess windowedAccess)
        {
            // "p0" shows the ratio as a whole-number percent in the current culture, so 0.876
            // appears as 88 with the culture's percent sign.
            return GetMonthDataValue(month, imageData, shadeMitigation, windowedAccess).Value.ToString(PercentFormatString);
        }

        /// <summary>
        /// One month's ratio of the shaded column's value to the unshaded column's value. For
        /// example, 3.5 over 4.0 gives 87.5%.
        /// </summary>
        public override ColumnValueData GetMonthDataValue(Month month,
            IProvideImageData imageData,
            ShadeMitigationType shadeMitigation,
            WindowedAccess windowedAccess)
        {
            // need to use Actual Shaded Solar column
            var actualShadedSolarRadiation = CalculationManager.GetCalculationById(ActualShadedSolarRadiationCalculation.ColumnId);

            // need to use Actual Unshaded Solar column
            var actualUnshadedSolarRadiation = CalculationManager.GetCalculationById(ActualUnshadedSolarRadiationCalculation.ColumnId);

            // get values from the two columns
            var actualShaded = actualShadedSolarRadiation.GetMonthDataValue(month,
                imageData,
                shadeMitigation,
                windowedAccess);
            // Both columns get the same month, window and mitigation, so the ratio compares like
            // with like.
            var actualUnshaded = actualUnshadedSolarRadiation.GetMonthDataValue(month,
                imageData,
                shadeMitigation,
                windowedAccess);

            // calculate ratio
            return new ColumnValueData(ColumnValueDataType.PercentValue,
                actualShaded.Value,
                actualUnshaded.Value);
        }

        /// <summary>
        /// Sums numerators and denominators over May to October and divides once, so months are
        /// weighted by their size rather than equally. For example, May 3/4 and Jun 1/2 give 4/6 =
        /// 66.7%, not the 62.5% mean of 75% and 50%. This relies on May to Oct being consecutive
        /// enum values.
        /// </summary>
        private static ColumnValueData MayToOctAverageData(ColumnData columnData)
        {
            double numerator = 0;
            double denominator = 0;

            for (var month = Month.May; month <= Month.October; month++)
            {
                var monthData = GetMonthDataValue(month, columnData);

                numerator += monthData.Numerator;
                denominator += monthData.Denominator;
            }

            return new ColumnValueData(ColumnValueDataType.PercentValue, numerator, denominator);
        }

        private static ColumnValueData GetMonthDataValue(Month month, ColumnData columnData)
        {
            // Each month slot, indexed by the month as an int, must hold a
            // ColumnSingleMonthDataFraction; any other type throws InvalidCastException.
            var fraction = (ColumnSingleMonthDataFraction)columnData.Data[(int)month];

            return new ColumnValueData(ColumnValueDataType.PercentValue, fraction.Numerator, fraction.Denominator);
        }

        /// <summary>
        /// Summary line 1 per month
        /// </summary>
        /// <param name="columnData">output report all columns data</param>
        /// <returns>summary line data</returns>
        public override ColumnSingleMonthDataSummaryLineDouble SummaryLine1(ColumnData columnData)
        {
            // The summary is the weighted May to October ratio, not a whole-year total.
            var data = MayToOctAverageData(columnData);

            var summaryLineData = new ColumnSingleMonthDataSummaryLineDouble
            {
                DataType = ColumnValueDataType.PercentValue,
                Description = TextMessages.Percent,
                FormatString = PercentFormatString,
                Value = data.Value
            };

            return summaryLineData;
        }

        /// <summary>
        /// Summary line 2 per month (month abbrev.)
        /// </summary>
        /// <param name="columnData">output report all columns data</param>
        /// <param name="idealUnshadedRadiation">Ideal Unshaded Radiation</param>
        /// <returns>summary line data</returns>
        public override ColumnSingleMonthDataSummaryLineString SummaryLine2(ColumnData columnData, double idealUnshadedRadiation = -1)
        {
            // This is a label only; the number comes from SummaryLine1. The idealUnshadedRadiation
            // argument is not read here.
            var summaryLineData = new ColumnSingleMonthDataSummaryLineString
            {
                Description = TextMessages.Percent,
                Value = "May-Oct Avg",
            };

            return summaryLineData;
        }

        /// <summary>
        /// Summary line 3 per month (sky graphics)
        /// </summary>
        /// <param name="columnData">output report all columns data</param>
        /// <returns>summary line data</returns>
        public override ColumnSingleMonthDataSummaryLineString SummaryLine3(ColumnData columnData)
        {
            // This column has no third summary line, so callers receive null.
            return null;
        }

        /// <summary>
        /// Gets the type of the data.
        /// </summary>
        /// <returns>Enum data type</returns>
        public override ColumnValueDataType GetDataType()
        {
            return ColumnValueDataType.PercentValue;
        }

        /// <summary>
        /// Combines column data.
        /// </summary>
        /// <param name="windowedAccess">The windowed access.</param>
        /// <param name="combine">Combine options.</param>
        /// <param name="columns">Columns.</param>
        /// <returns>Column Data</returns>
        public override ColumnData CombineColumnData(WindowedAccess windowedAccess, ColumnData[] columns, ColumnCombineType combine = ColumnCombineType.Default)
        {
            double combineValue;
            var combiedColumnData = CombineColumnDataPercent(windowedAccess, columns, out combineValue);
            // The summary lines are built after combining, from the merged monthly fractions, so
            // the May to Oct ratio reflects all combined columns.
            combiedColumnData.SummaryLine1 = SummaryLine1(combiedColumnData);
            combiedColumnData.SummaryLine2 = SummaryLine2(combiedColumnData);

            return combiedColumnData;
        }
    }
}
