/*
 * Builds a monthly report column that compares the unshaded solar radiation with the actual solar
 * radiation over the same hours. It also supplies the header lines shown above the column. Both
 * sums are returned as the numerator and denominator of a percent-typed value, not as a computed
 * ratio.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using BrinoTra.Plugin.Types;
using BrinoTra.Types.Interfaces;
using BrinoTra.Types.Serialization;

namespace BrinoTra.Types.ColumnCalculations
{
    public class ActualVsUnshadedPercentageCalculation : BaseMonthlyPercentageCalculation
    {
        /// <summary>
        /// Fixed id handed to the base class to identify this column. Unlike the ideal-percentage
        /// column, it is private.
        /// </summary>
        private static readonly Guid ColumnId = new Guid("{697c36ad-bb87-4aef-8b17-29d5f0f47b8e}");

        public ActualVsUnshadedPercentageCalculation()
            : base(ColumnId,
            string.Format("{0} {1}", Resources.TextMessages.UnshadedPerOf, Resources.TextMessages.ActualSite),
            Resources.TextMessages.ThePercentageOfTheSunCorr)
        {

        }

        /// <summary>
        /// User display column headers.
        /// </summary>
        /// <param name="designData">Project Design Information.</param>
        /// <returns>User display column headers.</returns>
        public override List<string> GetColumnHeaders(IProvideDesignData designData)
        {
            // Azimuth is formatted with one decimal and tilt with two, in the current culture. For
            // example, 180 and 30 appear as "180.0" and "30.00".
            var columnHeaders = new List<string>()
            {
                Resources.TextMessages.UnshadedPerOf,
                Resources.TextMessages.ActualSite,
                Resources.TextMessages.Azimuth + "=" + designData.AnalysisSettings.Azimuth.ToString("n1", CultureInfo.CurrentCulture),
                Resources.TextMessages.Tilt + "=" + designData.AnalysisSettings.Tilt.ToString("n2", CultureInfo.CurrentCulture)
            };

            // A partial-day window adds a fifth header line describing the hours used. A full-day
            // analysis leaves four lines.
            var windowedAccess = designData.WindowedAccess;
            if (!windowedAccess.IsFullDay)
            {
                var windowedAccessDescription = windowedAccess.ToString();
                columnHeaders.Add(windowedAccessDescription);
            }

            return columnHeaders;
        }

        /// <summary>
        /// Gets the month data value.
        /// </summary>
        /// <param name="month">The month.</param>
        /// <param name="imageData">The image data.</param>
        /// <param name="shadeMitigation">The shade mitigation.</param>
        /// <param name="windowedAccess">The windowed access.</param>
        /// <returns>Value for the given month.</returns>
        public override ColumnValueData GetMonthDataValue(Month month,
            IProvideImageData imageData,
            ShadeMitigationType shadeMitigation,
            WindowedAccess windowedAccess)
        {
            // A month outside the windowed range returns 0 over 0, so it contributes nothing when
            // fractions are summed.
            double numerator = 0;
            double denominator = 0;

            // Only months inside the window read any hourly data.
            if (windowedAccess.IsInRange(month))
            {
                var hourData = imageData.MonthDataCollection[(int) month].HourData;

                var startHour = 0;
                var endHour = 23;

                // With a partial-day window, only the hours from start to end, both included, are
                // summed. Otherwise all 24 entries are summed.
                if (!windowedAccess.IsFullDay)
                {
                    startHour = (int)windowedAccess.StartHour;
                    endHour = (int)windowedAccess.EndHour;
                }

                // The loop bound is inclusive, so start 8 and end 16 covers nine hourly entries.
                for (var hour = startHour; hour <= endHour; hour++)
                {
                    // The numerator is the unshaded radiation and the denominator is the plain
                    // solar radiation, both summed over the same hours.
                    numerator += hourData[hour].UnshadedSolarRadiation;
                    denominator += hourData[hour].SolarRadiation;
                }
            }

            // Returning the two sums separately keeps them available for adding across months,
            // rather than averaging monthly percentages.
            return new ColumnValueData(ColumnValueDataType.PercentValue,
                numerator,
                denominator);
        }
    }
}
