/*
 * Adds the PV solar cost savings column: each month's actual AC energy from the trace multiplied
 * by the current report's ElectricCost rate, shown with the "c" currency format and summed into a
 * total. Both callbacks read the rate through PVToolPlugin.Host, so they depend on
 * InitializePlugin having set Host and on a current report being open.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using BrinoTra.Plugin.Interfaces;
using BrinoTra.Plugin.Types;

namespace PVTool.ColumnCalculations
{
    /// <summary>
    /// Class for processing CostSavingsColumn column values
    /// </summary>
    public class ActualCostSavingsColumn : BaseColumnCalculation
    {
        private static readonly Guid _columnId = ColumnIds.ActualPVCostSavingsColumnId;
        private const string _valueFormatString = "c";

        public override void ClearData()
        {
        }

        /// <summary>
        /// The third header line states the rate with the current culture's currency symbol. For
        /// example, a rate of 0.15 in an en-US culture gives "0.15 ($/", then the kWh text, then
        /// ")". The design is read for its window without a null check, so it must be non-null
        /// here.
        /// </summary>
        private static string[] ColumnHeader(IDesign design)
        {
            var cost = PVToolPlugin.Host.CurrentReport.ElectricCost;

            var headers = new List<string>
            {
                Resources.TextMessages.PVSolar,
                Resources.TextMessages.CostSavings
            };

            var numberFormatInfo = Thread.CurrentThread.CurrentCulture.NumberFormat;

            headers.Add(cost.ToString(System.Globalization.CultureInfo.CurrentCulture) + " (" + (numberFormatInfo.CurrencySymbol) + "/" +
                        Resources.TextMessages.kWh + ")");

            var windowedAccess = design.WindowedAccess;
            if (!windowedAccess.IsFullDay)
            {
                var header = windowedAccess.ToString();
                headers.Add(header);
            }
            return headers.ToArray();
        }

        private static ColumnValueData ColumnData(Month month, ITrace trace, ShadeMitigationType shadeMitigation, WindowedAccess  windowedAccess)
        {
            var costPerKw = PVToolPlugin.Host.CurrentReport.ElectricCost;
            // Rate times energy: 400 kWh at a rate of 0.15 gives 60, which the "c" format then
            // shows as currency.
            double totalPVCostSavings = trace.ActualACEnergy(month, shadeMitigation, windowedAccess) * costPerKw;

            return new ColumnValueData( ColumnValueDataType.DoubleValue, totalPVCostSavings, 1);
        }

        /// <summary>
        /// This property will return the report column data to the host for this report type
        /// </summary>
        public override PluginColumnData PluginColumnData()
        {
            return new PluginColumnData(_columnId, 
                                        Resources.TextMessages.PVSolarCostSavings,
                                        Resources.TextMessages.TheAmountOfActualSavings,
                                        _valueFormatString,
                                        ColumnSummaryType.Sum,
                                        null, 
                                        reportTypes,
                                        ColumnHeader, 
                                        ColumnData);
        }

    }
}
