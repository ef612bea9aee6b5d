/*
 * Produces the actual (shaded) AC energy column in kWh for PV reports. PluginColumnData gives the
 * host the column id, the "n2" format and a Sum summary, so monthly values add into the total,
 * along with the ColumnHeader and ColumnData callbacks. ColumnData asks the trace for the month's
 * actual AC energy under the given shade mitigation and time window.
 */
using System;
using System.Collections.Generic;
using BrinoTra.Plugin.Interfaces;
using BrinoTra.Plugin.Types;

namespace PVTool.ColumnCalculations
{
    /// <summary>
    /// Class for processing ActualACEnergyColumn column values
    /// </summary>
    public class ActualACEnergyColumn : BaseColumnCalculation
    {
        private readonly Guid _columnId = ColumnIds.ActualACEnergyColumnId;
        private const string ValueFormatString = "n2";

        public override void ClearData()
        {
        }

        /// <summary>
        /// Accepts a null design, and then returns only the two title lines, with no azimuth, tilt
        /// or window line. With a design, azimuth and tilt use the same "n2" format as the values,
        /// so an azimuth of 180 shows as "180.00" in a culture with '.' decimals.
        /// </summary>
        private static string[] ColumnHeader(IDesign design)
        {

            List<string> headers = design != null ? new List<string>
            {
                Resources.TextMessages.ActualShaded,
                Resources.TextMessages.ACEnergykWh,
                Resources.TextMessages.Azimuth + "=" + design.AzimuthAngle.ToString(ValueFormatString, System.Globalization.CultureInfo.CurrentCulture),
                Resources.TextMessages.Tilt + "=" + design.TiltAngle.ToString(ValueFormatString, System.Globalization.CultureInfo.CurrentCulture)
            } 
            : 
            new List<string>
            {
                Resources.TextMessages.ActualShaded,
                Resources.TextMessages.ACEnergykWh
            };

            if (design != null)
            {
                var windowedAccess = design.WindowedAccess;
                if (!windowedAccess.IsFullDay)
                {
                    var header = windowedAccess.ToString();
                    headers.Add(header);
                }
            }

            return headers.ToArray();
        }

        private static ColumnValueData ColumnData(Month month, ITrace image, ShadeMitigationType shadeMitigation, WindowedAccess windowedAccess)
        {
            double pvResult = image.ActualACEnergy(month, shadeMitigation, windowedAccess);
            // Passes 1 in the third slot, where the efficiency column passes the ideal energy as
            // the denominator.
            return new ColumnValueData(ColumnValueDataType.DoubleValue, pvResult, 1);
        }

        /// <summary>
        /// This property will return the report column data to the host for this report type
        /// </summary>
        public override PluginColumnData PluginColumnData()
        {
            return new PluginColumnData(_columnId,
                                        Resources.TextMessages.ActualShadedACEnergykWh,
                                        Resources.TextMessages.TheActualAmountOfEnergyE,
                                        ValueFormatString,
                                        ColumnSummaryType.Sum,
                                        null, 
                                        reportTypes,
                                        ColumnHeader, 
                                        ColumnData);
        }
    }
}
