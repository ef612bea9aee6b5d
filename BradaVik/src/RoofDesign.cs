/*
 * Models one solar design inside a report, which works in one of two modes chosen by
 * DisableModuleLayout. With module layout, it uses EquipmentCollection and SolarTargetSaveData;
 * with layout disabled, it uses EquipmentCollNoTarget and SystemPictureLayout. BaseEquipment,
 * BaseSaveData, ActiveSurveys, ProductionTask and the name-change methods branch on that flag, and
 * the getters of the mode-specific members discard the other mode's data when read. Validate
 * rebuilds a health entry list through one of two mode-specific checks, and callers read the
 * result through HealthEntries. FixUpReferences rewires back references after XML loading. Clone
 * and CreateSlimCopyForHeatmapThread build copies, and CreateHeatmap turns survey positions and
 * their unshaded percentages into a heatmap stored on the save data.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml.Serialization;
using BrinoTra.Plugin.Interfaces;
using BrinoTra.Plugin.Types;
using BrinoTra.Types;
using BrinoTra.Types.ColumnCalculations;
using BrinoTra.Types.ImageProcessing;
using BrinoTra.Types.Interfaces;
using BrinoTra.Types.Serialization;
using BradaVik.ReportHealth;
using BradaVik.CSITool;
using BradaVik.Interfaces;
using BradaVik.SolarTarget;

namespace BradaVik
{
    /// <summary>
    /// Represents one design surveyed or created for a customer inside an RoofReport.
    /// </summary>
    [Serializable]
    public class RoofDesign : IDisposable, ICloneable, IProvideDesignData, IDesign
    {
        /// <summary>
        /// Starts null and is filled with the default settings by the AnalysisSettings getter the
        /// first time it is read.
        /// </summary>
        private AnalysisSettings _analysisSettings;
        /// <summary>
        /// Set by Dispose(bool) so that a second Dispose call, or the finalizer after an explicit
        /// Dispose, returns without touching the members again.
        /// </summary>
        private bool _alreadyDisposed;
        private Image _solarTargetImage;
        private Image _solarTargetLegendImage;
        private WindowedAccess _windowedAccess;
        private Image _siteImageForReportOutput;
        private SiteImageSaveData _siteImageSaveData;
        private CSIDesignData _csiDesignData;
        private IProvideReportData _report;
        /// <summary>
        /// Both equipment collections exist on construction. The EquipmentCollection and
        /// EquipmentCollNoTarget getters later drop whichever one does not match
        /// DisableModuleLayout.
        /// </summary>
        private EquipmentCollection _equipmentCollection = new EquipmentCollection();
        private EquipmentCollNoTarget _equipmentCollNoTarget = new EquipmentCollNoTarget();
        /// <summary>
        /// Defaults are assigned here so the DerateSettings and SystemLosses getters return a value
        /// even before anything is set or deserialized.
        /// </summary>
        private DerateSettings _derateSettings = DerateSettings.DefaultDerateSettings;
        private SystemLosses _systemLosses = SystemLosses.DefaultCategoriesClass;
        /// <summary>
        /// Holds one value per month. The MonthlyEnergy setter always rebuilds it as a 12-element
        /// array, so its length stays 12.
        /// </summary>
        private double[] _monthlyEnergy = new double[12];

        /// <summary>
        /// Kept only in memory because of XmlIgnore; it is not saved with the design and starts
        /// empty after loading.
        /// </summary>
        [XmlIgnore]
        public readonly Dictionary<string, List<ColumnData>> ImageAndDesignColumnData = new Dictionary<string, List<ColumnData>>();

        /// <summary>
        /// Serialized as a list of Column elements. It can be null until CombineAggregateColumnData
        /// creates it, so readers in this class check it for null first.
        /// </summary>
        [XmlArrayItem("Column", IsNullable = false)]
        public List<ColumnData> AggregateColumnData { get; set; }

        /// <summary>
        /// Returns the stored list itself, so changes made by the caller show up in the dictionary.
        /// For an unknown key, it returns a new empty list that is never added to the dictionary,
        /// so items added to that list are not kept.
        /// </summary>
        public List<ColumnData> GetImageAndDesignColumnData(string key)
        {
            if (ImageAndDesignColumnData.ContainsKey(key))
            {
                return ImageAndDesignColumnData[key];
            }

            return new List<ColumnData>();
        }

        /// <summary>
        /// Get or set the solar target image. The previous image is disposed.
        /// </summary>
        [XmlIgnore]
        public Image SolarTargetImage
        {
            // The design owns this image: assigning a new value disposes the old one, and
            // assigning null disposes it and leaves the property empty.
            get { return _solarTargetImage; }
            set
            {
                if (_solarTargetImage != null)
                {
                    _solarTargetImage.Dispose();
                }
                _solarTargetImage = value;
            }
        }

        /// <summary>
        /// Get or set the solar target legend image. The previous image is disposed.
        /// </summary>
        [XmlIgnore]
        public Image SolarTargetLegendImage
        {
            // Uses the same ownership rule as SolarTargetImage: the replaced legend image is
            // disposed before the new one is stored.
            get { return _solarTargetLegendImage; }
            set
            {
                if (_solarTargetLegendImage != null)
                {
                    _solarTargetLegendImage.Dispose();
                }
                _solarTargetLegendImage = value;
            }
        }

        /// <summary>
        /// A plain stored value; nothing in this class calculates it from MonthlyEnergy.
        /// </summary>
        public double AnnualKWH { get; set; }

        [XmlElement]
        public string DesignName { get; set; }

        /// <summary>
        /// Get or set system losses. A copy is returned.
        /// </summary>
        public SystemLosses SystemLosses
        {
            // Returns a clone, so changing the returned object does not change the design; assign
            // it back through the setter to store changes.
            get
            {
                // The null branch loads losses from the user configuration singleton and updates
                // their mismatch from the optimizer of the current mode. The field starts with a
                // default and the setter never stores null.
                if (_systemLosses == null)
                {
                    UserConfiguration config = UserConfiguration.GetSingleton();
                    _systemLosses = config.SystemLosses;
                    IOptimizer optimizer;
                    // In module-layout mode the EquipmentCollection is used as the optimizer;
                    // otherwise the EquipmentCollNoTarget is used.
                    if (!DisableModuleLayout)
                    {
                        optimizer = EquipmentCollection;
                    }
                    else
                    {
                        optimizer = EquipmentCollNoTarget;
                    }
                    _systemLosses.UpdateMismatch(optimizer);
                }
                return (SystemLosses)_systemLosses.Clone();
            }
            // Unlike DerateSettings, the setter stores the given instance without cloning it; only
            // the getter copies. Null resets the field to the default categories.
            set
            {
                if (value == null)
                {
                    _systemLosses = SystemLosses.DefaultCategoriesClass;
                }
                else
                {
                    _systemLosses = value;
                }
            }
        }

        public DerateSettings DerateSettings
        {
            // Returns the stored instance itself, not a copy, so callers that change it change
            // this design.
            get { return _derateSettings; }
            // Stores a clone of the value, so the caller's object stays independent. Null restores
            // the default derate settings.
            set
            {
                if (value != null)
                {
                    _derateSettings = (DerateSettings)value.Clone();
                }
                else
                {
                    _derateSettings = DerateSettings.DefaultDerateSettings;
                }
            }
        }

        public WindowedAccess WindowedAccess
        {
            get
            {
                // Created on first read, so the getter never returns null unless null was assigned
                // through the setter.
                if (_windowedAccess == null)
                {
                    _windowedAccess = WindowedAccess.DefaultClass();
                }
                return _windowedAccess;
            }
            set { _windowedAccess = value; }
        }

        [XmlIgnore]
        public Image SiteImageForReportOutput
        {
            get { return _siteImageForReportOutput; }
            // Uses the same ownership rule as the other images: the previous site image is
            // disposed and cleared before the new value is stored.
            set
            {
                if (_siteImageForReportOutput != null)
                {
                    _siteImageForReportOutput.Dispose();
                    _siteImageForReportOutput = null;
                }
                _siteImageForReportOutput = value;
            }
        }

        public SiteImageSaveData SiteImageSaveData
        {
            get
            {
                // Created on first read and kept, so later reads return the same instance.
                if (_siteImageSaveData == null)
                {
                    _siteImageSaveData = new SiteImageSaveData();
                }
                return _siteImageSaveData;
            }
            set { _siteImageSaveData = value; }
        }

        /// <summary>
        /// Save data for module-layout mode. BaseSaveData and the mode conversion methods dispose
        /// it when the design is in the other mode.
        /// </summary>
        public SolarTargetSaveData SolarTargetSaveData { get; set; }

        /// <summary>
        /// Save data for layout-disabled mode. BaseSaveData, ConvertDesignToEnableModuleLayout and
        /// the ActiveSurveys pruning act on it only in that mode.
        /// </summary>
        public SystemPictureLayout SystemPictureLayout { get; set; }

        /// <summary>
        /// Save data that is either SystemPictureLayout or SolarTargetSaveData based on DisableModuleLayout.
        /// </summary>
        [XmlIgnore]
        public BaseSaveData BaseSaveData
        {
            // Reading this property has a side effect: it disposes and nulls the save data of the
            // inactive mode before returning the active one.
            get
            {
                if (DisableModuleLayout)
                {
                    ClearSolarTargetDataIfNecessary();
                    return SystemPictureLayout;
                }
                ClearSystemPictureLayoutIfNecessary();
                return SolarTargetSaveData;
            }
            // The value is cast with "as", so an object of the wrong type for the current mode
            // stores null. The other mode's data is disposed either way.
            set
            {
                if (DisableModuleLayout)
                {
                    ClearSolarTargetDataIfNecessary();
                    SystemPictureLayout = value as SystemPictureLayout;
                    return;
                }
                ClearSystemPictureLayoutIfNecessary();
                SolarTargetSaveData = value as SolarTargetSaveData;
            }
        }

        /// <summary>
        /// Disposes before nulling, so the layout's resources are released rather than left for the
        /// garbage collector.
        /// </summary>
        private void ClearSystemPictureLayoutIfNecessary()
        {
            if (SystemPictureLayout != null)
            {
                SystemPictureLayout.Dispose();
                SystemPictureLayout = null;
            }
        }

        /// <summary>
        /// Same disposal and clearing pattern as above, applied to the module-layout save data.
        /// </summary>
        private void ClearSolarTargetDataIfNecessary()
        {
            if (SolarTargetSaveData != null)
            {
                SolarTargetSaveData.Dispose();
                SolarTargetSaveData = null;
            }
        }

        /// <summary>
        /// Get the surveys used by this design. Locations of surveys no longer in the report are removed.
        /// </summary>
        [XmlIgnore]
        public IDictionary<string, RoofImage> ActiveSurveys
        {
            // Builds a new dictionary from the report's surveys for each name in the active mode's
            // save data. As a side effect, it removes names the report no longer has from that
            // save data.
            get
            {
                // Needs Report to be set to a RoofReport; the explicit cast throws for any other
                // implementation.
                RoofReport roofReport = (RoofReport)Report;
                // Missing names are collected first and removed after the loop, because the
                // collection being enumerated must not change during the foreach.
                List<string> missingSurveys = new List<string>();
                Dictionary<string, RoofImage> result = new Dictionary<string, RoofImage>();
                // In layout-disabled mode the names come from
                // SystemPictureLayout.LayoutDataPoints; otherwise they come from
                // SolarTargetSaveData.SurveyLocations. If the chosen save data is null, the result
                // is empty.
                if (DisableModuleLayout)
                {
                    if (SystemPictureLayout != null)
                    {
                        var layoutDataPoints = SystemPictureLayout.LayoutDataPoints;
                        foreach (KeyValuePair<string, OffsetFactor> item in layoutDataPoints)
                        {
                            string name = item.Key;
                            if (roofReport.Surveys.ContainsKey(name))
                            {
                                result.Add(name, roofReport.Surveys[name]);
                            }
                            else
                            {
                                missingSurveys.Add(name);
                            }
                        }
                        foreach (string name in missingSurveys)
                        {
                            layoutDataPoints.Remove(name);
                        }
                    }
                }
                else if (SolarTargetSaveData != null)
                {
                    // Here the survey dictionary is the save data's own instance, so the removals
                    // below change the stored survey locations.
                    Dictionary<string, PointF> surveyLocations = SolarTargetSaveData.SurveyLocations;
                    foreach (KeyValuePair<string, PointF> item in surveyLocations)
                    {
                        string name = item.Key;
                        if (roofReport.Surveys.ContainsKey(name))
                        {
                            result.Add(name, roofReport.Surveys[name]);
                        }
                        else
                        {
                            missingSurveys.Add(name);
                        }
                    }
                    foreach (string name in missingSurveys)
                    {
                        surveyLocations.Remove(name);
                    }
                }
                // Each call returns a new dictionary. The RoofImage values are the report's own
                // objects, not copies.
                return result;
            }
        }

        public CSIDesignData CSIDesignData
        {
            // When nothing was set, each read returns a new empty object that is not stored, so
            // changes made to it are lost.
            get { return _csiDesignData ?? new CSIDesignData(); }
            // Null is replaced with a new instance, so the stored field is never null after an
            // assignment.
            set { _csiDesignData = value ?? new CSIDesignData(); }
        }

        public double[] MonthlyEnergy
        {
            get { return _monthlyEnergy; }
            set
            {
                // The stored array is always rebuilt at 12 elements. Null leaves all twelve at 0,
                // and a 3-element input fills the first three entries while the other nine stay 0.
                // The input must not be longer than 12 entries, since index 12 would be out of
                // range.
                _monthlyEnergy = new double[12];
                if (value != null)
                {
                    // Values are copied element by element, so the caller's array is not shared
                    // with the design.
                    for (int i = 0; i < value.Length; i++)
                    {
                        _monthlyEnergy[i] = value[i];
                    }
                }
            }
        }

        public EquipmentCollection EquipmentCollection
        {
            get
            {
                // In layout-disabled mode, the getter disposes the module-layout collection and
                // returns null. Callers must expect null, and reading this property changes state.
                if (DisableModuleLayout && _equipmentCollection != null)
                {
                    _equipmentCollection.Dispose();
                    _equipmentCollection = null;
                }
                return _equipmentCollection;
            }
            set
            {
                // Null creates an empty collection in module-layout mode and stays null in
                // layout-disabled mode, so the flag should be set before assigning.
                if (value == null)
                {
                    if (!DisableModuleLayout)
                    {
                        _equipmentCollection = new EquipmentCollection();
                    }
                    else
                    {
                        _equipmentCollection = null;
                    }
                }
                else
                {
                    // A clone is stored, so the caller's collection is not shared with this
                    // design.
                    _equipmentCollection = (EquipmentCollection)value.Clone();
                }
                // Back references are wired only when the collection has no report yet. They use
                // the current Report value, which may still be null.
                if (_equipmentCollection != null && _equipmentCollection.RoofReport == null)
                {
                    _equipmentCollection.RoofReport = (RoofReport)Report;
                    _equipmentCollection.RoofDesign = this;
                }
            }
        }

        public EquipmentCollNoTarget EquipmentCollNoTarget
        {
            get
            {
                // In module-layout mode, the getter nulls the no-target collection without
                // disposing it and returns null.
                if (!DisableModuleLayout)
                {
                    _equipmentCollNoTarget = null;
                }
                return _equipmentCollNoTarget;
            }
            set
            {
                if (value == null)
                {
                    // Null is only replaced with an empty collection in layout-disabled mode,
                    // which mirrors the EquipmentCollection setter.
                    _equipmentCollNoTarget = DisableModuleLayout ? new EquipmentCollNoTarget() : null;
                }
                else
                {
                    // A clone is stored, as in the EquipmentCollection setter.
                    _equipmentCollNoTarget = (EquipmentCollNoTarget)value.Clone();
                }
                // Report and design back references are set only for a collection that lacks a
                // report.
                if (_equipmentCollNoTarget != null && _equipmentCollNoTarget.RoofReport == null)
                {
                    _equipmentCollNoTarget.RoofReport = (RoofReport)Report;
                    _equipmentCollNoTarget.RoofDesign = this;
                }
            }
        }

        [XmlIgnore]
        public PanelCharacteristics PanelCharacteristics
        {
            // Reads the template from whichever equipment collection is active, so it depends on
            // the flag and on that collection being present.
            get { return BaseEquipment.PanelTemplate; }
        }

        [XmlIgnore]
        public InverterCharacteristics InverterCharacteristics
        {
            get { return BaseEquipment.InverterTemplate; }
        }

        /// <summary>
        /// Returns null when no aggregate column has the id. Otherwise it returns the month's value
        /// as text, formatted by that value's own ToString.
        /// </summary>
        public string GetColumnDataString(Guid columnId, Month month)
        {
            // Uses a linear search over AggregateColumnData and takes the first matching id.
            ColumnData columnData = GetAggregateColumnDataById(columnId);
            if (columnData != null)
            {
                return columnData.GetMonthData(month).ToString();
            }
            return null;
        }

        [XmlIgnore]
        public IProvideReportData Report
        {
            get { return _report; }
            // Besides storing the report, the setter pushes the report and this design into the
            // active equipment collection. The explicit RoofReport cast throws if the report is
            // another IProvideReportData implementation.
            set
            {
                _report = value;
                BaseEquipment.RoofReport = (RoofReport)_report;
                BaseEquipment.RoofDesign = this;
            }
        }

        [XmlIgnore]
        public ExactLocation Location
        {
            // Needs Report to be set; the location is not stored on the design.
            get { return Report.Location; }
        }

        /// <summary>
        /// Average unshaded percent of all active surveys.
        /// </summary>
        public double UnshadedPercent(WindowedAccess windowedAccess)
        {
            // Adds up each active survey's unshaded percentage and divides by the count. For
            // example, surveys at 80 and 60 give 140 / 2 = 70. With no active surveys the result
            // is 0, and the division is skipped.
            double total = 0;
            // Reading ActiveSurveys also removes survey names that the report no longer contains
            // from the save data.
            IDictionary<string, RoofImage> surveys = ActiveSurveys;
            foreach (KeyValuePair<string, RoofImage> survey in surveys)
            {
                total += survey.Value.UnshadedPercent(windowedAccess);
            }
            if (surveys.Count > 0)
            {
                total /= surveys.Count;
            }
            return total;
        }

        #region AutoAdjustedSurveys

        /// <summary>
        /// get container for adjusted surveys
        /// </summary>
        private readonly AdjustedSurveys _adjustedSurveys = new AdjustedSurveys();
        /// <summary>
        /// Indicates whether the survey should be automatically shifted so that shading doesn't conflict with the physical design of the home (ie walls, chimneys, vents, or air conditioners)
        /// </summary>
        public bool AutoAdjustSurvey { get; set; }

        /// <summary>
        /// Get array of calculated adjusted surveys.
        /// </summary>
        public AdjustedSurveyData[] AutoAdjustedSurveys
        {
            // Returns the array built by the container's ToArray, not the container itself.
            get { return _adjustedSurveys.ToArray(); }

            // Each element is written into the container by index; the value must be a non-null
            // array.
            set
            {
                for (int i = 0; i < value.Length; i++)
                {
                    _adjustedSurveys[i] = value[i];
                }
            }
        }

        /// <summary>
        /// Clear out all AutoAdjustedSurvey values.
        /// </summary>
        public void AutoAdjustedSurveysClear()
        {
            // Empties the adjusted survey container. ConvertDesignToDisableModuleLayout calls this
            // when leaving module-layout mode.
            _adjustedSurveys.Clear();
        }

        /// <summary>
        /// Add an AutoAdjustedSurvey.
        /// </summary>
        public void AutoAdjustedSurveyAdd(string surveyName, PointF surveyLocation, RoofImage adjustedSurvey)
        {
            // Stores the survey name, its location on the target and the adjusted image; Clone and
            // CreateSlimCopyForHeatmapThread rebuild copies through this method.
            _adjustedSurveys.Add(surveyName, surveyLocation, adjustedSurvey);
        }
        #endregion

        /// <summary>
        /// Combine a collection of ColumnData items together into the design's AggregateColumnData member.
        /// </summary>
        /// <param name="columns">A collection of ColumnData to combine</param>
        public void CombineAggregateColumnData(List<ColumnData> columns)
        {
            // An empty input changes nothing, not even the creation of AggregateColumnData.
            if (columns.Count == 0)
            {
                return;
            }

            if (AggregateColumnData == null)
            {
                AggregateColumnData = new List<ColumnData>();
            }

            // The calculation is looked up by the first column's id only, so all columns passed in
            // are expected to belong to that same calculation. If the id is unknown, nothing is
            // added.
            var baseCalculation = CalculationManager.GetCalculationById(columns[0].ColumnId);
            if (baseCalculation != null)
            {
                // The columns are merged by averaging under the design's WindowedAccess.
                var cd = baseCalculation.CombineColumnData(WindowedAccess, columns.ToArray(), ColumnCombineType.Average);
                // The result is appended, not merged by id. Calling twice for one calculation
                // leaves two entries, and GetAggregateColumnDataById returns the first.
                AggregateColumnData.Add(cd);
            }
        }

        /// <summary>
        /// Return ColumnData that has guid of the passed in id.
        /// </summary>
        /// <param name="id">ColumnData.ColumnId to find.</param>
        /// <returns>ColumnData or null</returns>
        public ColumnData GetAggregateColumnDataById(Guid id)
        {
            if (AggregateColumnData != null)
            {
                foreach (var item in AggregateColumnData)
                {
                    // The first entry with a matching id wins; later duplicates are never
                    // returned.
                    if (item.ColumnId == id)
                    {
                        return item;
                    }
                }
            }

            // Returns null both when the list is missing and when no entry matches.
            return null;
        }

        /// <summary>
        /// Get or set analysis settings.
        /// </summary>
        public AnalysisSettings AnalysisSettings
        {
            get
            {
                // Created on first read, so the IDesign angle properties, which read Azimuth and
                // Tilt from here, always have settings.
                if (_analysisSettings == null)
                {
                    _analysisSettings = AnalysisSettings.CreateDefault;
                }
                return _analysisSettings;
            }
            // Null resets to the defaults; any other value is cloned, so the caller's object is
            // not shared.
            set
            {
                if (value == null)
                {
                    _analysisSettings = AnalysisSettings.CreateDefault;
                }
                else
                {
                    _analysisSettings = (AnalysisSettings)value.Clone();
                }
            }
        }

        /// <summary>
        /// Get list of HealthEntry items.
        /// </summary>
        [XmlIgnore]
        public IEnumerable<HealthEntry> HealthEntries
        {
            get { return _healthEntries; }
        }

        /// <summary>
        /// Validate items that are checked against this design.  The results can be found in HealthEntries after this method has been called.
        /// </summary>
        /// <param name="roofReport">The report as returned by Report.</param>
        /// <returns>true if there are one or more errors that should be fixed</returns>
        public bool Validate(RoofReport roofReport)
        {
            // Entries from the previous run are dropped, so HealthEntries reflects only the latest
            // call.
            _healthEntries.Clear();

            // Each mode has its own check, and each reads its own equipment collection field.
            if (!DisableModuleLayout)
            {
                ValidateEquipmentHealth(roofReport);
            }
            else
            {
                ValiateNoModuleReportHealth(roofReport);
            }
            // Returns true as soon as one entry has the Error type; warnings and information
            // entries do not count.
            bool hasError = false;
            foreach (var healthEntry in _healthEntries)
            {
                if (healthEntry.HealthEntryType == HealthEntryType.Error)
                {
                    hasError = true;
                }

                if (hasError) break;
            }
            return hasError;
        }

        /// <summary>
        /// Filled only by the AddHealthEntry helpers, in the order the checks run; that order is
        /// the order HealthEntries returns.
        /// </summary>
        private readonly List<HealthEntry> _healthEntries = new List<HealthEntry>();

        #region ValiateNoModuleReportHealth
        /// <summary>
        /// Runs the layout-disabled checks: module count, CSI rules or the minimum survey count,
        /// weather data, inverter count and overall wattage. Note that 622 and 629 read the
        /// EquipmentCollNoTarget property, which returns null in module-layout mode.
        /// </summary>
        private void ValiateNoModuleReportHealth(RoofReport roofReport)
        {
            UserConfiguration config = UserConfiguration.GetSingleton();

            string message;
            // Reads the field directly, so it expects the no-target collection to be present, as
            // it is in layout-disabled mode.
            if (_equipmentCollNoTarget.ModuleCount == 0)
            {
                message = "A design requires at least one module.";
                AddHealthEntryError(message);
            }

            // A CSI report adds an information entry first. Because of that, the "OK" entry at the
            // end is never added for CSI reports.
            if (roofReport.UseCSI)
            {
                message = "California Solar Initiative (CSI) Report";
                AddHealthEntryInformation(message);

                // The survey count is checked only when a picture layout exists; with no layout,
                // no survey error is raised.
                if (SystemPictureLayout != null && SystemPictureLayout.LayoutDataPoints.Count < 4)
                {
                    message = "A CSI Report requires at least 4 surveys.";
                    AddHealthEntryError(message);
                }

                bool isSingleInverterType = EquipmentCollNoTarget.IsSingleInverterType;
                if (!isSingleInverterType)
                {
                    message = "A CSI report is only allowed to use one kind of Inverter.";
                    AddHealthEntryError(message);
                }

                bool isSingleModuleType = EquipmentCollNoTarget.IsSingleModuleType;
                if (!isSingleModuleType)
                {
                    message = "A CSI report is only allowed to have one kind of Module.";
                    AddHealthEntryError(message);
                }

                // Eligibility is checked only when there is a single inverter type and a single
                // module type; otherwise the type errors above already apply.
                if (isSingleInverterType && isSingleModuleType)
                {
                    if (!_equipmentCollNoTarget.IsCsiInverter)
                    {
                        message = "The selected inverter is not eligible for CSI.";
                        AddHealthEntryError(message);
                    }

                    if (!_equipmentCollNoTarget.IsCsiModule)
                    {
                        message = "The selected module is not eligible for CSI.";
                        AddHealthEntryError(message);
                    }
                }
            }
            else
            {
                // Outside CSI, a layout with no data points at all is an error.
                if (SystemPictureLayout != null && SystemPictureLayout.LayoutDataPoints.Count < 1)
                {
                    message = "A design requires at least 1 survey.";
                    AddHealthEntryError(message);
                }
            }

            var weatherStation = roofReport.WeatherStation;
            // A null result means no weather data could be loaded for the report's station; the
            // station's city, state and country go into the message.
            var monthlyWeatherData = roofReport.WeatherData(roofReport);
            if (monthlyWeatherData == null)
            {
                message = $"Could not load weather station for {weatherStation.City}, {weatherStation.State}, {weatherStation.Country}";
                AddHealthEntryError(message);
            }

            // Missing inverters produce only a warning here, while module-layout mode treats them
            // as an error.
            if (_equipmentCollNoTarget.InverterCount < 1)
            {
                message = "There are no inverters.";
                AddHealthEntryWarning(message);
            }

            // The wattage check can be turned off in the user configuration and needs at least one
            // module.
            if (_equipmentCollNoTarget.ModuleCount > 0 && !config.DisableInverterStringOverVoltageErrors)
            {
                // Compares total module rating with total inverter rating. For example, 20 modules
                // at 300 W give 6000 W against 2 inverters at 2500 W, which give 5000 W, so an
                // error is added.
                double moduleTotal = _equipmentCollNoTarget.PanelTemplate.STCRating * _equipmentCollNoTarget.ModuleCount;

                var inverter = _equipmentCollNoTarget.InverterTemplate;
                double inverterTotal = inverter.Rating * _equipmentCollNoTarget.InverterCount;
                if (moduleTotal > inverterTotal)
                {
                    message = $"The inverters are overloaded. The total inverter rating is {inverterTotal} watts, but the attached modules total {moduleTotal} watts.";
                    AddHealthEntryError(message);
                }
            }

            // "OK" is added only when no entry of any type was recorded.
            if (_healthEntries.Count == 0)
            {
                AddHealthEntryInformation("OK");
            }
        }
        #endregion ValiateNoModuleReportHealth

        #region ValidateEquipmentHealth
        /// <summary>
        /// Runs the module-layout checks: inverter and module presence, CSI rules or the minimum
        /// survey count, weather data, module assignment, one module type per inverter, string
        /// sizes and per-inverter wattage.
        /// </summary>
        private void ValidateEquipmentHealth(RoofReport roofReport)
        {
            UserConfiguration config = UserConfiguration.GetSingleton();

            string message;
            // This error and the "no inverter" error at 833 can both be added when there are
            // modules but no inverters.
            if (_equipmentCollection.AllInverters.Count == 0)
            {
                message = "A design requires at least one inverter.";
                AddHealthEntryError(message);
            }
            if (_equipmentCollection.PanelCollection.Count == 0)
            {
                message = "A design requires at least one module.";
                AddHealthEntryError(message);
            }

            // CSI needs at least 4 surveys. Otherwise, auto-adjust mode needs 1 survey and plain
            // mode needs 2. Each survey check runs only when SolarTargetSaveData exists.
            if (roofReport.UseCSI)
            {
                message = "California Solar Initiative (CSI) Report";
                AddHealthEntryInformation(message);

                if (SolarTargetSaveData != null && SolarTargetSaveData.SurveyLocations.Count < 4)
                {
                    message = "A CSI Report requires at least 4 surveys.";
                    AddHealthEntryError(message);
                }

                bool isSingleInverterType = _equipmentCollection.IsSingleInverterType;
                if (!isSingleInverterType)
                {
                    message = "A CSI report is only allowed to use one kind of Inverter.";
                    AddHealthEntryError(message);
                }

                bool isSingleModuleType = _equipmentCollection.IsSingleModuleType;
                if (!isSingleModuleType)
                {
                    message = "A CSI report is only allowed to have one kind of Module.";
                    AddHealthEntryError(message);
                }

                // Eligibility is checked only when both equipment types are single, so a mixed
                // design reports only the type errors.
                if (isSingleInverterType && isSingleModuleType)
                {
                    if (!_equipmentCollection.IsCsiInverter)
                    {
                        message = "The selected inverter is not eligible for CSI.";
                        AddHealthEntryError(message);
                    }

                    if (!_equipmentCollection.IsCsiModule)
                    {
                        message = "The selected module is not eligible for CSI.";
                        AddHealthEntryError(message);
                    }
                }
            }
            else if (AutoAdjustSurvey)
            {
                if (SolarTargetSaveData != null && SolarTargetSaveData.SurveyLocations.Count < 1)
                {
                    message = "A design requires at least 1 auto-adjustable image.";
                    AddHealthEntryError(message);
                }
            }
            else
            {
                if (SolarTargetSaveData != null && SolarTargetSaveData.SurveyLocations.Count < 2)
                {
                    message = "A design requires at least 2 surveys if the Auto Adjust Survey feature is not used.";
                    AddHealthEntryError(message);
                }
            }

            // Same weather data check as in layout-disabled mode.
            var weatherStation = roofReport.WeatherStation;
            var monthlyWeatherData = roofReport.WeatherData(roofReport);
            if (monthlyWeatherData == null)
            {
                message = $"Could not load weather station for {weatherStation.City}, {weatherStation.State}, {weatherStation.Country}";
                AddHealthEntryError(message);
            }

            // Both flags must be true for ValidateStringSize to run; otherwise a single
            // information entry is added.
            bool inverterDoesStringCalculations = _equipmentCollection.CanInverterDoStringCalculations;
            bool moduleDoesStringCalculations = _equipmentCollection.CanModuleDoStringCalculations;

            // The remaining checks, including the final "OK", run only when the design has
            // modules. With no modules, the module error above is already present.
            if (_equipmentCollection.PanelCollection.Count > 0)
            {
                // detect unassigned modules
                foreach (PanelCharacteristics panelCharacteristics in _equipmentCollection.PanelCollection)
                {
                    // An empty string id marks a module with no inverter string. The loop breaks
                    // after the first one, so at most one such error is added.
                    if (panelCharacteristics.InverterStringGuid == Guid.Empty)
                    {
                        message = "One or more modules are not assigned to an inverter.";
                        AddHealthEntryError(message);
                        break;
                    }
                }

                // check the number of modules per string
                var inverters = _equipmentCollection.AllInverters;
                if (inverters.Count > 0)
                {
                    // Adds at most one "one type of module" error, then returns.
                    ValidateInverterModuleConsistency(roofReport);
                    if (inverterDoesStringCalculations && moduleDoesStringCalculations)
                    {
                        foreach (var inverter in inverters)
                        {
                            ValidateStringSize(roofReport, inverter);
                        }
                    }
                    else
                    {
                        message = "An inverter and/or module doesn't have enough data to do do inverter string calculations";
                        AddHealthEntryInformation(message);
                    }

                    // Adds up the STC rating of every module in every string of each inverter. For
                    // example, 10 modules at 350 W give 3500 W, which exceeds a 3000 W rating and
                    // adds an error for that inverter.
                    foreach (var inverter in inverters)
                    {
                        double moduleTotal = 0;
                        foreach (var inverterString in inverter.InverterStrings)
                        {
                            foreach (var panelId in inverterString.ModulesInString)
                            {
                                // Strings can refer to modules held by other designs in the
                                // report, so the lookup searches beyond this design.
                                var panel = GetModuleFromAnyDesign(roofReport, panelId);
                                if (panel != null)
                                {
                                    moduleTotal += panel.STCRating;
                                }
                            }
                        }
                        // The per-inverter wattage error obeys the same configuration switch as
                        // the layout-disabled check.
                        if (!config.DisableInverterStringOverVoltageErrors && moduleTotal > inverter.Rating)
                        {
                            message = $"{inverter.ShortName}: is rated for {inverter.Rating} watts, but the attached modules total {moduleTotal} watts.";
                            AddHealthEntryError(message);
                        }
                    }
                }
                else
                {
                    message = "This design has no inverter.";
                    AddHealthEntryError(message);
                }

                if (_healthEntries.Count == 0)
                {
                    AddHealthEntryInformation("OK");
                }
            }
        }

        /// <summary>
        /// Compares every module attached to any inverter with the collection's template panel by
        /// manufacturer and model. Modules that cannot be found are skipped.
        /// </summary>
        private void ValidateInverterModuleConsistency(RoofReport roofReport)
        {
            var inverters = _equipmentCollection.AllInverters;
            var templatePanel = _equipmentCollection.PanelTemplate;

            foreach (var inverter in inverters)
            {
                foreach (var inverterString in inverter.InverterStrings)
                {
                    foreach (var panelId in inverterString.ModulesInString)
                    {
                        var panel = GetModuleFromAnyDesign(roofReport, panelId);
                        if (panel != null)
                        {
                            if (templatePanel.Manufacturer != panel.Manufacturer || templatePanel.Model != panel.Model)
                            {
                                // broken rule
                                string message = $"{inverter.ShortName} should only have 1 type of module.";
                                AddHealthEntryError(message);
                                // Returns on the first mismatch in the whole design, so at most
                                // one entry is added even if several inverters are mixed.
                                return;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Looks in this design's collection first, then in the other designs of the report, and
        /// stops at the first hit. Returns null if no design holds the id.
        /// </summary>
        private PanelCharacteristics GetModuleFromAnyDesign(RoofReport roofReport, Guid guid)
        {
            var module = _equipmentCollection.GetModule(guid);
            if (module == null)
            {
                foreach (var design in roofReport.RoofDesigns)
                {
                    // Designs in layout-disabled mode are skipped, because their
                    // EquipmentCollection getter would dispose the collection and return null.
                    if (!design.Equals(this) && !design.DisableModuleLayout)
                    {
                        module = design.EquipmentCollection.GetModule(guid);
                        if (module != null)
                        {
                            break;
                        }
                    }
                }
            }

            return module;
        }

        /// <summary>
        /// Checks one inverter's strings against limits derived from the report's extreme
        /// temperatures and the template panel. Each problem is noted once per inverter in a flag,
        /// and the flags are turned into entries afterwards.
        /// </summary>
        private void ValidateStringSize(IProvideReportData reportData, InverterCharacteristics inverter)
        {
            UserConfiguration config = UserConfiguration.GetSingleton();

            if (inverter.InverterStrings.Count > 0)
            {
                // The template panel comes from this design's module-layout collection, so the
                // limits assume every string uses that module.
                var templatePanel = EquipmentCollection.PanelTemplate;

                string message;
                bool hasInverterStringMoreModuleError = false;
                bool hasInverterStringLessModuleError = false;
                bool hasInverterStringMorePanelError = false;
                bool hasCannotWorkWithInverterError = false;
                bool hasMoreThanOnePanelPerStringError = false;
                bool hasExtremeVoltageExceededError = false;

                var extremeTemperatures = ((RoofReport)reportData).ExtremeTemperatures;
                int maxmodules = inverter.MaximumModulesPerString(extremeTemperatures, templatePanel);
                int minmodules = inverter.MinimumModulesPerString(extremeTemperatures, templatePanel);
                int maxstrings = inverter.MaximumStrings(extremeTemperatures, templatePanel, StringAutofillStrategy.Max);
                // A minimum of 0 or less skips all string checks, and none of the flags can be
                // set.
                if (minmodules > 0)
                {
                    // A minimum above the maximum means no string length works at the temperature
                    // extremes, which is reported as exceeding the voltage range.
                    if (minmodules <= maxmodules)
                    {
                        // A maximum string count below 1 means the module cannot be used with this
                        // inverter at all.
                        if (maxstrings >= 1)
                        {
                            if (inverter.InverterStrings.Count > maxstrings)
                            {
                                hasInverterStringMorePanelError = true;
                            }

                            // Holds the module count of every earlier string, so each new string
                            // is compared with all of them.
                            List<int> moduleCountSummary = new List<int>();
                            foreach (var inverterString in inverter.InverterStrings)
                            {
                                // Over the maximum and under the minimum are checked with else-if,
                                // so one string sets at most one of these flags.
                                if (inverterString.ModulesInString.Count > maxmodules)
                                {
                                    hasInverterStringMoreModuleError = true;
                                }
                                else if (inverterString.ModulesInString.Count < minmodules)
                                {
                                    hasInverterStringLessModuleError = true;
                                }

                                if (!hasMoreThanOnePanelPerStringError)
                                {
                                    int count = inverterString.ModulesInString.Count;
                                    // For example, strings of 10, 10 and 9 modules: the third
                                    // string's count of 9 differs from a recorded 10, so the flag
                                    // is set. From then on the comparison is skipped.
                                    foreach (int modulesPerStringCount in moduleCountSummary)
                                    {
                                        if (modulesPerStringCount != count)
                                        {
                                            hasMoreThanOnePanelPerStringError = true;
                                            break;
                                        }
                                    }

                                    moduleCountSummary.Add(count);
                                }
                            }
                        }
                        else
                        {
                            hasCannotWorkWithInverterError = true;
                        }
                    }
                    else
                    {
                        // modules won't work with inverter at temperature extremes
                        hasExtremeVoltageExceededError = true;
                    }
                }

                // The too-few-modules error has its own configuration switch. All the other string
                // errors obey the over-voltage switch.
                if (!config.DisableInverterStringModuleCountErrors)
                {
                    if (hasInverterStringLessModuleError)
                    {
                        message = $"{inverter.ShortName}: minimum number of modules per string is {minmodules.ToString(System.Globalization.CultureInfo.CurrentCulture)}";
                        AddHealthEntryError(message);
                    }
                }
                if (!config.DisableInverterStringOverVoltageErrors)
                {
                    if (hasCannotWorkWithInverterError)
                    {
                        message = $"{inverter.ShortName}: module cannot work with this inverter.";
                        AddHealthEntryError(message);
                    }
                    if (hasInverterStringMoreModuleError)
                    {
                        message = $"{inverter.ShortName}: maximum number of modules per string is {maxmodules.ToString(System.Globalization.CultureInfo.CurrentCulture)}";
                        AddHealthEntryError(message);
                    }
                    // Unequal string lengths produce only a warning, not an error.
                    if (hasMoreThanOnePanelPerStringError)
                    {
                        message = $"{inverter.ShortName}: each string should have the same number of modules.";
                        AddHealthEntryWarning(message);
                    }
                    if (hasExtremeVoltageExceededError)
                    {
                        message = $"{inverter.ShortName}: at the extreme minimum temperature, the voltage exceeds the string operating range.";
                        AddHealthEntryError(message);
                    }
                    if (hasInverterStringMorePanelError)
                    {
                        message = $"{inverter.ShortName}: maximum number of strings is {maxstrings.ToString(System.Globalization.CultureInfo.CurrentCulture)}.";
                        AddHealthEntryError(message);
                    }
                }
            }
        }
        #endregion ValidateEquipmentHealth

        #region HealthEntry Helpers
        /// <summary>
        /// These helpers wrap each message in a GeneralHealthEntry of the given type and append it
        /// to the list that Validate clears.
        /// </summary>
        private void AddHealthEntryError(string message)
        {
            AddHealthEntry(HealthEntryType.Error, message);
        }

        private void AddHealthEntryWarning(string message)
        {
            AddHealthEntry(HealthEntryType.Warning, message);
        }

        private void AddHealthEntryInformation(string message)
        {
            AddHealthEntry(HealthEntryType.Information, message);
        }

        private void AddHealthEntry(HealthEntryType type, string message)
        {
            var healthEntry = new GeneralHealthEntry(type, message);
            _healthEntries.Add(healthEntry);
        }
        #endregion HealthEntry Helpers

        /// <summary>
        /// Indicates whether this is a design where the module layout is disabled.  If true, this design will only have non-target information.  
        /// </summary>
        public bool DisableModuleLayout { get; set; }

        /// <summary>
        /// Convert a design that has module layout to a design with module layout disabled.
        /// </summary>
        public void ConvertDesignToDisableModuleLayout()
        {
            // Builds the no-target collection from the module-layout collection, then disposes and
            // clears the original.
            if (_equipmentCollection != null)
            {
                _equipmentCollNoTarget = new EquipmentCollNoTarget(_equipmentCollection);
                _equipmentCollection.Dispose();
                _equipmentCollection = null;
            }

            // The property setter disposes the previous image again when null is assigned. Both
            // the image and the legend image end up null.
            if (SolarTargetImage != null)
            {
                SolarTargetImage.Dispose();
                SolarTargetImage = null;
            }

            if (SolarTargetLegendImage != null)
            {
                SolarTargetLegendImage.Dispose();
                SolarTargetLegendImage = null;
            }

            if (SolarTargetSaveData != null)
            {
                SolarTargetSaveData.Dispose();
                SolarTargetSaveData = null;
            }

            // Adjusted surveys belong to module-layout mode, so they are dropped here;
            // ConvertDesignToEnableModuleLayout does not restore them.
            AutoAdjustedSurveysClear();

            // Any picture layout is dropped without being disposed, so the design starts
            // layout-disabled mode with no survey points.
            if (SystemPictureLayout != null)
            {
                SystemPictureLayout = null;
            }

            // The flag is switched last; the steps above work on fields directly rather than
            // through the mode-dependent getters.
            DisableModuleLayout = true;
        }

        /// <summary>
        /// Convert a design where the module layout is disabled so that it includes the module layout.
        /// </summary>
        public void ConvertDesignToEnableModuleLayout()
        {
            // A module-layout collection is created from the no-target data only if none exists,
            // so an existing collection is kept. The no-target data is discarded either way.
            if (_equipmentCollNoTarget != null)
            {
                if (_equipmentCollection == null)
                {
                    _equipmentCollection = new EquipmentCollection(_equipmentCollNoTarget);
                }
                _equipmentCollNoTarget = null;
            }

            // Save data of both kinds is disposed, so module-layout mode starts without a target
            // layout or survey locations.
            if (SystemPictureLayout != null)
            {
                SystemPictureLayout.Dispose();
                SystemPictureLayout = null;
            }

            if (SolarTargetSaveData != null)
            {
                SolarTargetSaveData.Dispose();
                SolarTargetSaveData = null;
            }

            DisableModuleLayout = false;
        }

        /// <summary>
        /// Create a production task for the given column data.
        /// </summary>
        public IProductionTask ProductionTask(List<ColumnData> columnDatas)
        {
            // Picks the production task type for the current mode; the column data is passed
            // through unchanged.
            IProductionTask task;
            if (DisableModuleLayout)
            {
                task = new ProductionNonTarget(columnDatas);
            }
            else
            {
                task = new ProductionTarget(columnDatas);
            }
            return task;
        }

        /// <summary>
        /// Create a production task for the design at the given index.
        /// </summary>
        public IProductionTask ProductionTask(int roofDesignIndex)
        {
            // The task gets a calculation data object holding the design index and this design, of
            // the type that matches the mode.
            IProductionTask task;
            if (DisableModuleLayout)
            {
                task = new ProductionNonTarget(new CalculationThreadDataNonTarget(roofDesignIndex, this));
            }
            else
            {
                task = new ProductionTarget(new CalculationThreadDataTarget(roofDesignIndex, this));
            }
            return task;
        }

        /// <summary>
        /// Applies the panel to every module through the active collection, then marks the report
        /// dirty.
        /// </summary>
        public void ChangeAllModuleCharacteristics(PanelCharacteristics panelCharacteristics)
        {
            if (DisableModuleLayout)
            {
                EquipmentCollNoTarget.SetModuleCharacteristics(panelCharacteristics);
            }
            else
            {
                EquipmentCollection.SetAllModuleCharacteristics(panelCharacteristics);
            }
            IsDirty = true;
        }

        /// <summary>
        /// Only works in module-layout mode; in layout-disabled mode the call does nothing and the
        /// report is not marked dirty.
        /// </summary>
        public void RemoveModule(Guid instanceGuid)
        {
            if (!DisableModuleLayout)
            {
                EquipmentCollection.RemoveModule(instanceGuid);
                IsDirty = true;
            }
        }

        /// <summary>
        /// Same mode rule as RemoveModule: adding placed modules only happens when module layout is
        /// enabled.
        /// </summary>
        public void AddModule(PanelLocation panelLocation, PanelCharacteristics panelCharacteristics)
        {
            if (!DisableModuleLayout)
            {
                EquipmentCollection.AddModule(panelLocation, panelCharacteristics);
                IsDirty = true;
            }
        }

        /// <summary>
        /// Write-only; it forwards to the report and is ignored when no report is set.
        /// </summary>
        private bool IsDirty
        {
            set
            {
                if (Report != null)
                {
                    Report.IsDirty = value;
                }
            }
        }

        /// <summary>
        /// Calls the cleanup with false, which only sets the disposed flag. Managed members are
        /// released only by an explicit Dispose call.
        /// </summary>
        ~RoofDesign()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            // The finalizer is suppressed because the explicit call has already done the cleanup.
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool isDisposing)
        {
            if (_alreadyDisposed)
            {
                return;
            }

            // Managed members are disposed only on the explicit path. Reading EquipmentCollection
            // in layout-disabled mode disposes and returns null through its getter.
            if (isDisposing)
            {
                if (SolarTargetSaveData != null)
                {
                    SolarTargetSaveData.Dispose();
                }

                if (SolarTargetImage != null)
                {
                    SolarTargetImage.Dispose();
                    SolarTargetImage = null;
                }

                if (SolarTargetLegendImage != null)
                {
                    SolarTargetLegendImage.Dispose();
                    SolarTargetLegendImage = null;
                }

                if (EquipmentCollection != null)
                {
                    EquipmentCollection.Dispose();
                }

                // Releases the auto-adjusted survey container together with the rest of the
                // design.
                _adjustedSurveys.Dispose();
            }

            _alreadyDisposed = true;
        }

        public object Clone()
        {
            // Only the members assigned below are carried over. For example, AggregateColumnData,
            // ImageAndDesignColumnData, CSIDesignData and the site image for report output start
            // fresh in the copy.
            var result = new RoofDesign();
            // The report is shared, not copied. It is set before the equipment so that the
            // equipment setters can wire a back reference to it.
            result.Report = Report;
            // The flag is set before the equipment and save data because the equipment setters
            // choose their null handling from it.
            result.DisableModuleLayout = DisableModuleLayout;
            if (SolarTargetSaveData != null)
            {
                result.SolarTargetSaveData = (SolarTargetSaveData)SolarTargetSaveData.Clone();
            }
            if (_siteImageSaveData != null)
            {
                result.SiteImageSaveData = (SiteImageSaveData)_siteImageSaveData.Clone();
            }
            if (SystemPictureLayout != null)
            {
                result.SystemPictureLayout = (SystemPictureLayout)SystemPictureLayout.Clone();
            }
            // The inactive mode's collection getter returns null here, so only the active mode's
            // equipment is copied.
            if (EquipmentCollection != null)
            {
                result.EquipmentCollection = (EquipmentCollection)EquipmentCollection.Clone();
            }
            if (EquipmentCollNoTarget != null)
            {
                result.EquipmentCollNoTarget = (EquipmentCollNoTarget)EquipmentCollNoTarget.Clone();
            }
            result.DesignName = DesignName;
            if (DerateSettings != null)
            {
                result.DerateSettings = (DerateSettings)DerateSettings.Clone();
            }
            // The getter already returns a clone and the setter stores the object as given, so the
            // copy holds its own losses.
            if (SystemLosses != null)
            {
                result.SystemLosses = (SystemLosses)SystemLosses.Clone();
            }
            // The setter copies the values into a new array, so the two designs do not share
            // monthly energy.
            result.MonthlyEnergy = MonthlyEnergy;
            result.AnnualKWH = AnnualKWH;
            if (WindowedAccess != null)
            {
                result.WindowedAccess = (WindowedAccess)WindowedAccess.Clone();
            }
            if (SolarTargetImage != null)
            {
                result.SolarTargetImage = (Image)SolarTargetImage.Clone();
            }
            if (SolarTargetLegendImage != null)
            {
                result.SolarTargetLegendImage = (Image)SolarTargetLegendImage.Clone();
            }
            result.AnalysisSettings = (AnalysisSettings)AnalysisSettings.Clone();
            result.AutoAdjustSurvey = AutoAdjustSurvey;
            // Each adjusted survey image is cloned, so disposing one design leaves the other's
            // images intact.
            foreach (var item in AutoAdjustedSurveys)
            {
                var surveyClone = (RoofImage)item.RoofImage.Clone();
                result.AutoAdjustedSurveyAdd(item.BaseName, item.Location, surveyClone);
            }
            return result;
        }

        #region IDesign implementation

        [XmlIgnore]
        double IDesign.IdealAzimuthAngle
        {
            get
            {
                // A customer value of -1, compared with a 1e-05 tolerance, selects a default: 180
                // for a latitude of 0 or more, and 0 for a negative latitude. For example, a
                // latitude of 37 gives 180.
                double azimuth = Report.CustomerIdealAzimuth;
                if (Math.Abs(azimuth - -1d) < 1e-05)
                {
                    azimuth = Location.Latitude >= 0d ? 180 : 0;
                }
                return azimuth;
            }
        }

        [XmlIgnore]
        private TemplateInfo TemplateInfo
        {
            get
            {
                // A new TemplateInfo is built on every read, with the hemisphere taken from the
                // sign of the latitude and the purpose fixed to the solar industry.
                return new TemplateInfo(TemplateIdentity.None, Location.Latitude >= 0d ? Hemisphere.Northern : Hemisphere.Southern, Purpose.SolarIndustry);
            }
        }

        [XmlIgnore]
        double IDesign.IdealTiltAngle
        {
            get
            {
                // A value of -1 selects the absolute latitude as the default tilt. For example, a
                // latitude of -33.9 gives 33.9.
                double tilt = Report.CustomerIdealTiltAngle;
                if (Math.Abs(tilt - -1d) < 1e-05)
                {
                    if (TemplateInfo.Purpose == Purpose.SolarIndustry)
                    {
                        tilt = Math.Abs(Location.Latitude);
                    }
                    else
                    {
                        tilt = 0d;
                    }
                }
                return tilt;
            }
        }

        [XmlIgnore]
        double IDesign.AzimuthAngle
        {
            // Both design angles come from AnalysisSettings, whose getter creates defaults when
            // none are set.
            get { return AnalysisSettings.Azimuth; }
        }

        [XmlIgnore]
        double IDesign.TiltAngle
        {
            get { return AnalysisSettings.Tilt; }
        }

        #endregion IDesign implementation

        /// <summary>
        /// Average inverter efficiency of the inverters the modules are attached to.
        /// </summary>
        [XmlIgnore]
        public double CombinedInverterEfficiency
        {
            // In layout-disabled mode, this returns the template inverter's DeRate. Otherwise it
            // averages, over all modules, the DeRate of the inverter each module is attached to,
            // so inverters carrying more modules count more.
            get
            {
                double efficiency;
                if (DisableModuleLayout)
                {
                    efficiency = _equipmentCollNoTarget.InverterTemplate.DeRate;
                }
                else
                {
                    int count = 0;
                    double total = 0d;
                    // For example, 3 modules on an inverter with DeRate 0.96 and 1 module on one
                    // with 0.92 give (2.88 + 0.92) / 4 = 0.95. Modules without a string or
                    // inverter are left out.
                    foreach (PanelCharacteristics panel in _equipmentCollection.PanelCollection)
                    {
                        Guid inverterStringGuid = panel.InverterStringGuid;
                        InverterString inverterString = _equipmentCollection.GetInverterString(inverterStringGuid);
                        if (inverterString != null)
                        {
                            InverterCharacteristics inverter = _equipmentCollection.GetInverter(inverterString.InverterGuid);
                            if (inverter != null)
                            {
                                total += inverter.DeRate;
                                count++;
                            }
                        }
                    }
                    // With no attached modules, total is 0, so the result is 0 and no division by
                    // zero happens.
                    efficiency = count < 1 ? total : total / count;
                }
                return efficiency;
            }
        }

        #region BaseEquipment implementation

        /// <summary>
        /// base equipment that can be either EquipmentCollection or EquipmentCollNoTarget based on DisableModuleLayout.
        /// </summary>
        [XmlIgnore]
        public BaseEquipment BaseEquipment
        {
            // Returns the collection for the current mode. The inactive collection's getter side
            // effects apply when the other property is read.
            get
            {
                if (DisableModuleLayout)
                {
                    return EquipmentCollNoTarget;
                }
                return EquipmentCollection;
            }
        }

        /// <summary>
        /// Get size of the array in watts.  Calculated by adding together the STC rating of all modules or multiplying by the number of modules.
        /// </summary>
        [XmlIgnore]
        public double ArraySTCSizeInWatts
        {
            get
            {
                double total = 0;
                if (DisableModuleLayout)
                {
                    // In layout-disabled mode, the size is module count times template rating. For
                    // example, 24 modules at 400 W give 9600 W.
                    if (EquipmentCollNoTarget.ModuleCount > 0)
                    {
                        total = EquipmentCollNoTarget.ModuleCount * EquipmentCollNoTarget.PanelTemplate.STCRating;
                    }
                }
                else
                {
                    // In module-layout mode, each placed panel's own rating is added, so mixed
                    // modules are counted correctly.
                    foreach (var panel in EquipmentCollection.PanelCollection)
                    {
                        total += panel.STCRating;
                    }
                }

                return total;
            }
        }

        /// <summary>
        /// These members pass straight through to the active equipment collection.
        /// </summary>
        [XmlIgnore]
        public ModuleType ModuleType
        {
            get { return BaseEquipment.ModuleType; }
            set { BaseEquipment.ModuleType = value; }
        }

        [XmlIgnore]
        public bool UsePVOptimizer
        {
            get { return BaseEquipment.UsePVOptimizer; }
        }

        [XmlIgnore]
        public bool UseMicroinverter
        {
            get { return BaseEquipment.UseMicroinverter; }
        }

        [XmlIgnore]
        public List<InverterCharacteristics> AllInverters
        {
            get { return BaseEquipment.AllInverters; }
        }

        #endregion BaseEquipment implementation

        /// <summary>
        /// Updates the 'summary line 2' property for all summary line 2 column data.
        /// </summary>
        public void UpdateAggregateRadiationSummaryLine2Effect()
        {
            // Finds the SummaryLine1 value of the ideal unshaded radiation column, then recomputes
            // SummaryLine2 for every aggregate column whose calculation is a solar radiation
            // calculation, relative to that value.
            if (AggregateColumnData != null)
            {
                // find the ideal solar radiation aggregate column data.
                double idealSolarRadiationUnit = -1;
                // -1 marks "not found". Only a positive ideal value leads to the update, so a
                // missing column or a value of 0 or less leaves every SummaryLine2 unchanged.
                foreach (var idealSolarRadiationItem in AggregateColumnData)
                {
                    if (idealSolarRadiationItem.ColumnId.Equals(IdealUnshadedSolarRadiationCalculation.ColumnId))
                    {
                        idealSolarRadiationUnit = idealSolarRadiationItem.SummaryLine1.Value;
                        break;
                    }
                }

                // found it
                if (idealSolarRadiationUnit > 0)
                {
                    // calculate and update all aggregate radiation items.
                    foreach (var columnDataItem in AggregateColumnData)
                    {
                        // Columns whose calculation is not a solar radiation calculation give null
                        // from the "as" cast and are skipped. The ideal column itself is also
                        // updated when its calculation qualifies.
                        BaseSolarRadiationCalculation baseSolarRadiationCalculation = CalculationManager.GetCalculationById(columnDataItem.ColumnId) as BaseSolarRadiationCalculation;
                        if (baseSolarRadiationCalculation != null)
                        {
                            columnDataItem.SummaryLine2 = baseSolarRadiationCalculation.SummaryLine2(columnDataItem, idealSolarRadiationUnit);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Swaps the inverter model names to the ones that are requested.
        /// </summary>
        /// <param name="manufacturer"></param>
        /// <param name="model"></param>
        public void ChangeInverterNames(string manufacturer, string model)
        {
            // Renaming is sent to whichever collection is active; the inactive one is untouched.
            if (DisableModuleLayout)
            {
                EquipmentCollNoTarget.ChangeInverterNames(manufacturer, model);
            }
            else
            {
                EquipmentCollection.ChangeInverterNames(manufacturer, model);
            }
        }

        /// <summary>
        /// Swaps the module model names to the ones that are requested.
        /// </summary>
        /// <param name="manufacturer"></param>
        /// <param name="model"></param>
        public void ChangeModuleNames(string manufacturer, string model)
        {
            if (DisableModuleLayout)
            {
                EquipmentCollNoTarget.ChangeModuleNames(manufacturer, model);
            }
            else
            {
                EquipmentCollection.ChangeModuleNames(manufacturer, model);
            }
        }

        /// <summary>
        /// Fix up references in a roof design (used after loading XML data)
        /// </summary>
        /// <param name="roofReport"></param>
        public void FixUpReferences(RoofReport roofReport)
        {
            // Rewires the back references of the active collection only; the design's own Report
            // property is not set here.
            BaseEquipment.RoofReport = roofReport;
            BaseEquipment.RoofDesign = this;
            // Index resequencing and the conversion of the older string data apply only to the
            // module-layout collection.
            if (!DisableModuleLayout)
            {
                if (EquipmentCollection != null)
                {
                    EquipmentCollection.ResequenceAllIndexes();
                    EquipmentCollection.FixUpDeprecatedInverterStringPanelCollection();
                }
            }
        }

        /// <summary>
        /// Create a RoofDesign that is suitable for passing to the worker thread
        /// </summary>
        /// <returns></returns>
        public RoofDesign CreateSlimCopyForHeatmapThread()
        {
            // Builds a module-layout copy holding only what CreateHeatmap reads: the report,
            // workspace bounds, survey locations, windowed access and the adjusted surveys. The
            // source must have SolarTargetSaveData.
            var result = new RoofDesign();

            result.Report = Report;
            result.DisableModuleLayout = false;
            var target = new SolarTarget.SolarTargetSaveData();
            target.WorkspaceBoundsInCmUnits = SolarTargetSaveData.WorkspaceBoundsInCmUnits;
            // The survey location dictionary is shared, not copied, so pruning done by
            // ActiveSurveys on either design changes both.
            target.SurveyLocations = SolarTargetSaveData.SurveyLocations;
            result.SolarTargetSaveData = target;
            // WindowedAccess is shared by reference, while the adjusted survey images below are
            // cloned.
            result.WindowedAccess = WindowedAccess;
            foreach (var item in AutoAdjustedSurveys)
            {
                var surveyClone = (RoofImage)item.RoofImage.Clone();
                result.AutoAdjustedSurveyAdd(item.BaseName, item.Location, surveyClone);
            }
            return result;
        }

        /// <summary>
        /// create heatmap data - updates SolarTargetSaveData to include this data in the CSI output
        /// </summary>
        /// <returns>Heatmap</returns>
        public Heatmap CreateHeatmap()
        {
            // Builds heatmap points only in module-layout mode and returns null otherwise.
            // Requires SolarTargetSaveData to be set.
            if (!DisableModuleLayout)
            {
                // retrieve data from input information
                var bounds = SolarTargetSaveData.WorkspaceBoundsInCmUnits;
                var surveys = SolarTargetSaveData.SurveyLocations;
                float maxWidth = bounds.Width;
                float maxHeight = bounds.Height;
                // ActiveSurveys is read before the loop because its getter removes stale names
                // from the same survey dictionary, which must not change while the foreach
                // enumerates it.
                var activeSurveys = ActiveSurveys;
                var autoAdjustedSurveys = AutoAdjustedSurveys;

                // create shading map vertex points
                List<SolarSurveyPosition> shadingMapVertexPoints = new List<SolarSurveyPosition>();
                // Each active survey contributes its target position and its unshaded percentage
                // under the design's WindowedAccess.
                foreach (var survey in surveys)
                {
                    if (activeSurveys.ContainsKey(survey.Key))
                    {
                        double unshadedPercent = activeSurveys[survey.Key].UnshadedPercent(WindowedAccess);
                        shadingMapVertexPoints.Add(new SolarSurveyPosition(survey.Value, unshadedPercent));
                    }
                }

                // Adjusted surveys are added as further points at their own locations.
                foreach (var autoAdjustedSurvey in autoAdjustedSurveys)
                {
                    double unshadedPercent = autoAdjustedSurvey.RoofImage.UnshadedPercent(WindowedAccess);
                    shadingMapVertexPoints.Add(new SolarSurveyPosition(autoAdjustedSurvey.Location, unshadedPercent));
                }

                // create the heatmap
                Heatmap heatmap = null;
                // With no points, the heatmap stays null; storing that null below clears any
                // earlier heatmap.
                if (shadingMapVertexPoints.Count > 0)
                {
                    const float desiredLength = 320.0f;
                    // Scales the workspace so its longer side becomes 320 pixels. For example, 800
                    // by 400 cm gives a scale of 0.4, a 320 by 160 pixel world, and a point at
                    // (500, 100) moves to (200, 40).
                    double scale = desiredLength / (maxHeight > maxWidth ? maxHeight : maxWidth);
                    int worldPixelHeight = (int)Math.Round(maxHeight * scale);
                    int worldPixelWidth = (int)Math.Round(maxWidth * scale);
                    List<SolarSurveyPosition> scaledVertexPoints = new List<SolarSurveyPosition>();
                    foreach (SolarSurveyPosition vertexPoint in shadingMapVertexPoints)
                    {
                        var location = new PointF((float)(vertexPoint.Location.X * scale), (float)(vertexPoint.Location.Y * scale));
                        scaledVertexPoints.Add(new SolarSurveyPosition(location, vertexPoint.UnshadedPercent));
                    }

                    heatmap = new Heatmap(scaledVertexPoints, worldPixelWidth, worldPixelHeight);
                }

                // The result is stored on the save data as well as returned, so the saved target
                // carries the latest heatmap.
                SolarTargetSaveData.Heatmap = heatmap;

                return heatmap;
            }

            return null;
        }
    }
}
