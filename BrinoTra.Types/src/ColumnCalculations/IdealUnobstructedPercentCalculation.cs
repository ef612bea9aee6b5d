/*
 * Reports, month by month, how much of an ideal site's solar value a location keeps, as a
 * percentage. The numerator is the summed HourlySolarValue and the denominator the summed
 * HourlyMaxSolarValue over the windowed hours. The headers describe the ideal orientation derived
 * from the site's latitude. The column is offered for every purpose except ecological studies.
 */
using BrinoTra.Plugin.Types;
using BrinoTra.Types.Interfaces;
using BrinoTra.Types.Resources;
using BrinoTra.Types.Serialization;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace BrinoTra.Types.ColumnCalculations
{
    /// <summary>
    /// Calculation for Ideal / Unshaded Hours column (aka column S)
    /// </summary>
    public class IdealUnobstructedPercentCalculation : BaseMonthlyPercentageCalculation
    {
        /// <summary>
        /// Unique column identifier
        /// </summary>
        public static readonly Guid ColumnId = new Guid("{56b05801-d955-47e3-9095-3ba2512028d7}");

        /// <summary>
        /// Create a new Ideal Unobstructed Percentage calculation
        /// </summary>
        public IdealUnobstructedPercentCalculation()
            : base(ColumnId, string.Format("{0} {1}", TextMessages.UnshadedPerOf, TextMessages.IdealSite), TextMessages.IUPCThePercentageOfTheSuns)
        { }

        /// <inheritdoc />
        public override bool ApplicableToPurpose(Purpose purpose)
        {
            // Returns false only for EcologicalStudies, so every other purpose can show this
            // column.
            return purpose != Purpose.EcologicalStudies;
        }

        /// <inheritdoc />
        public override List<string> GetColumnHeaders(IProvideDesignData designData)
        {
            // The ideal tilt equals the absolute latitude, so -33.87 and 33.87 both give a tilt of
            // "33.87".
            var latitude = Math.Abs(designData.Location.Latitude);
            var list = new List<string>
            {
                TextMessages.UnshadedPerOf,
                TextMessages.IdealSite,
                string.Format(CultureInfo.CurrentCulture, TextMessages.Azimuth + "={0}", designData.Location.Latitude >= 0 ? "180" : "0"),
                string.Format(CultureInfo.CurrentCulture, TextMessages.Tilt + "={0}", latitude.ToString("0.0#", CultureInfo.CurrentCulture))
            };

            var windowedAccess = designData.WindowedAccess;
            // The window description is added only for partial-day windows.
            if (!windowedAccess.IsFullDay)
            {
                list.Add(windowedAccess.ToString());
            }

            return list;
        }

        /// <inheritdoc />
        public override string GetMonthData(Month month, IProvideImageData imageData, ShadeMitigationType shadeMitigation,
            WindowedAccess windowedAccess)
        {
            // ValueFormatString comes from the base percentage calculation, so all percentage
            // columns share one display format.
            return GetMonthDataValue(month, imageData, shadeMitigation, windowedAccess).ToString(
                ValueFormatString, CultureInfo.CurrentCulture);
        }

        /// <inheritdoc />
        public override ColumnValueData GetMonthDataValue(Month month, IProvideImageData imageData, ShadeMitigationType shadeMitigation,
            WindowedAccess windowedAccess)
        {
            double numerator = 0, denominator = 0;
            // Outside the window both sums stay 0, giving a 0/0 fraction for that month.
            if (windowedAccess.IsInRange(month))
            {
                var hourData = imageData.MonthDataCollection[(int)month].HourData;
                int startHour = 0, endHour = 23;
                // A full day spans hours 0 to 23; a partial window uses its start and end hours
                // cast to int.
                if (!windowedAccess.IsFullDay)
                {
                    startHour = (int)windowedAccess.StartHour;
                    endHour = (int)windowedAccess.EndHour;
                }
                // Hours are summed inclusively, and the two sums are kept apart so the ratio is
                // taken once over the whole window rather than averaged hour by hour.
                for (var hour = startHour; hour <= endHour; hour++)
                {
                    numerator += hourData[hour].HourlySolarValue;
                    denominator += hourData[hour].HourlyMaxSolarValue;
                }
            }

            // The percentage stays a numerator and denominator pair, so later totals can pool
            // months before dividing; for example, 3/4 and 1/4 pool to 4/8, which is 50%.
            return new ColumnValueData(ColumnValueDataType.PercentValue, numerator, denominator);
        }
    }
}
