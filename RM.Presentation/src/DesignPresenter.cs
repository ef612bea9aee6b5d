/*
 * Drives the main design window of a solar array layout tool: it takes user actions from an
 * IDesignView, applies them to the report and designs held by an IDesignTask, and pushes the
 * results back to the view. Most edits mark the report dirty, which UpdateFormTitle shows as a
 * trailing asterisk, and then call CalculationThreadStart. Production and heatmap work run on two
 * BackgroundWorkers that never overlap: each start checks both active counters, sets a pending
 * flag when either worker is busy, and the completion handlers chain into whichever job is still
 * pending. UpdateViewFromCurrentState is the common refresh after a report is opened, a design
 * switched or a setting changed, and it ends by restarting the calculation. Report files are
 * opened, saved and exported through view dialogs, and CloseReport offers to save unsaved changes
 * before a report is dropped.
 */
using RM.NonPresenterForms.Options;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.XtraEditors;
using Microsoft.Win32;
using RM.NonPresenterForms;
using RM.NonPresenterForms.QuickStart;
using RM.NonPresenterForms.TraceWizard;
using RM.NonPresenterForms.Validation;
using RM.Evaluation;
using BradaVik;
using BradaVik.Interfaces;
using BradaVik.Report;
using BradaVik.SolarTarget;
using BrinoTra.Controls;
using BrinoTra.EquipmentLists;
using BrinoTra.Forms;
using BrinoTra.Forms.Resources;
using BrinoTra.Plugin.Interfaces;
using BrinoTra.Plugin.Types;
using BrinoTra.Types;
using BrinoTra.Types.ImageProcessing;
using BrinoTra.Types.Serialization;
using BrinoTra.Types.Validation;
using BrinoTra.Types.Interfaces;

namespace RM.Presentation
{
    /// <summary>
    /// Apart from the cached setbacks, worker state and news list, the presenter holds no report
    /// data of its own; designs and the report are always read through _task, so when
    /// ClearReportInView makes the task start a new report, every member sees it at once.
    /// </summary>
    public class DesignPresenter : IWindowedAccess
    {
        #region Private Data Members

        /// <summary>
        /// Started in the constructor. InitializeReport polls IsAlive until the news download ends,
        /// shows any unread news, then sets this field to null.
        /// </summary>
        private Thread _getNews;
        /// <summary>
        /// True only while UpdateViewFromCurrentState writes values into the view. The TiltMode
        /// setter checks it, so a value the view echoes back during that refresh is not treated as
        /// a user change.
        /// </summary>
        private bool _ignoreEvent;
        private readonly IDesignView _view;
        private readonly IDesignTask _task;
        /// <summary>
        /// Default setbacks of 0.5 on each side. UpdateViewFromCurrentState replaces them with the
        /// current design's own setbacks and the RoofSetbacks setter stores new ones; DoLayoutEvent
        /// passes this cached value to the automatic layout.
        /// </summary>
        private RoofSetbacks _roofSetbacks = new RoofSetbacks(.5f, .5f, .5f, .5f);
        /// <summary>
        /// Input for the calculation worker. CalculationThreadStart rebuilds it for each run and
        /// disposes the previous one first; CalculationThreadCompleted reads its design and index
        /// to decide whether the result still belongs to the current design.
        /// </summary>
        private CalculationThreadData _calculationThreadData;
        /// <summary>
        /// Reduced copy of the current design made for the heatmap worker, so the worker does not
        /// read the live design. It is disposed when the heatmap run completes, or before a new
        /// copy is made.
        /// </summary>
        private RoofDesign _heatmapThreadDesignSlimCopy;
        private readonly BackgroundWorker _calculationWorker;
        /// <summary>
        /// Pending-work flag: a calculation request made while either worker is busy only sets
        /// this, and the completion handlers start the run later.
        /// </summary>
        private bool _doAnotherCalculation;
        /// <summary>
        /// Counts running calculations. It and _heatmapThreadActive are tested together before any
        /// start, so at most one of the two workers runs at a time.
        /// </summary>
        private int _calculationThreadActive;
        /// <summary>
        /// Consecutive failed calculations; CalculationThreadCompleted sets the retry limit. Only a
        /// successful run resets it to 0.
        /// </summary>
        private int _calculationErrorRetry;
        private readonly BackgroundWorker _heatmapWorker;
        private bool _doAnotherHeatmap;
        private int _heatmapThreadActive;
        /// <summary>
        /// Result written by the calculation worker and read by CalculationThreadCompleted; null
        /// after a failed run.
        /// </summary>
        private IProductionTask _productionTask;

        private readonly HostPluginManager _hostPluginManager;
        /// <summary>
        /// Counts back-to-back heatmap reruns requested because a run produced no heatmap;
        /// HeatmapThreadCompleted caps it.
        /// </summary>
        private int _heatmapThreadRetries;

        /// <summary>
        /// Set by the splash screen's close callback; the wait loop in InitializeReport polls it.
        /// </summary>
        private bool _splashClosed;

        /// <summary>
        /// Extension that EnsureSpecifiedFileType appends when a chosen save path lacks it; the
        /// filter below is used by every open and save dialog for report files.
        /// </summary>
        private const string ReportFileExtension = ".sprd";
        private const string ReportFileFilter = "PV Studio Files (*.sprd)|*.sprd|All Files (*.*)|*.*";
        #endregion

        #region constructor
        /// <summary>
        /// Convenience constructor that supplies a new DesignTask as the model.
        /// </summary>
        public DesignPresenter(IDesignView view)
            : this(view, new DesignTask())
        {
        }

        /// <summary>
        /// Initializes a new instance of the DesignPresenter class.
        /// </summary>
        public DesignPresenter(IDesignView view, IDesignTask task)
        {
            Logger.LogMessage("[DesignPresenter::Constructor] Starting DesignPresenter");
            UserLookAndFeel.Default.SkinName = UserConfigDb.SkinName;
            _view = view;
            _task = task;
            // The plugin manager receives the task as IProvideReport; the as cast passes null for
            // a task that does not implement that interface.
            _hostPluginManager = new HostPluginManager(_task as IProvideReport);

            // Without a PV plugin the view is told and the constructor stops here: the view
            // settings below, both workers and _getNews stay unset.
            if (!_hostPluginManager.HavePVPlugin)
            {
                _view.PluginsNotFoundExit();
                return;
            }

            // Initial view settings come from the saved user configuration; the target azimuth
            // starts at 180 until a report supplies its own.
            _view.SolarTarget.MeasurementUnits = UserConfigDb.UseMetricUnits ? MeasurementUnits.Meters : MeasurementUnits.Feet;
            _view.SolarTarget.Azimuth = 180;
            _view.ModuleSpacing = UserConfigDb.ModuleSpacing;
            _view.RoofSetbacks = _roofSetbacks;
            // Each worker's DoWork runs the job off the UI thread, and its RunWorkerCompleted
            // handler schedules whatever follow-up is pending; this is how calculation and heatmap
            // runs are chained.
            _calculationWorker = new BackgroundWorker();
            _calculationWorker.DoWork += CalculationThread;
            _calculationWorker.RunWorkerCompleted += CalculationThreadCompleted;
            _heatmapWorker = new BackgroundWorker();
            _heatmapWorker.DoWork += HeatmapThread;
            _heatmapWorker.RunWorkerCompleted += HeatmapThreadCompleted;
            // The current design needs BaseSaveData before the editor is used; this fills it from
            // the view only when it is missing.
            InitBaseSaveDataOnlyIfNull();
            // The update check, the equipment catalogue checks and the news fetch run on their own
            // threads. InitializeReport later waits for _getNews.
            ThreadFactory.CreateThread(GetUpdatesThread).Start();
            ThreadFactory.CreateThread(EquipmentLists.CheckSPFWebsiteForUpdate).Start();
            ThreadFactory.CreateThread(EquipmentV2.CheckSPFWebsiteForUpdate).Start();
            _getNews = ThreadFactory.CreateThread(GetNewsThread);
            _getNews.Start();
            // If Version has not been assigned yet, the title carries no version number until a
            // later title update.
            UpdateFormTitle();
        }

        /// <summary>
        /// Runs on its own thread and hands the last checked version to CheckForUpdates; the
        /// returned flag is not used here.
        /// </summary>
        private static void GetUpdatesThread()
        {
            CheckForUpdates(UpdateChecker.GetLatestVersionChecked());
        }
        #endregion

        #region Updates

        /// <summary>
        /// gets whether updates are disabled
        /// </summary>
        public static bool DisableUpdates
        {
            // Reads the "Disable Updates" value under the application key in HKEY_LOCAL_MACHINE.
            // Only a DWORD that is not 0 disables updates; a missing key, a missing value, any
            // other value kind or a DWORD of 0 leaves them enabled. A DWORD 1 returns true, while
            // a string "1" returns false. The using block closes the key on every return path.
            get
            {
                const string softwareSubKey = @"Software\BrinoTra\PV Studio";
                const string valueName = "Disable Updates";
                using (RegistryKey softwareKey = Registry.LocalMachine.OpenSubKey(softwareSubKey))
                {
                    if (softwareKey != null)
                    {
                        object value = softwareKey.GetValue(valueName);
                        if (value != null)
                        {
                            if (softwareKey.GetValueKind(valueName) == RegistryValueKind.DWord)
                            {
                                int iValue = Convert.ToInt32(value);
                                // Updates are disabled if the value is not 0
                                if (iValue != 0)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// This is a method to check for updates and give the user the option of updating
        /// </summary>
        /// <returns> true if update found and skipped</returns>
        public static bool CheckForUpdates(Version lastCheckedVersion)
        {
            // With updates disabled by the registry, no check is made, no prompt is shown and the
            // version file is not written.
            if (DisableUpdates)
                return false;

            bool unchecked_update_seen = false;
            try
            {
                Version checkedLatestVersion = null;

                UpdateInfo info;
                // UpdateIsAvailable reports whether a newer release exists and fills info; the
                // else branch still reads info when it is filled, so the version seen is recorded
                // even when nothing is newer.
                if (UpdateChecker.UpdateIsAvailable(out info))
                {
                    //check if it is the same as the latest version seen
                    checkedLatestVersion = new Version(info.Version);
                    // The prompt appears only for a version newer than the one recorded last:
                    // after 2.3.0 was offered once, the user is next asked when, for example,
                    // 2.4.0 appears. A null lastCheckedVersion always prompts.
                    if (lastCheckedVersion == null || (checkedLatestVersion > lastCheckedVersion))
                    {
                        // Set before the dialog, so the method returns true for any newly seen
                        // version whatever the user answers.
                        unchecked_update_seen = true;
                        // Give the user the option of updating
                        string comments = info.Comments.Replace('\r', ' ');
                        comments = comments.Replace('\n', ' ');

                        if (XtraMessageBox.Show(string.Format(
                            CultureInfo.CurrentCulture,
                            TextMessages.UpdateMsgFmt, 
                            info.Version, 
                            info.Date,
                            comments),
                            TextMessages.UpdateAvailable,
                            MessageBoxButtons.YesNo,
                            MessageBoxIcon.Question)
                            == DialogResult.Yes)
                            UpdateChecker.GetUpdate(info);
                    }
                }
                else
                {
                    // available version is the same as latest version
                    if (info != null)
                        checkedLatestVersion = new Version(info.Version);
                }

                // The version seen, newer or not, is written to LastUpdateCheck.txt in the
                // application data directory; nothing is written when no version information came
                // back.
                if (checkedLatestVersion != null)
                {
                    // Store the version of the last check in LastUpdateCheck.txt
                    File.WriteAllText(
                        Path.Combine(GeneralHelpers.GetApplicationDataDirectory(),
                        "LastUpdateCheck.txt"),
                        checkedLatestVersion.ToString());
                }

            }
            catch (Exception e)
            {
                // A failure in the check, the dialog or the file write is logged, and the method
                // returns whatever it had set before the failure.
                Logger.LogException("[DesignPresenter::CheckForUpdates]", e);
            }
            return unchecked_update_seen;
        }
        #endregion

        /// <summary>
        /// This method opens a report chosen by the user.
        /// </summary>
        public void OpenReportFromMenu()
        {
            // Passes no path, so OpenReport asks the user for a file.
            OpenReport();
        }        

        #region Report
        /// <summary>
        /// This method opens a report.
        /// </summary>
        private bool OpenReport(string filepath = null)
        {
            //clear current report 
            if (!ClearReportInView())
                return false;
            
            //first ask for the report filename
            if (filepath == null)
            {
                // ClearReportInView has already offered to save and reset the model by this point,
                // so a cancel below leaves an empty report. The dialog starts in the folder of the
                // report that was open, falling back to the last opened report's folder.
                string reportFilename = Path.GetDirectoryName(_task.RoofReport.FullFilepath);

                // if they haven't opened a file yet you can't get the directory of this empty filepath, so grab from the user setting
                if (string.IsNullOrWhiteSpace(reportFilename))
                {
                    reportFilename = Path.GetDirectoryName(UserConfigDb.LastReportPath);
                }

                // Null means the user cancelled the dialog.
                filepath = _view.OpenFileManager(BrinoTra.Types.Resources.TextMessages.OpenReport, reportFilename, "*.sprd", ReportFileFilter);
            }

            if (filepath == null)
            {
                // After a cancel the cleared report has no design name yet; InitNewReport builds a
                // fresh starting report so the window is not left without a design.
                if (CurrentDesignName == null)
                {
                    InitNewReport();
                }

                return false;
            }

            // A path passed in, from the view or from the last-report setting, may no longer
            // exist.
            if (!File.Exists(filepath))
            {
                var message = string.Format("\"{0}\" could not be found.", filepath);
                _view.MessageBoxShow(message, "File Not Found", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                // Since we popped them here with an error, we need to deal with the null file
                if (CurrentDesignName == null)
                {
                    InitNewReport();
                }

                return false;
            }

            bool reportOpened = false;
            RoofReport roofReport = null;
            try
            {
                // The nested try blocks make sure the processing window closes and the cursor is
                // restored even when opening throws or returns early.
                _view.SetWaitCursor();
                _view.OpenProcessingWindow(BrinoTra.Types.Resources.TextMessages.OpeningReportDDD);
                try
                {
                    // Open the report
                    string errorMessage;
                    // On failure the error is shown and a new report is started in place of the
                    // half-loaded one; the outer finally still restores the cursor.
                    if (!_task.OpenReport(filepath, out errorMessage))
                    {
                        _view.MessageBoxShow(
                                "Error opening file: " + errorMessage, "File Read Error", MessageBoxButtons.
                                    OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        InitNewReport();
                        return false;
                    }
                    else
                    {
                        // Remembered so InitializeReport can reopen it at the next start when
                        // OpenLastReport is on, and so the next open dialog starts in its folder.
                        UserConfigDb.LastReportPath = filepath;
                    }

                    //Auto-Adjusted Surveys
                    for(int designIndex = 0; designIndex < _task.RoofDesigns.Length; designIndex++)
                    {
                        // Auto-adjusted surveys are rebuilt for every non-empty design slot right
                        // after loading, before the view is filled.
                        var roofDesign = _task.RoofDesigns[designIndex];
                        if (roofDesign != null)
                        {
                            UpdateAutoAdjustedSurveys(roofDesign, designIndex);
                        }
                    }

                    // Only reached when opening succeeded. Both catch blocks below leave
                    // roofReport null, so the setup after this try is skipped and false is
                    // returned.
                    roofReport = _task.RoofReport;
                }
                catch (WeatherDataNotAvailableException e)
                {
                    //most likely the weather data was not purchased, display a pop up and exit
                    _view.WeatherNotAvailableMessage(e.WmoNumber);
                }
                catch (InvalidReportException)
                {
                    _view.InvalidReportMessage();
                }
                finally
                {
                    _view.CloseProcessingWindow();
                }
            }
            finally
            {
                _view.SetDefaultCursor();
            }

            // reset up the report based on the first available design
            if (roofReport != null)
            {
                //measurement units and azimuth aren't bound to the editor, we have to copy it over from the presenter default values manually
                _view.SolarTarget.MeasurementUnits = MeasurementUnits;
                // Units and azimuth are not bound to the editor, so they are copied from the
                // report and its current design by hand.
                _view.SolarTarget.Azimuth = roofReport.CurrentRoofDesign.AnalysisSettings.Azimuth;

                // A design without save data gets the view's default data; otherwise the editor is
                // initialised from what was loaded.
                if (roofReport.CurrentRoofDesign.BaseSaveData == null)
                    InitBaseSaveDataOnlyIfNull();
                else
                    _view.InitEditorView(roofReport.CurrentRoofDesign.BaseSaveData);

                reportOpened = true;
                // Ends up as the highest index the view accepted, because each accepted design
                // overwrites it; -1 means none were accepted.
                int goodDesign = -1;

                foreach (RoofDesign design in roofReport.RoofDesigns)
                {
                    if (design != null)
                    {
                        // ok to need heatmap generation, we are loading (slow)
                        if (design.SolarTargetSaveData != null)
                            design.SolarTargetSaveData.InitHeatmap = true;

                        // The view returns the index it gave the design, or a negative value when
                        // it did not add it. The bar graph is filled from the stored monthly
                        // energy without recalculating.
                        int designIndex = _view.AddDesign(design.DesignName);
                        if (designIndex >= 0)
                        {
                            UpdateBarGraphAndGrid(design, _view, designIndex);
                            goodDesign = designIndex;
                        }
                    }
                }

                if (goodDesign >= 0)
                {
                    // Sets the index directly rather than through SwitchToNewDesign, then
                    // initialises the editor from that design's data.
                    roofReport.CurrentDesignIndex = goodDesign;
                    _view.InitEditorView(roofReport.CurrentRoofDesign.BaseSaveData);
                }
                else
                {
                    // We don't have a valid design...create it
                    if (_view.AddDesign(InitialDesignName) >= 0)
                    {
                        // With no usable design in the file, a placeholder design is added and the
                        // general data dialog shown; if the user cancels, the report keeps
                        // whatever general data it was loaded with.
                        GeneralReturnData editData;
                        if (_view.ShowGeneralDataToStartReport(roofReport, out editData) == DialogResult.OK)
                        {
                            CopyGeneralDataToReport(roofReport, editData);
                        }
                    }
                }

                // make sure that our transient states are valid for the newly opened report
                double newTilt;
                // Under UseLatitude a stored tilt that differs from the absolute latitude is
                // corrected now; latitude -27.5 with tilt 30 sets the tilt to 27.5.
                if (EnforceUseLatitude(CurrentDesign.AnalysisSettings.WellKnownTiltUse,
                    CurrentDesign.AnalysisSettings.Tilt, roofReport.Location.Latitude, out newTilt))
                {
                    CurrentDesign.AnalysisSettings.Tilt = newTilt;
                }

                for (int productionIndex = 0; productionIndex < roofReport.RoofDesigns.Length; productionIndex++)
                {
                    RoofDesign roofDesign = roofReport.RoofDesigns[productionIndex];
                    if (roofDesign != null)
                    {
                        // Each design's stored production is used to refresh its bars and heatmap;
                        // designs whose AnnualKWH is null are left as they are.
                        IProductionTask productionTask = roofDesign.ProductionTask(productionIndex);
                        if (productionTask.AnnualKWH != null)
                        {
                            UpdateProductionValues(productionTask, roofDesign, _view, productionIndex);
                            roofDesign.CreateHeatmap();
                        }
                    }
                }

                // We may have upgraded...so save out synchronized config
                if (UserConfigDb.DisableModuleLayout != CurrentDesign.DisableModuleLayout)
                    UserConfigDb.DisableModuleLayout = CurrentDesign.DisableModuleLayout;

                // Full refresh, which also starts or queues a production calculation for the
                // current design.
                UpdateViewFromCurrentState();

                // Cleared last because the setup above may have marked the report dirty; a freshly
                // opened file should show no asterisk.
                roofReport.IsDirty = false;
            }

            // Runs on every path that gets this far, so the title names the new file or reflects
            // the reset report.
            UpdateFormTitle();
            return reportOpened;
        }

        private void UpdateFormTitle()
        {
            var version = string.Empty;
            if (Version != null)
                version = string.Format("{0}.{1}.{2}", Version.Major, Version.Minor, Version.Build);

            // Set the form title
            RoofReport roofReport = _task.RoofReport;
            var title = string.Empty;
            var reportTitle = Path.GetFileNameWithoutExtension(roofReport.FullFilepath);

            title = string.Format("{0} {1}", "PV Design Studio", version);
            if (!string.IsNullOrWhiteSpace(reportTitle))
                title = string.Format("{0} [{1}]", title, reportTitle);
            if (roofReport.IsDirty)
                title = string.Format("{0} *", title);
            // Checked on every title update, so Register's closing title update shows at once
            // whether the install is licensed.
            if (!ValidInstall.IsValidInstall(new ValidatorFactory()))
                title = string.Format("{0} (Unlicensed Evaluation Mode)", title);

            _view.SetTitle(title);
        }

        public RectangleF WorkspaceBoundsInCm
        {
            get
            {
                return _task.RoofReport.WorkspaceboundsInCm;
            }

            // Setting the bounds marks the report dirty, which also rebuilds the title.
            set
            {
                _task.RoofReport.WorkspaceboundsInCm = value;
                ReportIsDirty = true;
            }
        }

        #endregion Report

        #region Production Calculation

        /// <summary>
        /// Entry point after any change that affects production. When neither worker runs, it
        /// starts the calculation worker and sets _doAnotherHeatmap so a heatmap follows when the
        /// calculation completes. When either worker is busy it only sets _doAnotherCalculation,
        /// and the running worker's completion handler calls back here.
        /// </summary>
        public void CalculationThreadStart()
        {
            if ((_calculationThreadActive == 0) && (_heatmapThreadActive == 0))
            {
                _doAnotherHeatmap = true;
                // Cleared because this call serves any request that was pending.
                _doAnotherCalculation = false;
                RoofReport roofReport = _task.RoofReport;
                bool backToHeatmap = false;

                // Check if its data is valid, because modules are irrelevant.
                if (!CurrentDesign.DisableModuleLayout)
                {
                    // With module layout on, a calculation needs target save data, at least one
                    // survey on the target and among the active surveys, at least one module and
                    // at least one inverter.
                    SolarTargetSaveData solarTargetSaveData =
                        roofReport.CurrentRoofDesign.SolarTargetSaveData;
                    // We're done if there aren't any modules, surveys, or production isn't valid
                    if (solarTargetSaveData == null)
                        return;

                    int surveyCount = solarTargetSaveData.SurveyLocations.Count;
                    PanelLocation[] panelLocations = solarTargetSaveData.ClonedPanelLocations;

                    if (_task.ActiveSurveys == null ||
                        surveyCount == 0 ||
                        _task.ActiveSurveys.Count == 0 ||
                        panelLocations == null ||
                        panelLocations.Length == 0 ||
                        !CurrentDesign.AllInverters.Any())
                    {
                        // Nothing to simulate: the month bars are set to twelve zeros, the heatmap
                        // is still refreshed for the surveys on the target, and the active counter
                        // is never incremented.
                        var monthlyEnergy = new double[12];
                        UpdateDesignStatus(_view, CurrentDesign);
                        _view.SetMonthlyProduction(CurrentDesignIndex, monthlyEnergy);
                        HeatmapThreadStart();
                        //this is to update annual kwh value
                        _view.RefreshEquipmentDetail();
                        return;
                    }
                }

                bool taskStartSuccessful = false;
                try
                {
                    // Counted as active before the worker starts; CalculationThreadCompleted
                    // decrements it.
                    _calculationThreadActive++;

                    // Run the calculation in a thread
                    if (!CurrentDesign.DisableModuleLayout)
                    {
                        // Both counters were 0 on entry, so no run is using the previous input and
                        // it can be disposed before the next one is built.
                        if (_calculationThreadData != null)
                            _calculationThreadData.Dispose();

                        // Snapshot of the current design and its index, taken on the UI thread for
                        // the worker to use.
                        _calculationThreadData = new CalculationThreadDataTarget(CurrentDesignIndex, CurrentDesign);

                        // If fail, it's because we don't have valid data.
                        if (_calculationThreadData != null)
                        {
                            taskStartSuccessful = true;
                            _calculationWorker.RunWorkerAsync();
                        }
                        else
                        {
                            backToHeatmap = true;
                            Logger.LogError("[DesignPresenter::CalculationThreadStart] calculation thread data is null...start heatmap");
                        }
                    }
                    else
                    {
                        if (_calculationThreadData != null)
                            _calculationThreadData.Dispose();
                        // Without module layout the non-target input is used and the worker starts
                        // at once; the finally block below leaves this path alone because its
                        // condition reads a design with module layout disabled.
                        _calculationThreadData = new CalculationThreadDataNonTarget(CurrentDesignIndex, CurrentDesign);
                        _calculationWorker.RunWorkerAsync();
                    }
                }
                finally
                {
                    // Reads the design from the new input when there is one, otherwise the current
                    // design; the counter is rolled back only for designs with module layout whose
                    // start flag was not set.
                    if (!(_calculationThreadData == null ? CurrentDesign : _calculationThreadData.RoofDesign).DisableModuleLayout)
                    {
                        if (!taskStartSuccessful)
                        {
                            // Undoes the increment above, because no worker will run to decrement
                            // it.
                            _calculationThreadActive--;
                            if (backToHeatmap)
                            {
                                HeatmapThreadStart();
                                //this is to update annual kwh value
                                _view.RefreshEquipmentDetail();
                            }
                            else
                            {
                                // Try to grab another calc argument again.
                                _doAnotherCalculation = true;
                            }
                        }
                    }
                }
            }
            else
            {
                // Busy: the request is remembered and the running worker's completion handler
                // starts it.
                _doAnotherCalculation = true;
            }
        }

        /// <summary>
        /// Runs on a worker thread. The whole production simulation happens inside the
        /// ProductionTarget or ProductionNonTarget constructor. Exceptions are logged rather than
        /// rethrown, and _productionTask is then null.
        /// </summary>
        private void CalculationThread(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Cleared on the worker thread, so a request made while this run is in progress
                // sets it again and the completion handler starts another run.
                _doAnotherCalculation = false;

                if (_calculationThreadData.RoofDesign.DisableModuleLayout)
                    _productionTask = new ProductionNonTarget(
                        _calculationThreadData as CalculationThreadDataNonTarget);
                else
                    _productionTask = new ProductionTarget(
                        _calculationThreadData as CalculationThreadDataTarget);
            }
            catch (Exception exception)
            {
                Logger.LogException(string.Format("[DesignPresenter::CalculationThread] {0}", exception.Message), exception);
                // A null result tells CalculationThreadCompleted the run failed.
                _productionTask = null;
            }
        }

        private void CalculationThreadCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // A run counts as successful only when it produced a task with an annual total.
                if (_productionTask != null && _productionTask.AnnualKWH != null)
                {
                    _calculationErrorRetry = 0;
                    // The result is applied only if the user is still on the same design slot
                    // holding the same design; after a switch it is dropped, and the new design's
                    // own run supplies its values.
                    if ((_calculationThreadData.RoofDesignIndex == CurrentDesignIndex) &&
                        _calculationThreadData.RoofDesign.Equals(CurrentDesign))
                    {
                        UpdateProductionValues(_productionTask, CurrentDesign, _view, CurrentDesignIndex);
                    }
                }
                else
                {
                    var monthlyEnergy = new double[12];
                    UpdateDesignStatus(_view, CurrentDesign);
                    _view.SetMonthlyProduction(CurrentDesignIndex, monthlyEnergy);
                    // The counter is tested and then incremented, so values 0, 1 and 2 retry and
                    // the fourth failure in a row stops retrying. It is not reset on stopping, so
                    // later failures do not retry until a successful run sets it back to 0.
                    if (_calculationErrorRetry++ < 3)
                    {
                        Logger.LogError("[DesignPresenter::CalculationThreadCompleted] Calculation error...retry.");
                        _doAnotherCalculation = true;
                    }
                }
            }
            finally
            {
                // Decremented before the follow-ups, so the next start call finds the counter at
                // 0.
                _calculationThreadActive--;

                // A pending calculation comes first, then the heatmap requested by
                // CalculationThreadStart; only when neither is pending are the status and
                // equipment panel refreshed.
                if (_doAnotherCalculation)
                {
                    CalculationThreadStart();
                }
                else if (_doAnotherHeatmap)
                {
                    HeatmapThreadStart();
                }
                else
                {
                    UpdateDesignStatus(_view, CurrentDesign);
                    _view.RefreshEquipmentDetail();
                }
            }
        }

        /// <summary>
        /// Copies one design's production into its MonthlyEnergy and AnnualKWH and redraws its
        /// bars. Months that the design's WindowedAccess excludes stay 0, so a window covering four
        /// months leaves eight zeros; a month inside the window without a value throws.
        /// </summary>
        private static void UpdateProductionValues(IProductionTask productionTask, RoofDesign roofDesign, IDesignView view, int designIndex)
        {
            if (productionTask.AnnualKWH != null)
            {
                var monthlyEnergy = new double[12];
                for (int i = 0; i < 12; i++)
                {
                    if (roofDesign.WindowedAccess.IsInRange((Month)i))
                    {
                        double? monthKwh = productionTask.MonthlyKWH((Month)i);
                        if (monthKwh != null)
                            monthlyEnergy[i] = (double)monthKwh;
                        else
                            throw new Exception("unsupported type");
                    }
                    else
                        monthlyEnergy[i] = 0;
                }

                double annualKWH = (double)productionTask.AnnualKWH;
                roofDesign.MonthlyEnergy = monthlyEnergy;
                roofDesign.AnnualKWH = annualKWH;
                UpdateBarGraphAndGrid(roofDesign, view, designIndex);
            }
        }

        /// <summary>
        /// Pushes a design's stored MonthlyEnergy to the chart at the given design index; no
        /// calculation is done.
        /// </summary>
        private static void UpdateBarGraphAndGrid(RoofDesign roofDesign, IDesignView view, int designIndex)
        {
            // Retrieve the monthly energy
            var monthlyEnergy = roofDesign.MonthlyEnergy;
            UpdateDesignStatus(view, roofDesign);

            view.SetMonthlyProduction(designIndex, monthlyEnergy);
        }

        /// <summary>
        /// Shows the status only when the design exists and belongs to a report; a null design is
        /// ignored.
        /// </summary>
        private static void UpdateDesignStatus(IDesignView view, RoofDesign roofDesign)
        {
            if (roofDesign != null && roofDesign.Report != null)
            {
                view.ShowCurrentStatus();
            }
        }
        #endregion Production Calculation

        #region Heat Map Calculator

        /// <summary>
        /// Starts a heatmap run for the current design, or records it as pending when either worker
        /// is busy.
        /// </summary>
        private void HeatmapThreadStart()
        {
            // Cleared first so the early return below does not leave an old request behind.
            _doAnotherHeatmap = false;

            var solarTargetSaveData = _task.RoofReport.CurrentRoofDesign.SolarTargetSaveData;
            // No surveys on the target means no heatmap: the view's heatmap is cleared and no
            // worker starts.
            if (solarTargetSaveData == null || solarTargetSaveData.SurveyLocations.Count == 0)
            {
                _view.Heatmap = null;
                return;
            }
            if ((_heatmapThreadActive == 0) && (_calculationThreadActive == 0))
            {
                bool taskStartSuccessful = false;
                try
                {
                    // Counted as active before starting; HeatmapThreadCompleted decrements it.
                    _heatmapThreadActive++;
                    taskStartSuccessful = true;
                    // Run the heatmap calculation in another thread
                    if (_heatmapThreadDesignSlimCopy != null)
                    {
                        // A copy left from an earlier run is disposed before a new one is made;
                        // HeatmapThreadCompleted normally has already done this.
                        _heatmapThreadDesignSlimCopy.Dispose();
                        _heatmapThreadDesignSlimCopy = null;
                    }

                    _heatmapThreadDesignSlimCopy = CurrentDesign.CreateSlimCopyForHeatmapThread();
                    _heatmapWorker.RunWorkerAsync();
                }
                finally
                {
                    if (!taskStartSuccessful)
                    {
                        _heatmapThreadActive--;
                        // Try to grab the task again
                        _doAnotherHeatmap = true;
                    }
                }
            }
            else
            {
                _doAnotherHeatmap = true;
            }
        }

        private void HeatmapThread(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Cleared on the worker thread, so a request that arrives during this run sets it
                // again.
                _doAnotherHeatmap = false;
                Heatmap result = _heatmapThreadDesignSlimCopy.CreateHeatmap();
                // Assigned from the worker; a null result asks for another run, which
                // HeatmapThreadCompleted limits.
                _view.Heatmap = result;
                if (result == null)
                    _doAnotherHeatmap = true;
            }
            catch (Exception exception)
            {
                // Errors are logged, not rethrown, so the completion handler still runs and
                // disposes the copy.
                Logger.LogException("[DesignPresenter::HeatmapThread]", exception);
            }
        }

        private void HeatmapThreadCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            _heatmapThreadActive--;
            if (_heatmapThreadDesignSlimCopy != null)
            {
                _heatmapThreadDesignSlimCopy.Dispose();
                _heatmapThreadDesignSlimCopy = null;
            }
            // A pending calculation takes precedence; CalculationThreadStart will request a
            // heatmap again after it.
            if (_doAnotherCalculation)
            {
                CalculationThreadStart();
                return;
            }
            if (_doAnotherHeatmap)
            {
                // Tested and then incremented: counts 0 to 3 rerun, so at most four reruns in a
                // row; the fifth pending request falls through and the count is reset below.
                if (_heatmapThreadRetries++ < 4)
                {
                    HeatmapThreadStart();
                    return;
                }
            }

            // else all done simulating, clear the retry count
            _heatmapThreadRetries = 0;

            UpdateDesignStatus(_view, CurrentDesign);
            //this is to update annual kwh value
            _view.RefreshEquipmentDetail();
            _view.SolarTarget.Refresh();

            // Turn off the max brightness sunpath option
            var saveData = _task.RoofReport.CurrentRoofDesign.SolarTargetSaveData;
            // After a completed run the design no longer needs the forced initial heatmap, so
            // SwitchToNewDesign will not wait for one when this design is opened again.
            if (saveData != null)
                saveData.InitHeatmap = false;
        }
        #endregion Heat Map Calculator

        #region Solar Target

        public MeasurementUnits MeasurementUnits
        {
            get
            {
                // With no report, falls back to the user's saved unit preference.
                if (_task.RoofReport != null)
                    return _task.RoofReport.MeasurementUnits;
                else
                    return UserConfigDb.UseMetricUnits ? MeasurementUnits.Meters : MeasurementUnits.Feet;
            }

            set
            {
                if (_task.RoofReport != null)
                {
                    _task.RoofReport.MeasurementUnits = value;
                    // Converts the target data of every design, not only the current one, so all
                    // designs stay in the report's units before the heatmap and view are
                    // refreshed.
                    ConvertCopiedDesignUnits(value);
                    HeatmapThreadStart();
                    UpdateViewFromCurrentState();
                }

                // Saved as the user default even when no report is open.
                UserConfigDb.UseMetricUnits = (value == MeasurementUnits.Meters);
            }
        }

        private void ConvertCopiedDesignUnits(MeasurementUnits newUnits)
        {
            foreach (var roofDesign in _task.RoofDesigns)
            {
                if (roofDesign != null && roofDesign.SolarTargetSaveData != null)
                {
                    roofDesign.SolarTargetSaveData.ConvertToUnits(newUnits);
                }
            }
        }

        #endregion Solar Target

        #region Target Details

        /// <summary>
        /// This method changes your surveys.
        /// </summary>
        public void SurveyChanged(TargetChangeType changeType, string surveyLocationKey)
        {
            // Loaded events come from filling the target, not from user edits, so neither the
            // auto-adjusted surveys nor the calculation are touched.
            if (changeType == TargetChangeType.Loaded)
            {
                return;
            }
            // Auto-adjusted surveys depend on where the single survey sits, so they are rebuilt
            // for every other change, including a move.
            UpdateAutoAdjustedSurveys(CurrentDesign, CurrentDesignIndex);

            bool doCalculationThreadStart = false;
            switch (changeType)
            {
                case TargetChangeType.Move:
                    ReportIsDirty = true;
                    doCalculationThreadStart = true;
                    break;
                case TargetChangeType.Add:
                    // The survey manager lists only surveys not placed on the target (see
                    // UpdateSurveyManager), so placing a survey removes it from the list and
                    // deleting it from the target lists it again.
                    if (!string.IsNullOrEmpty(surveyLocationKey))
                    {
                        _view.SurveyManagerDelete(surveyLocationKey);
                        ReportIsDirty = true;
                        doCalculationThreadStart = true;
                    }
                    break;
                case TargetChangeType.Delete:
                    if (!string.IsNullOrEmpty(surveyLocationKey))
                    {
                        _view.SurveyManagerAdd(surveyLocationKey);
                        ReportIsDirty = true;
                        doCalculationThreadStart = true;
                    }
                    break;
            }

            if (doCalculationThreadStart)
                CalculationThreadStart();
        }

        /// <summary>
        /// This method changes your panels.
        /// </summary>
        public void PanelChanged(TargetChangeType changeType, PanelLocation[] changedPanels)
        {
            // Lets queued UI messages run before the wait cursor shows; the delete loop also pumps
            // messages after each module so the window keeps responding during large deletions.
            Application.DoEvents();
            _view.SetWaitCursor();
            if (changedPanels != null)
            {
                RoofReport roofReport = _task.RoofReport;
                switch (changeType)
                {
                    case TargetChangeType.Add:
                        // Add the panel
                        foreach (PanelLocation panelLocation in changedPanels)
                        {
                            _task.AddPanel(panelLocation);
                        }
                        // Update inverter information
                        UpdateInverterView(roofReport);
                        // We're dirty
                        ReportIsDirty = true;
                        break;
                    case TargetChangeType.Delete:
                        // Remove the panel
                        foreach (PanelLocation panelLocation in changedPanels)
                        {
                            roofReport.CurrentRoofDesign.RemoveModule(panelLocation.PanelGuid);
                            Application.DoEvents();
                        }
                        // Update inverter info
                        UpdateInverterView(roofReport);
                        // We're dirty
                        ReportIsDirty = true;
                        break;
                    case TargetChangeType.Move:
                        // We're dirty
                        ReportIsDirty = true;
                        break;
                    case TargetChangeType.Loaded:
                        break;
                }
                // Reads the report's flag, so a Loaded change also starts a calculation when the
                // report was already dirty before this call.
                if (ReportIsDirty)
                    CalculationThreadStart();
            }

            //regardless of whether there are changed panels, update the system size in the bottom left
            BaseEquipment equipment = CurrentDesign.BaseEquipment;
            // Runs even for a null panel array, so the system size label always shows the design's
            // current module count with the template's STC rating.
            int moduleCount = equipment.GetModuleCount();
            _view.UpdateSystemSizeLabel(moduleCount, equipment.PanelTemplate.STCRating);
            Application.DoEvents();
            _view.SetDefaultCursor();
        }

        /// <summary>
        /// Writes the orientation straight to the current design's equipment collection.
        /// </summary>
        public void PortraitOrientation(bool state)
        {
            int currentDesignIndex = _task.RoofReport.CurrentDesignIndex;
            _task.RoofDesigns[currentDesignIndex].EquipmentCollection.PortraitOrientation = state;
        }

        /// <summary>
        /// Gets the current design index.
        /// </summary>
        /// <value>The current design index.</value>
        public int CurrentDesignIndex
        {
            get
            {
                return _task.RoofReport.CurrentDesignIndex;
            }

            set
            {
                // Setting the index already in use does nothing; a different index switches
                // designs and runs the full refresh, which restarts the calculation.
                if (value != _task.RoofReport.CurrentDesignIndex)
                {
                    SwitchToNewDesign(value);
                    UpdateViewFromCurrentState();
                }
            }
        }

        /// <summary>
        /// Gets the current design.
        /// </summary>
        public RoofDesign CurrentDesign { get { return _task.RoofDesigns[_task.RoofReport.CurrentDesignIndex]; } }

        /// <summary>
        /// Empty design slots are ignored; renaming an existing design marks the report dirty.
        /// </summary>
        public void SetDesignName(int index, string designName)
        {
            var design = _task.RoofDesigns[index];
            if (design != null)
            {
                design.DesignName = designName;
                ReportIsDirty = true;
            }
        }

        /// <summary>
        /// Never returns null: one placeholder for an empty slot and another for a design without a
        /// name.
        /// </summary>
        public string DesignName(int index)
        {
            var design = _task.RoofDesigns[index];
            if (design == null)
                return "<unknown design>";
            else
                return (string.IsNullOrEmpty(design.DesignName)) ? "<no name>" : design.DesignName;
        }

        /// <summary>
        /// Gets or sets the name of the current design.
        /// </summary>
        /// <value>The name of the current design.</value>
        private string CurrentDesignName
        {
            get
            {
                int currentDesignIndex = _task.RoofReport.CurrentDesignIndex;
                return _task.RoofDesigns[currentDesignIndex].DesignName;
            }

            // Setting marks the report dirty, so callers that assign the placeholder name, such as
            // InitNewReport and AddDesign, set the flag afterwards to the value they need.
            set
            {
                int currentDesignIndex = _task.RoofReport.CurrentDesignIndex;
                _task.RoofDesigns[currentDesignIndex].DesignName = value;
                ReportIsDirty = true;
            }
        }

        /// <summary>
        /// This method selects a new design.
        /// </summary>
        private void SwitchToNewDesign(int newIndex)
        {
            RoofReport roofReport = _task.RoofReport;
            if (roofReport != null)
            {
                // Clear the solar target
                _view.ClearSolarTarget();

                // Load the specified design
                // Will load even if selected design is currently empty
                roofReport.SwitchOrCreateNewDesign(newIndex);

                // Do the following as the editor depends on a valid design.
                if (CurrentDesign.BaseSaveData == null)
                    CurrentDesign.BaseSaveData = _view.BaseSaveData;
                // The editor must be initialised from the new design's data before anything is
                // drawn; a new slot first receives the view's default save data.
                _view.InitEditorView(CurrentDesign.BaseSaveData);

                // The cast gives null for designs without module layout, which skips the
                // synchronous heatmap.
                var solarTargetSaveData = CurrentDesign.BaseSaveData as SolarTargetSaveData;
                // Check for only one usage of sunpath with max brightness to generate Heatmap once!
                // This is required as only the user can do it from GUI.
                // we are going to force on the first design heatmap so 
                // we have to do this synchronously...here
                if (solarTargetSaveData != null && solarTargetSaveData.InitHeatmap)
                {
                    // The dirty flag is captured before and restored after, so generating the
                    // heatmap during a switch does not by itself mark the report as changed.
                    bool initializeState = _task.RoofReport.IsDirty;
                    // If a calculation is already running, the heatmap is only queued, the counter
                    // stays 0 and the wait loop below ends at once.
                    HeatmapThreadStart();

                    // Waits on the UI thread in 100 ms steps, pumping messages so the worker's
                    // completion handler, which decrements the counter, can run.
                    while (_heatmapThreadActive != 0)
                    {
                        Thread.Sleep(100);
                        Application.DoEvents();
                    }
                    _task.RoofReport.IsDirty = initializeState;

                }
            }
        }

        /// <summary>
        /// This method deletes a design.
        /// </summary>
        public void DeleteDesign(int indexToDelete)
        {
            RoofReport roofReport = _task.RoofReport;
            if (roofReport != null)
            {
                // Marked dirty first, so when the current design is the one deleted, NewReport's
                // close step offers to save, and the whole report is replaced by a new one rather
                // than only that design removed.
                ReportIsDirty = true;
                if (CurrentDesignIndex != indexToDelete)
                {
                    roofReport.DeleteDesign(indexToDelete);
                    UpdateViewFromCurrentState();
                }
                else
                {
                    NewReport();
                }
            }
        }

        public int SwitchToPrevDesign()
        {
            // Returns -1 when there is no other non-empty design, and then nothing changes.
            int prevDesignIndex = FindPrevousIndex;

            if (prevDesignIndex != -1)
            {
                SwitchToNewDesign(prevDesignIndex);
                UpdateViewFromCurrentState();
            }
            return prevDesignIndex;
        }

        private int FindPrevousIndex
        {
            get
            {
                // Walks backwards from the current slot, wrapping from 0 to the last slot and
                // skipping empty ones. With 5 slots, current slot 1, slot 0 empty and slot 4
                // filled, it steps to 0, wraps to 4 and returns 4. Arriving back at the current
                // slot returns -1, as does a current index outside the array.
                int currentDesignIndex = CurrentDesignIndex;
                int maxDesignIndex = _task.RoofReport.RoofDesigns.Length;

                if ((currentDesignIndex >= 0) && (currentDesignIndex < maxDesignIndex))
                {
                    int prevDesignIndex = currentDesignIndex;
                    do
                    {
                        prevDesignIndex--;

                        if (prevDesignIndex < 0)
                            prevDesignIndex = maxDesignIndex - 1;

                        if (prevDesignIndex == currentDesignIndex)
                            return -1;

                    } while (_task.RoofReport.RoofDesigns[prevDesignIndex] == null);

                    return prevDesignIndex;
                }

                return -1;
            }
        }

        /// <summary>
        /// This method reinitializes fields from the logical model to keep up.
        /// </summary>
        private void UpdateViewFromCurrentState()
        {
            // The finally clears the guard even if a refresh step throws, so TiltMode changes are
            // not ignored afterwards.
            _ignoreEvent = true;
            try
            {
                RoofReport roofReport = _task.RoofReport;
                _view.DisableModuleLayout = CurrentDesign.DisableModuleLayout;
                _view.DrawDimensions = UserConfigDb.DrawDimensions;
                _view.SolarTarget.MeasurementUnits = MeasurementUnits;
                _view.SolarTarget.Azimuth = roofReport.CurrentRoofDesign.AnalysisSettings.Azimuth;
                // The equipment list follows the report's CSI choice: CSI when set, otherwise V2.
                _view.EquipmentType = roofReport.UseCSI ? EquipmentType.CSI : EquipmentType.V2;
                _view.UseCSI = roofReport.UseCSI;
                _view.CombineDesignOutput = roofReport.CombineDesignOutput;
                _view.AutoAdjustableImagesCheckBox = roofReport.CurrentRoofDesign.AutoAdjustSurvey;
                // Historical usage is passed as null while designs are combined in the output, and
                // as the customer's history otherwise.
                _view.HistoricalUsage = roofReport.CombineDesignOutput
                    ? null : roofReport.CustomerInfo.HistoricalUsage;

                // Update Survey Manager
                UpdateSurveyManager();

                // Update Inverter Info
                UpdateInverterView(roofReport);

                // Set the design's name and index
                _view.SetDesignName(roofReport.CurrentDesignIndex, CurrentDesignName);

                // Update the equipment detail UI
                _view.RefreshEquipmentDetail();

                // Update module's shape
                if (CurrentDesign.PanelCharacteristics != null)
                    _view.UpdatePanelPortraitControl();

                // Update location data in the roof report summary part of the project detail
                _view.UpdateLocationData(roofReport, MeasurementUnits);

                // Setbacks, spacing and stringing apply only with module layout; the cached
                // _roofSetbacks is replaced here so later automatic layouts use this design's
                // setbacks.
                if (!CurrentDesign.DisableModuleLayout)
                {
                    if (CurrentDesign.SolarTargetSaveData != null)
                    {
                        _roofSetbacks = CurrentDesign.SolarTargetSaveData.RoofSetbacks;
                        _view.RoofSetbacks = _roofSetbacks;
                        _view.ModuleSpacing =
                            CurrentDesign.SolarTargetSaveData.ModuleSpacing;
                    }

                    // Update Inverter String Info.
                    _view.StringsPerInverter =
                        CurrentDesign.EquipmentCollection.StringsPerInverter;
                    _view.ModulesPerString =
                        CurrentDesign.EquipmentCollection.ModulesPerString;
                }
                _view.RefreshFromPresenter();

                UpdateBarGraphAndGrid(CurrentDesign, _view, CurrentDesignIndex);
                UpdateFormTitle();
                // Every full refresh ends by starting or queueing a production calculation for the
                // current design.
                CalculationThreadStart();
            }
            finally
            {
                _ignoreEvent = false;
            }
        }

        /// <summary>
        /// Rebuilds the list from scratch with the report's surveys that the current design does
        /// not use, so surveys on the target never appear in it.
        /// </summary>
        private void UpdateSurveyManager()
        {
            _view.SurveyManagerClear();
            IDictionary<string, RoofImage> activeSurveys = CurrentDesign.ActiveSurveys;
            foreach (var surveyName in _task.RoofReport.Surveys)
            {
                if (!activeSurveys.ContainsKey(surveyName.Key))
                {
                    _view.SurveyManagerAdd(surveyName.Key);
                }
            }
            UpdateAdjustableImageSelector();
        }

        public double TiltAngle
        {
            // The getter has a side effect: under UseLatitude a tilt that differs from the
            // absolute latitude by more than 0.000001 is overwritten, and the report marked dirty,
            // before it is returned.
            get
            {
                RoofReport roofReport = _task.RoofReport;
                double newTilt;
                if (EnforceUseLatitude(CurrentDesign.AnalysisSettings.WellKnownTiltUse,
                    CurrentDesign.AnalysisSettings.Tilt, roofReport.Location.Latitude, out newTilt))
                {
                    ReportIsDirty = true;
                    CurrentDesign.AnalysisSettings.Tilt = newTilt;
                }
                return CurrentDesign.AnalysisSettings.Tilt;
            }
            // Under UseLatitude the entered value is replaced by the absolute latitude, so 35
            // becomes 41.2 at latitude 41.2, and the view refreshes to show it; otherwise the
            // value is kept. Either way the result is saved as the user's default tilt and a
            // calculation starts.
            set
            {
                RoofReport roofReport = _task.RoofReport;
                ReportIsDirty = true;
                UserConfiguration config = UserConfiguration.GetSingleton();
                double newTilt;
                if (EnforceUseLatitude(CurrentDesign.AnalysisSettings.WellKnownTiltUse,
                    value, roofReport.Location.Latitude,
                    out newTilt))
                {
                    config.TiltAngle = newTilt;
                    CurrentDesign.AnalysisSettings.Tilt = newTilt;
                    // Do this here so the change shows up immediately
                    _view.RefreshFromPresenter();
                }
                else
                {
                    config.TiltAngle = value;
                    CurrentDesign.AnalysisSettings.Tilt = value;
                }
                config.Save();
                CalculationThreadStart();
            }
        }

        public WellKnownTiltUse WellKnownTiltUse
        {
            get
            {
                return CurrentDesign.AnalysisSettings.WellKnownTiltUse;
            }
            // Saves the choice as the user default. Only a switch to UseLatitude with a tilt that
            // does not already match the absolute latitude changes the tilt and starts a
            // calculation.
            set
            {
                RoofReport roofReport = _task.RoofReport;
                roofReport.IsDirty = true;
                CurrentDesign.AnalysisSettings.WellKnownTiltUse = value;
                UserConfiguration config = UserConfiguration.GetSingleton();
                config.WellKnownTiltUse = value;
                double newTilt;
                if (CurrentDesign.AnalysisSettings.WellKnownTiltUse == WellKnownTiltUse.UseLatitude &&
                   EnforceUseLatitude(CurrentDesign.AnalysisSettings.WellKnownTiltUse, CurrentDesign.AnalysisSettings.Tilt, roofReport.Location.Latitude,
                       out newTilt))
                {
                    config.TiltAngle = newTilt;
                    CurrentDesign.AnalysisSettings.Tilt = newTilt;
                    // Do this here so the change shows up immediately
                    _view.RefreshFromPresenter();
                    CalculationThreadStart();
                }
                config.Save();
            }
        }

        public TiltMode TiltMode
        {
            get { return CurrentDesign.AnalysisSettings.TiltMode; }
            set
            {
                // Ignored while UpdateViewFromCurrentState writes to the view, so loading a design
                // neither dirties the report nor rewrites the user default.
                if (!_ignoreEvent)
                {
                    ReportIsDirty = true;
                    CurrentDesign.AnalysisSettings.TiltMode = value;
                    CalculationThreadStart();
                    UserConfiguration config = UserConfiguration.GetSingleton();
                    config.TiltMode = value;
                    config.Save();
                }
            }
        }

        public double Azimuth
        {
            get { return CurrentDesign.AnalysisSettings.Azimuth; }
            // The value goes to the design, the drawn solar target and the user defaults, and a
            // calculation starts.
            set
            {
                ReportIsDirty = true;
                CurrentDesign.AnalysisSettings.Azimuth = value;
                _view.SolarTarget.Azimuth = value;
                _view.SolarTarget.Refresh();
                CalculationThreadStart();
                UserConfiguration config = UserConfiguration.GetSingleton();
                config.Azimuth = value;
                config.Save();
            }
        }

        public DeclinationData DeclinationData
        {
            get { return _task.RoofReport.DeclinationData; }
        }
        #endregion Target Details

        #region InverterDetail

        /// <summary>
        /// The calculation starts before the inverter view is rebuilt; both work from the report
        /// after the move.
        /// </summary>
        public void MoveToNewInverterString(InverterString inverterString, IEnumerable<PanelLocation> selectedPanels)
        {
            RoofReport roofReport = _task.RoofReport;
            if (roofReport != null)
            {
                ReportIsDirty = true;
                roofReport.MoveToNewInverterString(inverterString, selectedPanels);
                CalculationThreadStart();
                UpdateInverterView(roofReport);
            }
        }

        /// <summary>
        /// GetInvertersToDisplay fills the display data first, so the inverter list and the panel
        /// detail both show the multi-design figures.
        /// </summary>
        private void UpdateInverterView(RoofReport roofReport)
        {
            var invertersToDisplay = GetInvertersToDisplay(roofReport);
            _view.UpdateInverterList(invertersToDisplay.ToArray());
            _view.UpdatePanelDetailInverters(invertersToDisplay, roofReport.InverterStringList);
            _view.InvalidateEditor();
        }

        /// <summary>
        /// Get the inverters to display with updated tooltips
        /// </summary>
        private List<InverterCharacteristics> GetInvertersToDisplay(RoofReport roofReport)
        {
            // Each inverter of the current design gets fresh display data; for a multi-design
            // inverter each string also gets the count of its modules that are not in the current
            // design. A string of 10 modules with 6 found here shows 4 in other designs.
            // DesignCount is the length of the design array, empty slots included.
            var inverterCharacteristics = roofReport.CurrentRoofDesign.AllInverters;
            foreach (var inverter in inverterCharacteristics)
            {
                var displayData = new InverterDisplayData();
                bool isMultiDesignInverter = IsMultiDesignInverter(inverter.Guid);
                displayData.MultiDesignInverter = isMultiDesignInverter;
                inverter.InverterDisplayData = displayData;
                foreach (var inverterString in inverter.InverterStrings)
                {
                    if (isMultiDesignInverter)
                    {
                        int modulesInString = inverterString.ModulesInString.Count;
                        int designCount = roofReport.RoofDesigns.Length;
                        int foundModuleCount = 0;
                        foreach (Guid moduleGuid in inverterString.ModulesInString)
                        {
                            if (roofReport.CurrentRoofDesign.EquipmentCollection.GetModule(moduleGuid) != null)
                                foundModuleCount++;
                        }
                        int modulesInOtherDesigns = modulesInString - foundModuleCount;
                        displayData = new InverterDisplayData();
                        displayData.MultiDesignInverter = true;
                        displayData.DesignCount = designCount;
                        displayData.ModulesInOtherDesigns = modulesInOtherDesigns;
                        inverterString.InverterDisplayData = displayData;
                    }
                    else
                    {
                        // Strings of ordinary inverters have their display data cleared.
                        inverterString.InverterDisplayData = null;
                    }
                }
            }
            return inverterCharacteristics;
        }

        public void InverterInformationRequest(Guid panelGuid, out int inverterId, out int inverterStringId)
        {
            InverterInformationRequest(CurrentDesignIndex, panelGuid, out inverterId, out inverterStringId);
        }

        /// <summary>
        /// An empty design slot gives -1 for both ids; otherwise the design's equipment reports the
        /// module's display indexes.
        /// </summary>
        public void InverterInformationRequest(int designIndex, Guid panelGuid, out int inverterId, out int inverterStringId)
        {
            var roofDesign = _task.RoofReport.RoofDesigns[designIndex];
            if (roofDesign != null)
            {
                roofDesign.EquipmentCollection.GetModuleDisplayIndexes(panelGuid, out inverterId, out inverterStringId);
            }
            else
            {
                inverterId = -1;
                inverterStringId = -1;
            }
        }

        #endregion

        #region Survey Information

        /// <summary>
        /// Looks the key up among the active surveys, then the report's surveys, then the current
        /// design's auto-adjusted surveys, using the first match. The composite image is cloned, so
        /// the caller gets its own image; the unshaded percent is computed over the design's
        /// WindowedAccess. An unknown key returns null and 0.
        /// </summary>
        public Image GetSurveyImageAndUnshadedPercent(string surveyLocationKey, out double unshadedPercent)
        {
            Image image = null;
            unshadedPercent = 0;
            RoofImage roofImage = null;
            RoofDesign roofDesign = _task.RoofReport.CurrentRoofDesign;
            //default key
            if (_task.ActiveSurveys.ContainsKey(surveyLocationKey))
                roofImage = _task.ActiveSurveys[surveyLocationKey];
            //report
            else if (_task.RoofReport.Surveys.ContainsKey(surveyLocationKey))
                roofImage = _task.RoofReport.Surveys[surveyLocationKey];
            else
            {
                //auto-adjusted
                foreach (var asd in roofDesign.AutoAdjustedSurveys)
                {
                    if (asd.Key.Equals(surveyLocationKey))
                    {
                        roofImage = asd.RoofImage;
                        break;
                    }
                }
            }

            if (roofImage != null)
            {
                image = (Image)roofImage.CompositeImage.GetImage().Clone();
                unshadedPercent = roofImage.UnshadedPercent(roofDesign.WindowedAccess);
            }

            return image;
        }

        #endregion Survey Information

        #region Layout

        public void ChangeAllPanelCharacteristics(PanelCharacteristics panelCharacteristics)
        {
            CurrentDesign.ChangeAllModuleCharacteristics(panelCharacteristics);
            // Modules on the view are resized to the new panel size in the report's units before
            // the view refresh and the calculation.
            _view.ResizeAllModules(ModuleSizeInCm);
            _view.RefreshFromPresenter();
            ReportIsDirty = true;
            ReportIsDirty = true;
            CalculationThreadStart();
        }

        public ModuleType ModuleType
        {
            get
            {
                return CurrentDesign.ModuleType;
            }
            set
            {
                CurrentDesign.ModuleType = value;
                CalculationThreadStart();
                ReportIsDirty = true;
            }
        }

        private SizeF ModuleSizeInCm
        {
            // Uses the panel's feet dimensions when the report is in feet and its meter dimensions
            // otherwise.
            get
            {
                if (MeasurementUnits == MeasurementUnits.Feet)
                    return new SizeF((float)CurrentDesign.PanelCharacteristics.WidthFeet, (float)CurrentDesign.PanelCharacteristics.HeightFeet);
                else
                    return new SizeF((float)CurrentDesign.PanelCharacteristics.WidthMeters, (float)CurrentDesign.PanelCharacteristics.HeightMeters);
            }
        }
        #endregion Layout

        #region Copy

        public void CopyDesign(int sourceIndex)
        {
            RoofReport roofReport = _task.RoofReport;
            if (roofReport != null)
            {
                // AddDesign creates an empty design and switches to it, or returns -1 at the
                // design limit; the source is then copied into that new slot.
                var destinationIndex = AddDesign();
                if (sourceIndex >= 0 && destinationIndex >= 0)
                {
                    var copyDesign = roofReport.CopyDesign(sourceIndex, destinationIndex);
                    if (copyDesign != null)
                    {
                        // A null copy means nothing was copied, and the new empty design stays
                        // current.
                        _view.InitEditorView(copyDesign);
                        UpdateViewFromCurrentState();
                    }
                }
            }
        }

        #endregion Copy

        /// <summary>
        /// This method closes a form.
        /// </summary>
        public bool OnFormClosing()
        {
            // False tells the caller to cancel closing, which happens when the user cancels the
            // save prompt or the save does not complete.
            return CloseReport();
        }

        #region Report
        /// <summary>
        /// This method closes the report and starts over.
        /// </summary>
        private bool CloseReport()
        {
            // Close the current report
            // Don't create a new report...just clear it
            var roofReport = _task.RoofReport;
            // Cancel, or a Yes whose save does not happen, aborts the close and leaves the report
            // untouched. Otherwise Yes and No both go on to clear the file paths.
            if (roofReport.IsDirty)
            {
                var message = string.Format("You have an unsaved report.{0}{0}Would you like to save it?", Environment.NewLine);

                DialogResult result = _view.MessageBoxShow(message, "Unsaved Report",
                        MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button3);

                if (result == DialogResult.Cancel || (result == DialogResult.Yes && !SaveReport()))
                {
                    return false;
                }
            }
            //wipe out the filepath information
            roofReport.FullFilepath = string.Empty;
            // Clearing the paths detaches the model from its files, so the next save asks for a
            // name and exports propose new locations; the model data itself is only reset by
            // ClearReportInView.
            roofReport.FullPDFPath = string.Empty;
            roofReport.FullCSVPath = string.Empty;
            roofReport.IsDirty = false;
            UpdateFormTitle();
            return true;
        }

        private void HandleSplashClose(object sender, EventArgs events)
        {
            _splashClosed = true;
        }

        /// <summary>
        /// InitReport works on the  initial screen
        /// </summary>
        public void InitializeReport()
        {
            //make sure that form is not dirty at start time
            var config = UserConfiguration.GetSingleton();
            // Uses the RoofReport property, which also builds the plugin page list on first
            // access.
            RoofReport.IsDirty = false;

            #region Setup splash (if requested)

            // Show the splash screen
            if (config.ShowSplash)
            {
                using (var splash = new Splash())
                {
                    splash.OnClose = HandleSplashClose;

                    _splashClosed = false;
                    splash.Show();

                    //don't wait too long
                    int splashLength = 0;
                    // Waits for the splash to close, pumping messages once a second; after ten
                    // one-second passes it stops waiting, so startup is held for about ten seconds
                    // at most.
                    while (!_splashClosed)
                    {
                        Application.DoEvents();
                        Thread.Sleep(1000);
                        splashLength++;
                        if (splashLength > 9)
                            break;
                    }
                }
            }
            #endregion Setup splash

            var quickStart = UserConfigDb.QuickStartOnStartup;
            var openLastReport = UserConfigDb.ReadBool("OpenLastReport", false);
            // True means a report is already in place, opened or made through the quick start
            // form, so no blank report is built below.
            var doNewReport = false;

            // A report handed to the view takes priority over quick start and reopening the last
            // report; it is cleared so it is opened only once.
            if (_view.ReportToOpen != null)
            {
                var sprdFilename = _view.ReportToOpen;
                _view.ReportToOpen = null;

                doNewReport = OpenReport(sprdFilename);
            }
            else if (quickStart)
            {
                //show quick start window
                var quickStartForm = new QuickStartForm(InitNewReport, OpenReportFromMenu);
                // The form gets InitNewReport and OpenReportFromMenu as callbacks; an OK result
                // skips the InitNewReport call below.
                DialogResult designType = quickStartForm.ShowDialog();

                if (designType == DialogResult.OK)
                {
                    doNewReport = true;
                }
            }
            else if (openLastReport)
            {
                var filePath = UserConfigDb.LastReportPath;
                if (!string.IsNullOrEmpty(filePath))
                {
                    doNewReport = OpenReport(filePath);
                }
            }

            if (!doNewReport)
                InitNewReport();
            // Waits on the UI thread for the news thread started in the constructor, pumping
            // messages every 200 ms, then shows any unread news.
            while (_getNews.IsAlive)
            {
                Application.DoEvents();
                Thread.Sleep(200);
            }
            DisplayNews();
            _getNews = null;
        }

        /// <summary>
        /// This method creates a new new report.
        /// </summary>
        private void InitNewReport()
        {
            // Prepares the current design slot of the freshly cleared report: placeholder name,
            // the user's last module-layout choice and the default module size.
            var roofReport = _task.RoofReport;
            CurrentDesignName = InitialDesignName;
            _view.SetDesignName(0, CurrentDesignName);
            // Set disable module layout from last user setting. This is set true if user
            // insists that they do not want modules.
            CurrentDesign.DisableModuleLayout = UserConfigDb.DisableModuleLayout;

            // Set the module's initial size
            if (CurrentDesign.PanelCharacteristics != null)
                _view.SetDefaultModuleDimensions(ModuleSizeInCm);
            // Ask for general information
            var dataProvided = false;
            GeneralReturnData editData;
            // The general data dialog supplies location and customer details; a cancel falls back
            // to defaults built from the location the report already holds.
            if (_view.ShowGeneralDataToStartReport(roofReport, out editData) == DialogResult.OK)
            {
                dataProvided = true;
                CopyGeneralDataToReport(roofReport, editData);
            }
            else
            {
                // Initialize default report info
                InitializeReportData(roofReport);
            }

            // create the new design
            _view.AddDesign(CurrentDesignName);
            UpdateViewFromCurrentState();


            //the name is not considered entry data
            ReportIsDirty = dataProvided;
        }
        
        private void CopyGeneralDataToReport(RoofReport roofReport, GeneralReturnData data)
        {
            var location = data.CodedLocation;
            InitBaseSaveDataOnlyIfNull();
            roofReport.Location = location;
            roofReport.Notes = data.Notes;
            roofReport.Title = data.ReportName;
            roofReport.ReportDate = data.ReportDate;
            roofReport.CustomerInfo = data.CustomerInfo;
            roofReport.GridFrequency = data.GridFrequency;
            roofReport.AcOutputVoltage = data.UtilityVoltage;
            roofReport.ElectricCost = (double)data.UtilityCost;
            // The distance is recorded only when a weather station was chosen; otherwise it is 0
            // and the station is cleared.
            if (data.WeatherStation != null)
            {
                var miles = location.MilesFrom(data.WeatherStation);
                roofReport.MilesFromSite = miles;
                roofReport.WeatherStation = data.WeatherStation;
            }
            else
            {
                roofReport.MilesFromSite = 0;
                roofReport.WeatherStation = null;
            }
            roofReport.WeatherDataSource = data.WeatherDataSource;
            roofReport.UserProvidedDailyWeatherData =
                data.UserProvidedDailyWeatherData;
            roofReport.UserProvidedDataDescription =
                data.UserProvidedDataDescription;
            roofReport.ExtremeTemperatures = data.ExtremeTemperatures;
            roofReport.UseCSI = data.UseCSI;
            roofReport.CSIReportData = data.CSIReportData;

            var userSettings = UserConfiguration.GetSingleton();
            double newTilt;
            // The design's tilt comes from the user settings, corrected to the absolute latitude
            // first under UseLatitude; the correction is also kept in the settings saved at the
            // end.
            if (EnforceUseLatitude(userSettings.WellKnownTiltUse, userSettings.TiltAngle, location.Latitude,
                out newTilt))
            {
                // So we can copy the right value into the roof report below
                userSettings.TiltAngle = newTilt;
            }
            CurrentDesign.AnalysisSettings.Tilt = userSettings.TiltAngle;
            CurrentDesign.AnalysisSettings.WellKnownTiltUse = userSettings.WellKnownTiltUse;
            // Add declination data
            var declinationData = Geomag70.GetDeclination(DateTime.Now,
                                            location.Latitude, location.Longitude);
            // Magnetic declination is computed for the site at the current date and time.
            roofReport.DeclinationData = declinationData;
            roofReport.ReportType = data.ReportType;
            userSettings.ReportType = data.ReportType.InvariantTypeName;
            // A latitude of exactly 0 counts as the Northern Hemisphere, because the test is >= 0.
            roofReport.TemplateInfo = new TemplateInfo(TemplateIdentity.None,
                                                       (location.Latitude >= 0)
                                                           ? Hemisphere.Northern
                                                           : Hemisphere.Southern,
                                                       Purpose.SolarIndustry);
            // The site becomes the user's default location.
            userSettings.DefaultLatitude = location.Latitude;
            userSettings.DefaultLongitude = location.Longitude;
            userSettings.Save();
        }

        /// <summary>
        /// Returns true only under UseLatitude when the tilt differs from the absolute latitude by
        /// more than 0.000001, with that angle in newAngle. Latitude -33.9 with tilt 30 gives true
        /// and 33.9; tilt 33.9 gives false. For any other tilt use newAngle is 0 and the result
        /// false.
        /// </summary>
        private static bool EnforceUseLatitude(WellKnownTiltUse wellKnownTiltUse, double tiltAngle, double latitude, out double newAngle)
        {
            newAngle = 0;
            // If using the latitude, force it to be the value. Needs to be done here because copying from
            // the location happens well after the fact and often the location data is uninitialized.
            if (wellKnownTiltUse == WellKnownTiltUse.UseLatitude)
            {
                newAngle = Math.Abs(latitude);
                if (Math.Abs(tiltAngle - newAngle) > .000001)
                {
                    return true;
                }
            }
            return false;
        }

        // InitReport starts up a new report
        private void InitializeReportData(RoofReport roofReport)
        {
            // Builds default report data from the location and weather station already in the
            // report, then saves the location as the user's default.
            var weatherStation = roofReport.WeatherStation;
            var location = roofReport.Location;
            var miles = location.MilesFrom(weatherStation);

            InitBaseSaveDataOnlyIfNull();
            roofReport.Notes = string.Empty;
            roofReport.Title = string.Empty;
            roofReport.MilesFromSite = miles;
            // Add declination data
            var declinationData = Geomag70.GetDeclination(DateTime.Now,
                                                location.Latitude, location.Longitude);
            roofReport.DeclinationData = declinationData;
            //default to PV report
            roofReport.ReportType = new ReportType("PV");
            roofReport.TemplateInfo = new TemplateInfo(TemplateIdentity.None,
                                                       (location.Latitude >= 0)
                                                           ? Hemisphere.Northern
                                                           : Hemisphere.Southern,
                                                       Purpose.SolarIndustry);
            var config = UserConfiguration.GetSingleton();
            config.DefaultLatitude = location.Latitude;
            config.DefaultLongitude = location.Longitude;
            config.Save();
        }

        // This addes a new design.
        public int AddDesign()
        {
            // Both a negative next index and any index at or above MaxDesignCount are refused:
            // with a limit of 6 and slots 0 to 5 in use, the next index 6 is refused and the limit
            // is shown.
            var roofReport = _task.RoofReport;
            // Increment design index
            var usedIndex = roofReport.GetNextAvailableDesignIndex;

            var maxDesignCount = UserConfigDb.MaxDesignCount;
            if (usedIndex >= maxDesignCount)
            {
                usedIndex = -1;
            }

            if (usedIndex < 0)
            {
                var message = string.Format("A report cannot have more than {0} designs.", maxDesignCount);
                _view.MessageBoxShow(message, "Design Limit", MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                return usedIndex;
            }

            // Create a new design in the logical model
            SwitchToNewDesign(usedIndex);
            // The new slot became current in SwitchToNewDesign, so the placeholder name goes to
            // the new design.
            CurrentDesignName = InitialDesignName;
            _view.AddDesign(CurrentDesignName);
            ReportIsDirty = true;
            
            UpdateViewFromCurrentState();
            // The switch above made the new slot current, so this returns its index.
            return CurrentDesignIndex;
        }

        /// <summary>
        /// The localized prompt text wrapped in square brackets.
        /// </summary>
        public static string InitialDesignName { get { return string.Format("[{0}]", BrinoTra.Types.Resources.TextMessages.EnterDesignName); } }
        #endregion Report

        #region Survey Manager

        public void SurveyManagerDelete(string key)
        {
            // A survey used by another design needs confirmation, because the deletion removes it
            // from the whole report.
            var other = _task.RoofReport.SurveyReferencedInAnyDesign(key);

            var doDelete = true;
            if (other)
            {
                DialogResult answer = _view.MessageBoxShow("This survey is also referenced in another design. Do you want to completely remove this survey from the report?", "Delete Confirmation",
                        MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                if (answer != DialogResult.OK)
                {
                    doDelete = false;
                }
            }

            if (doDelete)
            {
                // The list entry is removed only when the report actually deleted the survey.
                if (_task.RoofReport.SurveyManagerDelete(key))
                {
                    _view.SurveyManagerDelete(key);
                }
                UpdateAdjustableImageSelector();
                UpdateFormTitle();
            }
        }
        public void SurveyManagerCopy(string key)
        {
            if (!string.IsNullOrWhiteSpace(key))
            {
                // Prefixes "copy of " until the key is unused: for key Roof the candidates are
                // "copy of Roof", "copy of copy of Roof" and so on. After eleven taken names in a
                // row the loop gives up and nothing is copied.
                string copyKey = "copy of " + key;
                var currentSurvey = _task.RoofReport.Surveys[key];
                var unique = false;
                var retry = 0;

                while (!unique)
                {
                    if (_task.RoofReport.Surveys.ContainsKey(copyKey))
                    {
                        copyKey = "copy of " + copyKey;
                        retry++;
                        if (retry > 10)
                        {
                            break;
                        }
                        continue;
                    }
                    unique = true;
                }

                if (unique)
                {
                    // The clone takes the new key; the source survey keeps its own.
                    var newSurvey = (RoofImage)currentSurvey.Clone();
                    newSurvey.Key = copyKey;
                    // Don't need to worry about this bailing
                    _task.RoofReport.Surveys.Add(newSurvey.Key, newSurvey);
                    ReportIsDirty = true;
                    _view.SurveyManagerAdd(copyKey);
                }
            }
        }

        public void SurveyManagerEdit(string key)
        {
            // if value is empty then a new suvey and not an edit
            if (!string.IsNullOrEmpty(key))
            {
                if (_task.RoofReport.SurveyReferencedInAnyDesign(key))
                {
                    DialogResult answer = _view.MessageBoxShow("This image is also used in other designs and any changes made here will also affect those designs. Do you want to continue?", "Other Designs",
                        MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                    if (answer != DialogResult.OK)
                    {
                        return;
                    }
                }

                var currentSurvey = _task.RoofReport.Surveys[key];

                try
                {
                    // The dialog edits a clone while the original is flagged as being edited; on
                    // cancel the original stays as it was and the clone is disposed.
                    var editedSurvey = (RoofImage)currentSurvey.Clone();
                    currentSurvey.EditingInProgress = true;
                    var csdForm = new CreateTraceForm(editedSurvey);
                    var dialogResult = csdForm.ShowDialog();
                    currentSurvey.EditingInProgress = false;
                    editedSurvey.EditingInProgress = false;
                    if (dialogResult == DialogResult.OK)
                    {
                        var taskSurvey = _task.RoofReport.Surveys[key];
                        // On OK the old survey is disposed and replaced under the clone's key,
                        // which the dialog may have changed, and the designs' references are
                        // renamed from the old key to the new one.
                        if (_task.RoofReport.Surveys.Remove(key))
                        {
                            taskSurvey.Dispose();
                            _task.RoofReport.Surveys.Add(editedSurvey.Key, editedSurvey);
                            _view.SurveyManagerDelete(key);
                            _view.SurveyManagerAdd(editedSurvey.Key);

                            _task.RoofReport.UpdateSurveyReferences(key, editedSurvey.Key);
                        }
                        ReportIsDirty = true;
                    }
                    else
                    {
                        editedSurvey.Dispose();
                    }
                }
                catch (InvalidReportException exception)
                {
                    Logger.LogException("DesignPresenter::EditTrace", exception);
                }

                // Runs on every path, including after a logged InvalidReportException.
                UpdateAdjustableImageSelector();
            }
        }

        public void SurveyManagerAdd()
        {
            var roofImage = CreateANewTrace();
            if (roofImage != null)
            {
                // The report returns the key it stored the survey under, or an empty value when it
                // did not add it, in which case the new survey is disposed.
                var surveyManagerAdd = _task.RoofReport.SurveyManagerAdd(roofImage);
                if (!string.IsNullOrEmpty(surveyManagerAdd))
                {
                    _view.SurveyManagerAdd(surveyManagerAdd);
                    UpdateAdjustableImageSelector();
                    UpdateFormTitle();
                }
                else
                {
                    Logger.LogError("SurveyManagerAdd Failed on key: {0}", roofImage.Key);
                    roofImage.Dispose();
                }
            }
        }

        private void UpdateAdjustableImageSelector()
        {
            // Enables the auto-adjust option only when the report has an adjustable image.
            if (RoofReport.HasAdjustableImage)
                _view.EnableAdjustableImages(true);
            else
                _view.EnableAdjustableImages(false);
        }

        /// <summary>
        /// The flag is stored on the current design; the adjusted surveys are rebuilt, then the
        /// full refresh updates the survey list and restarts the calculation.
        /// </summary>
        public void SurveyManagerAutoAdjust(bool adjust)
        {
            //update the report
            RoofReport.CurrentRoofDesign.AutoAdjustSurvey = adjust;
            //update the designs
            UpdateAutoAdjustedSurveys(CurrentDesign, CurrentDesignIndex);

            //refresh survey manager
            UpdateViewFromCurrentState();
            UpdateFormTitle();
        }

        /// <summary>
        /// Creates Automatically Adjusted Surveys
        /// </summary>
        /// <param name="roofDesign"></param>
        /// <param name="roofDesignIndex"></param>
        private void UpdateAutoAdjustedSurveys(RoofDesign roofDesign, int roofDesignIndex)
        {
            if (!roofDesign.DisableModuleLayout)
            {
                bool updateHmap = false;

                // Clear out all auto adjusted surveys
                if (roofDesign.AutoAdjustedSurveys.Any() || roofDesign.SolarTargetSaveData.AutoAdjustedSurveys.Any())
                {
                    // Existing adjusted surveys are cleared from the design and its target data
                    // before any are rebuilt; the view's heatmap is dropped because it was based
                    // on them.
                    roofDesign.AutoAdjustedSurveysClear();
                    roofDesign.SolarTargetSaveData.AutoAdjustedSurveys.Clear();
                    _view.Heatmap = null;
                    updateHmap = true;
                }

                // If we have more than 1 survey on the solar target, the auto adjusted surveys should not be created.
                // If the report doesn't have adjustable image, there is nothing to do.
                // If the user doesn't want to update the images, there is nothing to do.
                if (RoofReport.HasAdjustableImage && roofDesign.AutoAdjustSurvey)
                {
                    var surveyLocations = roofDesign.SolarTargetSaveData.SurveyLocations;
                    // Only one survey is on the target
                    if (surveyLocations.Count == 1)
                    {
                        // Grab the survey's point
                        PointF surveyLocation = PointF.Empty;
                        string baseName = null;
                        foreach (var surveyPair in surveyLocations)
                        {
                            surveyLocation = surveyPair.Value;
                            baseName = surveyPair.Key;
                            break;
                        }

                        if (!string.IsNullOrWhiteSpace(baseName))
                        {
                            // Every corner except the nearest gets an adjusted survey built from
                            // the single survey. With the survey at (1,1) and corners (0,0),
                            // (10,0), (10,10), (0,10), corner (0,0) is skipped and three surveys
                            // are made. Corners within 0.00001 of the smallest distance are all
                            // skipped, so a survey at the centre of a square gets none.
                            var cornerPoints = roofDesign.SolarTargetSaveData.CornerPoints.ToArray();
                            var smallestDistance = Double.MaxValue;
                            var cornerDistances = new double[cornerPoints.Length];
                            // Find which corner is closest
                            for (int i = 0; i < cornerPoints.Length; i++)
                            {
                                var distance = GeneralHelpers.DistanceBetweenPoints(cornerPoints[i].Point, surveyLocation);
                                cornerDistances[i] = distance;
                                smallestDistance = Math.Min(smallestDistance, distance);
                            }

                            // Load the corners and store them in the auto adjusted surveys
                            for (int i = 0; i < cornerPoints.Length; i++)
                            {
                                if (Math.Abs(smallestDistance - cornerDistances[i]) > .00001)
                                {
                                    // A new input snapshot is built for each corner; a corner
                                    // whose snapshot is not Valid gets no survey.
                                    var ctdt = new CalculationThreadDataTarget(roofDesignIndex, roofDesign);
                                    if (ctdt.Valid)
                                    {
                                        var roofImage = AdjustedSurveyHelper
                                            .CreateAdjustedSurvey(RoofReport, cornerPoints[i].Point, ctdt);
                                        if (roofImage != null)
                                            roofDesign.AutoAdjustedSurveyAdd(baseName, cornerPoints[i].Point, roofImage);
                                    }
                                }
                            }
                        }
                    }

                    // Update solar target (because we can move them)
                    var adjustedSurveys = roofDesign.AutoAdjustedSurveys;
                    if (adjustedSurveys.Any())
                        updateHmap = true;

                    // Numbering starts at 1 and carries across all adjusted surveys, giving keys
                    // such as South-adjusted-1 and South-adjusted-2 for a base survey named South.
                    int surveyNumber = 1;
                    foreach (AdjustedSurveyData surveyData in adjustedSurveys)
                    {
                        string key = CreateAdjustedSurveyKey(surveyData.BaseName, ref surveyNumber);
                        surveyData.Key = key;
                        roofDesign.SolarTargetSaveData.AutoAdjustedSurveys.Add(key,
                                                                                surveyData.Location);
                    }
                }

                // The heatmap is restarted when anything was cleared or created.
                if (updateHmap)
                {
                    HeatmapThreadStart();
                }
            }
        }

        /// <summary>
        /// Advances id until "&lt;base&gt;-adjusted-&lt;id&gt;" is neither a report survey key nor
        /// a key already given to an adjusted survey of the current design. id is passed by
        /// reference and incremented after each try, so the next call starts after the last number
        /// tried: if South-adjusted-1 is a report survey, the key is South-adjusted-2 and id
        /// becomes 3.
        /// </summary>
        private string CreateAdjustedSurveyKey(string baseName, ref int id)
        {
            string key;
            while (true)
            {
                key = string.Format("{0}-adjusted-{1}", baseName, id++);
                if (!RoofReport.Surveys.ContainsKey(key))
                {
                    bool ok = true;

                    foreach (AdjustedSurveyData surveyData in RoofReport.CurrentRoofDesign.AutoAdjustedSurveys)
                    {
                        // Entries not yet given a key are skipped.
                        if (!string.IsNullOrWhiteSpace(surveyData.Key))
                        {
                            if (surveyData.Key.Equals(key))
                            {
                                ok = false;
                                break;
                            }
                        }
                    }
                    if (ok)
                    {
                        break;
                    }
                }
            }
            return key;
        }

        /// <summary>
        /// Called when clicking on the "new trace "button
        /// </summary>
        /// <returns></returns>
        private RoofImage CreateANewTrace()
        {
            // The chosen image is disposed when the using block ends, after the trace dialog has
            // produced its RoofImage; a cancel or a logged InvalidReportException returns null.
            ChosenImage imagefile = ChooseImage(null);
            if (imagefile != null)
            {
                using (imagefile)
                {
                    try
                    {
                        var createTrace = new CreateTraceForm(_task.RoofReport, imagefile);
                        if (createTrace.ShowDialog() == DialogResult.OK)
                        {
                            return createTrace.RoofImage;
                        }
                    }
                    catch (InvalidReportException e)
                    {
                        Logger.LogException("DesignTask::CreateNewTrace", e);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// This method chooses an image for the designer to create a trace.
        /// </summary>
        /// <param name="oldImageIdentity"></param>
        private ChosenImage ChooseImage(string oldImageIdentity)
        {
            ChosenImage chosenImage = null;
            // Licensed installs use the full image provider with sky image processing; otherwise
            // the evaluation provider is used and no sky processing is done.
            if (ValidInstall.IsValidInstall(new ValidatorFactory()))
            {
                var td = new ImageProvider();
                // Select the image
                if (!td.SelectImage(oldImageIdentity))
                    return null;

                try
                {
                    _view.SetWaitCursor();
                    // if this is indeed a sky image, process it with the wait cursor and processing window shown
                    if (LanlevioImage.IsSkyFullRes(td.ImageName))
                    {
                        try
                        {
                            _view.OpenProcessingWindow("Processing image");
                            //the sky fullres file needs to be processed
                            using (var lanlevioImage = new LanlevioImage())
                            {
                                var latitude = CurrentDesign.Location.Latitude;

                                // The sky image is initialised for the design's latitude and
                                // converted from fisheye to rectilinear; both images are disposed
                                // when the using blocks end, right after ChosenImage is built from
                                // them. If initialising fails, the plain fisheye path below is
                                // used.
                                if (lanlevioImage.Initialize(td.ImageName, latitude))
                                {
                                    using (var displayImage = lanlevioImage.Image)
                                    using (var image = Rectilinear.FisheyeToRectilinear(displayImage, latitude, Lanlevio.ElevationFactors))
                                    {
                                        chosenImage = new ChosenImage(image, displayImage, ImageType.Lanlevio, td.ImageName);
                                    }
                                }
                            }
                        }
                        finally
                        {
                            _view.CloseProcessingWindow();
                        }
                    }

                    if (chosenImage == null)
                    {
                        //this is a non-sky image, or the sky image could not be processed
                        chosenImage = new ChosenImage(td.ChosenImage, null, ImageType.Fisheye, td.ImageName);
                    }
                }
                finally
                {
                    _view.SetDefaultCursor();
                }

                return chosenImage;
            }
            else
            {
                RM.Evaluation.IImageProvider provider = new EvalImageProvider();
                if (provider.SelectImage(oldImageIdentity))
                    return new ChosenImage(provider.ChosenImage, null, ImageType.Fisheye, provider.ImageName);
            }
            return null;
        }
        #endregion Survey Manager

        /// <summary>
        /// Method to update roof setbacks, irregular roofs and wizard
        /// </summary>
        public ModuleLayoutData DoLayoutEvent(ModuleLayout layoutType, ModuleSpacing moduleSpacing, int moduleCount, int maxRows, double maxKWp)
        {
            //store 
            UserConfigDb.ModuleSpacing = moduleSpacing;
            // Spacing is saved both as the user default and on the current design's target data.
            RoofReport.CurrentRoofDesign.SolarTargetSaveData.ModuleSpacing = moduleSpacing;

            var workspaceboundsInCm = WorkspaceBoundsInCm;
            var boxWidth = workspaceboundsInCm.Width;
            var boxHeight = workspaceboundsInCm.Height;
            // The box takes the full workspace size, so left and top come out as 0; a 1200 by 800
            // workspace gives the box (0, 0, 1200, 800).
            var boxLeft = (workspaceboundsInCm.Width - boxWidth) / 2f;
            var boxTop = (workspaceboundsInCm.Height - boxHeight) / 2f;

            if (boxLeft < 0f)
            {
                boxLeft = 0f;
                boxWidth = workspaceboundsInCm.Width;
            }
            if (boxTop < 0f)
            {
                boxTop = 0f;
                boxHeight = workspaceboundsInCm.Height;
            }

            var boundingBox = new RectangleF(boxLeft, boxTop, boxWidth, boxHeight);

            switch (layoutType)
            {
                case ModuleLayout.Optimized:
                    //set moduleCount to negative so that it fills the workspace
                    moduleCount = -1;
                    break;
                case ModuleLayout.MaxkWp:
                    // Converts kWp to a module count using the template's STC rating in watts,
                    // truncated: 6.6 kWp with 325 W modules gives 6600 / 325 = 20.3, so 20
                    // modules.
                    moduleCount = (int)((maxKWp * 1000) / CurrentDesign.BaseEquipment.PanelTemplate.STCRating);
                    break;
                case ModuleLayout.MaxModuleCount:
                    //this is already set
                    break;
            }

            // Negative counts, including the -1 set for Optimized, are passed on as 0.
            if (moduleCount < 0)
                moduleCount = 0;

            // Layout uses the cached _roofSetbacks, and the report is marked dirty whatever the
            // result.
            var layoutResult = _view.AutoLayoutModules(moduleSpacing, _roofSetbacks, boundingBox, moduleCount, maxRows);
                        
            ReportIsDirty = true;
            return layoutResult;
        }

        /// <summary>
        /// Method for subscribe Roofsetback event
        /// </summary>
        public RoofSetbacks RoofSetbacks
        {
            // Stores the setbacks in the cache used by DoLayoutEvent and on the current design's
            // target data, then redraws the target.
            set
            {
                _roofSetbacks = value;
                _task.RoofReport.CurrentRoofDesign.SolarTargetSaveData.RoofSetbacks = _roofSetbacks;
                _view.SolarTarget.Refresh();
                ReportIsDirty = true;
            }
        }

        /// <summary>
        /// Method to change location from designer
        /// </summary>
        public void ChangeLocationEvent()
        {
            RoofReport roofReport = _task.RoofReport;
            GeneralReturnData editData;
            // On OK the new location is copied in and the full refresh recalculates the current
            // design; the other designs are refreshed from their production task on the UI thread,
            // without the worker.
            if (_view.ShowGeneralDataToStartReport(roofReport, out editData) == DialogResult.OK)
            {
                CopyGeneralDataToReport(roofReport, editData);
                UpdateViewFromCurrentState();

                for (int i = 0; i < roofReport.RoofDesigns.Length; i++)
                {
                    if (i != CurrentDesignIndex)
                    {
                        var roofDesign = roofReport.RoofDesigns[i];
                        if (roofDesign != null)
                        {
                            IProductionTask productionTask = roofDesign.ProductionTask(i);
                            if (productionTask.AnnualKWH != null)
                            {
                                UpdateProductionValues(productionTask, roofDesign, _view, i);
                                roofDesign.CreateHeatmap();
                            }
                        }
                    }
                }
            }
        }

        public void NewReport()
        {
            if (ClearReportInView())
            {
                InitNewReport();
            }
        }

        private bool ClearReportInView()
        {
            // Runs only after CloseReport agreed: the view is emptied, the task starts a new
            // report model and the inverter panels are rebuilt for it.
            if (CloseReport())
            {
                _view.Clear();
                _task.InitializeReport();
                UpdateInverterView(_task.RoofReport);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Ensures an the file type is exactly what we want
        /// </summary>
        /// <param name="path"></param>
        /// <param name="type"></param>
        public string EnsureSpecifiedFileType(string path, string type)
        {
            // Appends a bare extension such as .sprd unless the path already ends with it,
            // ignoring case: plan becomes plan.sprd, plan.SPRD stays, plan.txt becomes
            // plan.txt.sprd. A type without a leading dot, or with a second dot, leaves the path
            // unchanged; a null path returns null.
            if (path != null)
            {
                var returnPath = path;
                // Only a type given as a bare extension is enforced
                if (type.LastIndexOf('.') == 0)
                {
                    var extension = Path.GetExtension(path);
                    // If there is no extension, the extension, add it
                    if (extension != null)
                    {
                        var givenExtension = extension.ToUpperInvariant();
                        var requiredExtension = type.ToUpperInvariant();
                        if (!givenExtension.Equals(requiredExtension))
                        {
                            returnPath = path + type.ToLowerInvariant();
                        }
                    }
                    else
                    {
                        returnPath = path + type.ToLowerInvariant();
                    }
                }

                return returnPath;
            }
            return null;
        }

        public bool SaveReport()
        {
            // A report with no file on disk yet, or whose file is gone, is handled as Save As.
            var filepath = _task.RoofReport.FullFilepath;

            // if the filepath is blank or invalid, they need to do a save as (save the first time).
            if (!File.Exists(filepath))
            {
                var message = TextMessages.SaveReport;
                filepath = _view.SaveFileManager(message, filepath, "*.sprd", ReportFileFilter);
                if (filepath != null)
                {
                    filepath = EnsureSpecifiedFileType(filepath, ReportFileExtension);
                }
            }

            var doSave = false;
            // The loop repeats until the save succeeds, the user declines to pick another name, or
            // the file dialog is cancelled. The method returns whether the report was saved.
            while (!doSave)
            {
                // An empty path, from a cancelled dialog, ends the loop without saving.
                if (!string.IsNullOrEmpty(filepath))
                {
                    string errorMessage;
                    if (SaveReport(filepath, out errorMessage))
                    {
                        ReportIsDirty = false;
                        doSave = true;
                    }
                    else
                    {
                        var message = String.Format("Error Writing the File: {0}{1}{1} Would you like to save the file under another name?", errorMessage, Environment.NewLine);
                        if (_view.MessageBoxShow(message, "File Write Error", MessageBoxButtons.YesNo,
                            MessageBoxIcon.Error, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                        {
                            var refilepath = TextMessages.SaveReport;
                            // User decided they want to save it

                            // grab the previous directory and start there when they get the screen
                            filepath = Path.GetDirectoryName(_task.RoofReport.FullFilepath);

                            // The retry dialog starts in the folder of the report's current file
                            // path.
                            filepath = _view.SaveFileManager(refilepath, filepath, "*.sprd", ReportFileFilter);
                            if (filepath != null)
                            {
                                filepath = EnsureSpecifiedFileType(filepath, ReportFileExtension);
                            }
                        }
                        else
                        {
                            doSave = true;
                        }
                    }
                }
                else
                {
                    doSave = true;
                }
            }
            // Update the title of the form so the asterisk disappears
            UpdateFormTitle();
            // Read from the dirty flag, so it is true whenever the report ends up clean;
            // CloseReport calls this only while the report is dirty, where a cancel gives false
            // and aborts the close.
            return !ReportIsDirty;
        }

        private bool SaveReport(string filename, out string errorMessage)
        {
            InitBaseSaveDataOnlyIfNull();
            // Passes the presenter's Version to the task; a successful save becomes the last
            // report path used by OpenReport and InitializeReport.
            var saveResult = _task.SaveReport(filename, Version, out errorMessage, true);
            if (saveResult)
                UserConfigDb.LastReportPath = filename;
            return saveResult;
        }

        /// <summary>
        /// This method saveas a report.
        /// </summary>
        public void SaveAsReport()
        {
            var message = TextMessages.SaveReport;
            var filepath = RoofReport.FullFilepath;
            // Format the file and get the filename
            var returnFilepath = _view.SaveFileManager(message, filepath, "*.sprd", ReportFileFilter);
            // Store the new name in the module under the selected directory
            if (returnFilepath != null)
            {
                returnFilepath = EnsureSpecifiedFileType(returnFilepath, ReportFileExtension);
                if (!string.IsNullOrEmpty(returnFilepath))
                {
                    string errorMessage;
                    if (!SaveReport(returnFilepath, out errorMessage))
                    {
                        _view.MessageBoxShow("Error saving file: " + errorMessage, "File Write Error",
                            MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    }
                    else
                    {
                        // A new file name drops the remembered export paths, so the next export
                        // proposes names next to the new file.
                        RoofReport.FullPDFPath = string.Empty;
                        RoofReport.FullCSVPath = string.Empty;
                        ReportIsDirty = false;
                    }
                }

                // Update the title of the form
                UpdateFormTitle();
            }
        }

        private void InitBaseSaveDataOnlyIfNull()
        {
            var currentDesign = CurrentDesign;
            // First design Scenario. We got no panels. Just initialize from the main screen, not the designer
            if (currentDesign.BaseSaveData == null)
                currentDesign.BaseSaveData = _view.BaseSaveData;
        }

        #region Derate

        public DerateSettings DerateSettings
        {
            get { return _task.RoofReport.DerateSettings; }
            // Report-wide setting; a change marks the report dirty and recalculates.
            set
            {
                _task.RoofReport.DerateSettings = value;
                ReportIsDirty = true;
                CalculationThreadStart();
            }
        }

        public SystemLosses SystemLosses
        {
            get { return _task.RoofReport.SystemLosses; }
            set
            {
                _task.RoofReport.SystemLosses = value;
                ReportIsDirty = true;
                CalculationThreadStart();
            }
        }

        #endregion Derate

        #region RoofReport Property

        public RoofReport RoofReport
        {
            get
            {
                RoofReport roofReport = _task.RoofReport;
                // The plugin page list is built once, while it is null: a page is included when it
                // lists no report types or lists the report's invariant type name. While the list
                // exists it is not rebuilt, even if the report type changes.
                if (roofReport.PluginPages == null)
                {
                    roofReport.PluginPages = new List<PluginPageDescription>();
                    foreach (PluginPageDescription pplugin in _hostPluginManager.PluginPageData)
                    {
                        var reportTypes = pplugin.ReportTypes;
                        if (reportTypes == null || reportTypes.Count == 0 || ((roofReport.ReportType != null) &&
                            !string.IsNullOrEmpty(roofReport.ReportType.InvariantTypeName) && reportTypes.Contains(roofReport.ReportType.InvariantTypeName)))
                        {
                            roofReport.PluginPages.Add(pplugin);
                        }
                    }
                }
                return roofReport;
            }
        }
        #endregion RoofReport Property

        #region Miscellaneous Properties
        public bool ReportIsDirty
        {
            private get
            {
                return _task.RoofReport.IsDirty;
            }

            // Every set rebuilds the title, so the asterisk follows the flag.
            set
            {
                _task.RoofReport.IsDirty = value;
                UpdateFormTitle();
            }
        }

        public bool CompassAzimuth
        {
            get
            {
                return UserConfigDb.CompassAzimuth;
            }

            set
            {
                UserConfigDb.CompassAzimuth = value;
            }
        }

        /// <summary>
        /// True only for an index inside the design array whose slot holds a design.
        /// </summary>
        public bool ValidDesign(int index)
        {
            var designCount = _task.RoofDesigns.Length;
            if (index >= 0 && designCount > 0 && index < designCount && _task.RoofDesigns[index] != null)
                return true;

            return false;
        }

        public bool DrawDimensions
        {
            get
            {
                return UserConfigDb.DrawDimensions;
            }

            set
            {
                UserConfigDb.DrawDimensions = value;
            }
        }
        /// <summary>
        /// Assigned by the caller; UpdateFormTitle uses it for the title and SaveReport passes it
        /// to the task.
        /// </summary>
        public Version Version { private get; set; }

        public bool CombineDesignOutput
        {
            get { return _task.RoofReport.CombineDesignOutput; }
            set
            {
                _task.RoofReport.CombineDesignOutput = value;
                // The full refresh is needed because the view's historical usage depends on this
                // flag.
                UpdateViewFromCurrentState();
            }
        }
        #endregion Miscellaneous Properties

        #region Inverters

        public void InverterRestringEvent(int stringsPerInverter, int modulesPerString)
        {
            RoofReport roofReport = _task.RoofReport;
            // Module selection is cleared before the report re-strings its inverters with the
            // given counts.
            _view.DeselectAllModules();
            roofReport.RestringInverters(stringsPerInverter, modulesPerString);
            UpdateInverterView(roofReport);
            ReportIsDirty = true;
            CalculationThreadStart();

        }

        public void InverterAddEvent(InverterCharacteristics inverter)
        {
            if (inverter != null)
            {
                RoofReport roofReport = _task.RoofReport;
                roofReport.AddInverter(inverter);
                UpdateInverterView(roofReport);
                ReportIsDirty = true;
                CalculationThreadStart();
            }
        }

        public bool InverterAddMultiDesignEvent()
        {
            var roofReport = _task.RoofReport;
            var shortHandInverters = new List<string>();
            var inverters = new List<InverterCharacteristics>();
            // Offers every inverter that is not a microinverter; the label list and inverter list
            // are filled in step, so the chosen index maps back to the inverter.
            foreach (var pair in AllAvailableInverters)
            {
                var inverter = pair.Value;
                if (!inverter.IsMicroinverter)
                {
                    var inverterStringListValue = pair.Key;
                    shortHandInverters.Add(inverterStringListValue);
                    inverters.Add(inverter);
                }
            }
            int index = _view.SelectMultiDesignInverter(shortHandInverters.ToArray());
            // An index at or past the end of the list has no inverter behind it; the report is
            // still marked dirty and recalculated, and the method returns true.
            if (index >= 0)
            {
                // With microinverters, its possible to attempt selecting "use substring range"
                if (index < inverters.Count)
                {
                    var inverter = inverters[index];
                    roofReport.ReclassifyAsMultiDesignInverter(inverter);
                    UpdateInverterView(roofReport);
                }
                ReportIsDirty = true;
                CalculationThreadStart();
                return true;
            }
            return false;
        }

        private Dictionary<string, InverterCharacteristics> AllAvailableInverters
        {
            get
            {
                // Labels inverters of other designs as "[design name] inverter". A design whose
                // equipment is an EquipmentCollection lists every inverter; one whose equipment is
                // an EquipmentCollNoTarget lists its inverter template only when it has inverters
                // and no multi-design inverters.
                var uniqueInverters = new Dictionary<string, InverterCharacteristics>();
                RoofReport roofReport = _task.RoofReport;
                foreach (var roofDesign in roofReport.RoofDesigns)
                {
                    if (roofDesign != null && !roofDesign.Equals(CurrentDesign))
                    {
                        var equipment = roofDesign.BaseEquipment;
                        var equipmentCollection = equipment as EquipmentCollection;
                        var equipmentCollectioNoTarget = equipment as EquipmentCollNoTarget;
                        if (equipmentCollection != null)
                        {
                            foreach (var inverterTemplate in equipmentCollection.InverterCollection)
                            {
                                string designInverter = string.Format("[{0}] {1}", roofDesign.DesignName, inverterTemplate);
                                uniqueInverters.Add(designInverter, inverterTemplate);
                            }
                        }
                        else if (equipmentCollectioNoTarget != null && equipmentCollectioNoTarget.InverterCount > 0 &&
                                 equipmentCollectioNoTarget.MultiDesignInverters.Count == 0)
                        {
                            var inverterTemplate = equipmentCollectioNoTarget.InverterTemplate;
                            string designInverter = string.Format("[{0}] {1}", roofDesign.DesignName, inverterTemplate);
                            uniqueInverters.Add(designInverter, inverterTemplate);
                        }
                    }
                }
                var equipmentTemplate = CurrentDesign.BaseEquipment;
                var equipmentCollectionTemplate = equipmentTemplate as EquipmentCollection;
                var equipmentCollectionNoTargetTemplate = equipmentTemplate as EquipmentCollNoTarget;
                // Then report-wide multi-design inverters: with EquipmentCollection equipment on
                // the current design, those it does not hold are labelled "[Multi-Design] ...";
                // with EquipmentCollNoTarget equipment, those carrying display data are added
                // under their text without index unless that label already exists.
                foreach (var pair in roofReport.MultiDesignInverters)
                {
                    var inverterTemplate = pair.Value;
                    if (equipmentCollectionTemplate != null)
                    {
                        if (!equipmentCollectionTemplate.HasInverter(inverterTemplate.Guid))
                        {
                            string designInverter = string.Format("[{0}] {1}", "Multi-Design", inverterTemplate);
                            uniqueInverters.Add(designInverter, inverterTemplate);
                        }
                    }
                    else if (equipmentCollectionNoTargetTemplate != null)
                    {
                        // A multi-design inverter that is not referenced from a panel is left out
                        if (inverterTemplate.InverterDisplayData != null)
                        {
                            string designInverter = string.Format("{0}", inverterTemplate.ToStringNoIndex);
                            if (!uniqueInverters.ContainsKey(designInverter))
                                uniqueInverters.Add(designInverter, inverterTemplate);
                        }
                    }
                }
                return uniqueInverters;
            }
        }

        /// <summary>
        /// Same steps as the other inverter edits: change the report, rebuild the inverter panels,
        /// mark dirty and recalculate.
        /// </summary>
        public void InverterDeleteEvent(Guid inverterGuid)
        {
            RoofReport roofReport = _task.RoofReport;
            roofReport.RemoveInverter(inverterGuid);
            UpdateInverterView(roofReport);
            ReportIsDirty = true;
            CalculationThreadStart();

        }

        public void InverterModifyEvent(Guid inverterGuid, InverterCharacteristics newInverterInfo)
        {
            if (newInverterInfo != null)
            {
                RoofReport roofReport = _task.RoofReport;
                roofReport.ModifyInverter(inverterGuid, newInverterInfo);
                UpdateInverterView(roofReport);
                ReportIsDirty = true;
                CalculationThreadStart();
            }
        }

        public void InverterStringAddEvent(Guid inverterGuid)
        {
            RoofReport roofReport = _task.RoofReport;
            roofReport.AddInverterString(inverterGuid);
            UpdateInverterView(roofReport);
            ReportIsDirty = true;
            CalculationThreadStart();

        }

        public void InverterStringDeleteEvent(Guid inverterStringGuid)
        {
            RoofReport roofReport = _task.RoofReport;
            roofReport.RemoveInverterString(inverterStringGuid);
            UpdateInverterView(roofReport);
            ReportIsDirty = true;
            CalculationThreadStart();
        }
        #endregion Inverters

        /// <summary>
        /// Rebuilds the output data of every design before the report is exported
        /// </summary>
        private void ReanalyzeFullRoofReport()
        {
            InitBaseSaveDataOnlyIfNull();
            foreach (var roofDesign in _task.RoofDesigns)
            {
                if (roofDesign != null)
                {
                    // Aggregate output columns are built synchronously for each design, with the
                    // builder matching its layout mode.
                    if (roofDesign.DisableModuleLayout)
                        ProductionNonTarget.BuildAggregateColumnsForNonTarget(roofDesign);
                    else
                        ProductionTarget.BuildAggregateColumnsForTarget(roofDesign);

                    if (!roofDesign.DisableModuleLayout && roofDesign.SolarTargetSaveData != null)
                    {
                        // A heatmap is generated here only for layout designs still flagged for
                        // one or lacking an image, and the flag is then cleared.
                        if (roofDesign.SolarTargetSaveData.InitHeatmap || roofDesign.SolarTargetSaveData.HeatmapImage == null)
                        {
                            roofDesign.CreateHeatmap();
                            roofDesign.SolarTargetSaveData.InitHeatmap = false;
                        }
                    }

                    // The view renders the site image with its overlay for the report; with CSI
                    // enabled each design is also handed to the view's CSI upload.
                    roofDesign.SiteImageForReportOutput = _view.SiteImageWithOverlay(roofDesign.SiteImageSaveData);
                    if (_task.RoofReport.UseCSI)
                        _view.CSIUpload(roofDesign);
                }
            }
        }

        public void Register(bool useAlternateMethod = false)
        {
            var doChallenge = true;
            // An already licensed install asks first: Yes deletes the license file and starts a
            // new challenge, No keeps the registration. The title is rebuilt either way, so the
            // unlicensed note follows the outcome.
            if (ValidInstall.IsValidInstall(new ValidatorFactory()))
            {
                DialogResult dr = _view.MessageBoxShow(TextMessages.TheAssistantIsAlreadyReg, TextMessages.DeleteCurrentRegistration,
                                          MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                                          MessageBoxDefaultButton.Button2);
                if (dr == DialogResult.No)
                {
                    doChallenge = false;
                }
                else
                {
                    ValidInstallBase.DeleteLicenseFile();
                }
            }

            if (doChallenge)
                IssueChallenge(null, useAlternateMethod);

            UpdateFormTitle();
        }

        private static void IssueChallenge(string serialNumber, bool useAlternateMethod)
        {
            var factory = new ValidatorFactory();
            if (useAlternateMethod)
            {
                ValidInstall.Fallback(factory);
            }
            
            // Repeats until the install is valid or a challenge ends with something other than
            // Fallback. A Fallback result switches the factory to the fallback method and tries
            // again; when the alternate method was requested from the start, the first challenge
            // result ends the loop.
            while (true)
            {
                if (ValidInstall.IsValidInstall(factory))
                    break;

                var challengeResult = ValidInstall.IssueChallenge(factory, serialNumber);
                if (challengeResult != ChallengeResult.Fallback || useAlternateMethod)
                {
                    break;
                }

                ValidInstall.Fallback(factory);
            }
        }

        /// <summary>
        /// The method validate if the plugin is able to execute the commands
        /// </summary>
        /// <param name="evaluationOptions"></param>
        /// <returns></returns>
        private bool EvaluationProduct(EvaluationOptions evaluationOptions)
        {
            // Returns true, meaning the feature is blocked, only for unlicensed installs; with
            // ShowDialog the user is also told why.
            if (ValidInstall.IsValidInstall(new ValidatorFactory()))
                return false;
            
            if (EvaluationOptions.ShowDialog == evaluationOptions)
            {
                _view.MessageBoxShow(TextMessages.ThisFunctionIsNotAvailab,
                    TextMessages.DisabledFeature, MessageBoxButtons.OK, MessageBoxIcon.Information,
                    MessageBoxDefaultButton.Button1);
            }
            return true;
        }

        public PanelCharacteristics GetModule(Guid moduleGuid)
        {
            var roofReport = _task.RoofReport;
            PanelCharacteristics panelCharacteristics = null;
            if (roofReport.CurrentRoofDesign != null)
            {
                panelCharacteristics = roofReport.CurrentRoofDesign.EquipmentCollection.GetModule(moduleGuid);
            }
            return panelCharacteristics;
        }

        public void CSIUpload()
        {
            // Hands every non-empty design to the view's CSI upload.
            foreach (var roofDesign in _task.RoofReport.RoofDesigns)
            {
                if (roofDesign != null)
                    _view.CSIUpload(roofDesign);
            }
        }

        public void RemoveAllModules()
        {
            // Clears modules in the model and in the view; designs without layout are left alone.
            if (!CurrentDesign.DisableModuleLayout)
            {
                CurrentDesign.EquipmentCollection.RemoveAllModules();
                _view.DeleteAllModules();
            }
        }
        #region News
        private void DisplayNews()
        {
            // Shows the news window only when the first item is newer than the stored read date,
            // then stores that date so the same news is not shown again.
            if (newsList != null && newsList.Count > 0 && NewsChecker.GetReadDate() < newsList[0].Date)
            {
                Control news = new NewsDisplayer(newsList);
                news.Show();
                news.BringToFront();
                NewsChecker.SetReadDate(newsList[0].Date);
            }
        }

        private void GetNewsThread()
        {
            // Runs on a worker thread and only assigns the field; the UI thread reads it after the
            // thread has ended.
            newsList = NewsChecker.GetNewsList();
        }

        private List<NewsInfo> newsList;

        public void CheckForNews()
        {
            var getNews = ThreadFactory.CreateThread(GetNewsThread);
            // Reset the read date so the news is always shown
            NewsChecker.SetReadDate(DateTime.MinValue);
            getNews.Start();
            // Waits for the download by pumping messages in a tight loop, without sleeping.
            while (getNews.IsAlive)
            {
                Application.DoEvents();
            }
            DisplayNews();
        }
        #endregion News

        #region Export and Display Report
        /// <summary>
        /// exports the report to the specified type
        /// </summary>
        /// <param name="exportReportType">csv or pdf type report</param>
        public void ExportAndDisplayReport(ExportReportType exportReportType)
        {
            // Blocked, with a message, for unlicensed installs.
            if (EvaluationProduct(EvaluationOptions.ShowDialog))
            {
                return;
            }

            string filepath;
            if (exportReportType == ExportReportType.CSV)
                filepath = RoofReport.FullCSVPath;
            else
                filepath = RoofReport.FullPDFPath;
            // Default output path: the remembered export path, else the report's file name with
            // .csv or .pdf in the same folder, else the configured open-report folder. A report
            // saved as house.sprd proposes house.pdf beside it.
            if (string.IsNullOrWhiteSpace(filepath))
            {
                var reportName = Path.GetFileNameWithoutExtension(RoofReport.FullFilepath);
                if (!string.IsNullOrEmpty(reportName))
                {
                    var di = Path.GetDirectoryName(RoofReport.FullFilepath);
                    if (di != null)
                    {
                        var extension = (exportReportType == ExportReportType.CSV) ? ".csv" : ".pdf";
                        filepath = Path.Combine(di, reportName + extension);
                    }
                }
            }

            if (string.IsNullOrWhiteSpace(filepath))
            {
                filepath = UserConfiguration.GetSingleton().MainFormOpenReportFolder;
            }
            var saveFileName = TextMessages.SaveReport;
            string outputFilename;
            if (exportReportType == ExportReportType.CSV)
            {
                var title = string.Format("{0} as CSV", saveFileName);
                outputFilename = _view.SaveFileManager(title, filepath, "*.csv", "CSV File (*.csv)|*.csv| All Files (*.*)|*.*");
                if (!string.IsNullOrWhiteSpace(outputFilename))
                    outputFilename = EnsureSpecifiedFileType(outputFilename, ".csv");
            }
            else
            {
                var title = string.Format("{0} as PDF", saveFileName);
                outputFilename = _view.SaveFileManager(title, filepath, "*.pdf", "PDF File (*.pdf)|*.pdf| All Files (*.*)|*.*");
                if (!string.IsNullOrWhiteSpace(outputFilename))
                    outputFilename = EnsureSpecifiedFileType(outputFilename, ".pdf");
            }

            // The chosen path is remembered, and the title rebuilt, before the export runs.
            if (!string.IsNullOrWhiteSpace(outputFilename))
            {
                //Save the CSV/PDF file path so that it can be opened, if it exists, without being prompted again
                if (exportReportType == ExportReportType.CSV)
                    RoofReport.FullCSVPath = outputFilename;
                else
                    RoofReport.FullPDFPath = outputFilename;
                UpdateFormTitle();

                _view.SetWaitCursor();

                var isPdf = true;
                try
                {
                    // Every design's output data is rebuilt before validation, so errors reflect
                    // the current state.
                    ReanalyzeFullRoofReport();
                    // Check for errors
                    var goAhead = true;
                    // With validation errors the user may stop; Cancel skips the export, and the
                    // finally still cleans up.
                    if (RoofReport.ValidationError)
                    {
                        _view.SetDefaultCursor();
                        string message;
                        if (exportReportType == ExportReportType.CSV)
                        {
                            message = "This report contains errors.  Do you want to to continue creating a CSV file?";
                            isPdf = false;
                        }
                        else
                        {
                            message = "This report contains errors.  Do you want to to continue creating a PDF?";
                        }
                        if (_view.MessageBoxShow(message, "Report Error",
                            MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Cancel)
                        {
                            goAhead = false;
                        }
                    }

                    if (goAhead)
                    {
                        // For PDF the bar chart and each layout design's solar target and legend
                        // images are rendered onto the model; the finally disposes them and clears
                        // the references.
                        if (isPdf)
                        {
                            // Store the bar chart
                            RoofReport.BarChartImage = _view.BarChartImage;

                            foreach (RoofDesign roofDesign in RoofReport.RoofDesigns)
                            {
                                if (roofDesign != null)
                                {
                                    SolarTargetSaveData targetSaveData = roofDesign.BaseSaveData as SolarTargetSaveData;

                                    if (targetSaveData != null)
                                    {
                                        var size = CalculateSolarTargetSize(targetSaveData);
                                        var designIndex = RoofReport.GetDesignIndex(roofDesign);
                                        // only need the poster sized one for the pdf report
                                        roofDesign.SolarTargetImage = SolarTargetImage(targetSaveData, size, designIndex, SolarTargetDrawStyle.Report);

                                        roofDesign.SolarTargetLegendImage = _view.SolarTargetLegendImage(targetSaveData);
                                    }
                                }
                            }
                        }
                        _view.SetWaitCursor();
                        _view.ExportReportToFile(outputFilename, exportReportType);
                    }
                }
                finally
                {
                    if (isPdf)
                    {
                        // Cleanup the graphic we placed in the roof report
                        var barChartImage = RoofReport.BarChartImage;
                        if (barChartImage != null)
                        {
                            RoofReport.BarChartImage = null;
                            barChartImage.Dispose();
                        }

                        foreach (RoofDesign roofDesign in RoofReport.RoofDesigns)
                        {
                            if (roofDesign != null)
                            {
                                barChartImage = roofDesign.SolarTargetImage;
                                if (barChartImage != null)
                                {
                                    roofDesign.SolarTargetImage = null;
                                    barChartImage.Dispose();
                                }

                                barChartImage = roofDesign.SolarTargetLegendImage;
                                if (barChartImage != null)
                                {
                                    roofDesign.SolarTargetLegendImage = null;
                                    barChartImage.Dispose();
                                }
                            }
                        }
                    }

                    _view.SetDefaultCursor();
                }
            }
        }

        public Image SolarTargetImage(SolarTargetSaveData solarTargetSaveData, Size targetSize, int designIndex, SolarTargetDrawStyle solarTargetDrawStyle)
        {
            return _view.SolarTargetImage(solarTargetSaveData, targetSize, designIndex, solarTargetDrawStyle);
        }

        private Size CalculateSolarTargetSize(SolarTargetSaveData solarTargetSaveData)
        {
            // Pixel size of the rendered target: the width is taken as feet when the units are
            // Feet and multiplied by 3.28084 feet per meter otherwise, scaled by the configured
            // pixels per foot, with the height kept in proportion and the view's pixel offset
            // added on both sides. At 20 pixels per foot a 10 by 5 metric workspace gives 656 by
            // 328, and an offset of (15, 10) makes 686 by 348.
            RectangleF workspaceBoundsCm = solarTargetSaveData.WorkspaceBoundsInCmUnits;
            float widthF;
            if (solarTargetSaveData.MeasurementUnits == MeasurementUnits.Feet)
            {
                widthF = workspaceBoundsCm.Width;
            }
            else
            {
                widthF = 3.28084f * workspaceBoundsCm.Width;
            }

            float pixelsPerFoot = UserConfigDb.SolarTargetPixelsPerFoot;
            float widthTarget = widthF * pixelsPerFoot;
            float heightTarget = widthTarget * (workspaceBoundsCm.Height / workspaceBoundsCm.Width);

            var offset = _view.WorkspacePixelOffset;
            float width = widthTarget + (2 * offset.X);
            float height = heightTarget + (2 * offset.Y);
            return Size.Round(new SizeF(width, height));
        }
        #endregion

        #region Show Options

        public void ShowOptions()
        {
            string lastPageName = UserConfigDb.OptionsLastPageName;

            using (var optionsForm = new Options(RoofReport, lastPageName))
            {
                // Reset before the dialog, so a true value afterwards means templates were
                // converted and the survey details must be redrawn.
                RoofReport.ConvertedSunpathTemplates = false;
                optionsForm.ShowDialog();
                UserConfigDb.OptionsLastPageName = optionsForm.LastPageName;

                // Handle sunpath's changed dimensions
                if (RoofReport.ConvertedSunpathTemplates)
                {
                    _view.RefreshSurveyDetail();
                    RoofReport.ConvertedSunpathTemplates = false;
                }

                // Marked dirty and recalculated after every visit to the dialog, whether anything
                // changed or not.
                ReportIsDirty = true;
                CalculationThreadStart();
            }
        }

        #endregion

        #region CSV Export

        /// <summary>
        /// Save selected, or all if none is selected, images's shading and sun hours as a CSV file
        /// </summary>
        public void ExportShadingDataAsCsv()
        {
            if (EvaluationProduct(EvaluationOptions.ShowDialog))
            {
                return;
            }

            // The view supplies the file name; an empty one shows the missing-name message.
            // CreateReport returning false means the report has no surveys to export.
            var exportShadedCsvFileName = _view.ExportShadedCSVFileName;
            if (!string.IsNullOrWhiteSpace(exportShadedCsvFileName))
            {
                var csv = new CSVShadingReport();
                if (csv.CreateReport(RoofReport))
                {
                    string errorMessage;
                    if (csv.Save(exportShadedCsvFileName, out errorMessage))
                    {
                        _view.MessageBoxShow(TextMessages.TextFileExported, TextMessages.TextExportComplete,
                            MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                    }
                    else
                    {
                        _view.MessageBoxShow(errorMessage, "Write File Error", MessageBoxButtons.OK,
                            MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    }
                }
                else
                {
                    _view.MessageBoxShow("The report does not contain any surveys to export.", "Export Error",
                        MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                }
            }
            else
            {
                NeedFileNameMessage();
            }
        }
        
        void NeedFileNameMessage()
        {
            _view.MessageBoxShow("Cannot export data without a file name", "Need File Name",
                MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
        }

        #endregion CSV Export

        #region Export Horizon Angles
        public void ExportHorizonAngles()
        {
            if (EvaluationProduct(EvaluationOptions.ShowDialog))
            {
                return;
            }

            var exportFileName = _view.ExportHorizonAnglesFileName;

            if (!string.IsNullOrWhiteSpace(exportFileName))
            {
                // Creates or overwrites the file. Each line holds azimuth and altitude rounded to
                // whole degrees with Math.Round's default half-to-even rule, so 182.5 and 14.4
                // become "182 14". An average block comes before the per-image blocks only when
                // there is more than one image.
                using (FileStream fileStream = new FileStream(exportFileName, FileMode.Create, FileAccess.Write, FileShare.None))
                using (StreamWriter writer = new StreamWriter(fileStream))
                {
                    //average only if more than one image
                    var averageValues = RoofReport.AverageAzimuthDataCollection;
                    if (RoofReport.Images.Count > 1)
                    {
                        writer.WriteLine("Average angles for all images");
                        foreach (var azimuthData in averageValues)
                        {
                            writer.WriteLine((int)Math.Round(azimuthData.AzimuthAngle) + " " + (int)Math.Round(azimuthData.AltitudeAngle));
                        }
                    }

                    foreach ( var image in RoofReport.Images)
                    {
                        writer.WriteLine(string.Format("Image Name: {0}", image.Key));
                        foreach (var azimuthData in ((RoofImage)image.Value).AzimuthDataCollection)
                        {
                            writer.WriteLine((int)Math.Round(azimuthData.AzimuthAngle) + " " + (int)Math.Round(azimuthData.AltitudeAngle));
                        }
                    }

                    writer.Close();
                    fileStream.Close();
                }

                _view.MessageBoxShow(TextMessages.Horizon_file_has_been_successfully_exported_, TextMessages.File_Export_Success,
                    MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
            }
            else
            {
                NeedFileNameMessage();
            }
        }
        #endregion

        #region Export Clean Power Data

        /// <summary>
        /// This method exports horizon angles in clean power format.
        /// </summary>
        public void ExportCleanPowerData()
        {
            if (EvaluationProduct(EvaluationOptions.ShowDialog))
            {
                return;
            }

            string message = TextMessages.CleanPowerTitle;

            string exportFileName = _view.ExportCleanPowerDataFileName(message);
            if (!string.IsNullOrWhiteSpace(exportFileName))
            {
                //Create a different kind of report
                var csv = new SolarObstructionReport(RoofReport);
                csv.Save(exportFileName);

                // Tell the user we're done
                _view.MessageBoxShow(TextMessages.CleanPowerMsg, TextMessages.Export,
                    MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
            }
            else
            {
                NeedFileNameMessage();
            }
        }

        #endregion Export Clean Power Data

        #region Miscellaneous
        private bool IsMultiDesignInverter(Guid inverterGuid)
        {
            return RoofReport.MultiDesignInverters.ContainsKey(inverterGuid);
        }
        #endregion

        /// <summary>
        /// The method make fields from other classes visible
        /// </summary>
        public DevExpress.XtraEditors.XtraForm MainForm
        {
            get
            {
                // The cast requires the view to be an XtraForm; any other view implementation
                // throws InvalidCastException here.
                return (DevExpress.XtraEditors.XtraForm)_view;
            }
        }

        public int StringsPerInverter
        {
            set
            {
                // Stored on the current design's equipment collection, and the report marked
                // dirty.
                CurrentDesign.EquipmentCollection.StringsPerInverter = value;
                ReportIsDirty = true;
            }
        }

        public int ModulesPerString
        {
            set
            {
                CurrentDesign.EquipmentCollection.ModulesPerString = value;
                ReportIsDirty = true;
            }
        }

        /// <summary>
        /// The presenter encapsulation of the RoofReport.WindowedAccess property
        /// </summary>
        public WindowedAccess WindowedAccess
        {
            get { return RoofReport.WindowedAccess; }
            set
            {
                // The month window decides which months count in production, so a calculation is
                // started.
                RoofReport.WindowedAccess = value;
                UpdateFormTitle();
                CalculationThreadStart();
            }
        }

        public bool SaveUnchangedReport(string tempFileName)
        {
            string errorMessage;
            // Writes to the given file with a null version and the last flag false, without
            // touching the dirty flag, the title or the last report path.
            return _task.SaveReport(tempFileName, null, out errorMessage, false);
        }

        public void OptimalOrientationTool()
        {
            IDictionary<string, RoofImage> surveys = CurrentDesign.ActiveSurveys;
            List<string> roofSurveys = new List<string>();
            // Offers every survey in the report, but only one used by the current design is passed
            // to the tool; picking any other does nothing.
            foreach (var survey in _task.RoofReport.Surveys)
            {
                roofSurveys.Add(survey.Key);
            }
            string selectedImage = _view.SelectRoofImage(roofSurveys);
            if (!string.IsNullOrWhiteSpace(selectedImage) && surveys.ContainsKey(selectedImage))
            {
                var roofImage = surveys[selectedImage];
                if (roofImage != null)
                {
                    _view.OptimalOrientationTool(CurrentDesign, roofImage);
                }
            }
        }

        public bool DisableModuleLayout(bool state)
        {
            var userSaidNo = false;
            var ok = true;
            int moduleCount = CurrentDesign.BaseEquipment.GetModuleCount();
            // Confirmation is needed only when turning layout off for a design that has modules;
            // anything but Yes cancels, and the method returns true.
            if (state && !CurrentDesign.DisableModuleLayout && moduleCount > 0)
            {
                var dr = _view.MessageBoxShow("This change will remove all modules from your solar target. This change cannot be undone. Do you want to make this change?", "Confirm Change",
                    MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button3);
                if (dr != DialogResult.Yes)
                {
                    ok = false;
                    userSaidNo = true;
                }
            }

            if (ok)
            {
                RoofReport.IsDirty = true;
                if (state)
                    CurrentDesign.ConvertDesignToDisableModuleLayout();
                else
                    CurrentDesign.ConvertDesignToEnableModuleLayout();
                // Remembered so InitNewReport applies the same choice to the next new report.
                UserConfigDb.DisableModuleLayout = state;

                // Modules got thrown out, change the save data...we have to guard this here or the designer gets sad
                CurrentDesign.BaseSaveData = _view.BaseSaveData;

                // Valid report if our data was updated
                UpdateViewFromCurrentState();
            }
            // True only when the user declined the change.
            return userSaidNo;
        }

        public void WorkspaceSizeChanged(float width, float height)
        {
            // clear out all the panels back at the beginning
            RemoveAllModules();
            // Modules are removed before the bounds change; the setter marks the report dirty, and
            // the target is reset to a rectangle with rescaled rulers.
            WorkspaceBoundsInCm = new RectangleF(0, 0, width, height);
            _view.SolarTarget.SetRoofPlaneShape(RoofPlaneShape.Rectangle);
            _view.SolarTarget.SetRulerScale();
            _view.SolarTarget.Refresh();
        }
    }
}
