/*
 * Computes a monthly ideal-site efficiency percentage. The numerator is the summed
 * UnshadedIdealSolarRadiation and the denominator the summed IdealSolarRadiation over the windowed
 * hours. Its headers take the ideal azimuth and tilt text from helpers in the base percentage
 * calculation and append the window text only for partial days. Each month keeps its numerator and
 * denominator separate so that totals can pool them.
 */
using BrinoTra.Plugin.Types;
using BrinoTra.Types.Interfaces;
using BrinoTra.Types.Resources;
using System;
using System.Collections.Generic;

namespace BrinoTra.Types.ColumnCalculations
{
    /// <summary>
    /// Calculation for Ideal Efficiency column (aka column U)
    /// </summary>
    public class ShadedIdealVsUnshadedIdealPercentageCalculation : BaseMonthlyPercentageCalculation
    {
        /// <summary>
        /// The identifier is private here, unlike the public ColumnId of the sibling calculations.
        /// </summary>
        private static readonly Guid columnId = new Guid("{2f6cbc51-398b-4806-be08-34d0a4cfe197}");

        /// <summary>
        /// Create a new Ideal Efficiency Calculation
        /// </summary>
        public ShadedIdealVsUnshadedIdealPercentageCalculation()
            : base(columnId, $"{TextMessages.IdealSite} {TextMessages.Efficiency}", TextMessages.DeterminesTheEfficiencyO)
        { }

        /// <inheritdoc />
        public override List<string> GetColumnHeaders(IProvideDesignData designData)
        {
            var columnHeaders = new List<string>
            {
                TextMessages.IdealSite,
                TextMessages.Efficiency,
                GetIdealAzimuthString(designData),
                GetIdealTiltString(designData)
            };
            var windowedAccess = designData.WindowedAccess;
            // A full-day window leaves four header lines; a partial window adds a fifth.
            if (!windowedAccess.IsFullDay)
            {
                columnHeaders.Add(windowedAccess.ToString());
            }
            return columnHeaders;
        }

        /// <inheritdoc />
        public override ColumnValueData GetMonthDataValue(Month month, IProvideImageData imageData, ShadeMitigationType shadeMitigation, WindowedAccess windowedAccess)
        {
            var numerator = 0.0;
            var denominator = 0.0;
            // Months outside the window keep both sums at 0.
            if (windowedAccess.IsInRange(month))
            {
                var hourData = imageData.MonthDataCollection[(int)month].HourData;
                int startHour = 0, endHour = 23;
                // A partial window replaces the default 0 to 23 range with its own start and end
                // hours, cast to int.
                if (!windowedAccess.IsFullDay)
                {
                    startHour = (int)windowedAccess.StartHour;
                    endHour = (int)windowedAccess.EndHour;
                }
                // The end hour is inclusive, so a window from 6 to 18 covers thirteen hours.
                for (var hour = startHour; hour <= endHour; hour++)
                {
                    numerator += hourData[hour].UnshadedIdealSolarRadiation;
                    denominator += hourData[hour].IdealSolarRadiation;
                }
            }
            // The ratio of the two sums is the efficiency. For example, 45 over 60 gives 75%.
            return new ColumnValueData(ColumnValueDataType.PercentValue, numerator, denominator);
        }
    }
}
