/*
 * Builds the PV report's AC energy efficiency column: the actual, shaded AC energy set against the
 * ideal AC energy for each month. PluginColumnData hands the host a descriptor with the column id,
 * the "p1" format, an Average summary, the shared report types and two static callbacks:
 * ColumnHeader for the header lines and ColumnData for each month's cell. Both callbacks are
 * static and read only their arguments, so ClearData has nothing to reset.
 */
using System;
using System.Collections.Generic;
using BrinoTra.Plugin.Interfaces;
using BrinoTra.Plugin.Types;

namespace PVTool.ColumnCalculations
{
    /// <summary>
    /// Class for processing ACEnergyEfficiencyColumn column values
    /// </summary>
    public class ACEnergyEfficiencyColumn : BaseColumnCalculation
    {
        /// <summary>
        /// Public and fixed here, while the other columns take their ids from ColumnIds; the host
        /// identifies the column by this value.
        /// </summary>
        public static readonly Guid ColumnId = new Guid("{65f97d66-3933-4eef-9ea2-98164e62a6e8}");

        private const string valueFormatString = "p1";

        public override void ClearData()
        {
        }

        /// <summary>
        /// The header lines are the two title words, then azimuth and tilt at one decimal, then a
        /// fifth line only when the design's windowed access does not cover the full day. The
        /// design is read without a check, so it must be non-null here.
        /// </summary>
        private static string[] ColumnHeader(IDesign design)
        {
            var headers = new List<string>
            {
                "AC Energy",
                "Efficiency",
                Resources.TextMessages.Azimuth + "=" + design.AzimuthAngle.ToString("n1", System.Globalization.CultureInfo.CurrentCulture),
                Resources.TextMessages.Tilt + "=" + design.TiltAngle.ToString("n1", System.Globalization.CultureInfo.CurrentCulture)
            };

            var windowedAccess = design.WindowedAccess;
            if (!windowedAccess.IsFullDay)
            {
                var header = windowedAccess.ToString();
                headers.Add(header);
            }

            return headers.ToArray();
        }

        private static ColumnValueData ColumnData(Month month, ITrace image, ShadeMitigationType shadeMitigation, WindowedAccess windowedAccess)
        {
            double actualAcEnergy = image.ActualACEnergy(month, shadeMitigation, windowedAccess);
            double idealAcEnergy = image.IdealACEnergy(month, windowedAccess);
            
            // Passes the actual and ideal energy separately instead of their ratio, so with
            // Average summaries the host can combine months. For example, 80 actual over
            // 100 ideal shows as 80.0% under "p1".
            return new ColumnValueData( ColumnValueDataType.PercentValue, actualAcEnergy,  idealAcEnergy);
        }

        public override PluginColumnData PluginColumnData()
        {
            return new PluginColumnData(ColumnId,
                                        Resources.TextMessages.ACEnergyEfficiency,
                                        Resources.TextMessages.ACEnergyEfficiencyDefinition,
                                        valueFormatString,
                                        ColumnSummaryType.Average,
                                        null, 
                                        reportTypes,
                                        ColumnHeader,
                                        ColumnData);
        }
    }
}
