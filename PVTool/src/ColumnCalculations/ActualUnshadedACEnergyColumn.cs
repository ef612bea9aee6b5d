/*
 * Supplies the actual unshaded AC energy column in kWh: for each month, the trace's unshaded
 * actual energy for the selected time window, with no shade mitigation applied. The host receives
 * the id, the "n2" format, a Sum summary and the two static callbacks through PluginColumnData,
 * and adds the monthly values into a total.
 */
using System;
using System.Collections.Generic;
using BrinoTra.Plugin.Interfaces;
using BrinoTra.Plugin.Types;

namespace PVTool.ColumnCalculations
{
    /// <summary>
    /// Class for processing ActualUnshadedACEnergyColumn column values
    /// </summary>
    public class ActualUnshadedACEnergyColumn : BaseColumnCalculation
    {
        private static readonly Guid _columnId = ColumnIds.ActualUnshadedACEnergyColumnId;
        private const string _valueFormatString = "n2";

        public override void ClearData()
        {
        }

        /// <summary>
        /// A null design yields only the two title lines. Otherwise azimuth uses "n1" and tilt uses
        /// "n2", so an azimuth of 180 and a tilt of 30 read "180.0" and "30.00" in a culture with
        /// '.' decimals. A fifth line appears when the window is not the full day.
        /// </summary>
        private static string[] ColumnHeader(IDesign design)
        {
            List<string> headers = design != null ? new List<string>
            {
                Resources.TextMessages.ActualUnshaded,
                Resources.TextMessages.ACEnergykWh,
                Resources.TextMessages.Azimuth + "=" + design.AzimuthAngle.ToString("n1", System.Globalization.CultureInfo.CurrentCulture),
                Resources.TextMessages.Tilt + "=" + design.TiltAngle.ToString(_valueFormatString, System.Globalization.CultureInfo.CurrentCulture)
            } : 
            new List<string>
            {
                Resources.TextMessages.ActualUnshaded,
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

        private static ColumnValueData ColumnData(Month month, ITrace trace, ShadeMitigationType shadeMitigation, WindowedAccess windowedAccess)
        {
            // Unshaded energy is requested by month and window only, with no shade mitigation
            // setting.
            double actualUnshadedACEnergy = trace.ActualUnshadedACEnergy(month, windowedAccess);

            return new ColumnValueData(ColumnValueDataType.DoubleValue,
                actualUnshadedACEnergy, 1);
        }

        /// <summary>
        /// This property will return the report column data to the host for this report type
        /// </summary>
        public override PluginColumnData PluginColumnData()
        {
            return new PluginColumnData(_columnId,
                                        Resources.TextMessages.ActualUnshadedACEnergykWh,
                                        Resources.TextMessages.ActualUnshadedAmountOfEnerg,
                                        _valueFormatString,
                                        ColumnSummaryType.Sum,
                                        null, 
                                        reportTypes,
                                        ColumnHeader,
                                        ColumnData);
        }

    }
}
