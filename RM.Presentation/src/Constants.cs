/*
 * Declares the contract a design view implements, plus two enums used with it. Calling code drives
 * the view through void methods and set-only properties that push state in. It reads results back
 * through getters and value-returning members such as AddDesign, the file dialogs, MessageBoxShow
 * and the image builders. Nothing here holds state; all behavior lives in the implementers.
 */
using BrinoTra.Types;

namespace RM.Presentation
{
    /// <summary>
    /// The explicit values 0 and 1 keep each member's number fixed if the order changes, and
    /// DoNotShowDialog is what default(EvaluationOptions) yields.
    /// </summary>
    public enum EvaluationOptions
    {
        DoNotShowDialog = 0, ShowDialog = 1
    }

    public interface IDesignView
    {
        void UpdateInverterList(BrinoTra.Plugin.Types.InverterCharacteristics[] inverters);

        void RefreshEquipmentDetail();
        void SetWaitCursor();
        void SetDefaultCursor();
        void OpenProcessingWindow(string message);
        void CloseProcessingWindow();
        void WeatherNotAvailableMessage(string wmoNumber);
        void InvalidReportMessage();
        void SurveyManagerAdd(string key);
        void SurveyManagerDelete(string key);
        void SurveyManagerClear();
        void EnableAdjustableImages(bool enableDisable);
        /// <summary>
        /// Set-only, like several members below, so implementers receive the value but callers
        /// cannot read it back through this interface.
        /// </summary>
        bool AutoAdjustableImagesCheckBox { set; }
        void SetMonthlyProduction(int index, double[] monthlyEnergy);
        void PluginsNotFoundExit();
        /// <summary>
        /// Returns an int chosen by the implementer, and the interface does not state its range.
        /// </summary>
        int AddDesign(string designName);
        void ResizeAllModules(System.Drawing.SizeF moduleSizeInCm);
        void DeleteAllModules();
        void SetDefaultModuleDimensions(System.Drawing.SizeF moduleSizeInCm);
        void ClearSolarTarget();
        void InitEditorView(BrinoTra.Types.Serialization.BaseSaveData saveData);

        void UpdatePanelDetailInverters(System.Collections.Generic.List<BrinoTra.Plugin.Types.InverterCharacteristics> inverters,
            System.Collections.Generic.IEnumerable<BrinoTra.Plugin.Types.InverterString> inverterStringList);

        void UpdatePanelPortraitControl();
        void SetDesignName(int index, string designName);
        void RefreshSurveyDetail();
        BradaVik.SolarTarget.ISolarTarget SolarTarget { get; }
        /// <summary>
        /// Implementers must assign generalReturnData on every return path, whatever DialogResult
        /// they return, because C# requires out parameters to be set before a normal return.
        /// </summary>
        System.Windows.Forms.DialogResult ShowGeneralDataToStartReport(BrinoTra.Types.Interfaces.IProvideReportData reportData, out GeneralReturnData generalReturnData);
        /// <summary>
        /// When this is called through IDesignView, the filterIndex default of 1 comes from this
        /// declaration at the call site, not from any default an implementer declares.
        /// </summary>
        string OpenFileManager(string title, string defaultFullPath, string defaultExtension, string filter, int filterIndex = 1);
        string SaveFileManager(string title, string defaultFullPath, string defaultExtension, string filter, int filterIndex = 1);
        void UpdateLocationData(IWeatherData weatherData, BrinoTra.Plugin.Types.MeasurementUnits measurementUnits);
        BrinoTra.Controls.ModuleLayoutData AutoLayoutModules(BrinoTra.Types.Serialization.ModuleSpacing moduleSpacing, BrinoTra.Controls.RoofSetbacks roofSetbacks, System.Drawing.RectangleF layoutArea, int moduleCount, int maxRows);
        BrinoTra.Types.Serialization.ModuleSpacing ModuleSpacing { get; set; }
        BrinoTra.Controls.RoofSetbacks RoofSetbacks { set; }
        bool DrawDimensions { set; }
        System.Drawing.Image SiteImageWithOverlay(BrinoTra.Types.Serialization.SiteImageSaveData siteImageSaveData);
        void Clear();
        void UpdateSystemSizeLabel(int count, double stcRating);
        /// <summary>
        /// The Button1 default is likewise taken from this declaration at the call site.
        /// </summary>
        System.Windows.Forms.DialogResult MessageBoxShow(string text, string caption, System.Windows.Forms.MessageBoxButtons buttons, System.Windows.Forms.MessageBoxIcon icon, System.Windows.Forms.MessageBoxDefaultButton defaultButton = System.Windows.Forms.MessageBoxDefaultButton.Button1);
        void DeselectAllModules();
        BrinoTra.Types.ImageProcessing.Heatmap Heatmap { set; }
        void InvalidateEditor();

        BrinoTra.Types.EquipmentType EquipmentType { set; }

        void CSIUpload(BradaVik.RoofDesign roofDesign);
        string ReportToOpen { get; set; }
        bool UseCSI { set; }
        bool CombineDesignOutput { set; }
        System.Drawing.Image BarChartImage { get; }
        System.Drawing.Point WorkspacePixelOffset { get; }
        string ExportShadedCSVFileName { get; }
        string ExportHorizonAnglesFileName { get; }
        int SelectMultiDesignInverter(string[] inverterNames);
        int StringsPerInverter { set; }
        int ModulesPerString { set; }
        /// <summary>
        /// One of the few flags here that can be both written and read back.
        /// </summary>
        bool DisableModuleLayout { get; set; }
        BrinoTra.Types.Serialization.BaseSaveData BaseSaveData { get; set; }
        double[] HistoricalUsage { set; }
        void RefreshFromPresenter();
        void ShowCurrentStatus();
        void SetTitle(string title);
        void ExportReportToFile(string filename, BradaVik.Report.ExportReportType exportReportType);
        System.Drawing.Image SolarTargetImage(BradaVik.SolarTarget.SolarTargetSaveData solarTargetSaveData, System.Drawing.Size targetSize, int designIndex, BradaVik.SolarTarget.SolarTargetDrawStyle solarTargetDrawStyle);
        System.Drawing.Image SolarTargetLegendImage(BradaVik.SolarTarget.SolarTargetSaveData solarTargetSaveData);
        string ExportCleanPowerDataFileName(string formTitle);
        void OptimalOrientationTool(BradaVik.RoofDesign roofDesign, BradaVik.RoofImage roofImage);
        string SelectRoofImage(System.Collections.Generic.List<string> surveyList);
    }

    /// <summary>
    /// Only None is numbered explicitly, so Equipment through Survey take 1 to 5 in declaration
    /// order, and inserting or reordering members changes their values.
    /// </summary>
    public enum NewDesignPage
    {
        None = 0, Equipment, SolarTarget, Panel, Inverter, Survey
    }
}
