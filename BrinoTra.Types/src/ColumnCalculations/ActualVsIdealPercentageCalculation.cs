/*
 * Builds a monthly report column that compares the unshaded solar radiation with the ideal solar
 * radiation, summed over the same hours. It also supplies the header lines shown above that
 * column. The two sums are returned as the numerator and denominator of a percent-typed value, not
 * as a finished ratio.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using BrinoTra.Plugin.Types;
using BrinoTra.Types.Interfaces;
using BrinoTra.Types.Serialization;

namespace BrinoTra.Types.ColumnCalculations
{
    /// <summary>
    /// Actual TSRF vs Ideal TSRF percentage, and Percetage of each month's SRF
    /// </summary>
    public class ActualVsIdealPercentageCalculation : BaseMonthlyPercentageCalculation
    {
        /// <summary>
        /// Public fixed id passed to the base class, so other code can refer to this column by it.
        /// </summary>
        public static readonly Guid ColumnId = new Guid("{a4e90a2a-bec9-4041-9138-24ca525a1009}");

        public ActualVsIdealPercentageCalculation()
            : base(ColumnId,
            "Total Solar Resource Fraction (TSRF)",
            Resources.TextMessages.DeterminesTheEfficiencyActual)
        {

        }

        /// <summary>
        /// User display column headers.
        /// </summary>
        /// <param name="designData">Project Design Information.</param>
        /// <returns>User display column headers.</returns>
        public override List<string> GetColumnHeaders(IProvideDesignData designData)
        {
            // The first three lines spell out the title over a narrow column. Azimuth is shown
            // with one decimal and tilt with two, in the user's culture, for example "180.0" and
            // "30.00".
            var columnHeaders = new List<string>
            {
                "Total Solar",
                "Resource Fraction",
                "(TSRF)",
                Resources.TextMessages.Azimuth + "=" + designData.AnalysisSettings.Azimuth.ToString("n1", CultureInfo.CurrentCulture),
                Resources.TextMessages.Tilt + "=" + designData.AnalysisSettings.Tilt.ToString("n2", CultureInfo.CurrentCulture)
            };

            // The hour-window description is appended only when the analysis covers part of the
            // day, so a full-day report gets exactly five header lines.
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
        public override ColumnValueData GetMonthDataValue(
            Month month,
            IProvideImageData imageData,
            ShadeMitigationType shadeMitigation,
            WindowedAccess windowedAccess)
        {
            // Both sums stay 0 for a month outside the windowed range, so that month adds nothing
            // to either part of the fraction.
            double numerator = 0;
            double denominator = 0;

            if (windowedAccess.IsInRange(month))
            {
                // The month enum value is used directly as the index into the month collection.
                var hourData = imageData.MonthDataCollection[(int) month].HourData;

                // The defaults cover the whole day. The loop bound below is inclusive, so 0 to 23
                // visits 24 hourly entries.
                var startHour = 0;
                var endHour = 23;

                // A partial-day window replaces both bounds. For example, a start of 9 and an end
                // of 15 sums the seven hours 9 through 15.
                if (!windowedAccess.IsFullDay)
                {
                    startHour = (int)windowedAccess.StartHour;
                    endHour = (int)windowedAccess.EndHour;
                }

                for (var hour = startHour; hour <= endHour; hour++)
                {
                    // Unshaded radiation and ideal radiation are summed hour by hour over the same
                    // span, so the ratio compares like with like.
                    numerator += hourData[hour].UnshadedSolarRadiation;
                    denominator += hourData[hour].IdealSolarRadiation;
                }
            }

            // The raw sums are passed on instead of their quotient.
            return new ColumnValueData(ColumnValueDataType.PercentValue,
                numerator,
                denominator);
        }
    }
}
