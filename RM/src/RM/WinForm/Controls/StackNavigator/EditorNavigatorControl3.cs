/*
 * Builds a vertical navigator for the design editor: eight buttons stacked in a fixed order, with
 * one panel under the active button that shows that entry's editing window. SynchronizeEditorState
 * is the main path for changing the active entry. It runs clean-up for the entry being left,
 * re-docks the buttons and panel through ReorderControls, and switches the solar target's view
 * mode. The editing windows are created once in the constructor and receive the presenter, solar
 * target and settings through pass-through setters, while their events are re-raised to the host
 * through this control's own events. RefreshFromPresenter changes which buttons are visible for
 * module-layout or no-target designs before re-syncing.
 */
using System.Windows.Forms;
using RM.Presentation;

namespace RM.WinForm.Controls.StackNavigator
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using DevExpress.XtraEditors;
	using BradaVik.SolarTarget;
	using BrinoTra.Controls;
	using BrinoTra.Plugin.Types;
	using BrinoTra.Types;
	using BrinoTra.Types.Serialization;

	/// <summary>
	/// Summary description for EditorNavigatorControl3.
	/// </summary>
	public class EditorNavigatorControl3 : XtraUserControl, IEditorNavigatorControl
	{
		private SimpleButton btnShading;
		private SimpleButton btnDerate;
		private SimpleButton btnInverters;
		private SimpleButton btnModules;
		private SimpleButton btnEquipment;
		private SimpleButton btnPlaneOrientation;
		private SimpleButton btnRoofProperties;
		private SimpleButton btnSiteImage;
		private PanelControl panelControl1;
		/// <summary>
		/// Null until the SingleSolarTarget setter runs; the handlers that set cursors or view
		/// modes skip it while it is null.
		/// </summary>
		private ISolarTarget _singleSolarTarget;
		/// <summary>
		/// The active entry. Its int value indexes both the InitializeButtonOrder array and
		/// _navWindows, so the enum order must match those two lists.
		/// </summary>
		private NavBarControl _currentNavBarControl;
		private RoofSizeControl _roofSizeControl1;
		private OrientationInputVertControl _orientationInputVertControl1;
		private SurveyManager _surveyManager1;
		private EquipmentWithNoTarget _equipmentWithNoTarget1;
		private NavPanelControl _navPanelControl1;
		private InverterButtonControl _inverterButtonControl1;
		private DerateControl _derateControl1;
		private SystemLossesControl _systemLossesControl1;
		private SiteImageControl _siteImageControl1;
		/// <summary>
		/// Editing windows in button order: entry i belongs to the button at index i of
		/// InitializeButtonOrder. CreateNavWindows must add exactly one window per button in that
		/// order, which is why only one of the derate and system-losses controls is added.
		/// </summary>
		private readonly List<Control> _navWindows = new List<Control>();
		/// <summary>
		/// Null until the DesignPresenter setter runs; RefreshFromPresenter dereferences it without
		/// a check, so it must be set first.
		/// </summary>
		private RM.Presentation.DesignPresenter _presenter;

		/// <summary>
		/// Host-facing events. The private handlers below re-raise the child windows' events
		/// through these and skip the call when nothing is subscribed.
		/// </summary>
		public event RoofSizeControl.StateEventHandler DrawDimensionsEvent;
		public event RoofSizeControl.RoofOffsetEventHandler RoofOffsetsChanged;
		public event RoofSizeControl.StateEventHandler PanelPortraitEvent;
		public event SurveyManager.SurveyEventNameDelegate SurveySelected;
		public event SurveyManager.SurveyEventDelegate SurveyAddEvent;
		public event SurveyManager.SurveyAutoAdjustDelegate SurveyAdjustEvent;
		public event SurveyManager.SurveyEventNameDelegate SurveyCopyEvent;
		public event SurveyManager.SurveyEventNameDelegate SurveyEditEvent;
		public event SurveyManager.SurveyEventNameDelegate SurveyDeleteEvent;
		public event ArrangeControl.UndoHandler UndoEvent;
		public event ArrangeControl.UndoHandler RedoEvent;
		public event RoofSizeControl.NoStateEventHandler AddCorner;
		public event RoofSizeControl.NoStateEventHandler AddRoundZone;
		public event RoofSizeControl.NoStateEventHandler AddSquareZone;
		/// <summary>
		/// Raised by SynchronizeEditorState after the active entry changes and its leave clean-up
		/// has run, but before the stack is re-docked.
		/// </summary>
		public event CurrentActiveEventHandler CurrentActiveControl;

		public EditorNavigatorControl3()
		{
			// InitializeComponent must run first: CreateNavWindows writes btnDerate.Text, and the
			// handlers wired next subscribe to the windows that CreateNavWindows builds.
			InitializeComponent();
			// RoofProperties is the first entry, so the stack opens on the size panel.
			_currentNavBarControl = RM.Presentation.NavBarControl.RoofProperties;
			CreateNavWindows();
			InitializeEventHandlers();
			// Starts the navigation panel's undo and redo with no state; the host updates them
			// later through SetUndoState.
			_navPanelControl1.SetUndoState(null, null);
		}

        protected override void OnLoad(EventArgs e)
		{
			// Double buffering reduces flicker while the whole stack is cleared and re-added on
			// each switch.
			DoubleBuffered = true;
			base.OnLoad (e);
			// Unless DesignPresenter was set earlier, the first ReorderControls pass happens here
			// and replaces the designer's fixed button positions with the docked stack.
			SynchronizeEditorState(_currentNavBarControl);
		}

		/// <summary>
		/// Builds one editing window per navigation button and appends it to _navWindows in button
		/// order. For example, the survey manager lands at index 2, matching btnShading at index 2.
		/// </summary>
		private void CreateNavWindows()
		{
			_roofSizeControl1 = new RoofSizeControl
				{
					AutoScroll = true,
					AutoSize = true,
					Dock = DockStyle.Fill,
					Location = new System.Drawing.Point(0, 0),
					Name = "roofSizeControl1",
					SingleSolarTarget = null,
					Size = new System.Drawing.Size(220, 256),
					TabIndex = 0
				};
			_navWindows.Add(_roofSizeControl1);

			_orientationInputVertControl1 = new OrientationInputVertControl
				{
					AutoScroll = true,
					Dock = DockStyle.Fill,
					Location = new System.Drawing.Point(0, 0),
					Name = "orientationInputVertControl1",
					Size = new System.Drawing.Size(220, 256),
					TabIndex = 0
				};
			_navWindows.Add(_orientationInputVertControl1);

			_surveyManager1 = new SurveyManager
				{
					AutoScroll = true,
					Dock = DockStyle.Fill,
					Location = new System.Drawing.Point(0, 0),
					Name = "surveyManager1",
					SingleSolarTarget = null,
					Size = new System.Drawing.Size(220, 256),
					TabIndex = 0
				};
			_navWindows.Add(_surveyManager1);

			_equipmentWithNoTarget1 = new EquipmentWithNoTarget
				{
					AutoScroll = true,
					AutoSize = true,
					Dock = DockStyle.Fill,
					Location = new System.Drawing.Point(0, 0),
					Name = "equipmentWithNoTarget1",
					Size = new System.Drawing.Size(220, 256),
					TabIndex = 0
				};
			_navWindows.Add(_equipmentWithNoTarget1);
		
			_navPanelControl1 = new NavPanelControl
				{
					AutoScroll = true,
					AutoSize = true,
					Dock = DockStyle.Fill,
					Location = new System.Drawing.Point(0, 0),
					Name = "navPanelControl1",
					Size = new System.Drawing.Size(220, 256),
					TabIndex = 0
				};
			_navWindows.Add(_navPanelControl1);

			_inverterButtonControl1 = new InverterButtonControl
				{
					AutoScroll = true,
					DesignPresenter = null,
					Dock = DockStyle.Fill,
					Location = new System.Drawing.Point(0, 0),
					Name = "inverterButtonControl1",
					Size = new System.Drawing.Size(220, 256),
					TabIndex = 0
                    
				};
			_navWindows.Add(_inverterButtonControl1);

			_derateControl1 = new DerateControl
				{
					Location = new System.Drawing.Point(18, 23),
					Name = "derateControl1",
                    Dock = DockStyle.Fill,
					Size = new System.Drawing.Size(193, 133),
					TabIndex = 0
				};

		    _systemLossesControl1 = new SystemLossesControl
		        {
		            Location = new System.Drawing.Point(52, 181),
		            Name = "systemLossesControl1",
		            Size = new System.Drawing.Size(107, 143),
		            Dock = DockStyle.Fill,
		            TabIndex = 0
		        };

			// Both controls are built and both later receive the presenter, but UseSystemLosses
			// decides which one takes slot 6 of the stack and what btnDerate shows. For the stack,
			// the setting is read only here.
			if (UserConfiguration.GetSingleton().UseSystemLosses)
			{
				_navWindows.Add(_systemLossesControl1);
				btnDerate.Text = "System Losses";
			}
			else
			{
				_navWindows.Add(_derateControl1);
				btnDerate.Text = "Derate";
			}

			_siteImageControl1 = new SiteImageControl
				{
					AutoScroll = true,
					AutoSize = true,
					Dock = DockStyle.Fill,
					Location = new System.Drawing.Point(0, 0),
					Name = "siteImageControl1",
					Size = new System.Drawing.Size(220, 256),
					TabIndex = 0
				};
			_navWindows.Add(_siteImageControl1);
		}

		/// <summary>
		/// Setting goes through SynchronizeEditorState, so the stored entry can end up different
		/// from the requested one if that button is hidden. Reading returns the adjusted value.
		/// </summary>
		public NavBarControl ActiveNavBar
		{
			get
			{
				return _currentNavBarControl;
			}
			set
			{
				SynchronizeEditorState(value);
			}
		}

		public SiteImageAndOverlay SiteImageAndOverlay
		{
			set
			{
				_siteImageControl1.SiteImageAndOverlay = value;
			}
		}

		public PanelConfigurationControl PanelConfigControl
		{
			set
			{
				_surveyManager1.PanelConfigControl = value;
			}
		}

		/// <summary>
		/// Only the roof size, survey and navigation panel windows receive the target; the field is
		/// kept for the cursor and view-mode changes made in this control.
		/// </summary>
		public ISolarTarget SingleSolarTarget
		{
			set
			{
				_singleSolarTarget = value;
				_roofSizeControl1.SingleSolarTarget = value;
				_surveyManager1.SingleSolarTarget = value;
				_navPanelControl1.SingleSolarTarget = value;
			}
		}

		/// <summary>
		/// Hidden from designer serialization so the Forms designer does not write the child
		/// panel's value into generated code.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ModuleSpacing ModuleSpacing
		{
			get
			{
				return _navPanelControl1.ModuleSpacing;
			}
			set
			{
				_navPanelControl1.ModuleSpacing = value;
			}
		}

		public RoofSetbacks RoofSetbacks
		{
			set
			{
				_roofSizeControl1.SolarTargetSetbacks = value;
			}
		}

		public bool Portrait
		{
			set
			{
				_navPanelControl1.Portrait = value;
			}
		}

		/// <summary>
		/// Each child event goes to a private handler that forwards it. The roof size control's
		/// AddRectangularZone reaches the host as AddSquareZone.
		/// </summary>
		private void InitializeEventHandlers()
		{
			_roofSizeControl1.RoofOffsetsChanged += roofSizeControl1_RoofOffsetsChanged;
			_roofSizeControl1.DrawDimensionsEvent += roofSizeControl1_DrawDimensions;
			_roofSizeControl1.AddCorner += roofSizeControl1_AddCornerEvent;
			_roofSizeControl1.AddRoundZone += roofSizeControl1_AddRoundZone;
			_roofSizeControl1.AddRectangularZone += RoofSizeControl1AddRectangularZone;
			_navPanelControl1.PanelAddEvent += panelControl1_PanelAddEvent;
			_navPanelControl1.PanelPortraitEvent += panelControl1_PanelPortraitEvent;
			_navPanelControl1.UndoEvent += arrangeControl1_UndoEvent;
			_navPanelControl1.RedoEvent += arrangeControl1_RedoEvent;
			_surveyManager1.SurveySelected += surveyManager1_SurveySelectedEvent;
			_surveyManager1.SurveyAddEvent += surveyManager1_SurveyAddEvent;
			_surveyManager1.SurveyAdjustEvent += surveyManager1_SurveyAdjustEvent;
			_surveyManager1.SurveyCopyEvent += surveyManager1_SurveyCopyEvent;
			_surveyManager1.SurveyEditEvent += surveyManager1_SurveyEditEvent;
			_surveyManager1.SurveyDeleteEvent += surveyManager1_SurveyDeleteEvent;
			_inverterButtonControl1.FocusEvent += inverterButtonControl1_FocusEvent;
		}

		/// <summary>
		/// Highlights the modules fed by the chosen inverter or string: the design's equipment
		/// collection supplies their Guids, then the target selects them and redraws. Nothing
		/// happens without a presenter or when the design has module layout disabled.
		/// </summary>
		private void inverterButtonControl1_FocusEvent(InverterCharacteristics inverter, InverterString inverterString)
		{
			if (_presenter != null && !_presenter.CurrentDesign.DisableModuleLayout)
			{
				List<Guid> guids = _presenter.CurrentDesign.EquipmentCollection.ModulesInInverterOrString(inverter, inverterString);
                _singleSolarTarget.SelectModules(guids);
                _singleSolarTarget.Refresh();
			}
		}

		private void roofSizeControl1_RoofOffsetsChanged(RoofSetbacks roofOffsets)
		{
			if (RoofOffsetsChanged != null)
			{
				RoofOffsetsChanged(roofOffsets);
			}
		}

		private void arrangeControl1_RedoEvent()
		{
			if (RedoEvent != null)
			{
				RedoEvent();
			}
		}

		private void arrangeControl1_UndoEvent()
		{
			if (UndoEvent != null)
			{
				UndoEvent();
			}
		}

		public void SetUndoState(string undoState, string redoState)
		{
			_navPanelControl1.SetUndoState(undoState, redoState);
		}

		/// <summary>
		/// The host event runs first, so the target's AddCorner flag read afterwards reflects
		/// whatever the handlers did. The corner cursor shows while the flag is set, and the
		/// default cursor otherwise.
		/// </summary>
		private void roofSizeControl1_AddCornerEvent()
		{
			if (AddCorner != null)
			{
				AddCorner();
			}

			if (_singleSolarTarget != null)
			{
				Cursor = _singleSolarTarget.AddCorner ? _singleSolarTarget.CornerCursor : Cursors.Default;
			}
		}

		/// <summary>
		/// Same order as roofSizeControl1_AddCornerEvent: the host handlers run, then the target's
		/// AddRectangularZone flag picks the cursor.
		/// </summary>
		private void RoofSizeControl1AddRectangularZone()
		{
			if (AddSquareZone != null)
			{
				AddSquareZone();
			}

			if (_singleSolarTarget != null)
			{
				Cursor = _singleSolarTarget.AddRectangularZone ? _singleSolarTarget.RectangularNoModuleCursor : Cursors.Default;
			}
		}

		/// <summary>
		/// Same order again, using the target's AddRoundZone flag and round-zone cursor.
		/// </summary>
		private void roofSizeControl1_AddRoundZone()
		{
			if (AddRoundZone != null)
			{
				AddRoundZone();
			}

			if (_singleSolarTarget != null)
			{
				Cursor = _singleSolarTarget.AddRoundZone ? _singleSolarTarget.RoundNoModuleCursor : Cursors.Default;
			}
		}

		/// <summary>
		/// Central switch for the active entry. When the entry changes, it runs clean-up for the
		/// entry being left and raises CurrentActiveControl, then it always rebuilds the stack and
		/// sets the target's view mode. Called with the current value, as OnLoad, DesignPresenter
		/// and RefreshFromPresenter do, it only re-docks and re-applies the view mode.
		/// </summary>
		private void SynchronizeEditorState(NavBarControl newNavBarControl)
		{
			// Layout is suspended on both this control and the panel, so the clearing and
			// re-adding in ReorderControls lays out once. The finally block resumes layout even if
			// a handler throws.
			SuspendLayout();
			panelControl1.SuspendLayout();
			try
			{
				if (newNavBarControl != _currentNavBarControl)
				{
					NavBarControl oldNavBarControl = _currentNavBarControl;
					_currentNavBarControl = newNavBarControl;
					// Clean-up for the entry being left. Leaving ArrayModules stops module placement.
					// Leaving Shading raises SurveySelected with null, which also tells the host
					// that no survey is selected.
					switch (oldNavBarControl)
					{
						case NavBarControl.ArrayModules:
							if (_singleSolarTarget != null)
							{
								_singleSolarTarget.AddModule = false;
							}
							break;
						case NavBarControl.Shading:
							if (SurveySelected != null)
							{
								SurveySelected(null);
							}
							_surveyManager1.UnselectAll();
							break;
					}
					if (CurrentActiveControl != null)
					{
						CurrentActiveControl();
					}
				}

				// ReorderControls may move _currentNavBarControl to another entry when its button
				// is hidden, so the view-mode switch below uses the adjusted value.
				ReorderControls();

				switch (_currentNavBarControl)
				{
					case NavBarControl.RoofProperties:
						if (_singleSolarTarget != null)
						{
							_singleSolarTarget.ViewMode = SolarTargetViewMode.EditCorners;
						}
						break;
					case NavBarControl.ArrayModules:
						if (_singleSolarTarget != null)
						{
							_singleSolarTarget.ViewMode = SolarTargetViewMode.EditModules;
						}
						break;
					case NavBarControl.Inverter:
						if (_singleSolarTarget != null)
						{
							_singleSolarTarget.ViewMode = SolarTargetViewMode.EditInverters;
						}
						break;
					// In system-losses mode, the losses window reloads from the presenter every
					// time this entry is shown.
					case NavBarControl.Derate:
					    if (UserConfiguration.GetSingleton().UseSystemLosses)
					    {
					        _systemLossesControl1.RefreshFromPresenter();
					    }
					    if (_singleSolarTarget != null)
						{
							_singleSolarTarget.ViewMode = SolarTargetViewMode.ViewBackground;
						}
						break;
					case NavBarControl.Shading:
						if (_singleSolarTarget != null)
						{
							_singleSolarTarget.ViewMode = SolarTargetViewMode.EditSurveys;
						}
						break;
					// SiteImage leaves the target's view mode as it was.
					case NavBarControl.SiteImage:
						break;
					// PlaneOrientation, EquipmentNoTarget and any other value fall here and use the
					// ViewBackground view mode.
					default:
						if (_singleSolarTarget != null)
						{
							_singleSolarTarget.ViewMode = SolarTargetViewMode.ViewBackground;
						}
						break;
				}
			}
			finally
			{
				panelControl1.ResumeLayout();
				ResumeLayout();
			}
		}

		/// <summary>
		/// Re-docks the whole stack. Visible buttons up to and including the active one dock Top,
		/// followed by panelControl1 holding the active window, and the remaining visible buttons
		/// dock Bottom. Hidden buttons are left out of Controls entirely.
		/// </summary>
		private void ReorderControls()
		{
			SimpleButton[] buttonOrder = InitializeButtonOrder();
			DockStyle currentStyle = DockStyle.Top;
			List<Control> controlsToAdd = new List<Control>();
			List<Control> controlsToAddAfter = new List<Control>();
			List<Control> currentControlList = controlsToAdd;
			// Runs before the loop so that _currentNavBarControl names a visible button. If no
			// button is visible, no index matches and the panel is not added.
			ChangeNonVisibleNavBarControl();
			for (int i = 0; i < buttonOrder.Length; i++)
			{
				if (buttonOrder[i].Visible)
				{
					currentControlList.Add(buttonOrder[i]);
					buttonOrder[i].Dock = currentStyle;
					// Relies on the button array, _navWindows and NavBarControl sharing one order.
					// The active window replaces whatever panelControl1 held before.
					if (i == (int)_currentNavBarControl)
					{
						Control navWindow = _navWindows[i];
						panelControl1.Controls.Clear();
						panelControl1.Controls.Add(navWindow);
						navWindow.Dock = DockStyle.Fill;
						currentControlList.Add(panelControl1);
						// Buttons after the active one dock Bottom and go into the second list.
						currentStyle = DockStyle.Bottom;
						currentControlList = controlsToAddAfter;
					}
				}
			}
			// WinForms lays out docked controls from the end of the Controls collection, so
			// reversing puts panelControl1 first, where it is laid out last and fills the gap.
			// Example with module layout on and Shading active: Controls becomes panel, Shading,
			// PlaneOrientation, RoofProperties, Modules, Inverters, Derate, SiteImage, which
			// displays top to bottom as RoofProperties, PlaneOrientation, Shading, panel, Modules,
			// Inverters, Derate, SiteImage.
			controlsToAdd.Reverse();

			currentControlList = new List<Control>();
			currentControlList.AddRange(controlsToAdd);
			currentControlList.AddRange(controlsToAddAfter);
			Controls.Clear();
			Controls.AddRange(currentControlList.ToArray());
			// The designer gave panelControl1 a fixed location; Fill makes it take the space
			// between the Top and Bottom buttons.
			panelControl1.Dock = DockStyle.Fill;
		}

		/// <summary>
		/// This function checks to see if the current nav bar controller is visible
		/// if not then the next one available becomes active.
		/// </summary>
		private void ChangeNonVisibleNavBarControl()
		{
			// Example: with module layout disabled and SiteImage active, SiteImage is hidden. i
			// passes the end and wraps to 0 with nCnt 1, RoofProperties is also hidden, and the
			// walk stops at PlaneOrientation.
			SimpleButton[] buttonOrder = InitializeButtonOrder();
			int nCnt = 0;
			int i = 0;

			// Walks forward from a hidden active entry to the next visible one, wrapping to 0 past
			// the end. With module layout disabled, ArrayModules and Inverter are hidden, so
			// ArrayModules moves on to Derate. nCnt counts the wraps, and returning after the
			// second wrap ends the loop when no button at all is visible.
			while (i < buttonOrder.Length)
			{
				// Indices before the active entry are only stepped over by the else branch;
				// visibility checks start at the active index.
				if (i == (int)_currentNavBarControl)
				{
					if (buttonOrder[i].Visible)
					{
						break;
					}
					i++;
					if (i >= buttonOrder.Length)
					{
						i = 0;
						nCnt++;
					}
					// _currentNavBarControl changes here without the leave-handling in
					// SynchronizeEditorState, so the ArrayModules and Shading clean-up does not run for
					// this switch.
					_currentNavBarControl = (NavBarControl)i;

					if (nCnt > 1)
					{
						return;
					}
				}
				else
				{
					i++;
				}
			}
		}

		/// <summary>
		/// Define the order of the buttons on the left.  For now this cannot be changed.
		/// </summary>
		private SimpleButton[] InitializeButtonOrder()
		{
			// Each button's index here is its NavBarControl value and its slot in _navWindows.
			// Reordering this array without matching changes breaks that pairing.
			return new [] {btnRoofProperties,  
				btnPlaneOrientation,
				btnShading,
				btnEquipment,
				btnModules, 
				btnInverters,
				btnDerate,
				btnSiteImage};
		}

		public EquipmentType EquipmentType
		{
			set
			{
				_navPanelControl1.EquipmentType = value;
				_inverterButtonControl1.EquipmentType = value;
			}
		}

		public bool PanelAddState
		{
			set
			{
				_navPanelControl1.PanelAddState = value;
			}
		}

		private void roofSizeControl1_DrawDimensions(bool drawState)
		{
			if (DrawDimensionsEvent != null)
			{
				DrawDimensionsEvent(drawState);
			}
		}

		public bool DrawDimensions
		{
			set
			{
				_roofSizeControl1.DrawDimensions = value;
			}
		}

		/// <summary>
		/// Hands the presenter to every editing window, including both the derate and system-losses
		/// controls, then re-syncs so the active entry's layout and view mode are applied.
		/// </summary>
		public DesignPresenter DesignPresenter
		{
			set
			{
				_presenter = value;
				_roofSizeControl1.Presenter = _presenter;
				_navPanelControl1.Presenter = _presenter;
				_equipmentWithNoTarget1.DesignPresenter = _presenter;
				_inverterButtonControl1.DesignPresenter = _presenter;
				_systemLossesControl1.Presenter = _presenter;
				_derateControl1.Presenter = _presenter;
				_orientationInputVertControl1.Presenter = _presenter;
				_surveyManager1.Presenter = _presenter;
				_siteImageControl1.Presenter = _presenter;
				SynchronizeEditorState(_currentNavBarControl);
			}
		}

		public int StringsPerInverter
		{
			set
			{
				_inverterButtonControl1.StringsPerInverter = value;
			}
		}

		public int ModulesPerString
		{
			set
			{
				_inverterButtonControl1.ModulesPerString = value;
			}
		}

		private void panelControl1_PanelPortraitEvent(bool state)
		{
			if (PanelPortraitEvent != null)
			{
				PanelPortraitEvent(state);
			}
		}

		/// <summary>
		/// A true state starts module placement on the target with the module cursor; false stops
		/// placement and restores the default cursor.
		/// </summary>
		private void panelControl1_PanelAddEvent(bool state)
		{
			if (_singleSolarTarget != null)
			{
				Cursor = state ?_singleSolarTarget.ModuleCursor : Cursors.Default;
			}

			if (_singleSolarTarget != null)
			{
				_singleSolarTarget.AddModule = state;
			}
		}

		/// <summary>
		/// Resetting the cursor here and in the survey handlers below ends any survey cursor set by
		/// a selection.
		/// </summary>
		public void AddSurvey(string key)
		{
			Cursor = Cursors.Default;
			_surveyManager1.AddSurvey(key);
		}

		public void DeleteSurvey(string surveyLocationKey)
		{
			Cursor = Cursors.Default;
			_surveyManager1.DeleteSurvey(surveyLocationKey);
		}

		/// <summary>
		/// The survey cursor appears only when a target exists and the name is non-empty; a null or
		/// empty name restores the default, and the name is then forwarded to the host. Leaving
		/// Shading raises the host event directly and bypasses this handler, so the cursor is not
		/// reset there.
		/// </summary>
		private void surveyManager1_SurveySelectedEvent(string name)
		{
			if (_singleSolarTarget != null && !String.IsNullOrEmpty(name))
			{
				Cursor = _singleSolarTarget.SurveyCursor;
			}
			else
			{
				Cursor = Cursors.Default;
			}
			if (SurveySelected != null)
			{
				SurveySelected(name);
			}
		}

		public void ClearAllSurveys()
		{
			_surveyManager1.ClearAllSurveys();
		}

		public void SurveyChanged()
		{
			Cursor = Cursors.Default;
			_surveyManager1.SurveyChanged();
		}

		private void surveyManager1_SurveyDeleteEvent(string name)
		{
			Cursor = Cursors.Default;
			if (SurveyDeleteEvent != null)
			{
				SurveyDeleteEvent(name);
			}
		}

		private void surveyManager1_SurveyCopyEvent(string name)
		{
			Cursor = Cursors.Default;
			if (SurveyCopyEvent != null)
			{
				SurveyCopyEvent(name);
			}
		}

		private void surveyManager1_SurveyEditEvent(string name)
		{
			Cursor = Cursors.Default;
			if (SurveyEditEvent != null)
			{
				SurveyEditEvent(name);
			}
		}

		private void surveyManager1_SurveyAddEvent()
		{
			Cursor = Cursors.Default;
			if (SurveyAddEvent != null)
			{
				SurveyAddEvent();
			}
		}

		private void surveyManager1_SurveyAdjustEvent(bool adjust)
		{
			Cursor = Cursors.Default;
			if (SurveyAdjustEvent != null)
			{
				SurveyAdjustEvent(adjust);
			}
		}

		/// <summary>
		/// Host notification that a corner edit finished; it restores the default cursor that the
		/// add-corner handler set.
		/// </summary>
		public void CornerChanged()
		{
			Cursor = Cursors.Default;
		}

		/// <summary>
		/// Also tells the roof size control to clear its zone-adding state.
		/// </summary>
		public void NoModuleZoneChanged()
		{
			Cursor = Cursors.Default;
			_roofSizeControl1.ResetZoneAdd();
		}

		/// <summary>
		/// Turns off the navigation panel's add state before restoring the default cursor.
		/// </summary>
		public void PanelChanged()
		{
			_navPanelControl1.PanelAddState = false;
			Cursor = Cursors.Default;
		}

		public void SetInverterTreeControl(InverterTreeControl inverterTreeControl)
		{
			_inverterButtonControl1.ConnectInverterTreeControl(inverterTreeControl);
		}

		public void EnableAdjustableImages(bool enableDisable)
		{
			Cursor = Cursors.Default;
			_surveyManager1.EnableAdjustableImages(enableDisable);
		}

		public bool AutoAdjustableImagesCheckBox
		{
			set
			{
				_surveyManager1.AutoAdjustableImagesCheckBox = value;
			}
		}

		/// <summary>
		/// Button visibility is updated first, so the sync's ReorderControls can move off an entry
		/// that just became hidden. Only the windows used by the current mode are refreshed after
		/// that, for example the no-target equipment window when module layout is disabled.
		/// </summary>
		public void RefreshFromPresenter()
		{
			SetForModuleLayoutView(!_presenter.CurrentDesign.DisableModuleLayout);
			SynchronizeEditorState(_currentNavBarControl);
			if (_presenter.CurrentDesign.DisableModuleLayout)
			{
				_equipmentWithNoTarget1.RefreshFromPresenter();
			}
			else
			{
				_roofSizeControl1.RefreshFromPresenter();
				_navPanelControl1.RefreshFromPresenter();
				_inverterButtonControl1.RefreshFromPresenter();
			}
			if (UserConfiguration.GetSingleton().UseSystemLosses)
			{
				_systemLossesControl1.RefreshFromPresenter();
			}
			else
			{
				_derateControl1.RefreshFromPresenter();
			}
			_orientationInputVertControl1.RefreshFromPresenter();
			_surveyManager1.RefreshFromPresenter();
			_siteImageControl1.RefreshFromPresenter();
		}

		/// <summary>
		/// A true state shows the module-layout buttons (size, modules, inverters, site image) and
		/// hides Equipment; false does the reverse. PlaneOrientation, Shading and Derate are not
		/// touched here.
		/// </summary>
		private void SetForModuleLayoutView(bool state)
		{
			btnRoofProperties.Visible = state;
			btnEquipment.Visible = !state;
			btnModules.Visible = state;
			btnInverters.Visible = state;
			btnSiteImage.Visible = state;
		}

		//-------------------- Navigation buttons ---------------------//

		private void btnRoofProperties_Click(object sender, EventArgs e)
		{
			// Each button selects its entry through SynchronizeEditorState; clicking the active
			// button only re-docks the stack and re-applies the view mode.
			SynchronizeEditorState(NavBarControl.RoofProperties);
		}

		private void btnPlaneOrientation_Click(object sender, EventArgs e)
		{
			SynchronizeEditorState(NavBarControl.PlaneOrientation);
		}

		private void btnShading_Click(object sender, EventArgs e)
		{
			SynchronizeEditorState(NavBarControl.Shading);
		}

		private void btnEquipment_Click(object sender, EventArgs e)
		{
			SynchronizeEditorState(NavBarControl.EquipmentNoTarget);
		}

		private void btnModules_Click(object sender, EventArgs e)
		{
			SynchronizeEditorState(NavBarControl.ArrayModules);
		}

		private void btnInverters_Click(object sender, EventArgs e)
		{
			SynchronizeEditorState(NavBarControl.Inverter);
		}

		private void btnDerate_Click(object sender, EventArgs e)
		{
			SynchronizeEditorState(NavBarControl.Derate);
		}

		private void btnSiteImage_Click(object sender, EventArgs e)
		{
			SynchronizeEditorState(NavBarControl.SiteImage);
		}

		#region Component Designer generated code

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private System.ComponentModel.IContainer components;

		/// <summary>
		/// The designer gives the buttons fixed positions, but ReorderControls later clears
		/// Controls and re-docks everything, and CreateNavWindows overwrites the Derate text set
		/// here.
		/// </summary>
		private void InitializeComponent()
		{
			btnDerate = new DevExpress.XtraEditors.SimpleButton();
			btnInverters = new DevExpress.XtraEditors.SimpleButton();
			btnModules = new DevExpress.XtraEditors.SimpleButton();
			btnEquipment = new DevExpress.XtraEditors.SimpleButton();
			btnShading = new DevExpress.XtraEditors.SimpleButton();
			btnPlaneOrientation = new DevExpress.XtraEditors.SimpleButton();
			btnRoofProperties = new DevExpress.XtraEditors.SimpleButton();
			btnSiteImage = new DevExpress.XtraEditors.SimpleButton();
			panelControl1 = new DevExpress.XtraEditors.PanelControl();
			((System.ComponentModel.ISupportInitialize)panelControl1).BeginInit();
			SuspendLayout();
			// 
			// btnDerate
			// 
			btnDerate.Location = new System.Drawing.Point(9, 640);
			btnDerate.Name = "btnDerate";
			btnDerate.Size = new System.Drawing.Size(207, 30);
			btnDerate.TabIndex = 4;
			btnDerate.Text = "Derate";
			btnDerate.Click += btnDerate_Click;
			// 
			// btnInverters
			// 
			btnInverters.Location = new System.Drawing.Point(9, 602);
			btnInverters.Name = "btnInverters";
			btnInverters.Size = new System.Drawing.Size(207, 30);
			btnInverters.TabIndex = 5;
			btnInverters.Text = "Inverters";
			btnInverters.Click += btnInverters_Click;
			// 
			// btnModules
			// 
			btnModules.Location = new System.Drawing.Point(9, 566);
			btnModules.Name = "btnModules";
			btnModules.Size = new System.Drawing.Size(207, 30);
			btnModules.TabIndex = 6;
			btnModules.Text = "Modules";
			btnModules.Click += btnModules_Click;
			// 
			// btnEquipment
			// 
			btnEquipment.Location = new System.Drawing.Point(9, 530);
			btnEquipment.Name = "btnEquipment";
			btnEquipment.Size = new System.Drawing.Size(207, 30);
			btnEquipment.TabIndex = 7;
			btnEquipment.Text = "Equipment";
			btnEquipment.Click += btnEquipment_Click;
			// 
			// btnShading
			// 
			btnShading.Location = new System.Drawing.Point(9, 494);
			btnShading.Name = "btnShading";
			btnShading.Size = new System.Drawing.Size(207, 30);
			btnShading.TabIndex = 8;
			btnShading.Text = "Shading";
			btnShading.Click += btnShading_Click;
			// 
			// btnPlaneOrientation
			// 
			btnPlaneOrientation.Location = new System.Drawing.Point(9, 458);
			btnPlaneOrientation.Name = "btnPlaneOrientation";
			btnPlaneOrientation.Size = new System.Drawing.Size(207, 30);
			btnPlaneOrientation.TabIndex = 9;
			btnPlaneOrientation.Text = "Solar Target Orientation";
			btnPlaneOrientation.Click += btnPlaneOrientation_Click;
			// 
			// btnRoofProperties
			// 
			btnRoofProperties.Location = new System.Drawing.Point(9, 422);
			btnRoofProperties.Name = "btnRoofProperties";
			btnRoofProperties.Size = new System.Drawing.Size(207, 30);
			btnRoofProperties.TabIndex = 10;
			btnRoofProperties.Text = "Solar Target Size";
			btnRoofProperties.Click += btnRoofProperties_Click;
			// 
			// btnSiteImage
			// 
			btnSiteImage.Location = new System.Drawing.Point(9, 676);
			btnSiteImage.Name = "btnSiteImage";
			btnSiteImage.Size = new System.Drawing.Size(207, 30);
			btnSiteImage.TabIndex = 12;
			btnSiteImage.Text = "Site Image";
			btnSiteImage.Click += btnSiteImage_Click;
			// 
			// panelControl1
			// 
			panelControl1.Location = new System.Drawing.Point(27, 3);
			panelControl1.Name = "panelControl1";
			panelControl1.Size = new System.Drawing.Size(208, 391);
			panelControl1.TabIndex = 13;
			// 
			// EditorNavigatorControl3
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			Controls.Add(btnSiteImage);
			Controls.Add(btnRoofProperties);
			Controls.Add(btnPlaneOrientation);
			Controls.Add(btnShading);
			Controls.Add(btnEquipment);
			Controls.Add(btnModules);
			Controls.Add(btnInverters);
			Controls.Add(btnDerate);
			Controls.Add(panelControl1);
			Name = "EditorNavigatorControl3";
			Size = new System.Drawing.Size(250, 722);
			((System.ComponentModel.ISupportInitialize)panelControl1).EndInit();
			ResumeLayout(false);
		}

		#endregion
	}
}
