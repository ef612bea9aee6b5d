/*
 * A plain property bag that carries the edited general report data out of
 * GeneralDataPresenter.GeneralReturnData. It holds no logic, and CSIReportData stays null when the
 * PV report type is chosen.
 */
using System;
using BrinoTra.Plugin.Types;
using BrinoTra.Types.Serialization;
using BradaVik.CSITool;

namespace RM.Presentation {
    public class GeneralReturnData {
        #region Public Properties
        public string ReportName { get; set; }
        public DateTime ReportDate { get; set; }
        public string Notes { get; set; }
        public WeatherStation WeatherStation { get; set; }
        public ExtremeTemperatures ExtremeTemperatures { get; set; }
        public BrinoTra.Types.WeatherDataSource WeatherDataSource { get; set; }
        public DailyWeatherData UserProvidedDailyWeatherData { get; set; }
        public string UserProvidedDataDescription { get; set; }
        public CodedLocation CodedLocation { get; set; }
        public decimal UtilityCost { get; set; }
        public CustomerInfo CustomerInfo { get; set; }
        public GridFrequencyMask GridFrequency { get; set; }
        /// <summary>
        /// Also written into UserConfigDb when the presenter builds this object.
        /// </summary>
        public int UtilityVoltage { get; set; }
        public ReportType ReportType { get; set; }
        public bool UseCSI { get; set; }
        public CSIReportData CSIReportData { get; set; }
        #endregion
    }
}
