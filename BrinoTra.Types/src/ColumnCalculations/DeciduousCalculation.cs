/*
 * Builds a report column that gives, for each month, the unshaded solar radiation summed over the
 * hours of the analysis window for deciduous areas. Header lines for the column can include the
 * deciduous transparency and the hour window. The monthly value is returned as a plain double, by
 * giving the sum a denominator of 1. The text form of that value is formatted to two decimals.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using BrinoTra.Plugin.Types;
using BrinoTra.Types.Interfaces;
using BrinoTra.Types.Resources;

namespace BrinoTra.Types.ColumnCalculations
{
    public class DeciduousCalculation : BaseSolarRadiationCalculation
    {
        // ReSharper disable once InconsistentNaming
        public static readonly Guid ColumnId = new Guid("{38455B09-66E9-445a-9845-32A24B82C71A}");

        /// <summary>
        /// Two fixed decimals, so a monthly total of 4.5 is shown as "4.50".
        /// </summary>
        private const string ValueFormatString = "0.00";

        public DeciduousCalculation()
            : base(ColumnId,
                   string.Format("{0} {1} ({2})", TextMessages.DeciduousAreas, TextMessages.SolarRadiation, TextMessages.kWhPerm2),
                   TextMessages.DCTheTotalSolarRadiation)
        {
            // The column is marked invariant for these four report types. This list is set on the
            // base class when the column is constructed.
            InvariantReportTypes = new[] { "PV", "CSI", "Thermal", "Ecological" };
        }

        /// <summary>
        /// User display column headers.
        /// </summary>
        /// <param name="designData">Project Design Information.</param>
        /// <returns>User display column headers.</returns>
        public override List<string> GetColumnHeaders(IProvideDesignData designData)
        {
            // The third header line joins the unit with a per-day suffix.
            var columnHeaders = new List<string>()
            {
                TextMessages.DeciduousAreas,
                TextMessages.SolarRadiation,
                TextMessages.kWhPerm2 + TextMessages.PerDay
            };

            // The transparency line is added only when deciduous shade area information exists.
            // Without it, the header stays at three lines, plus the window line if there is one.
            if (designData.Report.DeciduousShadeAreaInfo != null)
            {
                var transparency = designData.Report.DeciduousShadeAreaInfo.Transparency;
                // The "##" format shows the transparency as a whole number with no decimals before
                // the percent sign. For example, 45.6 is shown as "46%".
                columnHeaders.Add(TextMessages.Transparency + " = " + transparency.ToString("##", CultureInfo.CurrentCulture) + "%");
            }

            // The window description is added only for a partial-day analysis.
            var windowedAccess = designData.WindowedAccess;
            if (!windowedAccess.IsFullDay)
            {
                var windowedAccessDescription = windowedAccess.ToString();
                columnHeaders.Add(windowedAccessDescription);
            }

            return columnHeaders;
        }

        /// <summary>
        /// Gets the data for the given month.
        /// </summary>
        /// <param name="month">The month.</param>
        /// <param name="imageData">The image data.</param>
        /// <param name="shadeMitigation">The shade mitigation.</param>
        /// <param name="windowedAccess">The windowed access.</param>
        /// <returns>Month's data, already formatted in string format.</returns>
        public override string GetMonthData(Month month,
                                            IProvideImageData imageData,
                                            ShadeMitigationType shadeMitigation,
                                            WindowedAccess windowedAccess)
        {
            // Formatting uses the current culture, so the decimal separator follows the user's
            // locale.
            return GetMonthDataValue(month, imageData, shadeMitigation, windowedAccess).ToString(ValueFormatString, CultureInfo.CurrentCulture);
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
            // Stays 0 for months outside the windowed range.
            double data = 0;

            // Months outside the window skip the hourly data entirely.
            if (windowedAccess.IsInRange(month))
            {
                // The month enum value indexes the month collection directly.
                var hourData = imageData.MonthDataCollection[(int)month].HourData;

                // Both bounds are inclusive, so the full-day default sums all 24 hourly entries.
                var startHour = 0;
                var endHour = 23;

                    // A partial-day window narrows the span. For example, start 10 and end 14 sums
                    // five hours.
                    if (!windowedAccess.IsFullDay)
                    {
                        startHour = (int)windowedAccess.StartHour;
                        endHour = (int)windowedAccess.EndHour;
                    }

                // The same inclusive loop as the percentage columns, so the hours used match
                // across columns for a given window.
                for (var hour = startHour; hour <= endHour; hour++)
                {
                    var hourlyData = hourData[hour];
                    
                        // Only the unshaded deciduous radiation is added. No ideal or shaded value
                        // is involved.
                        data += hourlyData.UnshadedDeciduousSolarRadiation;
                    
                }
            }

            // A denominator of 1 keeps the numerator as the value itself, marked as a double
            // rather than a percentage.
            return new ColumnValueData(ColumnValueDataType.DoubleValue,
                                       data,
                                       1);
        }
    }
}
