/*
 * Provides the ideal unshaded AC energy column in kWh, the same figure the efficiency column
 * divides by. For each month, ColumnData asks the trace for the ideal AC energy over the selected
 * window. PluginColumnData gives the host the id, the "n2" format, a Sum summary and both static
 * callbacks.
 */
using System;
using System.Collections.Generic;
using BrinoTra.Plugin.Interfaces;
using BrinoTra.Plugin.Types;

namespace PVTool.ColumnCalculations
{
    /// <summary>
    /// Class for processing IdealACEnergyColumn column values
    /// </summary>
    public class IdealACEnergyColumn : BaseColumnCalculation
    {
        private static readonly Guid _columnId = ColumnIds.IdealACEnergyColumnId;
        private const string _valueFormatString = "n2";

        public override void ClearData()
        {
        }

        /// <summary>
        /// Headers show the design's ideal azimuth and tilt rather than its actual angles, so for
        /// the same design this header differs from the actual-energy columns. A null design gives
        /// just the two title lines. Otherwise azimuth uses "n1" and tilt uses "n2", and a window
        /// line follows when the window is not the full day.
        /// </summary>
        private static string[] ColumnHeader(IDesign design)
        {
            List<string> headers = design != null ? new List<string>
            {
                Resources.TextMessages.IdealUnshaded,
                Resources.TextMessages.ACEnergykWh,
                Resources.TextMessages.Azimuth + "=" + design.IdealAzimuthAngle.ToString("n1", System.Globalization.CultureInfo.CurrentCulture),
                Resources.TextMessages.Tilt + "=" + design.IdealTiltAngle.ToString(_valueFormatString, System.Globalization.CultureInfo.CurrentCulture)
            } :
            new List<string>
            {
                Resources.TextMessages.IdealUnshaded,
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
            double idealUnshadedACEnergy = trace.IdealACEnergy(month, windowedAccess);

            // Raw kWh with 1 in the third slot, the slot the efficiency column fills with this
            // same ideal energy.
            return new ColumnValueData(ColumnValueDataType.DoubleValue, idealUnshadedACEnergy, 1);
        }

        /// <summary>
        /// This property will return the report column data to the host for this report type
        /// </summary>
        public override PluginColumnData PluginColumnData()
        {
            return new PluginColumnData(_columnId,
                                        Resources.TextMessages.IdealUnshadedACEnergykWh,
                                        Resources.TextMessages.TheUnshadedAmountOfEnerg,
                                        _valueFormatString,
                                        ColumnSummaryType.Sum,
                                        null, 
                                        reportTypes,
                                        ColumnHeader,
                                        ColumnData);
        }

    }
}
