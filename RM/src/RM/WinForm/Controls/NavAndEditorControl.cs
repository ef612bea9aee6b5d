/*
 * A user control that puts a navigator on the left of a split container and swaps the right panel
 * between the roof editor, the site image control and the panel configuration control. The
 * constructor builds one shared solar target and the detail controls, then subscribes handlers so
 * that navigator and target events pass to the presenter and back again. The equipment detail pane
 * is rebuilt only when a dirty flag is set; the selection properties set that flag. Most handlers
 * do nothing until a presenter is assigned through DesignPresenter. The control can also render
 * off-screen images of a saved target or a site image.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using BradaVik.SolarTarget;
using RM.WinForm.Controls.StackNavigator;
using BrinoTra.Controls;
using BrinoTra.Types.ImageProcessing;
using BrinoTra.Plugin.Types;
using BrinoTra.Types.OutOfPlaceForms;
using BrinoTra.Types.Serialization;
using DockingStyle = DevExpress.XtraBars.Docking.DockingStyle;
using EquipmentType = BrinoTra.Types.EquipmentType;
using NavBarControl = RM.Presentation.NavBarControl;
using RoofSetbacks = BrinoTra.Controls.RoofSetbacks;

namespace RM.WinForm.Controls
{
    public partial class NavAndEditorControl : XtraUserControl
    {
        #region Variables and Constructors

        /// <summary>
        /// Null until RefreshFromPresenter picks either editorControl1 or the panel configuration
        /// control for the current design; RefreshEquipmentDetailView falls back to editorControl1
        /// while it is null.
        /// </summary>
        private System.Windows.Forms.Control _currentEditorControl;
        /// <summary>
        /// The single target created in InitEditor and handed to the editor's target control and
        /// the navigator, so module edits, undo/redo and save data all act on this one instance.
        /// </summary>
        private ISolarTarget _solarTarget;
        private PanelConfigurationControl _panelConfigControl;
        private SiteImageAndOverlay _siteImageAndOverlayControl;
        private PanelPositionControl _panelPositionControl;
        private SurveyDetailControl _surveyDetailControl;
        private InverterTreeControl _inverterTreeControl;
        private HeatmapLegend _heatmapLegend;

        /// <summary>
        /// Assigned only through the DesignPresenter setter, so it is null during construction and
        /// until a caller sets it.
        /// </summary>
        private Presentation.DesignPresenter _presenter;
        /// <summary>
        /// Alias for the designer-created navigator, held through its interface; readonly because
        /// the handlers are subscribed once in InitEditor.
        /// </summary>
        private readonly IEditorNavigatorControl _editorNavigatorControl;
        /// <summary>
        /// These three flags are written through the properties near the end of the class, which
        /// also set _redrawEquipmentDetail; writing the fields directly would skip that rebuild.
        /// </summary>
        private bool _heatmapLegendValid;
        private bool _modulesAreSelected;
        private bool _surveySelected;
        /// <summary>
        /// Remembered by SolarTargetImage for SolarTargetInverterInformationRequest, because the
        /// target's inverter request delegate carries no design index.
        /// </summary>
        private int _currentSolarTargetDesignIndex;

        public event RoofSizeControl.StateEventHandler DrawDimensionsEvent;
        public event EditorControl.WindowEventHandler EquipmentDetailEvent;

        /// <summary>
        /// Starts true so the first RefreshEquipmentDetailView builds the pane; the refresh clears
        /// it, and the selection properties set it again.
        /// </summary>
        private bool _redrawEquipmentDetail = true;

        public NavAndEditorControl()
        {
            // InitializeComponent must run first so that editorNavigatorControl31 and
            // editorControl1 exist before they are aliased and wired.
            InitializeComponent();
            _editorNavigatorControl = editorNavigatorControl31;
            // Runs before any presenter can be assigned, so InitEditor always takes its default
            // workspace branch here.
            InitEditor();
        }

        public Presentation.DesignPresenter DesignPresenter
        {
            set
            {
                _presenter = value;
                // Passes the presenter on to the navigator only; event subscriptions are not
                // redone when the presenter changes.
                _editorNavigatorControl.DesignPresenter = _presenter;
            }
        }

        /// <summary>
        /// Out parameters must be assigned on every path, so -1 is reported for both the inverter
        /// and the string when no presenter exists.
        /// </summary>
        private void InverterInformationRequest(Guid panelGuid, out int inverterId, out int inverterStringId)
        {
            if (_presenter == null)
            {
                inverterId = -1;
                inverterStringId = -1;
                return;
            }
            _presenter.InverterInformationRequest(panelGuid, out inverterId, out inverterStringId);
        }

        /// <summary>
        /// Width of the navigator panel in pixels; the designer starts it at 233.
        /// </summary>
        public int SplitterPosition 
        {
            get { return splitContainerControl1.SplitterPosition; }
            set { splitContainerControl1.SplitterPosition = value; }
        }

        /// <summary>
        /// Builds the detail controls and the shared target, then subscribes the handlers. The
        /// target must exist before NewTarget and before the navigator receives it, and the panel
        /// position control is built last because it takes the editor's target control.
        /// </summary>
        private void InitEditor()
        {
            _surveyDetailControl = new SurveyDetailControl {Dock = DockStyle.Fill};
            _inverterTreeControl = new InverterTreeControl {Dock = DockStyle.Fill};
            _heatmapLegend = new HeatmapLegend {Dock = DockStyle.Fill};

            RectangleF workspaceBoundsInCm;
            MeasurementUnits measurementUnits;
            // Because this runs from the constructor, _presenter is still null, so the else branch
            // supplies the starting workspace.
            if (_presenter != null)
            {
                workspaceBoundsInCm = _presenter.WorkspaceBoundsInCm;
                measurementUnits = _presenter.MeasurementUnits;
            }
            else
            {
                // Default workspace at the origin, 40 wide and 20 high, in the centimetre units
                // its variable name states.
                workspaceBoundsInCm = new RectangleF(0, 0, 40, 20);
                measurementUnits = MeasurementUnits.Feet;
            }

            _siteImageAndOverlayControl = new SiteImageAndOverlay { Dock = DockStyle.Fill };
            _siteImageAndOverlayControl.SiteImageChanged += _siteImageAndOverlayControl_SiteImageChanged;
            _panelConfigControl = new PanelConfigurationControl { Dock = DockStyle.Fill };
            _solarTarget = new SingleSolarTarget();
            // Installs the shared target in the editor's drawing control with a rectangular roof
            // plane.
            editorControl1.SolarTargetControl.NewTarget(_solarTarget, workspaceBoundsInCm, measurementUnits, RoofPlaneShape.RectangularPolygon);
            // Navigator actions (roof setbacks, dimensions, orientation, survey management, corner
            // and zone tools, undo/redo, bar switches) are routed to the handlers below.
            _editorNavigatorControl.RoofOffsetsChanged += editorNavigatorControl_RoofOffsetsChanged;
            _editorNavigatorControl.DrawDimensionsEvent += RoofSizeControl1DrawDimensionsEvent;
            _editorNavigatorControl.PanelPortraitEvent += ModuleControl1_PanelPortraitEvent;
            _editorNavigatorControl.SurveySelected += SurveyManager_SurveySelected;
            _editorNavigatorControl.SurveyAddEvent += SurveyManager_SurveyAddEvent;
            _editorNavigatorControl.SurveyAdjustEvent += SurveyManager_SurveyAdjustEvent;
            _editorNavigatorControl.SurveyCopyEvent += SurveyManager_SurveyCopyEvent;
            _editorNavigatorControl.SurveyEditEvent += SurveyManager_SurveyEditEvent;
            _editorNavigatorControl.SurveyDeleteEvent += SurveyManager_SurveyDeleteEvent;
            _editorNavigatorControl.AddCorner += editorNavigatorControl_AddCorner;
            _editorNavigatorControl.AddRoundZone += editorNavigatorControl_AddRoundZone;
            _editorNavigatorControl.AddSquareZone += editorNavigatorControl_AddSquareZone;
            _editorNavigatorControl.UndoEvent += editorNavigatorControl_UndoEvent;
            _editorNavigatorControl.RedoEvent += editorNavigatorControl_RedoEvent;
            _editorNavigatorControl.CurrentActiveControl += NavBarEvent;
            editorControl1.EquipmentDetailEvent += editorControl1_EquipmentDetailEvent;
            editorControl1.EquipmentDetailDockingEvent += editorControl1_EquipmentDetailDockingEvent;

            // The navigator receives the same control and target instances, so both sides act on
            // one set of objects.
            _editorNavigatorControl.PanelConfigControl = _panelConfigControl;
            _editorNavigatorControl.SingleSolarTarget = _solarTarget;
            _editorNavigatorControl.SiteImageAndOverlay = _siteImageAndOverlayControl;
            _editorNavigatorControl.SetInverterTreeControl(_inverterTreeControl);

            // Target notifications flow back here; inverter lookups are answered by the presenter
            // through InverterInformationRequest.
            _solarTarget.CornerChanged += Target_CornerChanged;
            _solarTarget.NoModuleZoneChanged += Target_solarTarget_NoModuleZoneChanged;
            _solarTarget.PanelChanged += TargetModuleChanged;
            _solarTarget.SurveyChanged += Target_SurveyChanged;
            _solarTarget.InverterInformationRequest += InverterInformationRequest;
            _solarTarget.UndoStateEvent += solarTarget_UndoStateEvent;

            // Both the target and the panel configuration control report survey changes through
            // one handler, so survey handling works whether or not module layout is disabled.
            _panelConfigControl.SurveyChanged += Target_SurveyChanged;

            editorControl1.SolarTargetControl.Select();
            // Built after InitEditor has installed the target, since the position control is bound
            // to the editor's target control.
            _panelPositionControl = new PanelPositionControl(editorControl1.SolarTargetControl) { Dock = DockStyle.Fill };
            _panelPositionControl.InverterStringEvent += panelDetailControl_InverterStringEvent;
            // Starts with an empty size label: a count of zero gives String.Empty.
            UpdateSystemSizeLabel(0, 0);
        }

        /// <summary>
        /// Any change to the site image marks the report as needing to be saved; it is ignored
        /// without a presenter.
        /// </summary>
        private void _siteImageAndOverlayControl_SiteImageChanged()
        {
            if (_presenter != null)
            {
                _presenter.ReportIsDirty = true;
            }
        }

        /// <summary>
        /// Applies the docking style to the panel position and survey detail controls; the inverter
        /// tree and heatmap legend are not told.
        /// </summary>
        private void editorControl1_EquipmentDetailDockingEvent(DockingStyle dockingStyle)
        {
            _panelPositionControl.SetDockingStyle(dockingStyle);
            _surveyDetailControl.SetDockingStyle(dockingStyle);
        }

        /// <summary>
        /// Re-raises the editor's detail window event to this control's own subscribers.
        /// </summary>
        private void editorControl1_EquipmentDetailEvent(WindowInfoType windowInfoType, bool visible)
        {
            if (EquipmentDetailEvent != null)
            {
                EquipmentDetailEvent(windowInfoType, visible);
            }
        }

        /// <summary>
        /// Each navigator click flips the add-corner mode on the target, so a second click turns it
        /// off.
        /// </summary>
        private void editorNavigatorControl_AddCorner()
        {
            _solarTarget.AddCorner = !_solarTarget.AddCorner;
        }

        private void editorNavigatorControl_AddSquareZone()
        {
            _solarTarget.AddRectangularZone = !_solarTarget.AddRectangularZone;
        }

        private void editorNavigatorControl_AddRoundZone()
        {
            _solarTarget.AddRoundZone = !_solarTarget.AddRoundZone;
        }

        /// <summary>
        /// Applies the state to the target first, then re-raises it to this control's subscribers.
        /// </summary>
        private void RoofSizeControl1DrawDimensionsEvent(bool drawState)
        {
            _solarTarget.DrawDimensions = drawState;
            if (DrawDimensionsEvent != null)
            {
                DrawDimensionsEvent(drawState);
            }
        }

        /// <summary>
        /// Renders with a throwaway SiteImageAndOverlay that is disposed after use, so the
        /// on-screen site image control is left untouched. Returns null when the data or its site
        /// image is missing.
        /// </summary>
        public Image SiteImageWithOverlay(SiteImageSaveData siteImageSaveData)
        {
            if (siteImageSaveData == null || siteImageSaveData.SiteImage == null)
            {
                return null;
            }
            using (var siteImageAndOverlay = new SiteImageAndOverlay())
            {
                return siteImageAndOverlay.SiteImageWithOverlay(siteImageSaveData);
            }
        }

        /// <summary>
        /// Write-only; sets the target and the navigator but, unlike
        /// RoofSizeControl1DrawDimensionsEvent, does not raise DrawDimensionsEvent.
        /// </summary>
        public bool DrawDimensions
        {
            set 
            { 
                _solarTarget.DrawDimensions = value;
                _editorNavigatorControl.DrawDimensions = value;
            }
        }

        /// <summary>
        /// Target geometry changes are forwarded so the navigator can refresh its corner and zone
        /// views.
        /// </summary>
        private void Target_CornerChanged()
        {
            _editorNavigatorControl.CornerChanged();
        }

        private void Target_solarTarget_NoModuleZoneChanged()
        {
            _editorNavigatorControl.NoModuleZoneChanged();
        }

        /// <summary>
        /// The target reports its undo and redo descriptions, and the navigator displays them.
        /// </summary>
        private void solarTarget_UndoStateEvent(string undoState, string redoState)
        {
            _editorNavigatorControl.SetUndoState(undoState, redoState);
        }

        private void editorNavigatorControl_RedoEvent()
        {
            _solarTarget.Redo();
        }

        private void editorNavigatorControl_UndoEvent()
        {
            _solarTarget.Undo();
        }
        #endregion

        #region External Interface

        /// <summary>
        /// Pass-through to the shared target; the result is returned unchanged.
        /// </summary>
        public ModuleLayoutData AutoLayoutModules(ModuleSpacing moduleSpacing, RoofSetbacks roofSetbacks,
            RectangleF layoutArea, int moduleCount, int maxRows)
        {
            return _solarTarget.AutoLayoutModules(moduleSpacing, roofSetbacks, layoutArea, moduleCount, maxRows);
        }

        public ModuleSpacing ModuleSpacing
        {
            get { return _editorNavigatorControl.ModuleSpacing; }
            set { _editorNavigatorControl.ModuleSpacing = value; }
        }

        /// <summary>
        /// The size is rating times count divided by 1000. For example, 20 modules at a rating of
        /// 250 give 5000/1000, shown as "kWp: 5.000". The label is blank unless both the count and
        /// that product are positive.
        /// </summary>
        public void UpdateSystemSizeLabel(int count, double rating)
        {
            int systemModuleCount = count;
            double systemSize = (rating * count) / 1000.0;
            string systemText;
            if (systemModuleCount > 0 && systemSize > 0.0)
            {
               systemText = string.Format(System.Globalization.CultureInfo.CurrentCulture,
                    "Total Number of Modules: {0}    kWp: {1}",
                    systemModuleCount, systemSize.ToString("0.000"));
            }
            else
            {
                systemText = String.Empty;
            }

            editorControl1.SystemSize = systemText;
        }

        public RoofSetbacks RoofSetbacks
        {
            set { _editorNavigatorControl.RoofSetbacks = value; }
        }

        /// <summary>
        /// Clears the detail view first, which deselects everything and repaints the target, then
        /// removes surveys and resets the target.
        /// </summary>
        public void Clear()
        {
            ClearEquipmentDetailView();
            _editorNavigatorControl.ClearAllSurveys();
            _solarTarget.ResetControl();
            // Blank for the new, empty report, as at the control's start.
            UpdateSystemSizeLabel(0, 0);
        }

        /// <summary>
        /// Unlike Clear, this leaves the target's modules and geometry in place.
        /// </summary>
        public void ClearAllSurveys()
        {
            ClearEquipmentDetailView();
            _editorNavigatorControl.ClearAllSurveys();
        }

        /// <summary>
        /// Switching bars changes which detail control applies even when no selection flag has
        /// changed, so the rebuild is forced before clearing and refreshing.
        /// </summary>
        private void NavBarEvent()
        {
            _redrawEquipmentDetail = true;
            ClearEquipmentDetailView();
            RefreshEquipmentDetailView();
        }

        /// <summary>
        /// The setter forces a rebuild, empties the detail pane, switches the bar, then rebuilds
        /// for the new bar.
        /// </summary>
        public NavBarControl ActiveNavBar
        {
            get
            {
                return _editorNavigatorControl.ActiveNavBar;
            }
            set
            {
                _redrawEquipmentDetail = true;
                ClearEquipmentDetailView();
                _editorNavigatorControl.ActiveNavBar = value;
                RefreshEquipmentDetailView();
            }
        }

        public EquipmentType EquipmentType
        {
            set { _editorNavigatorControl.EquipmentType = value; }
        }

        /// <summary>
        /// Resets the three selection flags (each setter marks the pane for rebuild), empties the
        /// detail area, deselects everything and repaints. It does not rebuild; callers follow it
        /// with RefreshEquipmentDetailView.
        /// </summary>
        public void ClearEquipmentDetailView()
        {
            ModulesAreSelected = false;
            SurveySelected = false;
            HeatmapLegendValid = false;
            editorControl1.ClearEquipmentDetail();
            _solarTarget.DeselectAll();
            _solarTarget.Refresh();
        }

        /// <summary>
        /// Does nothing unless the redraw flag is set; the flag is cleared before any work, so a
        /// nested call made during the rebuild returns at once.
        /// </summary>
        public void RefreshEquipmentDetailView()
        {
            if (!_redrawEquipmentDetail)
            {
                return;
            }
            _redrawEquipmentDetail = false;
            // Module layout counts as enabled when there is no presenter.
            bool disableModuleLayout = false;
            if (_presenter != null)
            {
                disableModuleLayout = _presenter.CurrentDesign.DisableModuleLayout;
            }

            // The site image bar always shows the site image control; other bars show the chosen
            // editor, or editorControl1 before RefreshFromPresenter has chosen one.
            if (ActiveNavBar == NavBarControl.SiteImage)
            {
                RefreshSplitPanel2(_siteImageAndOverlayControl);
            }
            else if (_currentEditorControl == null)
            {
                RefreshSplitPanel2(editorControl1);
            }
            else
            {
                RefreshSplitPanel2(_currentEditorControl);
            }

            // With module layout disabled the detail pane is not rebuilt; the panel configuration
            // control is shown only while the Shading bar is active.
            if (disableModuleLayout)
            {
                _panelConfigControl.Visible = (ActiveNavBar == NavBarControl.Shading);
                return;
            }

            // The pane is emptied, then at most one control is added: none for roof properties,
            // the inverter tree for inverters, the position control only while modules are
            // selected, and on Shading the survey detail ahead of the heatmap legend.
            editorControl1.ClearEquipmentDetail();
            switch (ActiveNavBar)
            {
                case NavBarControl.RoofProperties:
                    break;
                case NavBarControl.Inverter:
                    editorControl1.AddEquipmentDetail(_inverterTreeControl);
                    _inverterTreeControl.RefreshFocus();
                    break;
                case NavBarControl.ArrayModules:
                    if (ModulesAreSelected)
                    {
                        editorControl1.AddEquipmentDetail(_panelPositionControl);
                    }
                    break;
                case NavBarControl.Shading:
                    if (SurveySelected)
                    {
                        editorControl1.AddEquipmentDetail(_surveyDetailControl);
                    }
                    else if (HeatmapLegendValid)
                    {
                        editorControl1.AddEquipmentDetail(_heatmapLegend);
                    }
                    break;
            }
        }

        /// <summary>
        /// Leaves the panel alone when it already holds exactly this control, so nothing is removed
        /// and re-added; otherwise every child is replaced by the one control.
        /// </summary>
        private void RefreshSplitPanel2(System.Windows.Forms.Control control)
        {
            if (splitContainerControl1.Panel2.Controls.Count == 1)
            {
                if (splitContainerControl1.Panel2.Controls[0].Equals(control))
                {
                    return;
                }
            }
            splitContainerControl1.Panel2.Controls.Clear();
            splitContainerControl1.Panel2.Controls.Add(control);
        }

        /// <summary>
        /// Exposes the same target instance that the editor and navigator share.
        /// </summary>
        public ISolarTarget SolarTarget
        {
            get { return _solarTarget; }
        }

        /// <summary>
        /// Resets the site image, panel configuration and target; unlike Clear, it leaves surveys
        /// and the detail pane as they are.
        /// </summary>
        public void ClearSolarTarget()
        {
            _siteImageAndOverlayControl.ResetControl();
            _panelConfigControl.ResetControl();
            _solarTarget.ResetControl();
        }

        /// <summary>
        /// Returns the panel configuration layout when module layout is disabled and the target
        /// save data otherwise. Each read sets the other mode's data to null. Without a presenter
        /// the target data is returned.
        /// </summary>
        public BaseSaveData BaseSaveData
        {
            get
            {
                if (_presenter != null && _presenter.CurrentDesign.DisableModuleLayout)
                {
                    _solarTarget.SolarTargetSaveData = null;
                    return _panelConfigControl.SystemPictureLayout;
                }
                _panelConfigControl.SystemPictureLayout = null;
                return _solarTarget.SolarTargetSaveData;
            }
            // Ignored without a presenter. The as casts give null for a value of the other type,
            // and that null is then assigned.
            set
            {
                if (_presenter != null)
                {
                    if (_presenter.CurrentDesign.DisableModuleLayout)
                    {
                        var systemPictureLayout = value as SystemPictureLayout;
                        _panelConfigControl.SystemPictureLayout = systemPictureLayout;
                    }
                    else
                    {
                        var solarTargetSaveData = value as SolarTargetSaveData;
                        _solarTarget.SolarTargetSaveData = solarTargetSaveData;
                    }
                }
            }
        }

        public void ResizeAllModules(SizeF moduleSizeInCm)
        {
            _solarTarget.ResizeAllModules(moduleSizeInCm);
        }

        public void DeleteAllModules()
        {
            _solarTarget.DeleteAllModules();
        }

        public void DeselectAllModules()
        {
            _solarTarget.DeselectAll();
        }

        public void SetDefaultModuleDimensions(SizeF moduleSizeInCm)
        {
            _solarTarget.SetDefaultModuleDimensions(moduleSizeInCm);
        }


        /// <summary>
        /// Adding or deleting a survey drops any survey selection so the detail pane is rebuilt.
        /// </summary>
        public void AddSurvey(string key)
        {
            _editorNavigatorControl.AddSurvey(key);
            SurveySelected = false;
        }

        public void DeleteSurvey(string key)
        {
            _editorNavigatorControl.DeleteSurvey(key);
            SurveySelected = false;
        }

        /// <summary>
        /// The old heatmap and legend are cleared first, so assigning null leaves none. A non-null
        /// heatmap is installed with its UsedColors as the legend. Both paths set
        /// HeatmapLegendValid, which marks the pane for rebuild.
        /// </summary>
        public Heatmap SolarTargetHeatMap
        {
            set 
            { 
                _solarTarget.Heatmap = null;
                _heatmapLegend.SetLegend(null);
                HeatmapLegendValid = false;
                if (value != null)
                {
                    _solarTarget.Heatmap = value;
                    _heatmapLegend.SetLegend(value.UsedColors);
                    HeatmapLegendValid = true;
                }
            }
        }

        /// <summary>
        /// Portrait when the saved panel is narrower than it is tall, for example 100 by 170 gives
        /// true; a square panel counts as landscape. Does nothing without a presenter or saved
        /// target data.
        /// </summary>
        public void UpdatePanelPortraitControl()
        {
            if (_presenter != null && _presenter.CurrentDesign.SolarTargetSaveData != null)
            {
                var panelSize = _presenter.CurrentDesign.SolarTargetSaveData.PanelSizeInCmUnits;
                _editorNavigatorControl.Portrait = panelSize.Width < panelSize.Height;
            }
        }

        public void UpdatePanelDetailInverters(
            List<InverterCharacteristics> inverters, IEnumerable<InverterString> inverterStringList)
        {
            _panelPositionControl.InitInverterStrings(inverters, inverterStringList);
        }

        /// <summary>
        /// Passed to the inverter tree as a delegate, so the tree can ask for the active bar
        /// whenever it needs it rather than receive a snapshot.
        /// </summary>
        private NavBarControl CurrentNavBarSetting()
        {
            return _editorNavigatorControl.ActiveNavBar;
        }

        public void UpdateInverterList(BrinoTra.Plugin.Types.InverterCharacteristics[] inverters)
        {
            _inverterTreeControl.UpdateInverterList(inverters, CurrentNavBarSetting);

        }
        #endregion
        #region Target Change Events

        /// <summary>
        /// Ignored without a presenter. Notifies the navigator and presenter, updates the survey
        /// detail only for selection changes, then refreshes the pane, which rebuilds only if a
        /// flag was set along the way.
        /// </summary>
        private void Target_SurveyChanged(TargetChangeType changeType, string surveyLocationKey)
        {
            if (_presenter == null)
            {
                return;
            }
            _editorNavigatorControl.SurveyChanged();
            _presenter.SurveyChanged(changeType, surveyLocationKey);
            if (changeType == TargetChangeType.SelectionChanged)
            {
                UpdateSurveyDetailWindow(surveyLocationKey);
            }
            RefreshEquipmentDetailView();
        }

        /// <summary>
        /// A null or empty key means nothing is selected. Otherwise the key becomes the detail
        /// control's image name and its image and unshaded percentage are loaded.
        /// </summary>
        private void UpdateSurveyDetailWindow(string surveyLocationKey)
        {
            if (string.IsNullOrEmpty(surveyLocationKey))
            {
                SurveySelected = false;
                return;
            }
            SurveySelected = true;
            _surveyDetailControl.ImageName = surveyLocationKey;
            RefreshSurveyDetail();
        }

        /// <summary>
        /// Ignored without a presenter. The navigator's add-panel mode is switched off after any
        /// module change. The presenter is updated before the position control reads from it.
        /// Update reports whether modules are selected, and it reads the current design's save
        /// data, which must be present.
        /// </summary>
        private void TargetModuleChanged(
            TargetChangeType changeType, PanelLocation[] changedPanels)
        {
            if (_presenter == null)
            {
                return;
            }

            _editorNavigatorControl.PanelChanged();
            _editorNavigatorControl.PanelAddState = false;
            
            _presenter.PanelChanged(changeType, changedPanels);
            ModulesAreSelected = _panelPositionControl.Update(_presenter, 
                _presenter.CurrentDesign.SolarTargetSaveData.WorkspaceBoundsInCmUnits,
                editorControl1.SolarTargetControl.MeasurementUnits);
            RefreshEquipmentDetailView();
        }
        #endregion
        #region Control Event handlers

        /// <summary>
        /// The target is repainted whether or not a presenter exists to move the panels.
        /// </summary>
        private void panelDetailControl_InverterStringEvent(InverterString inverterString, List<PanelLocation> selectedPanels)
        {
            if (_presenter != null)
            {
                _presenter.MoveToNewInverterString(inverterString, selectedPanels);
            }
            editorControl1.SolarTargetControl.Invalidate();
        }

        /// <summary>
        /// Sends the orientation to both the presenter and the target, each only when present.
        /// </summary>
        private void ModuleControl1_PanelPortraitEvent(bool state)
        {
            if (_presenter != null)
            {
                _presenter.PortraitOrientation(state);
            }
            if (_solarTarget != null)
            {
                _solarTarget.PortraitOrientation = state;
            }
        }

        /// <summary>
        /// The survey manager handlers share one pattern: cancel any pending placement, drop the
        /// survey selection, then hand the action to the presenter. All of it is skipped without a
        /// presenter.
        /// </summary>
        private void SurveyManager_SurveyDeleteEvent(string name)
        {
            if (_presenter != null)
            {
                PrepareForSurveyPlacement = null;
                SurveySelected = false;
                _presenter.SurveyManagerDelete(name);
            }
        }

        /// <summary>
        /// Write-only; sends the survey key to the panel configuration control when module layout
        /// is disabled and to the target otherwise. It is dropped without a presenter, and null
        /// cancels placement.
        /// </summary>
        private string PrepareForSurveyPlacement
        {
            set
            {
                if (_presenter != null)
                {
                    if (_presenter.CurrentDesign.DisableModuleLayout)
                    {
                        _panelConfigControl.PrepareForSurveyPlacement = value;
                    }
                    else
                    {
                        _solarTarget.PrepareForSurveyPlacement = value;
                    }
                }
            }
        }

        private void SurveyManager_SurveyCopyEvent(string name)
        {
            if (_presenter != null)
            {
                PrepareForSurveyPlacement = null;
                SurveySelected = false;
                _presenter.SurveyManagerCopy(name);
            }
        }

        private void SurveyManager_SurveyEditEvent(string name)
        {
            if (_presenter != null)
            {
                PrepareForSurveyPlacement = null;
                SurveySelected = false;
                _presenter.SurveyManagerEdit(name);
            }
        }

        private void SurveyManager_SurveyAddEvent()
        {
            if (_presenter != null)
            {
                PrepareForSurveyPlacement = null;
                SurveySelected = false;
                _presenter.SurveyManagerAdd();
            }
        }

        /// <summary>
        /// Application.DoEvents lets the wait cursor show before the possibly slow auto-adjust. The
        /// finally block restores the default cursor even if the presenter throws.
        /// </summary>
        private void SurveyManager_SurveyAdjustEvent(bool adjust)
        {
            if (_presenter != null)
            {
                PrepareForSurveyPlacement = null;
                SurveySelected = false;
                Cursor = Cursors.WaitCursor;
                try
                {
                    Application.DoEvents();
                    _presenter.SurveyManagerAutoAdjust(adjust);
                }
                finally
                {
                    Cursor = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Selecting a survey arms placement with its name, loads its detail, then rebuilds the
        /// pane.
        /// </summary>
        private void SurveyManager_SurveySelected(string name)
        {
            if (_presenter != null)
            {
                SurveySelected = false;
                PrepareForSurveyPlacement = name;
                UpdateSurveyDetailWindow(name);
                RefreshEquipmentDetailView();
            }
        }

        /// <summary>
        /// New roof setbacks from the navigator are passed to the presenter; they are not applied
        /// to the target here.
        /// </summary>
        private void editorNavigatorControl_RoofOffsetsChanged(BrinoTra.Controls.RoofSetbacks roofSetbacks)
        {
            if (_presenter != null)
            {
                _presenter.RoofSetbacks = roofSetbacks;
            }
        }
        #endregion
        #region Redraw Properties

        /// <summary>
        /// Each of these setters marks the pane for rebuild even when the value does not change.
        /// </summary>
        private bool SurveySelected
        {
            get { return _surveySelected; }
            set
            {
                _surveySelected = value;
                _redrawEquipmentDetail = true;
            }
        }

        private bool HeatmapLegendValid
        {
            get { return _heatmapLegendValid; }
            set
            {
                _heatmapLegendValid = value;
                _redrawEquipmentDetail = true;
            }
        }

        private bool ModulesAreSelected
        {
            get { return _modulesAreSelected; }
            set
            {
                _modulesAreSelected = value;
                _redrawEquipmentDetail = true;
            }
        }

        public int StringsPerInverter
        {
            set { _editorNavigatorControl.StringsPerInverter = value; }
        }

        public int ModulesPerString
        {
            set { _editorNavigatorControl.ModulesPerString = value; }
        }

        /// <summary>
        /// Read from the editor's target control on each access.
        /// </summary>
        public Point WorkspacePixelOffset
        {
            get { return editorControl1.SolarTargetControl.WorkspacePixelOffset; }
        }
        #endregion
        #region Wrappered Functions

        public void InvalidateEditor()
        {
            editorControl1.SolarTargetControl.Invalidate();
        }

        public void EquipmentDetailVisibleState(bool visible)
        {
            editorControl1.EquipmentDetailVisibleState(visible);
        }

        public void RestoreDefaultEquipmentDetailLayout()
        {
            editorControl1.RestoreDefaultEquipmentDetailLayout();
        }

        public void SaveCustomLayout()
        {
            editorControl1.SaveCustomLayout();
        }

        public void ClearCustomLayout()
        {
            editorControl1.ClearCustomLayout();
        }

        /// <summary>
        /// Uses _presenter without a null check; SurveySelected only becomes true on paths that
        /// have already checked for a presenter.
        /// </summary>
        public void RefreshSurveyDetail()
        {
            if (SurveySelected)
            {
                double unshadedPercent;
                string key = _surveyDetailControl.ImageName;
                Image image = _presenter.GetSurveyImageAndUnshadedPercent(key, out unshadedPercent);
                _surveyDetailControl.Image = image;
                _surveyDetailControl.UnshadedPercent = unshadedPercent;
            }
        }

        /// <summary>
        /// Drops the survey selection before the navigator changes the adjustable images.
        /// </summary>
        public void EnableAdjustableImages(bool enableDisable)
        {
            SurveySelected = false;
            _editorNavigatorControl.EnableAdjustableImages(enableDisable);
        }

        public bool AutoAdjustableImagesCheckBox
        {
            set { _editorNavigatorControl.AutoAdjustableImagesCheckBox = value; }
        }

        /// <summary>
        /// Requires a presenter, since the current design is read without a check. Unlike
        /// RefreshSplitPanel2, it always clears panel 2 and adds the control again. It also records
        /// which editor is current for later refreshes.
        /// </summary>
        public void RefreshFromPresenter()
        {
            _editorNavigatorControl.RefreshFromPresenter();

            // Wrapping these in a suspend layout keeps a phantom panel from 
            // getting drawn in the upper left hand corner
            splitContainerControl1.SuspendLayout();

            splitContainerControl1.Panel2.Controls.Clear();
            _currentEditorControl = _presenter.CurrentDesign.DisableModuleLayout ? _panelConfigControl : (System.Windows.Forms.Control)editorControl1;

            if (ActiveNavBar == NavBarControl.SiteImage)
            {
                splitContainerControl1.Panel2.Controls.Add(_siteImageAndOverlayControl);
            }
            else
            {
                splitContainerControl1.Panel2.Controls.Add(_currentEditorControl);
            }

            splitContainerControl1.ResumeLayout(false);
        }

        public void ResetEditorZoom()
        {
            editorControl1.ResetZoom();
        }

        /// <summary>
        /// Returns null without a presenter or save data. Otherwise it builds an off-screen target
        /// control and target, loads them with a Clone of the data rather than the caller's
        /// instance, and returns the rendered bitmap.
        /// </summary>
        public Image SolarTargetImage(SolarTargetSaveData solarTargetSaveData, Size targetSize, int designIndex, SolarTargetDrawStyle solarTargetDrawStyle)
        {
            if (_presenter == null)
            {
                return null;
            }
            if (solarTargetSaveData == null)
            {
                return null;
            }

            MeasurementUnits measurementUnits = solarTargetSaveData.MeasurementUnits;
            Image bitmap;
            SolarTargetControl tempEditor = null;
            try
            {
                RectangleF workspaceBoundsInCm = solarTargetSaveData.WorkspaceBoundsInCmUnits;
                tempEditor = new SolarTargetControl
                {
                    Location = new Point(0, 0),
                    Name = "solarTargetControl",
                    MeasurementUnits = measurementUnits,
                    Size = targetSize,
                    SolarTarget = null
                };

                var tempSolarTarget = new SingleSolarTarget();
                tempEditor.NewTarget(tempSolarTarget, workspaceBoundsInCm, measurementUnits, RoofPlaneShape.RectangularPolygon);
                var tempSolarTargetSaveData = (SolarTargetSaveData)solarTargetSaveData.Clone();
                // Module-only drawings skip inverter lookups. Other styles record the design index
                // so the callback can pass it to the presenter.
                if (solarTargetDrawStyle != SolarTargetDrawStyle.ModuleOnly)
                {
                    _currentSolarTargetDesignIndex = designIndex;
                    tempSolarTarget.InverterInformationRequest += SolarTargetInverterInformationRequest;
                }
                
                tempSolarTarget.SolarTargetSaveData = tempSolarTargetSaveData;
                tempSolarTarget.DrawDimensions = _presenter.DrawDimensions;
                tempSolarTarget.DrawStyle = solarTargetDrawStyle;
                // A negative index skips the azimuth; any other index is used directly on
                // RoofDesigns and must be in range.
                if (designIndex >= 0)
                {
                    tempSolarTarget.Azimuth = _presenter.RoofReport.RoofDesigns[designIndex].AnalysisSettings.Azimuth;                    
                }
                // The processing form is shown and the message loop is pumped so the form paints
                // before the bitmap is rendered.
                using (ProcessingForm processingForm = new ProcessingForm("Creating the Solar Target Image..."))
                {
                    processingForm.Show();
                    Application.DoEvents();
                    bitmap = tempEditor.Bitmap;
                    processingForm.Close();
                    return bitmap;
                }
            }
            finally
            {
                // Runs even after the return inside the using block or an exception, and disposes
                // the temporary target and its editor.
                if (tempEditor != null)
                {
                    var tempSolarTarget = tempEditor.SolarTarget as SingleSolarTarget;
                    if (tempSolarTarget != null)
                    {
                        tempSolarTarget.Dispose();
                    }
                    tempEditor.Dispose();
                }
            }
        }

        /// <summary>
        /// Subscribed only inside SolarTargetImage, after that method has checked for a presenter;
        /// it passes the design index recorded there.
        /// </summary>
        private void SolarTargetInverterInformationRequest(Guid panelGuid, out int inverterId, out int inverterStringId)
        {
            _presenter.InverterInformationRequest(_currentSolarTargetDesignIndex, panelGuid, out inverterId, out inverterStringId);
        }
        #endregion
    }
}
