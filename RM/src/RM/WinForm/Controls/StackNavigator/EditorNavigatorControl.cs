namespace RM.WinForm.Controls.StackNavigator
{
    #region Using Statements

    using System;
    using System.ComponentModel;
    using System.Windows.Forms;

    using DevExpress.XtraEditors;
    using DevExpress.XtraNavBar;

    using RM.Presentation;
    using BradaVik.SolarTarget;

    using BrinoTra.Controls;
    using BrinoTra.Plugin.Types;
    using BrinoTra.Types;

    #endregion

    /// <summary>
    /// Class to embed the Navigation Control in a panel in the Main EditorNavigatorControl
    /// Also in charge of instantiating all the classes embedded in the panel
    /// </summary>
    public partial class EditorNavigatorControl : XtraUserControl
    {
        #region Delegates
        /// <summary>
        /// Handler for changes of the currently active navbar group
        /// </summary>
        /// <param name="currentNavBarControl">The newly active NavBarControl</param>
        public delegate void CurrentActiveEventHandler(RM.Presentation.NavBarControl currentNavBarControl);
        #endregion

        #region Events
        /// <summary>
        /// Raised when all modules should be removed.
        /// </summary>
        public event NavPanelControl.RemoveAllModulesHandler RemoveAllModulesEvent;

        /// <summary>
        /// Raised when the roof size changes.
        /// </summary>
        public event RoofSizeControl.RoofSizeEventHandler RoofSizeChanged;

        /// <summary>
        /// Raised when drawing of the roof dimensions is switched on or off.
        /// </summary>
        public event RoofSizeControl.StateEventHandler DrawDimensionsEvent;

        /// <summary>
        /// Raised when the roof edge offsets change.
        /// </summary>
        public event RoofSizeControl.RoofOffsetEventHandler RoofOffsetsChanged;

        /// <summary>
        /// Raised when adding modules is switched on or off.
        /// </summary>
        public event RoofSizeControl.StateEventHandler PanelAddEvent;

        /// <summary>
        /// Raised when the portrait state of the modules changes.
        /// </summary>
        public event RoofSizeControl.StateEventHandler PanelPortraitEvent;

        /// <summary>
        /// Raised when a survey is selected.
        /// </summary>
        public event SurveyManager.SurveyEventNameDelegate SurveySelected;

        /// <summary>
        /// Raised when a survey should be added.
        /// </summary>
        public event SurveyManager.SurveyEventDelegate SurveyAddEvent;

        /// <summary>
        /// Raised when the survey adjustment setting changes.
        /// </summary>
        public event SurveyManager.SurveyAutoAdjustDelegate SurveyAdjustEvent;

        /// <summary>
        /// Raised when a survey should be copied.
        /// </summary>
        public event SurveyManager.SurveyEventNameDelegate SurveyCopyEvent;

        /// <summary>
        /// Raised when a survey should be edited.
        /// </summary>
        public event SurveyManager.SurveyEventNameDelegate SurveyEditEvent;

        /// <summary>
        /// Raised when a survey should be deleted.
        /// </summary>
        public event SurveyManager.SurveyEventNameDelegate SurveyDeleteEvent;

        /// <summary>
        /// Raised on undo.
        /// </summary>
        public event ArrangeControl.UndoHandler UndoEvent;

        /// <summary>
        /// Raised on redo.
        /// </summary>
        public event ArrangeControl.UndoHandler RedoEvent;

        /// <summary>
        /// Raised when a corner should be added.
        /// </summary>
        public event RoofSizeControl.NoStateEventHandler AddCorner;

        /// <summary>
        /// Raised when a round no-module zone should be added.
        /// </summary>
        public event RoofSizeControl.NoStateEventHandler AddRoundZone;

        /// <summary>
        /// Raised when a rectangular no-module zone should be added.
        /// </summary>
        public event RoofSizeControl.NoStateEventHandler AddSquareZone;

        /// <summary>
        /// Raised when corner editing is switched on or off.
        /// </summary>
        public event RoofSizeControl.StateEventHandler EditCorner;

        /// <summary>
        /// Raised when the roof plane shape changes.
        /// </summary>
        public event RoofSizeControl.RoofPlaneShapeEventHandler RoofPlaneShapeEvent;

        /// <summary>
        /// Raised when the active navbar group changes.
        /// </summary>
        public event CurrentActiveEventHandler CurrentActiveControl;
        #endregion

        #region Instance Variables
                
        /// <summary>
        /// NavBarGroup for displaying the active navbar contents
        /// </summary>
        private RM.Presentation.NavBarControl _currentNavBarControl;

        /// <summary>
        /// SolarTarget control from parent window
        /// </summary>
        private SolarTargetControl _solarTargetControl;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="EditorNavigatorControl"/> class. 
        /// This is the class that the other scripts instanatiate to start this process.
        /// Draws all of the controls into columns along the left side of screen
        /// </summary>
        public EditorNavigatorControl()
        {
            this.InitializeComponent();

            // Handlers are wired after InitializeComponent, because the child controls only exist
            // from that point.
            this.InitializeEventHandlers();

            var userConfig = UserConfiguration.GetSingleton();

            // The designer puts both the derate control and the system losses control in the same
            // container. Only one is kept, chosen by the user configuration, and it is docked to
            // fill the section.
            this.navBarGroupControlContainer8.Controls.Clear();
            // RefreshFromPresenter and SynchronizeEditorState read this flag again later. If it
            // changed after construction, they could refresh a control that is not on screen.
            if (userConfig.UseSystemLosses)
            {
                this.nbgDerate.Caption = "System Losses";
                this.navBarGroupControlContainer8.Controls.Add(this.systemLossesControl1);
                this.systemLossesControl1.Dock = DockStyle.Fill;
            }
            else
            {
                this.nbgDerate.Caption = "Derate";
                this.navBarGroupControlContainer8.Controls.Add(this.derateControl1);
                this.derateControl1.Dock = DockStyle.Fill;
            }

            // This call forces the container to "sync"
            this.navPanelControl1.SetUndoState(null, null);
        }
        #endregion

        /// <summary>
        /// Synchronizes the editor state with the initially active group.
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Roof Properties is the designer's ActiveGroup, so the first sync normally maps to
            // RoofProperties and switches corner editing on.
            if (this.navBarControl1.ActiveGroup != null)
            {
                this.SynchronizeEditorState(this.navBarControl1.ActiveGroup.Name);
                return;
            }

            // With no active group, the editor still syncs so that a group state is established.
            // Corner editing is enabled as it would be for Roof Properties.
            this.SynchronizeEditorState(RM.Presentation.NavBarControl.RoofProperties);
        }

        #region Properties
        /// <summary>
        /// Sets currently active Navigation Bar Control
        /// </summary>
        public RM.Presentation.NavBarControl ActiveNavBar
        {
            set 
            {
                // Groups are searched in their designer order: Roof Properties, Plane Orientation,
                // Shading, Modules, Inverters, then Derate.
                NavGroupCollection groups = navBarControl1.Groups;
                NavBarGroup group = null;
                foreach (NavBarGroup grp in groups)
                {
                    // Roof Properties and any unmapped group both translate to RoofProperties. When
                    // value is RoofProperties, the first such group in Groups order is chosen, which
                    // is Roof Properties.
                    RM.Presentation.NavBarControl enumValue = TranslateNavBarName(grp.Name);
                    if (enumValue == value)
                    {
                        group = grp;
                        break;
                    }
                }

                // If no group matches, ActiveGroup is set to null. Synchronization still runs with
                // the requested value.
                navBarControl1.ActiveGroup = group;
                SynchronizeEditorState(value);
            }
        }

        public BrinoTra.Plugin.Types.PanelCharacteristics PanelCharacteristics
        {
            set
            {
                this.navPanelControl1.PanelCharacteristics = value;
            }
        }

        public BrinoTra.Plugin.Types.ModuleType ModuleType
        {
            set
            {
                this.navPanelControl1.ModuleType = value;
            }
        }

        /// <summary>
        /// Used to set the SolarTargetControl field.
        /// </summary>
        public SolarTargetControl SolarTargetControl
        {
            set
            {
                // The same instance is also given to the module panel, so both work against one
                // drawing surface.
                _solarTargetControl = value;
                this.navPanelControl1.SolarTargetControl = value;
            }
        }

        /// <summary>
        /// Used to set and get ModuleSpacing field,
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BrinoTra.Types.Serialization.ModuleSpacing ModuleSpacing
        {
            get
            {
                return this.navPanelControl1.ModuleSpacing;
            }

            set
            {
                this.navPanelControl1.ModuleSpacing = value;
            }
        }

        /// <summary>
        /// Used to set roof offsets.
        /// </summary>
        public BrinoTra.Controls.RoofSetbacks RoofSetbacks
        {
            set
            {
                this.roofSizeControl1.RoofSetbacks = value;
            }
        }

        /// <summary>
        /// Used to set the modules to portrait mode.
        /// </summary>
        public bool Portrait
        {
            set
            {
                this.navPanelControl1.Portrait = value;
            }
        }
        #endregion
        
        #region Event Setup
        /// <summary>
        /// Subscribes to the events of the embedded controls.
        /// </summary>
        private void InitializeEventHandlers()
        {
            // EVENTS triggered from RoofSize
            this.roofSizeControl1.RoofSizeChanged +=
                this.roofSizeControl1_RoofSizeChanged;

            this.roofSizeControl1.RoofOffsetsChanged +=
                this.roofSizeControl1_RoofOffsetsChanged;

            this.roofSizeControl1.DrawDimensionsEvent +=
                this.roofSizeControl1_DrawDimensions;

            this.roofSizeControl1.AddCorner += this.roofSizeControl1_AddCornerEvent;

            this.roofSizeControl1.AddRoundZone += this.roofSizeControl1_AddRoundZone;

            this.roofSizeControl1.AddRectangularZone +=
                this.RoofSizeControl1AddRectangularZone;

            this.roofSizeControl1.RoofPlaneShapeEvent +=
                this.roofSizeControl1_RoofPlaneShapeEvent;

            // EVENTS triggered from Panel
            this.navPanelControl1.PanelAddEvent +=
                this.panelControl1_PanelAddEvent;

            this.navPanelControl1.PanelPortraitEvent +=
                this.panelControl1_PanelPortraitEvent;

            this.navPanelControl1.RemoveAllModules +=
                this.navPanelControl1_RemoveAllModules;

            this.navPanelControl1.UndoEvent +=
                this.arrangeControl1_UndoEvent;

            this.navPanelControl1.RedoEvent +=
                this.arrangeControl1_RedoEvent;

            this.surveyManager1.SurveySelected +=
                this.surveyManager1_SurveySelectedEvent;

            this.surveyManager1.SurveyAddEvent +=
                this.surveyManager1_SurveyAddEvent;

            this.surveyManager1.SurveyAdjustEvent +=
                this.surveyManager1_SurveyAdjustEvent;

            this.surveyManager1.SurveyCopyEvent +=
                this.surveyManager1_SurveyCopyEvent;

            this.surveyManager1.SurveyEditEvent +=
                this.surveyManager1_SurveyEditEvent;

            this.surveyManager1.SurveyDeleteEvent +=
                this.surveyManager1_SurveyDeleteEvent;

            // EVENTS from Inverter Button Control
            this.inverterButtonControl1.FocusEvent += this.inverterButtonControl1_FocusEvent;
        }

        #endregion

        #region Event Callbacks

        /// <summary>
        ///  Handle inverter focus event
        /// </summary>
        /// <param name="inverter">String index representing inverter </param>
        /// <param name="inverterString">String index representing inverter string</param>
        private void inverterButtonControl1_FocusEvent(InverterCharacteristics inverter, InverterString inverterString)
        {
            // Call DM function
            if (this.inverterButtonControl1.DesignPresenter != null)
            {
                // The modules belonging to the chosen inverter or string are selected on the
                // SolarTarget and then redrawn. This assumes a SolarTargetControl has been set
                // whenever a presenter exists.
                var guidList = this.inverterButtonControl1.DesignPresenter.CurrentDesign.EquipmentCollection.ModulesInInverterOrString(
                    inverter, 
                    inverterString);
                this._solarTargetControl.SolarTarget.SelectModules(guidList);
                this._solarTargetControl.Refresh();
            }
        }

        /// <summary>
        /// Passes the edge offset values from RoofSizeControl to the triggerer
        /// </summary>
        /// <param name="roofOffsets">Offset values</param>
        private void roofSizeControl1_RoofOffsetsChanged(BrinoTra.Controls.RoofSetbacks roofOffsets)
        {
            if (this.RoofOffsetsChanged != null)
            {
                this.RoofOffsetsChanged(roofOffsets);
            }
        }

        /// <summary>
        /// Passes the Remove All Modules Event from the Navigation Panel
        /// </summary>
        private void navPanelControl1_RemoveAllModules()
        {
            if (this.RemoveAllModulesEvent != null)
            {
                this.RemoveAllModulesEvent();
            }
        }

        /// <summary>
        /// Passes the Roof Plane Shape event values from RoofSizeControl to the triggerer.
        /// </summary>
        /// <param name="roofPlaneShape">shape of the roof</param>
        private void roofSizeControl1_RoofPlaneShapeEvent(BrinoTra.Controls.RoofPlaneShape roofPlaneShape)
        {
            if (this.RoofPlaneShapeEvent != null)
            {
                this.RoofPlaneShapeEvent(roofPlaneShape);
            }
        }

        /// <summary>
        /// Passes the Redo events from the Panel
        /// </summary>
        private void arrangeControl1_RedoEvent()
        {
            if (this.RedoEvent != null)
            {
                this.RedoEvent();
            }
        }

        /// <summary>
        /// Passes the Undo events from the Panel
        /// </summary>
        private void arrangeControl1_UndoEvent()
        {
            if (this.UndoEvent != null)
            {
                this.UndoEvent();
            }
        }

        /// <summary>
        /// Passes the undoState and redoState commands to the Navigation Panel.
        /// </summary>
        /// <param name="undoState">String identifier of undo state</param>
        /// <param name="redoState">String identifier of redo state</param>
        public void SetUndoState(string undoState, string redoState)
        {
            this.navPanelControl1.SetUndoState(undoState, redoState);
        }

        /// <summary>
        /// Passes the Add Corner event from RoofSizeControl
        /// </summary>
        private void roofSizeControl1_AddCornerEvent()
        {
            if (this.AddCorner != null)
            {
                this.AddCorner();
            }

            // The cursor is set after subscribers have run, because AddCorner on the SolarTarget
            // reflects the toggle they applied. With no SolarTargetControl, the cursor is left
            // unchanged.
            if (this._solarTargetControl != null)
            {
                this.Cursor = this._solarTargetControl.SolarTarget.AddCorner ? 
                    this._solarTargetControl.SolarTarget.CornerCursor : 
                    Cursors.Default;
            }
        }

        /// <summary>
        /// Passes the Add No-Module-Rectangular events from the RoofSizeControl
        /// </summary>
        private void RoofSizeControl1AddRectangularZone()
        {
            if (this.AddSquareZone != null)
            {
                this.AddSquareZone();
            }

            // Subscribers to AddSquareZone run first, so the rectangular zone flag is current when
            // it is read.
            if (this._solarTargetControl != null)
            {
                this.Cursor = this._solarTargetControl.SolarTarget.AddRectangularZone ? 
                    this._solarTargetControl.SolarTarget.RectangularNoModuleCursor : 
                    Cursors.Default;
            }
        }

        /// <summary>
        /// Passes the Add No-Module-Round events from the RoofSizeControl.
        /// </summary>
        private void roofSizeControl1_AddRoundZone()
        {
            if (this.AddRoundZone != null)
            {
                this.AddRoundZone();
            }

            // Subscribers to AddRoundZone run first, so the round zone flag is current when it is
            // read.
            if (this._solarTargetControl != null)
            {
                this.Cursor = this._solarTargetControl.SolarTarget.AddRoundZone ? 
                    this._solarTargetControl.SolarTarget.RoundNoModuleCursor : 
                    Cursors.Default;
            }
        }

        /// <summary>
        /// Update the current edit panel
        /// </summary>
        public void RefreshEditorState()
        {
            // The current group is synced with itself. The leave step is skipped, and only the
            // entry step runs again.
            this.SynchronizeEditorState(this._currentNavBarControl);
        }

        /// <summary>
        /// Refresh stuff
        /// </summary>
        public void RefreshSolarTarget()
        {
            // This throws if SolarTargetControl has not been set.
            this._solarTargetControl.Refresh();
        }

        /// <summary>
        /// NavBarControl name to a NavBarControl enum value
        /// </summary>
        /// <param name="name">Name of NavBarControl (from .Name property)s</param>
        private void SynchronizeEditorState(string name)
        {
            RM.Presentation.NavBarControl value = TranslateNavBarName(name);
            this.SynchronizeEditorState(value);
        }

        /// <summary>
        /// Get a "Composite" NavBarControl.
        /// </summary>
        /// <param name="name">Name of NavBarControl (from .Name property)s</param>
        /// <returns>NavBarControl that matches name</returns>
        private static RM.Presentation.NavBarControl TranslateNavBarName(string name)
        {
            // Any name not listed, including "nbgRoofProperties", maps to RoofProperties. The strings
            // must match the designer Name of each group, so renaming a group silently moves it to
            // RoofProperties.
            RM.Presentation.NavBarControl currentNavBarControl = RM.Presentation.NavBarControl.RoofProperties;
            // A null name throws here, because Equals is called on it.
            if (name.Equals("nbgPlaneOrientation"))
            {
                currentNavBarControl = RM.Presentation.NavBarControl.PlaneOrientation;
            }
            else if (name.Equals("nbgShading"))
            {
                currentNavBarControl = RM.Presentation.NavBarControl.Shading;
            }
            else if (name.Equals("nbgInverter"))
            {
                currentNavBarControl = RM.Presentation.NavBarControl.Inverter;
            }
            else if (name.Equals("nbgArrayModules"))
            {
                currentNavBarControl = RM.Presentation.NavBarControl.ArrayModules;
            }
            else if (name.Equals("nbgDerate"))
            {
                currentNavBarControl = RM.Presentation.NavBarControl.Derate;
            }

            return currentNavBarControl;
        }

        /// <summary>
        /// Update the GUI presenter selection based on what is presented to the end user
        /// </summary>
        /// <param name="currentNavBarControl">Current NavBarControl</param>
        private void SynchronizeEditorState(RM.Presentation.NavBarControl currentNavBarControl)
        {
            // Switching tabs ... 
            if (currentNavBarControl != this._currentNavBarControl)
            {
                // Save the CURRENT NavBarControl temporarily
                var previousNavBarControl = this._currentNavBarControl;

                // ... then change to NEW NavBarControl
                this._currentNavBarControl = currentNavBarControl;

                // ... now modify the prevously active tab as necessary
                switch (previousNavBarControl)
                {
                    // RoofProperties also stands for any unmapped group, because
                    // TranslateNavBarName has no entry for "nbgRoofProperties". Leaving that group
                    // turns corner editing off.
                    case RM.Presentation.NavBarControl.RoofProperties:
                        if (this.EditCorner != null)
                        {
                            this.EditCorner(false);
                        }

                        break;

                    // Leaving Modules turns off add-module mode, so module placement does not
                    // carry over into other groups.
                    case RM.Presentation.NavBarControl.ArrayModules:
                        if (this.PanelAddEvent != null)
                        {
                            this.PanelAddEvent(false);
                        }

                        break;

                    // Leaving Shading clears the selection downstream with a null name and also in
                    // the survey list, so no survey stays armed while another group is open.
                    case RM.Presentation.NavBarControl.Shading:
                        if (this.SurveySelected != null)
                        {
                            this.SurveySelected(null);
                        }

                        this.surveyManager1.UnselectAll();
                        break;
                }

                // Inform anything else watching the selected tab changes
                if (this.CurrentActiveControl != null)
                {
                    this.CurrentActiveControl(this._currentNavBarControl);
                }
            }

            // This runs even when the group did not change. RefreshEditorState relies on it to
            // re-enable corner editing or reload the system losses view for the current group.
            switch (currentNavBarControl)
            {
                // Entering Roof Properties, or any group whose name is not mapped, turns corner
                // editing on.
                case RM.Presentation.NavBarControl.RoofProperties:
                    if (this.EditCorner != null)
                    {
                        this.EditCorner(true);
                    }

                    break;

                // Only the system losses control is refreshed on entry. The derate control is
                // refreshed only through RefreshFromPresenter.
                case RM.Presentation.NavBarControl.Derate:
                    var userConfig = UserConfiguration.GetSingleton();
                    if (userConfig.UseSystemLosses)
                    {
                        this.systemLossesControl1.RefreshFromPresenter();
                    }

                    break;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the measurement units in this control are meters or feet.
        /// </summary>
        public MeasurementUnits MeasurementUnits
        {
            get { return this.roofSizeControl1.MeasurementUnits; }
            set 
            { 
                // Roof sizes and the module panel must use the same units. The getter reads only
                // the roof size control.
                this.roofSizeControl1.MeasurementUnits = value;
                this.navPanelControl1.MeasurementUnits = value;
            }
        }

        public BrinoTra.Types.EquipmentType EquipmentType
        {
            set
            {
                this.navPanelControl1.EquipmentType = value;
                this.inverterButtonControl1.EquipmentType = value;
            }
        }

        /// <summary>
        /// Roof Width
        /// </summary>
        public float RoofWidth
        {
            get { return this.roofSizeControl1.RoofWidth; }
            set { this.roofSizeControl1.RoofWidth = value; }
        }

        /// <summary>
        /// Roof Height
        /// </summary>
        public float RoofHeight
        {
            get { return this.roofSizeControl1.RoofHeight; }
            set { this.roofSizeControl1.RoofHeight = value; }
        }

        /// <summary>
        /// Sets the Panel Add State for the AddPanelButton
        /// </summary>
        public bool PanelAddState
        {
            set 
            {
                this.navPanelControl1.PanelAddState = value;
            }
        }

        /// <summary>
        /// Passes the RoofSizeChanged event from RoofSizeControl
        /// </summary>
        /// <param name="width">Width of roof in meters</param>
        /// <param name="height">Height of roof in meters</param>
        private void roofSizeControl1_RoofSizeChanged(float width, float height)
        {
            if (this.RoofSizeChanged != null)
            {
                this.RoofSizeChanged(width, height);
            }
        }

        /// <summary>
        /// Passes the DrawDimension event from RoofSizeControl to the triggerer
        /// </summary>
        /// <param name="drawState">State of Draw Dimensions</param>
        private void roofSizeControl1_DrawDimensions(bool drawState)
        {
            if (this.DrawDimensionsEvent != null)
            {
                this.DrawDimensionsEvent(drawState);
            }
        }

        /// <summary>
        /// Command used to turn on/off the roof dimension
        /// </summary>
        public bool DrawDimensions
        {
            set
            {
                this.roofSizeControl1.DrawDimensions = value;
            }
        }
        
        /// <summary>
        /// Presenter to use
        /// </summary>
        public DesignPresenter Presenter
        {
            set
            {
                // All four child controls must share the same presenter. The inverter control's
                // focus handler does nothing while its presenter is null.
                this.navPanelControl1.Presenter = value;
                this.inverterButtonControl1.DesignPresenter = value;
                this.systemLossesControl1.Presenter = value;
                this.orientationInputVertControl1.Presenter = value;
            }
        }

        /// <summary>
        /// Sets the currently set grid frequency.
        /// </summary>
        public GridFrequencyMask GridFrequency
        {
            set
            {
                this.inverterButtonControl1.GridFrequency = value;
            }
        }

        /// <summary>
        /// Sets the currently set output voltage.
        /// </summary>
        public int AcOutputVoltage
        {
            set
            {
                this.inverterButtonControl1.AcOutputVoltage = value;
            }
        }

        /// <summary>
        /// How many strings per inverter.
        /// </summary>
        public int StringsPerInverter
        {
            set
            {
                this.inverterButtonControl1.StringsPerInverter = value;
            }
        }

        /// <summary>
        /// How many modules per string.  Used only when planning by Inverter.
        /// </summary>
        public int ModulesPerString
        {
            set
            {
                this.inverterButtonControl1.ModulesPerString = value;
            }
        }
        #endregion

        /// <summary>
        /// Passes the PanelPortrait event from NavPanelControl to the triggerer.
        /// </summary>
        private void panelControl1_PanelPortraitEvent(bool state)
        {
            if (this.PanelPortraitEvent != null)
            {
                this.PanelPortraitEvent(state);
            }
        }

        /// <summary>
        /// Passes the PanelAdd event from NavPanelControl to RoofSizeControl to the triggerer
        /// </summary>
        /// <param name="state">Button state for pressed/unpressed</param>
        private void panelControl1_PanelAddEvent(bool state)
        {
            // Here the cursor follows the button state directly, and it is set before subscribers
            // are notified. The other toggles read the state back from the SolarTarget instead.
            if (this._solarTargetControl != null)
            {
                this.Cursor = state ? 
                    this._solarTargetControl.SolarTarget.ModuleCursor : 
                    Cursors.Default;
            }

            if (this.PanelAddEvent != null)
            {
                this.PanelAddEvent(state);
            }
        }

        /// <summary>
        /// Pass add survey command to SurveyManager
        /// </summary>
        public void AddSurvey(string key) 
        {
            // The default cursor is restored before each survey command, so no add-zone or
            // add-module cursor remains in place.
            this.Cursor = Cursors.Default;
            this.surveyManager1.AddSurvey(key);
        }

        /// <summary>
        /// Pass delete survey command to SurveyManager
        /// </summary>
        public void DeleteSurvey(
            string surveyLocationKey)
        {
            this.Cursor = Cursors.Default;
            this.surveyManager1.DeleteSurvey(surveyLocationKey);
        }

        /// <summary>
        /// Passes the Survey Selected event from SurveyManager to the triggerer. Also pass SurveyTargetCursor to SolarTarget.
        /// </summary>
        /// <param name="name">Name of selected survey</param>
        private void surveyManager1_SurveySelectedEvent(string name)
        {
            // The survey cursor is shown only while a survey is named. A null or empty name, such
            // as when leaving Shading, restores the default cursor.
            if (this._solarTargetControl != null && !string.IsNullOrEmpty(name))
            {
                this.Cursor = this._solarTargetControl.SolarTarget.SurveyCursor;
            }
            else
            {
                this.Cursor = Cursors.Default;
            }

            if (this.SurveySelected != null)
            {
                this.SurveySelected(name);
            }
        }

        /// <summary>
        /// Pass the Clear for Design Project Loads to Survey Manager
        /// </summary>
        public void ClearAllSurveys()
        {
            this.surveyManager1.ClearAllSurveys();
        }

        /// <summary>
        /// Resets the cursor after a survey change.
        /// </summary>
        public void SurveyChanged(TargetChangeType changeType, string surveyLocationKey)
        {
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Passes the Survey Delete event from SurveyManager to the triggerer.
        /// </summary>
        /// <param name="name">Name of survey to delete</param>
        private void surveyManager1_SurveyDeleteEvent(string name)
        {
            this.Cursor = Cursors.Default;
            if (this.SurveyDeleteEvent != null)
            {
                this.SurveyDeleteEvent(name);
            }
        }

        /// <summary>
        /// Passes the Survey Copy event from SurveyManager to the triggerer.
        /// </summary>
        /// <param name="name">Name of survey to copy</param>
        private void surveyManager1_SurveyCopyEvent(string name)
        {
            this.Cursor = Cursors.Default;
            if (this.SurveyCopyEvent != null)
            {
                this.SurveyCopyEvent(name);
            }
        }

        /// <summary>
        /// Passes the Survey Edit event from SurveyManager to the triggerer.
        /// </summary>
        /// <param name="name">Name of survey to edit</param>
        private void surveyManager1_SurveyEditEvent(string name)
        {
            this.Cursor = Cursors.Default;
            if (this.SurveyEditEvent != null)
            {
                this.SurveyEditEvent(name);
            }
        }

        /// <summary>
        /// Passes the Survey Add event from SurveyManager to the triggerer.
        /// </summary>
        private void surveyManager1_SurveyAddEvent()
        {
            this.Cursor = Cursors.Default;
            if (this.SurveyAddEvent != null)
            {
                this.SurveyAddEvent();
            }
        }

        /// <summary>
        /// Passes the Survey Type event from SurveyManager to the triggerer.
        /// </summary>
        /// <param name="adjust">Check box for surveying the roof type</param>
        private void surveyManager1_SurveyAdjustEvent(bool adjust)
        {
            this.Cursor = Cursors.Default;
            if (this.SurveyAdjustEvent != null)
            {
                this.SurveyAdjustEvent(adjust);
            }
        }

        /// <summary>
        /// Resets the cursor after a corner change.
        /// </summary>
        public void CornerChanged()
        {
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Resets the cursor and the zone add state after a no-module zone change.
        /// </summary>
        public void NoModuleZoneChanged()
        {
            this.Cursor = Cursors.Default;
            // The zone add toggle is cleared as well, so the next zone needs a fresh click.
            this.roofSizeControl1.ResetZoneAdd();
        }

        /// <summary>
        /// Pass module changed command to Navigation Panel.
        /// </summary>
        public void PanelChanged()
        {
            // Add-module mode is turned off once a module change is done, and the cursor is reset
            // to match.
            this.navPanelControl1.PanelAddState = false;
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Event triggered when the navbar changes what is visible
        /// </summary>
        private void navBarControl1_GroupExpanded(object sender, NavBarGroupEventArgs e)
        {
            // ActiveGroup.Name is read without a null check. This handler assumes that expanding a
            // group always leaves an active group.
            this.SynchronizeEditorState(this.navBarControl1.ActiveGroup.Name);
        }

        public void SetInverterTreeControl(InverterTreeControl inverterTreeControl)
        {
            this.inverterButtonControl1.ConnectInverterTreeControl(inverterTreeControl);
        }

        /// <summary>
        /// Pass the Enable Adjustable Images event from SurveyManager.
        /// </summary>
        /// <param name="enableDisable">true to enable adjustable images</param>
        public void EnableAdjustableImages(bool enableDisable)
        {
            this.Cursor = Cursors.Default;
            this.surveyManager1.EnableAdjustableImages(enableDisable);
        }

        /// <summary>
        /// Set Confirm adjustments on/off state
        /// </summary>
        /// <remarks>
        /// This seems out of place w.r.t. the philosophy below.
        /// </remarks>
        public bool AutoAdjustableImagesCheckBox
        {
            set
            {
                this.surveyManager1.AutoAdjustableImagesCheckBox = value;
            }
        }

        /// <summary>
        /// Refresh display to match what DM says (after a DM specific user action)
        /// </summary>
        /// <remarks>
        ///  We should be using ONE method of updating the controls.  
        ///  Either we need to allow other windows to embed this control and send events,
        ///  OR we register for the events and have to "Presenter" (other window) take care
        ///  of calling the Presenter (SolarDesignExpert)
        /// 
        /// The RefreshFromPresenter was implemented to update the controls from the information "in the box".  
        /// It refreshed from the thing having the paint state.
        /// Using it with the Events has lead to the rabbit-field-of-interacting-interrupts.  
        /// </remarks>
        public void RefreshFromPresenter()
        {
            // This is the system configuration.  It is used to initially build unit_controls.
            // We must not modify it.
            var userConfig = UserConfiguration.GetSingleton();
            // Only the control that the constructor put on screen is refreshed.
            if (userConfig.UseSystemLosses)
            {
                this.systemLossesControl1.RefreshFromPresenter();
            }
            else
            {
                this.derateControl1.RefreshFromPresenter();
            }

            this.navPanelControl1.RefreshFromPresenter();
            this.orientationInputVertControl1.RefreshFromPresenter();
        }
    }
}
