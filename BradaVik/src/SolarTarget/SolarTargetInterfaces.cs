/*
 * Contracts between the solar target editor and the control that hosts it. ISolarTarget takes
 * mouse and key input, edits corners, modules, surveys and no-module zones, and reports changes
 * through events whose delegate types are declared on SingleSolarTarget. ISolarTargetControl
 * supplies the bounds, font, keyboard and mouse state, the workspace pixel offset, and conversions
 * between pixels and the current measurement units. CreateTargetInWorkspace gives the target its
 * control, and IRuler.SetControl gives a ruler its control. Enumerations for ruler alignment,
 * orientation and scale mode sit alongside.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BradaVik.SolarTarget;
using BrinoTra.Controls;
using System.Collections.Generic;
using BrinoTra.Types;
using Microsoft.VisualBasic.Devices;
using BrinoTra.Types.ImageProcessing;
using Point = System.Drawing.Point;
using BrinoTra.Plugin.Types;
using BrinoTra.Types.Serialization;

namespace BradaVik.SolarTarget
{
	/// <summary>
	/// Each member covers both orientations: top or left, middle, and bottom or right.
	/// </summary>
	public enum EnumRulerAlignment
	{
		RaTopOrLeft,
		RaMiddle,
		RaBottomOrRight
	}

	public enum EnumOrientation
	{
		OrHorizontal,
		OrVertical
	}

	public interface IRuler
	{
		void SetControl(ISolarTargetControl controlToSet);
	}
	/// <summary>
	/// Unit choices for a scale, covering screen points and pixels as well as lengths.
	/// </summary>
	public enum EnumScaleMode
	{
		SmPoints,
		SmPixels,
		SmCentimetres,
		SmInches,
		SmMillimetres,
		SmFeet,
	}

	public interface ISolarTarget
	{
		void DeselectAll();
		/// <summary>
		/// Mouse handlers receive both the point in image space and the original event arguments,
		/// which carry the button and click details.
		/// </summary>
		void HandleMouseDoubleClick(PointF imagePoint, MouseEventArgs e);
		void HandleMouseDown(PointF imagePoint, MouseEventArgs e);
		void HandleMouseUp(PointF imagePoint, MouseEventArgs e);
        void HandleMouseMove(PointF imagePoint, MouseEventArgs e);
		void HandleMouseLeaveControl();
		/// <summary>
		/// The x and y steps are signed ints, so a single call can move along both axes in either
		/// direction.
		/// </summary>
		void HandleKeyMove(int xChange, int yChange);
		void HandleKeyDelete();
        void HandleKeyEscape();
		/// <summary>
		/// Gives the target its control together with the workspace bounds in centimetres, the
		/// display units and the roof plane shape.
		/// </summary>
		void CreateTargetInWorkspace(ISolarTargetControl control, RectangleF workspaceBoundsInCm, MeasurementUnits measurementUnits, RoofPlaneShape roofPlaneShape);
		void AlignPanels(AlignmentOptions align);
		void SpacePanelsHorizontal(float spacing);
		void SpacePanelsVertical(float spacing);
        /// <summary>
        /// Returns ModuleLayoutData built from the requested module count, spacing, setbacks,
        /// layout area and row limit.
        /// </summary>
        ModuleLayoutData AutoLayoutModules(ModuleSpacing moduleSpacing, RoofSetbacks roofSetbacks, RectangleF layoutArea, int moduleCount, int maxRows);
		PointF PanelHorizontalSpacingMinMax { get; }
		PointF PanelVerticalSpacingMinMax { get; }
		/// <summary>
		/// Several settings are write-only, so callers cannot read back the view mode, dimension
		/// drawing, survey preparation, add-module or heatmap state through this interface.
		/// </summary>
		SolarTargetViewMode ViewMode { set; }
		bool AddCorner { get; set; }
		bool DrawDimensions { set; }
		SolarTargetDrawStyle DrawStyle { get; set; }
		string PrepareForSurveyPlacement { set; }
		bool AddModule { set; }
		Heatmap Heatmap { set; }
		void MovePanels(IEnumerable<PanelLocation> panelLocations);
		PointF SelectedDraggingModuleLocation { get; }
		PointF SelectedDraggingNoModuleZoneLocation { get; }
		void DeleteSelectedPanels();
		void SelectedPanelsPortraitEvent(bool state);
		void ResetControl();
		void ResizeAllModules(SizeF moduleSizeInCm);
		void DeleteAllModules();
		SizeF SetDefaultModuleDimensions(SizeF moduleSizeInCm);
		/// <summary>
		/// The DoEvent methods further down share their names with these events.
		/// </summary>
		event SingleSolarTarget.CornerEventHandler CornerChanged;
		event SingleSolarTarget.CornerEventHandler NoModuleZoneChanged;
		event SingleSolarTarget.ModuleEventHandler PanelChanged;
		event SingleSolarTarget.SurveyEventHandler SurveyChanged;
		event SingleSolarTarget.InverterInformation InverterInformationRequest;
		event SingleSolarTarget.UndoHandler UndoStateEvent;
		void PaintToGraphics(Graphics graphics);
		void Refresh();
		void SetRulerScale();
		void Redo();
		void Undo();

		/// <summary>
		/// Most cursors are paired with a Not variant, and modules also have horizontal variants.
		/// </summary>
		Cursor CornerCursor { get; }
		Cursor ModuleHorizontalCursor { get; }
		Cursor NotModuleHorizontalCursor { get; }
		Cursor ModuleCursor { get; }
		Cursor NotModuleCursor { get; }
		Cursor SurveyCursor { get; }
		Cursor NotSurveyCursor { get; }
		Cursor RectangularNoModuleCursor { get; }
		Cursor RectangularNoModuleCursorNot { get; }
		Cursor RoundNoModuleCursor { get; }
		Cursor RoundNoModuleCursorNot { get; }

		bool PortraitOrientation { set; }
		bool AddRectangularZone { get; set; }
		bool AddRoundZone { get; set; }
		void SetRoofPlaneShape(RoofPlaneShape shape);
		void SelectModules(List<Guid> selectedModules);
		void DoEventCornerChanged();
		void DoEventNoModuleZoneChanged();
		void DoEventPanelChanged(TargetChangeType typeOfChange, PanelLocation[] changedPanels);
		void DoEventSurveyChanged(TargetChangeType typeOfChange, string surveyKey);
		void ClearAllState();
		LineSegment FindClosestLine(PointF controlPoint);
		/// <summary>
		/// SaveData is read-only, while SolarTargetSaveData also has a setter; both have the type
		/// SolarTargetSaveData.
		/// </summary>
		SolarTargetSaveData SaveData { get; }
		bool OverlapsModulesOrZones(RectangleF bounds);
		UndoModuleStateManager UndoModuleStateManager { get; }
		void FireUndoStateEvent();
		/// <summary>
		/// These two overloads test a rectangle or a point against the workspace.
		/// </summary>
		bool IsInWorkspace(RectangleF rectangle);
		bool IsInWorkspace(PointF point);
		bool ValidSelectingRectangle { get; }
		PointF PanelPixelLocation(Guid lastSelectedPanel);
		RectangleF WorkspaceBoundsInPixels { get; }
		RectangleF NormalizedSelectingRectangle { get; }
		RectangleF SelectingRectangle { get; set; }
		RectangleF TotalLayoutBoundsInCmUnits { get; }
		/// <summary>
		/// Both interfaces declare MeasurementUnits with a getter and a setter, so the target and
		/// the control each expose a units value.
		/// </summary>
		MeasurementUnits MeasurementUnits { get; set; }
		double Azimuth { get; set; }
		RectangleF PanelSizeInCmUnits { get; }
		SolarTargetSaveData SolarTargetSaveData { get; set; }
		RectangleF ModuleBounds { get; }
		PointF SubtractWorkspaceOffset(PointF point);
		PointF AddWorkspaceOffset(PointF point);
		void ConvertToUnits(MeasurementUnits units);

	}

	/// <summary>
	/// The host control as the target sees it: size, font, keyboard and mouse state, refresh, focus
	/// and unit conversion.
	/// </summary>
	public interface ISolarTargetControl
	{
		Rectangle Bounds { get; }
		Font Font { get; }
		Cursor CursorProperty { set; }
		bool MouseDownOnMe { get; }
		Keyboard Keyboard { get; }
		Point WorkspacePixelOffset { get; }
		RectangleF WorkspaceBoundsInPixels { get; }
		MeasurementUnits MeasurementUnits { get; set; }
		void Refresh();
		void SetRulerScale();
		void Invalidate();
		bool Focus();
		RectangleF PixelsToCm(RectangleF rectangleF);// converts rectangle defined in pixel units to rectangle defined with MeasurementUnits units
		PointF PixelsToCm(PointF pointF);// converts point defined in pixel units to point defined with MeasurementUnits units
		float PixelsToCm(float f);// converts value defined in pixel units to value defined with MeasurementUnits units
		RectangleF CmToPixels(RectangleF rF);// converts rectangle defined defined with MeasurementUnits units to rectangle in pixel units
		PointF CmToPixels(PointF pf); // converts point defined defined with MeasurementUnits units to point in pixel units
		float CmToPixels(float f); // converts value defined defined with MeasurementUnits units to value in pixel units
		/// <summary>
		/// Lets the target adjust a Graphics for the scrollbar position before it draws.
		/// </summary>
		void AdjustGraphicsForScrollbars(Graphics g);
	}
}
