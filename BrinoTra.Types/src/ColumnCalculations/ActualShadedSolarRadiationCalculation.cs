/*
 * Builds a monthly solar-radiation column in kWh per m². Its headers show the analysis azimuth and
 * tilt, and each month's value is the sum of the per-hour UnshadedSolarRadiation readings inside
 * the windowed-access hours. GetMonthData only formats the number that GetMonthDataValue returns,
 * so the shown text and the stored value always agree.
 */
using BrinoTra.Plugin.Types;
using BrinoTra.Types.Interfaces;
using BrinoTra.Types.Resources;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace BrinoTra.Types.ColumnCalculations
{
    /// <summary>
    /// Calculation for Actual Shaded Solar Radiation column (aka column C)
    /// </summary>
    public class ActualShadedSolarRadiationCalculation : BaseSolarRadiationCalculation
    {
        /// <summary>
        /// Unique column identifier
        /// </summary>
        public static readonly Guid ColumnId = new Guid("{98c7f306-6922-4bf0-a041-cda766bcf966}");

        /// <inheritdoc />
        public ActualShadedSolarRadiationCalculation()
            : base(ColumnId, $"{TextMessages.ActualShaded} {TextMessages.SolarRadiation} ({TextMessages.kWhPerm2})",
            TextMessages.ASSRCTheTotalSolarRadiation
        )
        { }

        /// <inheritdoc />
        public override List<string> GetColumnHeaders(IProvideDesignData designData)
        {
            // Azimuth gets exactly one decimal, so 182.46 shows as "182.5". Tilt gets one or two,
            // so 30 shows as "30.0" and 30.25 as "30.25".
            var columnHeaders = new List<string>
            {
                TextMessages.ActualShaded,
                TextMessages.SolarRadiation,
                TextMessages.Azimuth + "=" + designData.AnalysisSettings.Azimuth.ToString("0.0", CultureInfo.CurrentCulture),
                TextMessages.Tilt + "=" + designData.AnalysisSettings.Tilt.ToString("0.0#", CultureInfo.CurrentCulture),
                TextMessages.kWhPerm2 + TextMessages.PerDay
            };
            var windowedAccess = designData.WindowedAccess;
            // A full-day window adds nothing, while a partial window appends its own text, so the
            // header has five or six lines.
            if (!windowedAccess.IsFullDay)
            {
                columnHeaders.Add(windowedAccess.ToString());
            }

            return columnHeaders;
        }

        /// <inheritdoc />
        public override string GetMonthData(Month month, IProvideImageData imageData, ShadeMitigationType shadeMitigation,
            WindowedAccess windowedAccess)
        {
            // The value is printed with two decimals in the user's culture, so 4.567 becomes
            // "4.57", or "4,57" where a comma is the decimal mark.
            return GetMonthDataValue(month, imageData, shadeMitigation, windowedAccess)
                .ToString("0.00", CultureInfo.CurrentCulture);
        }

        /// <inheritdoc />
        public override ColumnValueData GetMonthDataValue(Month month, IProvideImageData imageData, ShadeMitigationType shadeMitigation, WindowedAccess windowedAccess)
        {
            double sum = 0;
            // A month outside the window skips the loop and reports 0.
            if (windowedAccess.IsInRange(month))
            {
                // The month enum's integer value picks the month's entry in the collection.
                var hourData = imageData.MonthDataCollection[(int)month].HourData;
                int startHour = 0, endHour = 23;
                // A full day covers hours 0 through 23; otherwise the window's start and end hours
                // are cast to int and used as given.
                if (!windowedAccess.IsFullDay)
                {
                    startHour = (int)windowedAccess.StartHour;
                    endHour = (int)windowedAccess.EndHour;
                }
                // Both ends are inclusive, so start 8 and end 16 add nine hourly readings.
                for (var hour = startHour; hour <= endHour; hour++)
                {
                    sum += hourData[hour].UnshadedSolarRadiation;
                }
            }
            // A denominator of 1 makes the reported value the plain sum.
            return new ColumnValueData(ColumnValueDataType.DoubleValue, sum, 1);
        }
    }
}
