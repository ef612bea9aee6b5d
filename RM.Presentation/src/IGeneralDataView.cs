/*
 * Declares three view contracts: one for general report and location data, one for PDF page size
 * and orientation, and one for a wizard with surveys, equipment and a solar target. Each lets
 * calling code push text, errors and settings into the view and read user choices back through
 * get/set properties. The wizard contract also returns layout results and dialog selections as
 * values.
 */
using BrinoTra.Plugin.Types;
using BrinoTra.Types;
using BrinoTra.Types.Interfaces;
using BrinoTra.Types.Serialization;
using System;
using DevExpress.XtraEditors;
using BradaVik.CSITool;

namespace RM.Presentation
{
    public interface IGeneralDataView
    {
        void RefillLocationMethodComboBox(System.Collections.Generic.IEnumerable<string> comboBoxEntries);

        /// <summary>
        /// The Msg members are write-only, so the view shows these strings but callers cannot read
        /// them back.
        /// </summary>
        string MsgCityAndState { set; }

        string MsgLatitude { set; }

        string MsgLongitude { set; }

        string MsgDeclination { set; }

        string MsgWeatherDataInformation { set; }

        void ErrorLocationClear();

        /// <summary>
        /// Takes the WinForms control to mark, so the caller chooses which control shows the
        /// message.
        /// </summary>
        void SetErrorLocation(System.Windows.Forms.Control locationControl, string message);

        void ErrorLatLongClear();

        /// <summary>
        /// Latitude and Longitude are passed as strings, so any conversion to numbers happens
        /// outside the view.
        /// </summary>
        string Latitude { get; set; }

        string Longitude { get; set; }

        int LocationFinderIndex { get; set; }

        double MaxTemperature { get; set; }

        double MinTemperature { get; set; }

        void ErrorLatitude(string msg);

        void ErrorLongitude(string msg);

        void SetLocationPanel(PanelControl panel);

        MeasurementUnits MeasurementUnits { set; }

        string ReportName { get; set; }

        string Notes { get; set; }
        /// <summary>
        /// A decimal, unlike the double temperatures, so cost values keep exact base-10 digits.
        /// </summary>
        decimal ElectricCost { get; set; }
        string CostUnitLabel { set; }
        CustomerInfo CustomerInfo { get; set; }
        GridFrequencyMask GridFrequency { get; set; }
        int UtilityVoltage { get; set; }

        DateTime ReportDate { get; set; }

        bool UseCsi { get; set; }
        bool UseCsiVisible { set; }
        void InitCSIUtilityTypes(System.Collections.Generic.List<CSIUtilityType> utilityTypes);
        CSICustomerType CSICustomerType { get; set; }
        CSIUtilityType CSIUtilityType { get; set; }
        CSIIncentiveType CSIIncentiveType { get; set; }
        CSIMountingMethod MountingMethod { get; set; }

        bool ExtremeTemperatureOverride { get; set; }

        WeatherDataSource WeatherDataSource { get; set; }
        DailyWeatherData UserProvidedDailyWeatherData { get; set; }
        string UserProvidedDataDescription { get; set; }

        /// <summary>
        /// Receives the location and the current station and returns a station.
        /// </summary>
        WeatherStation GetUserSelectedWeatherStation(CodedLocation location, WeatherStation selectedStation);
    }

    public interface IPDFPageSizeView
    {
        PDFPageSize PDFPageSize { get; set; }
        /// <summary>
        /// A separate flag, so PDFPageSize carries only the size and not the orientation.
        /// </summary>
        bool PDFLandscape { get; set; }
        bool PDFPageSizeQuery { get; set; }
    }

    public interface IWizardView
    {
        void AddSurvey(string name);

        void DeleteSurvey(string name);

        BrinoTra.Controls.ModuleLayoutData FillTargetWithModules(BrinoTra.Types.Serialization.ModuleSpacing moduleSpacing, BrinoTra.Controls.RoofSetbacks roofSetbacks);
        /// <summary>
        /// Same as the overload above, but it also takes the layout area as a floating-point
        /// rectangle.
        /// </summary>
        BrinoTra.Controls.ModuleLayoutData FillTargetWithModules(BrinoTra.Types.Serialization.ModuleSpacing moduleSpacing, BrinoTra.Controls.RoofSetbacks roofSetbacks, System.Drawing.RectangleF layoutArea);

        System.Drawing.Rectangle RoofDimensions { get; }
        
        /// <summary>
        /// Written as an integer Rectangle, while WorkspaceBoundsInCm is read back as a RectangleF.
        /// </summary>
        System.Drawing.Rectangle WorkspaceBounds { set; }

        void UpdatePanelViews(BrinoTra.Plugin.Types.PanelCharacteristics panelCharacteristics);

        void UpdateInverterViews(BrinoTra.Plugin.Types.InverterCharacteristics inverterCharacteristics);
        void SetPanelError(bool state);
        void SetInverterError(bool state);

        BrinoTra.Plugin.Types.InverterCharacteristics GetInverterFromDialog(string manufacturer, string model);

        string DesignName { get; }

        int InverterCount { set; }

        System.Drawing.RectangleF WorkspaceBoundsInCm { get; }

        System.Drawing.Bitmap SolarTargetHeatmap { set; }

        void ValidateEquipmentPage(bool state);

        void ValidateSurveyPage();
        BrinoTra.Plugin.Types.PanelCharacteristics GetPanelFromDialog(string manufacturer, string model);
        void InitTarget(System.Drawing.Rectangle workspaceBounds, BrinoTra.Plugin.Types.MeasurementUnits measurementUnits, double azimuth, double tilt);
        void InvalidateSolarTarget();
        void ResizeAllModules(System.Drawing.SizeF moduleSizeInCm);
        void SetTargetPanelSize(System.Drawing.SizeF moduleSizeInCm);
        void DispalySystemSize(string message);
    }
}
