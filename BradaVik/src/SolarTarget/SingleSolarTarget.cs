using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BrinoTra.Controls;
using BrinoTra.Plugin.Types;
using BrinoTra.Types;
using BrinoTra.Types.ImageProcessing;

namespace BradaVik.SolarTarget
{
    /// <summary>
    /// The module-layout editor behind a solar target control: one roof plane with its corners,
    /// setbacks and no-module zones, the modules on it, and the survey points.
    ///
    /// Units and coordinates: everything kept in the save data ("InCm" in the names) is in the
    /// current MeasurementUnits, feet or metres, with the workspace's top left at (0,0) and y
    /// growing downwards. The host control turns those units into pixels (CmToPixels); "workspace
    /// pixels" are those pixels, and control points are workspace pixels plus the host's
    /// WorkspacePixelOffset (none in the ModuleOnly style, whose picture is the workspace alone).
    /// Mouse handlers take control points; the draw states take off the offset themselves.
    ///
    /// The save data given to the target is used as it is, not copied, so the design that owns
    /// it sees every change. Module changes go out through PanelChanged, and adds, deletes and
    /// moves of modules can be undone and redone.
    /// </summary>
    public partial class SingleSolarTarget : ISolarTarget, IDisposable
    {
        public delegate void CornerEventHandler();

        public delegate void ModuleEventHandler(TargetChangeType typeOfChange, PanelLocation[] changedPanels);

        public delegate void SurveyEventHandler(TargetChangeType typeOfChange, string surveyKey);

        public delegate void InverterInformation(Guid panelGuid, out int inverterId, out int inverterStringId);

        public delegate void UndoHandler(string undoState, string redoState);

        public event CornerEventHandler CornerChanged;
        public event CornerEventHandler NoModuleZoneChanged;
        public event ModuleEventHandler PanelChanged;
        public event SurveyEventHandler SurveyChanged;
        public event InverterInformation InverterInformationRequest;
        public event UndoHandler UndoStateEvent;

        /// <summary>
        /// Allowance for float rounding when a rectangle sits flush with another or with the
        /// workspace edge, in pixels.
        /// </summary>
        private const float PixelTolerance = 0.01F;

        private ISolarTargetControl _control;
        private SolarTargetSaveData _saveData;
        private readonly UndoModuleStateManager _undoManager = new UndoModuleStateManager();
        // Undo entries hold module rectangles, so they are only good in the units they were
        // recorded in.
        private MeasurementUnits _undoUnits;
        private RoofPlaneShape _roofPlaneShape = RoofPlaneShape.Rectangle;
        private SolarTargetViewMode _viewMode;
        private DrawState _currentState;
        private CornerDrawState _cornerState;
        private ModuleDrawState _moduleState;
        private InverterDrawState _inverterState;
        private SurveyDrawState _surveyState;
        private readonly BackgroundDrawState _backgroundState = new BackgroundDrawState();
        private RectangleF _selectingRectangle;
        private bool _drawDimensions;
        private SolarTargetDrawStyle _drawStyle;
        private double _azimuth = 180;
        private PointF? _cornerAtMouseDown;
        private RectangleF? _zoneAtMouseDown;
        private bool _disposed;

        /// <summary>
        /// A target starts with a 40 by 20 foot workspace; CreateTargetInWorkspace gives it its
        /// host and real workspace.
        /// </summary>
        public SingleSolarTarget()
        {
            _saveData = NewSaveData(new RectangleF(0, 0, 40, 20), MeasurementUnits.Feet,
                DefaultModuleSize(MeasurementUnits.Feet));
            _undoUnits = _saveData.MeasurementUnits;
        }

        /// <summary>
        /// Marker for an undo step made of several changes (an automatic layout deletes the old
        /// modules and adds new ones), undone last part first.
        /// </summary>
        private sealed class UndoStep
        {
            public readonly List<UndoPanelState> Parts = new List<UndoPanelState>();
        }

        #region Set-up and save data

        public void CreateTargetInWorkspace(ISolarTargetControl control, RectangleF workspaceBoundsInCm,
            MeasurementUnits measurementUnits, RoofPlaneShape roofPlaneShape)
        {
            _control = control;
            _cornerState = new CornerDrawState(control, this);
            _moduleState = new ModuleDrawState(control, this);
            _inverterState = new InverterDrawState(control, this);
            _surveyState = new SurveyDrawState(control, this);
            _roofPlaneShape = roofPlaneShape;
            _saveData = NewSaveData(workspaceBoundsInCm, measurementUnits, DefaultModuleSize(measurementUnits));
            _selectingRectangle = RectangleF.Empty;
            ClearHistory();
            ViewMode = _viewMode;
        }

        public SolarTargetSaveData SaveData => _saveData;

        /// <summary>
        /// Setting keeps the given object (the design's own save data); null starts an empty one
        /// with the same workspace, units and module size. Either way selections, pending adds and
        /// the undo history are dropped, and a loaded design raises a Loaded panel change.
        /// </summary>
        public SolarTargetSaveData SolarTargetSaveData
        {
            get => _saveData;
            set
            {
                SolarTargetSaveData previous = _saveData;
                ResetStatesQuietly();
                if (value == null)
                {
                    _saveData = NewSaveData(previous.WorkspaceBoundsInCmUnits, previous.MeasurementUnits,
                        previous.PanelSizeInCmUnits.Size);
                }
                else
                {
                    _saveData = value;
                    if (_saveData.WorkspaceBoundsInCmUnits.Width <= 0 || _saveData.WorkspaceBoundsInCmUnits.Height <= 0)
                    {
                        _saveData.WorkspaceBoundsInCmUnits = previous.WorkspaceBoundsInCmUnits;
                    }

                    if (_saveData.PanelSizeInCmUnits.Width <= 0 || _saveData.PanelSizeInCmUnits.Height <= 0)
                    {
                        _saveData.PanelSizeInCmUnits = new RectangleF(PointF.Empty, DefaultModuleSize(_saveData.MeasurementUnits));
                    }

                    if (_saveData.CornerPoints.Count < 3)
                    {
                        _saveData.CornerPoints = RectangleCorners(_saveData.WorkspaceBoundsInCmUnits);
                    }
                }

                ClearHistory();
                FireUndoStateEvent();
                Invalidate();
                if (value != null)
                {
                    DoEventPanelChanged(TargetChangeType.Loaded, _saveData.ClonedPanelLocations);
                }
            }
        }

        /// <summary>
        /// Starts an empty layout in the same workspace, for a new or another design.
        /// </summary>
        public void ResetControl()
        {
            SolarTargetSaveData = null;
        }

        public UndoModuleStateManager UndoModuleStateManager => _undoManager;

        public Heatmap Heatmap
        {
            set
            {
                _saveData.Heatmap = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Setting other units than the save data's converts it (see ConvertToUnits); setting the
        /// same units, as a host does after converting the design itself, only checks that the
        /// undo history still fits them.
        /// </summary>
        public MeasurementUnits MeasurementUnits
        {
            get => _saveData.MeasurementUnits;
            set
            {
                if (_saveData.MeasurementUnits != value)
                {
                    ConvertToUnits(value);
                }
                else if (_undoUnits != value)
                {
                    ClearHistory();
                    FireUndoStateEvent();
                }
            }
        }

        /// <summary>
        /// Scales the save data as SolarTargetSaveData.ConvertToUnits does, and drops the undo
        /// history, whose module positions are in the old units.
        /// </summary>
        public void ConvertToUnits(MeasurementUnits units)
        {
            if (_saveData.MeasurementUnits == units)
            {
                return;
            }

            _saveData.ConvertToUnits(units);
            ClearHistory();
            FireUndoStateEvent();
            Invalidate();
        }

        /// <summary>
        /// Compass direction, in degrees, that the roof plane faces; the bottom of the workspace
        /// is its downhill edge.
        /// </summary>
        public double Azimuth
        {
            get => _azimuth;
            set
            {
                _azimuth = value;
                Invalidate();
            }
        }

        public bool DrawDimensions
        {
            get => _drawDimensions;
            set
            {
                _drawDimensions = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Default (the editing view), ModuleOnly (the modules alone, on the bare workspace with
        /// no margin) or Report (the whole layout without editing marks).
        /// </summary>
        public SolarTargetDrawStyle DrawStyle
        {
            get => _drawStyle;
            set
            {
                _drawStyle = value;
                Invalidate();
            }
        }

        public SolarTargetViewMode ViewMode
        {
            set
            {
                DrawState newState = StateFor(value);
                if (_currentState != null && !ReferenceEquals(_currentState, newState))
                {
                    _currentState.CancelActiveAdd();
                }

                _viewMode = value;
                _currentState = newState;
                _selectingRectangle = RectangleF.Empty;
                Invalidate();
            }
        }

        private DrawState StateFor(SolarTargetViewMode viewMode)
        {
            switch (viewMode)
            {
                case SolarTargetViewMode.EditCorners:
                    return _cornerState;
                case SolarTargetViewMode.EditModules:
                    return _moduleState;
                case SolarTargetViewMode.EditInverters:
                    return _inverterState;
                case SolarTargetViewMode.EditSurveys:
                    return _surveyState;
                default:
                    return _backgroundState;
            }
        }

        /// <summary>
        /// Rectangle keeps the outline to the workspace's four corners, so this resets them to it;
        /// a rectangular polygon keeps the corners it has, for the user to edit.
        /// </summary>
        public void SetRoofPlaneShape(RoofPlaneShape shape)
        {
            _roofPlaneShape = shape;
            if (shape == RoofPlaneShape.Rectangle || _saveData.CornerPoints.Count < 3)
            {
                _saveData.CornerPoints = RectangleCorners(_saveData.WorkspaceBoundsInCmUnits);
                if (_cornerState != null)
                {
                    _cornerState.SelectedCornerPoint = null;
                }

                DoEventCornerChanged();
            }

            Invalidate();
        }

        private static SolarTargetSaveData NewSaveData(RectangleF workspace, MeasurementUnits units, SizeF moduleSize)
        {
            var saveData = new SolarTargetSaveData
            {
                WorkspaceBoundsInCmUnits = workspace,
                MeasurementUnits = units,
                PanelSizeInCmUnits = new RectangleF(PointF.Empty, moduleSize),
                RoofSetbacks = new RoofSetbacks()
            };
            saveData.CornerPoints = RectangleCorners(workspace);
            return saveData;
        }

        /// <summary>
        /// A 39 by 65 inch module, upright.
        /// </summary>
        private static SizeF DefaultModuleSize(MeasurementUnits units)
        {
            return units == MeasurementUnits.Meters ? new SizeF(0.99F, 1.65F) : new SizeF(3.25F, 5.42F);
        }

        private static List<CornerPoint> RectangleCorners(RectangleF bounds)
        {
            return new List<CornerPoint>
            {
                new CornerPoint(bounds.Left, bounds.Top),
                new CornerPoint(bounds.Right, bounds.Top),
                new CornerPoint(bounds.Right, bounds.Bottom),
                new CornerPoint(bounds.Left, bounds.Bottom)
            };
        }

        /// <summary>
        /// Clears what the draw states hold about the old layout without raising events.
        /// </summary>
        private void ResetStatesQuietly()
        {
            if (_cornerState != null)
            {
                if (_cornerState.SelectedNoModuleZoneTextBox != null)
                {
                    _cornerState.SelectedNoModuleZoneTextBox.Dispose();
                    _cornerState.SelectedNoModuleZoneTextBox = null;
                }

                _cornerState.AddCorner = false;
                _cornerState.AddNoModuleZone = false;
                _cornerState.NoModuleZone = null;
                _cornerState.SelectedCornerPoint = null;
                _cornerState.SelectedCornerPointData = null;
                _cornerState.SelectedNoModuleZone = null;
                _cornerState.SelectedNoModuleZoneData = null;
                _cornerState.NewNoModuleZoneWasCreated = false;
            }

            if (_moduleState != null)
            {
                _moduleState.AddModule = false;
                _moduleState.StartModuleMoveState = null;
                _moduleState.PanelPointMoved = false;
            }

            if (_inverterState != null)
            {
                _inverterState.AddModule = false;
            }

            if (_surveyState != null)
            {
                _surveyState.AddSurvey = false;
                _surveyState.NextSurveyId = null;
                _surveyState.SelectedSurveyKey = null;
                _surveyState.SurveyPointMoved = false;
            }

            ForgetDragAnchor();
            _selectingRectangle = RectangleF.Empty;
        }

        private void ForgetDragAnchor()
        {
            if (_moduleState != null)
            {
                _moduleState.LastSelectedModule = Guid.Empty;
                _moduleState.LastSelectedModuleOffset = PointF.Empty;
            }

            if (_inverterState != null)
            {
                _inverterState.LastSelectedModule = Guid.Empty;
                _inverterState.LastSelectedModuleOffset = PointF.Empty;
            }
        }

        #endregion

        #region Host

        public void Refresh()
        {
            _control?.Refresh();
        }

        public void SetRulerScale()
        {
            _control?.SetRulerScale();
        }

        private void Invalidate()
        {
            _control?.Invalidate();
        }

        private void SetCursor(Cursor cursor)
        {
            if (_control != null)
            {
                _control.CursorProperty = cursor;
            }
        }

        /// <summary>
        /// The workspace in workspace pixels.
        /// </summary>
        public RectangleF WorkspaceBoundsInPixels =>
            _control == null ? RectangleF.Empty : _control.CmToPixels(_saveData.WorkspaceBoundsInCmUnits);

        public RectangleF TotalLayoutBoundsInCmUnits => _saveData.TotalLayoutBoundsInCmUnits;

        public RectangleF PanelSizeInCmUnits => _saveData.PanelSizeInCmUnits;

        private Point DrawOffset =>
            _control == null || _drawStyle == SolarTargetDrawStyle.ModuleOnly ? Point.Empty : _control.WorkspacePixelOffset;

        public PointF AddWorkspaceOffset(PointF point)
        {
            Point offset = DrawOffset;
            return new PointF(point.X + offset.X, point.Y + offset.Y);
        }

        public PointF SubtractWorkspaceOffset(PointF point)
        {
            Point offset = DrawOffset;
            return new PointF(point.X - offset.X, point.Y - offset.Y);
        }

        /// <summary>
        /// Takes workspace pixels.
        /// </summary>
        public bool IsInWorkspace(RectangleF rectangle)
        {
            RectangleF workspace = WorkspaceBoundsInPixels;
            workspace.Inflate(PixelTolerance, PixelTolerance);
            return workspace.Contains(rectangle);
        }

        public bool IsInWorkspace(PointF point)
        {
            RectangleF workspace = WorkspaceBoundsInPixels;
            workspace.Inflate(PixelTolerance, PixelTolerance);
            return workspace.Contains(point);
        }

        /// <summary>
        /// Takes workspace pixels. Rectangles that only touch do not overlap.
        /// </summary>
        public bool OverlapsModulesOrZones(RectangleF bounds)
        {
            if (_control == null)
            {
                return false;
            }

            bounds.Inflate(-PixelTolerance, -PixelTolerance);
            foreach (PanelLocation panel in _saveData.PanelLocations)
            {
                if (_control.CmToPixels(panel.Panel).IntersectsWith(bounds))
                {
                    return true;
                }
            }

            foreach (NoModuleZone zone in _saveData.NoModuleZones)
            {
                if (ZoneOverlaps(zone.NoModuleZoneType, _control.CmToPixels(zone.BoundingRectangle), bounds))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A round zone is the circle as wide as its box, centred in it.
        /// </summary>
        private static bool ZoneOverlaps(NoModuleZoneType type, RectangleF zone, RectangleF bounds)
        {
            if (!zone.IntersectsWith(bounds))
            {
                return false;
            }

            if (type != NoModuleZoneType.Round)
            {
                return true;
            }

            float radius = zone.Width / 2F;
            float centreX = zone.X + radius;
            float centreY = zone.Y + radius;
            float nearestX = Math.Max(bounds.Left, Math.Min(centreX, bounds.Right));
            float nearestY = Math.Max(bounds.Top, Math.Min(centreY, bounds.Bottom));
            float dx = nearestX - centreX;
            float dy = nearestY - centreY;
            return dx * dx + dy * dy < radius * radius;
        }

        /// <summary>
        /// The roof edge nearest to a point in workspace pixels. The segment's corner points are
        /// pixel copies; PointIndex is the index of the edge's first corner in the save data.
        /// </summary>
        public LineSegment FindClosestLine(PointF controlPoint)
        {
            List<CornerPoint> corners = _saveData.CornerPoints;
            if (_control == null || corners.Count < 2)
            {
                return null;
            }

            LineSegment closest = null;
            for (int i = 0; i < corners.Count; i++)
            {
                PointF start = _control.CmToPixels(corners[i].Point);
                PointF end = _control.CmToPixels(corners[(i + 1) % corners.Count].Point);
                double distance = GeneralHelpers.NormalDistanceToLineSegmentOrEndPoint(controlPoint, start, end);
                if (closest == null || distance < closest.Distance)
                {
                    closest = new LineSegment(new CornerPoint(start), new CornerPoint(end), i, distance);
                }
            }

            return closest;
        }

        #endregion

        #region Mouse and keys

        public void HandleMouseDown(PointF imagePoint, MouseEventArgs e)
        {
            if (_currentState == null)
            {
                return;
            }

            _selectingRectangle = RectangleF.Empty;
            if (ReferenceEquals(_currentState, _moduleState))
            {
                DeselectOthersOnPlainClick(imagePoint, e);
            }

            int cornerCount = _saveData.CornerPoints.Count;
            int zoneCount = _saveData.NoModuleZones.Count;
            _currentState.HandleMouseDown(imagePoint, e);
            if (ReferenceEquals(_currentState, _cornerState))
            {
                // Right-click deletes report nothing themselves; additions do.
                if (_saveData.CornerPoints.Count < cornerCount)
                {
                    DoEventCornerChanged();
                }

                if (_saveData.NoModuleZones.Count < zoneCount)
                {
                    DoEventNoModuleZoneChanged();
                }

                _cornerAtMouseDown = _cornerState.SelectedCornerPoint?.Point;
                _zoneAtMouseDown = _cornerState.SelectedNoModuleZone?.BoundingRectangle;
            }
        }

        /// <summary>
        /// A click on a module that is not selected selects that module alone, unless Ctrl is
        /// held; a click on a selected one keeps the group for dragging.
        /// </summary>
        private void DeselectOthersOnPlainClick(PointF imagePoint, MouseEventArgs e)
        {
            if (_moduleState.AddModule || e.Button != MouseButtons.Left || _control == null)
            {
                return;
            }

            if (_control.Keyboard != null && _control.Keyboard.CtrlKeyDown)
            {
                return;
            }

            RectangleF grab = SubtractWorkspaceOffset(imagePoint).CenterAroundPoint(4F, 4F);
            PanelLocation hit = _saveData.PanelLocations.LastOrDefault(p => _control.CmToPixels(p.Panel).IntersectsWith(grab));
            if (hit != null && !hit.Selected && _saveData.PanelLocations.Any(p => p.Selected))
            {
                DeselectAll();
            }
        }

        public void HandleMouseUp(PointF imagePoint, MouseEventArgs e)
        {
            if (_currentState == null)
            {
                return;
            }

            _currentState.HandleMouseUp(imagePoint, e);
            _selectingRectangle = RectangleF.Empty;
            ReportCornerOrZoneMoves();
        }

        public void HandleMouseDoubleClick(PointF imagePoint, MouseEventArgs e)
        {
            _currentState?.HandleMouseDoubleClick(imagePoint, e);
        }

        public void HandleMouseMove(PointF imagePoint, MouseEventArgs e)
        {
            _currentState?.HandleMouseMove(imagePoint, e);
        }

        public void HandleMouseLeaveControl()
        {
            Invalidate();
        }

        /// <summary>
        /// Moves the selection by pixels (a module move is one undo step).
        /// </summary>
        public void HandleKeyMove(int xChange, int yChange)
        {
            if (_currentState == null)
            {
                return;
            }

            if (ReferenceEquals(_currentState, _cornerState))
            {
                _cornerAtMouseDown = _cornerState.SelectedCornerPoint?.Point;
                _zoneAtMouseDown = _cornerState.SelectedNoModuleZone?.BoundingRectangle;
            }

            _currentState.HandleKeyMove(xChange, yChange);
            ReportCornerOrZoneMoves();
            Invalidate();
        }

        /// <summary>
        /// The corner state moves corners and zones without telling anyone; this does.
        /// </summary>
        private void ReportCornerOrZoneMoves()
        {
            if (!ReferenceEquals(_currentState, _cornerState))
            {
                return;
            }

            if (_cornerAtMouseDown.HasValue && _cornerState.SelectedCornerPoint != null &&
                _cornerState.SelectedCornerPoint.Point != _cornerAtMouseDown.Value)
            {
                DoEventCornerChanged();
            }

            if (_zoneAtMouseDown.HasValue && _cornerState.SelectedNoModuleZone != null &&
                _cornerState.SelectedNoModuleZone.BoundingRectangle != _zoneAtMouseDown.Value)
            {
                DoEventNoModuleZoneChanged();
            }

            _cornerAtMouseDown = _cornerState.SelectedCornerPoint?.Point;
            _zoneAtMouseDown = _cornerState.SelectedNoModuleZone?.BoundingRectangle;
        }

        public void HandleKeyDelete()
        {
            if (ReferenceEquals(_currentState, _moduleState))
            {
                DeleteSelectedPanels();
            }
            else if (ReferenceEquals(_currentState, _cornerState))
            {
                bool corner = _cornerState.SelectedCornerPoint != null;
                bool zone = _cornerState.SelectedNoModuleZone != null;
                int cornerCount = _saveData.CornerPoints.Count;
                _cornerState.DeleteSelectedObjects();
                if (corner && _saveData.CornerPoints.Count < cornerCount)
                {
                    DoEventCornerChanged();
                }

                if (zone)
                {
                    DoEventNoModuleZoneChanged();
                }

                Invalidate();
            }
        }

        /// <summary>
        /// Escape first abandons an add in progress, and otherwise clears the selection.
        /// </summary>
        public void HandleKeyEscape()
        {
            bool adding = (_moduleState != null && _moduleState.AddModule) ||
                          (_cornerState != null && (_cornerState.AddCorner || _cornerState.AddNoModuleZone)) ||
                          (_surveyState != null && _surveyState.AddSurvey);
            ClearAllState();
            if (!adding)
            {
                DeselectAll();
            }
        }

        /// <summary>
        /// Ends every add in progress (each reports its cancel) and any rubber-band selection.
        /// </summary>
        public void ClearAllState()
        {
            _cornerState?.CancelActiveAdd();
            _moduleState?.CancelActiveAdd();
            _inverterState?.CancelActiveAdd();
            _surveyState?.CancelActiveAdd();
            _selectingRectangle = RectangleF.Empty;
            Invalidate();
        }

        public void DeselectAll()
        {
            _moduleState?.DeselectAll();
            _inverterState?.DeselectAll();
            _cornerState?.DeselectAll();
            _surveyState?.DeselectAll();
            _selectingRectangle = RectangleF.Empty;
            Invalidate();
        }

        /// <summary>
        /// In workspace pixels; width or height is negative while dragging up or left.
        /// </summary>
        public RectangleF SelectingRectangle
        {
            get => _selectingRectangle;
            set => _selectingRectangle = value;
        }

        public RectangleF NormalizedSelectingRectangle
        {
            get
            {
                RectangleF r = _selectingRectangle;
                float left = Math.Min(r.Left, r.Right);
                float top = Math.Min(r.Top, r.Bottom);
                return new RectangleF(left, top, Math.Abs(r.Width), Math.Abs(r.Height));
            }
        }

        /// <summary>
        /// A drag of at least two pixels either way; a plain click is not a selection.
        /// </summary>
        public bool ValidSelectingRectangle =>
            _selectingRectangle != RectangleF.Empty &&
            (Math.Abs(_selectingRectangle.Width) >= 2F || Math.Abs(_selectingRectangle.Height) >= 2F);

        #endregion

        #region Adding

        public bool AddModule
        {
            set
            {
                if (_moduleState == null)
                {
                    return;
                }

                _moduleState.AddModule = value;
            }
        }

        public bool AddCorner
        {
            get => _cornerState != null && _cornerState.AddCorner;
            set
            {
                if (_cornerState == null || _cornerState.AddCorner == value)
                {
                    return;
                }

                if (value)
                {
                    _cornerState.AddNoModuleZone = false;
                    _cornerState.NoModuleZone = null;
                }

                // The corner state leaves the cursor alone while a corner is being added.
                _cornerState.AddCorner = value;
                SetCursor(value ? CornerCursor : Cursors.Default);
            }
        }

        public bool AddRectangularZone
        {
            get => IsAddingZone(NoModuleZoneType.Rectangular);
            set => SetAddZone(NoModuleZoneType.Rectangular, value);
        }

        public bool AddRoundZone
        {
            get => IsAddingZone(NoModuleZoneType.Round);
            set => SetAddZone(NoModuleZoneType.Round, value);
        }

        private bool IsAddingZone(NoModuleZoneType type)
        {
            return _cornerState != null && _cornerState.AddNoModuleZone &&
                   _cornerState.NoModuleZone != null && _cornerState.NoModuleZone.NoModuleZoneType == type;
        }

        /// <summary>
        /// A new zone is 3 ft (1 m) across; the user sizes it after placing it.
        /// </summary>
        private void SetAddZone(NoModuleZoneType type, bool value)
        {
            if (_cornerState == null || IsAddingZone(type) == value)
            {
                return;
            }

            if (value)
            {
                float size = _saveData.MeasurementUnits == MeasurementUnits.Meters ? 1F : 3F;
                _cornerState.AddCorner = false;
                _cornerState.NoModuleZone = new NoModuleZone(type, new RectangleF(0, 0, size, size));
                _cornerState.AddNoModuleZone = true;
            }
            else
            {
                _cornerState.AddNoModuleZone = false;
                _cornerState.NoModuleZone = null;
            }
        }

        /// <summary>
        /// A survey key makes the next click in the survey view place that survey; null or empty
        /// ends a placement. (Here and for zones and modules the draw state sets the cursor as the
        /// mouse moves over the target.)
        /// </summary>
        public string PrepareForSurveyPlacement
        {
            set
            {
                if (_surveyState == null)
                {
                    return;
                }

                if (!string.IsNullOrEmpty(value))
                {
                    _surveyState.NextSurveyId = value;
                    _surveyState.AddSurvey = true;
                }
                else
                {
                    _surveyState.AddSurvey = false;
                    _surveyState.NextSurveyId = null;
                }
            }
        }

        #endregion

        #region Modules

        private PanelLocation FindPanel(Guid guid)
        {
            return _saveData.PanelLocations.FirstOrDefault(p => p.PanelGuid == guid);
        }

        private static PanelLocation[] Clones(IEnumerable<PanelLocation> panels)
        {
            return panels.Select(p => (PanelLocation)p.Clone()).ToArray();
        }

        /// <summary>
        /// In workspace pixels; empty when there is no such module.
        /// </summary>
        public PointF PanelPixelLocation(Guid lastSelectedPanel)
        {
            PanelLocation panel = FindPanel(lastSelectedPanel);
            if (panel == null || _control == null)
            {
                return PointF.Empty;
            }

            return _control.CmToPixels(panel.Panel.Location);
        }

        /// <summary>
        /// Top left of the module being dragged, in control points, or empty.
        /// </summary>
        public PointF SelectedDraggingModuleLocation
        {
            get
            {
                if (_control == null || !ReferenceEquals(_currentState, _moduleState) ||
                    _moduleState.LastSelectedModule == Guid.Empty)
                {
                    return PointF.Empty;
                }

                PanelLocation panel = FindPanel(_moduleState.LastSelectedModule);
                return panel != null && panel.Selected
                    ? AddWorkspaceOffset(_control.CmToPixels(panel.Panel.Location))
                    : PointF.Empty;
            }
        }

        /// <summary>
        /// Top left of the selected no-module zone, in control points, or empty.
        /// </summary>
        public PointF SelectedDraggingNoModuleZoneLocation
        {
            get
            {
                if (_control == null || !ReferenceEquals(_currentState, _cornerState) ||
                    _cornerState.SelectedNoModuleZone == null)
                {
                    return PointF.Empty;
                }

                return AddWorkspaceOffset(_control.CmToPixels(_cornerState.SelectedNoModuleZone.Location));
            }
        }

        /// <summary>
        /// Selects exactly the given modules (as when an inverter or string is picked).
        /// </summary>
        public void SelectModules(List<Guid> selectedModules)
        {
            var wanted = new HashSet<Guid>(selectedModules ?? new List<Guid>());
            var changed = new List<PanelLocation>();
            foreach (PanelLocation panel in _saveData.PanelLocations)
            {
                bool selected = wanted.Contains(panel.PanelGuid);
                if (panel.Selected != selected)
                {
                    panel.Selected = selected;
                    changed.Add(panel);
                }
            }

            ForgetDragAnchor();
            PanelLocation first = _saveData.PanelLocations.FirstOrDefault(p => p.Selected);
            if (first != null && _moduleState != null)
            {
                _moduleState.LastSelectedModule = first.PanelGuid;
                _inverterState.LastSelectedModule = first.PanelGuid;
            }

            if (changed.Count > 0)
            {
                DoEventPanelChanged(TargetChangeType.SelectionChanged, Clones(changed));
            }

            Invalidate();
        }

        public void DeleteSelectedPanels()
        {
            List<PanelLocation> selected = _saveData.PanelLocations.Where(p => p.Selected).ToList();
            if (selected.Count == 0)
            {
                return;
            }

            var undoItem = new UndoPanelState { TargetChangeType = TargetChangeType.Delete };
            undoItem.SaveAffectedPanels(selected);
            SaveUndoState(undoItem);

            _saveData.PanelLocations.RemoveAll(p => p.Selected);
            ForgetDragAnchor();
            DoEventPanelChanged(TargetChangeType.Delete, Clones(selected));
            FireUndoStateEvent();
            Invalidate();
        }

        /// <summary>
        /// Removes every module and the undo history with them, as the host has already let go of
        /// their equipment.
        /// </summary>
        public void DeleteAllModules()
        {
            PanelLocation[] removed = _saveData.ClonedPanelLocations;
            _saveData.PanelLocations.Clear();
            ForgetDragAnchor();
            ClearHistory();
            if (removed.Length > 0)
            {
                DoEventPanelChanged(TargetChangeType.Delete, removed);
            }

            FireUndoStateEvent();
            Invalidate();
        }

        /// <summary>
        /// Gives new modules this size, as given; returns it.
        /// </summary>
        public SizeF SetDefaultModuleDimensions(SizeF moduleSizeInCm)
        {
            _saveData.PanelSizeInCmUnits = new RectangleF(PointF.Empty, moduleSizeInCm);
            return moduleSizeInCm;
        }

        /// <summary>
        /// New modules go upright (portrait) or on their side.
        /// </summary>
        public bool PortraitOrientation
        {
            set
            {
                RectangleF size = _saveData.PanelSizeInCmUnits;
                if ((size.Width < size.Height && !value) || (size.Width > size.Height && value))
                {
                    _saveData.PanelSizeInCmUnits = new RectangleF(size.X, size.Y, size.Height, size.Width);
                }
            }
        }

        /// <summary>
        /// A new module type: every module takes the new size in its own orientation, keeping its
        /// top left, and new modules take it too. The undo history is dropped, as it holds the
        /// old size.
        /// </summary>
        public void ResizeAllModules(SizeF moduleSizeInCm)
        {
            float shortSide = Math.Min(moduleSizeInCm.Width, moduleSizeInCm.Height);
            float longSide = Math.Max(moduleSizeInCm.Width, moduleSizeInCm.Height);
            foreach (PanelLocation panel in _saveData.PanelLocations)
            {
                bool portrait = panel.Panel.Width <= panel.Panel.Height;
                panel.Panel = new RectangleF(panel.Panel.Location,
                    portrait ? new SizeF(shortSide, longSide) : new SizeF(longSide, shortSide));
            }

            RectangleF current = _saveData.PanelSizeInCmUnits;
            bool defaultPortrait = current.Width <= current.Height;
            _saveData.PanelSizeInCmUnits = new RectangleF(PointF.Empty,
                defaultPortrait ? new SizeF(shortSide, longSide) : new SizeF(longSide, shortSide));

            ClearHistory();
            if (_saveData.PanelLocations.Count > 0)
            {
                DoEventPanelChanged(TargetChangeType.Move, _saveData.ClonedPanelLocations);
            }

            FireUndoStateEvent();
            Invalidate();
        }

        /// <summary>
        /// Turns each selected module upright or on its side about its top left, kept inside the
        /// workspace.
        /// </summary>
        public void SelectedPanelsPortraitEvent(bool state)
        {
            ChangePanels(_saveData.PanelLocations.Where(p => p.Selected).ToList(), panel =>
            {
                RectangleF r = panel.Panel;
                bool portrait = r.Width < r.Height;
                if (portrait == state || r.Width == r.Height)
                {
                    return r;
                }

                return ClampToWorkspace(new RectangleF(r.X, r.Y, r.Height, r.Width));
            });
        }

        /// <summary>
        /// Puts the modules with the given guids at the given rectangles, kept inside the
        /// workspace.
        /// </summary>
        public void MovePanels(IEnumerable<PanelLocation> panelLocations)
        {
            if (panelLocations == null)
            {
                return;
            }

            Dictionary<Guid, RectangleF> wanted = new Dictionary<Guid, RectangleF>();
            foreach (PanelLocation location in panelLocations)
            {
                wanted[location.PanelGuid] = location.Panel;
            }

            ChangePanels(_saveData.PanelLocations.Where(p => wanted.ContainsKey(p.PanelGuid)).ToList(),
                panel => ClampToWorkspace(wanted[panel.PanelGuid]));
        }

        /// <summary>
        /// Lines up two or more selected modules on the edge or centre line of the selection.
        /// </summary>
        public void AlignPanels(AlignmentOptions align)
        {
            List<PanelLocation> selected = _saveData.PanelLocations.Where(p => p.Selected).ToList();
            if (selected.Count < 2)
            {
                return;
            }

            RectangleF bounds = selected.Select(p => p.Panel).Aggregate(RectangleF.Union);
            ChangePanels(selected, panel =>
            {
                RectangleF r = panel.Panel;
                switch (align)
                {
                    case AlignmentOptions.Left:
                        r.X = bounds.Left;
                        break;
                    case AlignmentOptions.Center:
                        r.X = bounds.Left + (bounds.Width - r.Width) / 2F;
                        break;
                    case AlignmentOptions.Right:
                        r.X = bounds.Right - r.Width;
                        break;
                    case AlignmentOptions.Top:
                        r.Y = bounds.Top;
                        break;
                    case AlignmentOptions.Middle:
                        r.Y = bounds.Top + (bounds.Height - r.Height) / 2F;
                        break;
                    case AlignmentOptions.Bottom:
                        r.Y = bounds.Bottom - r.Height;
                        break;
                }

                return r;
            });
        }

        /// <summary>
        /// Sets the gap between neighbours in each row of selected modules, from the row's
        /// leftmost module; nothing moves if a module would leave the workspace.
        /// </summary>
        public void SpacePanelsHorizontal(float spacing)
        {
            Respace(true, spacing);
        }

        /// <summary>
        /// Sets the gap between neighbours in each column of selected modules, from the column's
        /// top module; nothing moves if a module would leave the workspace.
        /// </summary>
        public void SpacePanelsVertical(float spacing)
        {
            Respace(false, spacing);
        }

        private void Respace(bool horizontal, float spacing)
        {
            List<PanelLocation> selected = _saveData.PanelLocations.Where(p => p.Selected).ToList();
            var wanted = new Dictionary<PanelLocation, RectangleF>();
            // Rows (or columns) are modules that cross the middle line of the first one.
            var remaining = selected.OrderBy(p => horizontal ? p.Panel.Y : p.Panel.X).ToList();
            while (remaining.Count > 0)
            {
                RectangleF first = remaining[0].Panel;
                float middle = horizontal ? first.Y + first.Height / 2F : first.X + first.Width / 2F;
                List<PanelLocation> line = remaining
                    .Where(p => horizontal
                        ? p.Panel.Top <= middle && middle <= p.Panel.Bottom
                        : p.Panel.Left <= middle && middle <= p.Panel.Right)
                    .OrderBy(p => horizontal ? p.Panel.X : p.Panel.Y)
                    .ToList();
                remaining.RemoveAll(line.Contains);
                float next = horizontal ? line[0].Panel.X : line[0].Panel.Y;
                foreach (PanelLocation panel in line)
                {
                    RectangleF r = panel.Panel;
                    if (horizontal)
                    {
                        r.X = next;
                        next = r.Right + spacing;
                    }
                    else
                    {
                        r.Y = next;
                        next = r.Bottom + spacing;
                    }

                    wanted[panel] = r;
                }
            }

            RectangleF workspace = _saveData.WorkspaceBoundsInCmUnits;
            workspace.Inflate(0.001F, 0.001F);
            if (wanted.Values.Any(r => !workspace.Contains(r)))
            {
                return;
            }

            ChangePanels(selected, panel => wanted[panel]);
        }

        private RectangleF ClampToWorkspace(RectangleF r)
        {
            RectangleF workspace = _saveData.WorkspaceBoundsInCmUnits;
            if (r.Right > workspace.Right)
            {
                r.X = workspace.Right - r.Width;
            }

            if (r.Bottom > workspace.Bottom)
            {
                r.Y = workspace.Bottom - r.Height;
            }

            if (r.X < workspace.X)
            {
                r.X = workspace.X;
            }

            if (r.Y < workspace.Y)
            {
                r.Y = workspace.Y;
            }

            return r;
        }

        /// <summary>
        /// Gives modules new rectangles as one undoable move, and reports the move.
        /// </summary>
        private void ChangePanels(IList<PanelLocation> panels, Func<PanelLocation, RectangleF> newBounds)
        {
            PanelLocation[] before = Clones(panels);
            bool changed = false;
            foreach (PanelLocation panel in panels)
            {
                RectangleF bounds = newBounds(panel);
                if (bounds != panel.Panel)
                {
                    panel.Panel = bounds;
                    changed = true;
                }
            }

            if (!changed)
            {
                return;
            }

            var undoItem = new UndoPanelState { TargetChangeType = TargetChangeType.Move };
            undoItem.SaveAffectedPanels(before);
            SaveUndoState(undoItem);
            DoEventPanelChanged(TargetChangeType.Move, Clones(panels));
            FireUndoStateEvent();
            Invalidate();
        }

        #endregion

        #region Undo and redo

        private void SaveUndoState(object item)
        {
            if (_undoUnits != _saveData.MeasurementUnits)
            {
                ClearHistory();
            }

            _undoManager.SaveUndoState(item);
        }

        private void ClearHistory()
        {
            _undoManager.Clear();
            _undoUnits = _saveData.MeasurementUnits;
        }

        public void FireUndoStateEvent()
        {
            _undoManager.GetStates(out string undoState, out string redoState);
            UndoStateEvent?.Invoke(undoState, redoState);
        }

        public void Undo()
        {
            StepHistory(true);
        }

        public void Redo()
        {
            StepHistory(false);
        }

        /// <summary>
        /// An undo entry says what was done to which modules: Add holds the added modules, Delete
        /// the deleted ones, Move the rectangles from before the move. Undoing deletes, adds back
        /// or moves back; redoing does the change again. Whichever is done, an entry describing
        /// the same change with the modules as they are now goes onto the other stack.
        /// </summary>
        private void StepHistory(bool undo)
        {
            if (_undoUnits != _saveData.MeasurementUnits)
            {
                ClearHistory();
            }

            var counterpart = new UndoStep();
            object item = undo ? _undoManager.GetUndoState(counterpart) : _undoManager.GetRedoState(counterpart);
            List<UndoPanelState> parts = item is UndoStep step
                ? step.Parts
                : item is UndoPanelState single ? new List<UndoPanelState> { single } : new List<UndoPanelState>();

            ForgetDragAnchor();
            if (undo)
            {
                for (int i = parts.Count - 1; i >= 0; i--)
                {
                    counterpart.Parts.Insert(0, ApplyHistoryPart(parts[i], true));
                }
            }
            else
            {
                foreach (UndoPanelState part in parts)
                {
                    counterpart.Parts.Add(ApplyHistoryPart(part, false));
                }
            }

            FireUndoStateEvent();
            Invalidate();
        }

        private UndoPanelState ApplyHistoryPart(UndoPanelState part, bool undo)
        {
            PanelLocation[] stored = part.GetAffectedPanelsClone() ?? new PanelLocation[0];
            var counterpart = new UndoPanelState { TargetChangeType = part.TargetChangeType };
            counterpart.SaveAffectedPanels(stored.Select(p => FindPanel(p.PanelGuid) ?? p));

            TargetChangeType change = part.TargetChangeType;
            if ((change == TargetChangeType.Add && undo) || (change == TargetChangeType.Delete && !undo))
            {
                var guids = new HashSet<Guid>(stored.Select(p => p.PanelGuid));
                PanelLocation[] removed = Clones(_saveData.PanelLocations.Where(p => guids.Contains(p.PanelGuid)));
                _saveData.PanelLocations.RemoveAll(p => guids.Contains(p.PanelGuid));
                if (removed.Length > 0)
                {
                    DoEventPanelChanged(TargetChangeType.Delete, removed);
                }
            }
            else if ((change == TargetChangeType.Delete && undo) || (change == TargetChangeType.Add && !undo))
            {
                List<PanelLocation> added = stored.Where(p => FindPanel(p.PanelGuid) == null).ToList();
                _saveData.PanelLocations.AddRange(added);
                if (added.Count > 0)
                {
                    DoEventPanelChanged(TargetChangeType.Add, Clones(added));
                }
            }
            else if (change == TargetChangeType.Move)
            {
                var moved = new List<PanelLocation>();
                foreach (PanelLocation location in stored)
                {
                    PanelLocation panel = FindPanel(location.PanelGuid);
                    if (panel != null)
                    {
                        panel.Panel = location.Panel;
                        moved.Add(panel);
                    }
                }

                if (moved.Count > 0)
                {
                    DoEventPanelChanged(TargetChangeType.Move, Clones(moved));
                }
            }

            return counterpart;
        }

        #endregion

        #region Events

        public void DoEventCornerChanged()
        {
            CornerChanged?.Invoke();
        }

        public void DoEventNoModuleZoneChanged()
        {
            NoModuleZoneChanged?.Invoke();
        }

        public void DoEventPanelChanged(TargetChangeType typeOfChange, PanelLocation[] changedPanels)
        {
            PanelChanged?.Invoke(typeOfChange, changedPanels);
        }

        public void DoEventSurveyChanged(TargetChangeType typeOfChange, string surveyKey)
        {
            SurveyChanged?.Invoke(typeOfChange, surveyKey);
        }

        /// <summary>
        /// Inverter and string numbers (from 1) of a module, or -1 when it has none or nobody
        /// answers.
        /// </summary>
        private void RequestInverterInformation(Guid panelGuid, out int inverterId, out int inverterStringId)
        {
            inverterId = -1;
            inverterStringId = -1;
            InverterInformationRequest?.Invoke(panelGuid, out inverterId, out inverterStringId);
        }

        #endregion

        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }

            _disposed = true;
            if (_cornerState != null && _cornerState.SelectedNoModuleZoneTextBox != null)
            {
                _cornerState.SelectedNoModuleZoneTextBox.Dispose();
                _cornerState.SelectedNoModuleZoneTextBox = null;
            }

            DisposeCursors();
            CornerChanged = null;
            NoModuleZoneChanged = null;
            PanelChanged = null;
            SurveyChanged = null;
            InverterInformationRequest = null;
            UndoStateEvent = null;
            GC.SuppressFinalize(this);
        }
    }
}
