/*
 * An image control where the user places, selects, drags, nudges and deletes named survey markers
 * on a panel picture. Markers are OffsetFactor values in the layout's LayoutDataPoints dictionary,
 * keyed by survey id. They become image points through FisheyePoint relative to the origin and
 * image height, then screen points through the base class's crop conversion. Mouse, key and tab
 * handlers change the dictionary and the selection; most changes pass through
 * DoEventSurveyChanged, which rebuilds the composite layout image and raises SurveyChanged unless
 * _ignoreEvent is set. Adding takes two steps: PrepareForSurveyPlacement arms an id, and the next
 * left click places it.
 */
using BrinoTra.Controls.Properties;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BradaVik.SolarTarget;
using BrinoTra.Plugin.Types;
using BrinoTra.Types;
using BrinoTra.Types.Serialization;
using Point = System.Drawing.Point;

namespace BrinoTra.Controls
{
    public class PanelConfigurationControl : BasePathfinderControl
    {
        #region Constants

        /// <summary>
        /// Each marker is drawn as a 32x32 image centred on its point; hit testing scales this size
        /// by the font scale.
        /// </summary>
        private const int SurveyWidth = 32;
        private static readonly Color SelectedSurveyLocationColor = Color.Yellow;

        #endregion

        #region Private Data

        private Font _surveyLocFont;
        /// <summary>
        /// Read through SelectedDataPointKey, which drops stale keys; some paths write the field
        /// directly so that no SelectionChanged event is raised.
        /// </summary>
        private string _selectedDataPointKey;
        /// <summary>
        /// Non-null only while a marker is being dragged; Capture is held for the same span.
        /// </summary>
        private string _movingSurveyKey;
        /// <summary>
        /// Survey id armed by PrepareForSurveyPlacement; while set, left clicks place a marker
        /// instead of selecting one.
        /// </summary>
        private string _nextSurveyId;
        /// <summary>
        /// True when Image came from the user, so it is disposed before another image replaces it;
        /// the generic image is not disposed by these paths.
        /// </summary>
        private bool _useCustomLayoutImage;
        /// <summary>
        /// Set by the SystemPictureLayout getter so DoEventSurveyChanged does nothing while it
        /// refreshes the stored images.
        /// </summary>
        private bool _ignoreEvent;

        /// <summary>
        /// Marked non-readonly because cursors with transparent parts are dicks
        /// </summary>
        private Cursor _surveyCursor;
        /// <summary>
        /// Shown as soon as an id is armed; the next mouse move swaps it for _surveyCursor.
        /// </summary>
        private Cursor _notSurveyCursor;
        private Pen _selectedSurveyPen;
        private Pen _surveyOutlinePen;
        /// <summary>
        /// Holds the marker dictionary together with the user layout image and the rendered
        /// composite image.
        /// </summary>
        private SystemPictureLayout _systemPictureLayout = new SystemPictureLayout();

        /// <summary>
        /// Bounds of the last paint, used by PointWithinBounds; it is empty until the first paint,
        /// so no move passes that check before then.
        /// </summary>
        private RectangleF _bounds;

        #endregion

        #region Events

        /// <summary>
        /// surveyKey can be null, e.g. when the selection is cleared or all points are cleared.
        /// </summary>
        public delegate void SurveyEventHandler(TargetChangeType typeOfChange, string surveyKey);
        public event SurveyEventHandler SurveyChanged;

        #endregion

        #region Properties

        // NOTE: In cases where the data points were modified without the control getting affected first,
        // the dictionary could still contain references to items that do not exist.
        private string SelectedDataPointKey
        {
            // A key whose point was removed elsewhere is forgotten here, so callers see null
            // instead of a missing dictionary entry.
            get
            {
                if (_selectedDataPointKey != null && !_systemPictureLayout.LayoutDataPoints.ContainsKey(_selectedDataPointKey))
                {
                    _selectedDataPointKey = null;
                }

                return _selectedDataPointKey;
            }
            // Every assignment, even of the same key or null, raises SelectionChanged (which also
            // rebuilds the composite image) and repaints.
            set
            {
                _selectedDataPointKey = value;
                DoEventSurveyChanged(TargetChangeType.SelectionChanged, value);
                Invalidate();
            }
        }

        /// <summary>
        /// The composite image is rebuilt before listeners are called, so handlers of SurveyChanged
        /// read an up-to-date CompositeLayoutImage.
        /// </summary>
        private void DoEventSurveyChanged(TargetChangeType changeType, string key)
        {
            if (!_ignoreEvent)
            {
                UpdateCompositeImage();
                if (SurveyChanged != null)
                {
                    SurveyChanged(changeType, key);
                }
            }
        }

        /// <summary>
        /// The OffsetFactor of the selected marker, or null when nothing valid is selected.
        /// </summary>
        private OffsetFactor SelectedDataPoint
        {
            get
            {
                if (SelectedDataPointKey != null)
                {
                    return _systemPictureLayout.LayoutDataPoints[SelectedDataPointKey];
                }

                return null;
            }
        }


        #endregion

        #region Overrides

        /// <summary>
        /// Cursors, pens and font are created before the base initialization runs; the cursor
        /// hotspot is the centre of the 32x32 cursor image.
        /// </summary>
        protected override void InitializeData()
        {
            _surveyCursor = CustomCursorManager.CreateCursor(Properties.Resources.survey, 16, 16);
            _notSurveyCursor = CustomCursorManager.CreateCursor(Properties.Resources.notsurvey, 16, 16);
            _selectedSurveyPen = new Pen(SelectedSurveyLocationColor, 2);
            _surveyOutlinePen = new Pen(Color.Black, 3);
            _surveyLocFont = new Font("Arial", 10);
            base.InitializeData();
        }

        /// <summary>
        /// Converts a stored offset into image-pixel coordinates; this depends on Image.Height, so
        /// an image must be set.
        /// </summary>
        private PointF GetDataPoint(OffsetFactor dataPoint)
        {
            return dataPoint.FisheyePoint(GeneralHelpers.OriginF, Image.Height);
        }

        /// <summary>
        /// The same point mapped into the given on-screen bounds.
        /// </summary>
        private PointF GetDataPoint(OffsetFactor layoutDataPoint, RectangleF bounds)
        {
            return ImagePointToCroppedBoundsPoint(GetDataPoint(layoutDataPoint), bounds);
        }

        /// <summary>
        /// The selection key becomes stale here and is dropped the next time SelectedDataPointKey
        /// is read.
        /// </summary>
        public void ClearDataPoints()
        {
            _systemPictureLayout.LayoutDataPoints.Clear();
            Invalidate();
            DoEventSurveyChanged(TargetChangeType.Delete, null);
        }

        /// <summary>
        /// An existing key keeps its current location; in both cases the key becomes selected,
        /// which raises SelectionChanged.
        /// </summary>
        private void AddDataPoint(PointF pointToAdd, string key)
        {
            if (!_systemPictureLayout.LayoutDataPoints.ContainsKey(key))
            {
                _systemPictureLayout.LayoutDataPoints.Add(key, NewLayoutDataPoint(pointToAdd));
            }

            SelectedDataPointKey = key;
        }

        protected override void PaintToGraphics(Graphics graphics, RectangleF bounds)
        {
            // Stored before painting so later drag and key moves can be checked against what was
            // last drawn.
            _bounds = bounds;

            base.PaintToGraphics(graphics, bounds);

            if (_systemPictureLayout.LayoutDataPoints == null)
            {
                return;
            }

            DrawSurveys(graphics, bounds);
        }

        private void DrawSurveys(Graphics graphics, RectangleF bounds)
        {
            foreach (KeyValuePair<string, OffsetFactor> keyValuePair in _systemPictureLayout.LayoutDataPoints)
            {
                PointF dataPointLocation = GetDataPoint(keyValuePair.Value, bounds);

                bool isSelected;
                if (SelectedDataPointKey != null && keyValuePair.Key.Equals(SelectedDataPointKey))
                {
                    isSelected = true;
                }
                else
                {
                    isSelected = false;
                }

                // Draw the survey
                Point surveyLocation = Point.Round(dataPointLocation);
                // Top-left corner of the marker image, e.g. a point at (100, 80) is drawn from
                // (84, 64).
                Point surveyDrawLocation = new Point(
                    surveyLocation.X - SurveyWidth / 2,
                    surveyLocation.Y - SurveyWidth / 2);

                DrawSingleSurvey(graphics, isSelected, surveyDrawLocation);

                // Draw the survey text
                SizeF textBounds = graphics.MeasureString(keyValuePair.Key, _surveyLocFont);
                // The label sits one text height below the point; with text 40 wide, X becomes 100
                // - (20 - 16) = 96.
                PointF textLocation = surveyLocation;
                textLocation.Y += textBounds.Height;
                textLocation.X -= textBounds.Width / 2 - SurveyWidth / 2;
                graphics.DrawString(keyValuePair.Key, _surveyLocFont, Brushes.Black, textLocation);
            }
        }

        private void DrawSingleSurvey(Graphics graphics, bool selected, Point point)
        {
            Size size = new Size(SurveyWidth, SurveyWidth);
            Rectangle rect = new Rectangle(point, size);

            // Draw the marker
            graphics.DrawImage(Properties.Resources.survey, rect);

            // Draw the selection ring around the marker
            if (selected)
            {
                // Shrinking by one pixel keeps the selection ring's right and bottom edges inside
                // the marker rectangle.
                Rectangle adjustRect = rect;
                adjustRect.Width -= 1;
                adjustRect.Height -= 1;
                graphics.DrawEllipse(_selectedSurveyPen, adjustRect);
            }

            // draw the outline for any and all survey markers (perfect black outline)
            Rectangle adjustRect2 = rect;
            // Every marker gets a black ring 2 pixels up and left and 3 larger, e.g. (84, 64, 32,
            // 32) becomes (82, 62, 35, 35).
            adjustRect2.X -= 2;
            adjustRect2.Y -= 2;
            adjustRect2.Height += 3;
            adjustRect2.Width += 3;
            graphics.DrawEllipse(_surveyOutlinePen, adjustRect2);
        }

        /// <summary>
        /// Only acts on left clicks while no id is armed: a click on a marker selects it, records
        /// the grab offset and starts a drag, and a click elsewhere clears the selection.
        /// </summary>
        protected override void HandleMouseDown(PointF unscaledMouseLocation, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && _nextSurveyId == null)
            {
                string key = FindKeyCloseToExpanded(unscaledMouseLocation);
                if (key != null)
                {
                    SelectedDataPointKey = key;
                    // Image-space position of the marker, paired with the click so later moves
                    // keep the same grab offset.
                    PointF startingPoint = GetDataPoint(_systemPictureLayout.LayoutDataPoints[key]);
                    DetermineClickModifiedPoint(startingPoint, unscaledMouseLocation);
                    StartMove(key);
                }
                else
                {
                    // Writing the field skips SelectionChanged, so deselecting by clicking empty
                    // space raises no event.
                    _selectedDataPointKey = null;
                }

                Invalidate();
            }

            base.HandleMouseDown(unscaledMouseLocation, e);
        }

        /// <summary>
        /// Moves whose point falls outside the last painted bounds are ignored, leaving the marker
        /// where it was.
        /// </summary>
        private void UpdateLayoutDataPoint(OffsetFactor layoutDataPoint, PointF newLocation)
        {
            if (PointWithinBounds(newLocation))
            {
                layoutDataPoint.Update(OffsetReference.Origin, GeneralHelpers.OriginF, newLocation, Image.Height);
            }
        }

        private bool PointWithinBounds(PointF newLocation)
        {
            // The image point is mapped to screen space first because _bounds is in screen
            // coordinates.
            PointF cropped = ImagePointToCroppedBoundsPoint(newLocation, _bounds);
            bool contained = _bounds.Contains(cropped);

            return contained;
        }

        /// <summary>
        /// Cursor precedence: dragging moves the marker, an armed id shows the survey cursor, and
        /// otherwise a hand appears over a marker and the default arrow elsewhere.
        /// </summary>
        protected override void HandleMouseMove(PointF unscaledMouseLocation, MouseEventArgs e)
        {
            if (IsSurveyMoving())
            {
                // Applies the grab offset recorded in HandleMouseDown so the marker does not jump
                // to the pointer.
                PointF newLocation = GetClickModifiedPoint(unscaledMouseLocation);
                UpdateLayoutDataPoint(_systemPictureLayout.LayoutDataPoints[_movingSurveyKey], newLocation);
                Invalidate();
            }
            else if (!string.IsNullOrWhiteSpace(_nextSurveyId)) // Displays the custom cursor when attempting to add a new survey.
            {
                Cursor = _surveyCursor;
            }
            else if (FindKeyCloseToExpanded(unscaledMouseLocation) == null) // if mouse is over a survey mark, show the finger
            {
                Cursor = Cursors.Default;
            }
            else
            {
                Cursor = Cursors.Hand;
            }
        }

        /// <summary>
        /// Ending a drag takes precedence; otherwise a right click deletes the marker under the
        /// pointer (nothing happens if there is none) and a left click with an armed id places it.
        /// </summary>
        protected override void HandleMouseUp(PointF unscaledMouseLocation, MouseEventArgs e)
        {
            if (IsSurveyMoving())
            {
                PointF point = GetClickModifiedPoint(unscaledMouseLocation);
                EndMove(point);
            }
            else if (MouseDownOnMe)
            {
                if (e.Button == MouseButtons.Right)
                {
                    string key = FindKeyCloseToExpanded(unscaledMouseLocation);
                    DeleteSurvey(key);
                }
                else if (_nextSurveyId != null)
                {
                    // The id is disarmed before adding, so AddDataPoint raises SelectionChanged
                    // first and the Add event follows.
                    string surveyIdToAdd = _nextSurveyId;
                    _nextSurveyId = null;
                    AddDataPoint(unscaledMouseLocation, surveyIdToAdd);
                    Cursor = Cursors.Default;
                    DoEventSurveyChanged(TargetChangeType.Add, surveyIdToAdd);
                }
            }

            base.HandleMouseUp(unscaledMouseLocation, e);
        }

        /// <summary>
        /// A square of side SurveyWidth times the font scale centred on the point, e.g. 40x40 at a
        /// scale of 1.25.
        /// </summary>
        private static RectangleF GetHitRectangle(PointF referencePoint)
        {
            float surveySize = GetSurveySize();
            return referencePoint.CenterAroundPoint(surveySize, surveySize);
        }

        private static float GetSurveySize()
        {
            return SurveyWidth * WinFormScaleFont.FontScale;
        }

        /// <summary>
        /// Returns the first marker, in dictionary enumeration order, whose image position lies
        /// inside a hit square centred on the given point; returns null when none does.
        /// </summary>
        private string FindKeyCloseToExpanded(PointF pointToCheck)

        {
            RectangleF rect = GetHitRectangle(pointToCheck);

            foreach (KeyValuePair<string, OffsetFactor> keyValuePair in _systemPictureLayout.LayoutDataPoints)
            {
                PointF location = GetDataPoint(keyValuePair.Value);
                if (rect.Contains(location))
                {
                    return keyValuePair.Key;
                }
            }

            return null;
        }

        /// <summary>
        /// Deleting the dragged marker also ends the drag; the selection is cleared even if another
        /// marker was selected, raising SelectionChanged before the Delete event.
        /// </summary>
        private void DeleteSurvey(string key)
        {
            if (key != null && _systemPictureLayout.LayoutDataPoints.ContainsKey(key))
            {
                _systemPictureLayout.LayoutDataPoints.Remove(key);
                if (key == _movingSurveyKey)
                {
                    _movingSurveyKey = null;
                    Capture = false;
                }

                SelectedDataPointKey = null;
                DoEventSurveyChanged(TargetChangeType.Delete, key);
                Invalidate();
            }
        }

        /// <summary>
        /// Stores the point as an offset from the origin relative to the current image height.
        /// </summary>
        private OffsetFactor NewLayoutDataPoint(PointF here)
        {
            OffsetFactor retVal = new OffsetFactor(GeneralHelpers.OriginF, here, Image.Height);
            return retVal;
        }

        private void StartMove(string key)
        {
            _movingSurveyKey = key;
            // Capturing the mouse keeps move and up events coming while the pointer leaves the
            // control mid-drag.
            Capture = true;
        }

        private bool IsSurveyMoving()
        {
            return _movingSurveyKey != null;
        }

        private void EndMove(PointF destinationPoint)
        {
            if (_movingSurveyKey != null)
            {
                UpdateLayoutDataPoint(_systemPictureLayout.LayoutDataPoints[_movingSurveyKey], destinationPoint);
                _movingSurveyKey = null;
                Capture = false;
                Invalidate();
            }
        }

        /// <summary>
        /// Shifts the selected marker by the given pixels in the on-screen space derived from
        /// Bounds and converts the result back to image coordinates; the move is dropped if it
        /// leaves the last painted bounds.
        /// </summary>
        protected override void HandleKeyMove(int xChange, int yChange)
        {
            if (SelectedDataPoint != null)
            {
                PointF tempLoc = GetDataPoint(SelectedDataPoint, Bounds);
                tempLoc.X += xChange;
                tempLoc.Y += yChange;
                PointF newLocation = CroppedBoundsPointToImagePoint(tempLoc, Bounds);
                UpdateLayoutDataPoint(_systemPictureLayout.LayoutDataPoints[SelectedDataPointKey], newLocation);
                Invalidate();
            }
        }

        protected override void HandleKeyDelete()
        {
            DeleteSurvey(SelectedDataPointKey);
        }

        /// <summary>
        /// Cycles the selection through the keys in enumeration order and wraps at either end. With
        /// [A, B, C] and B selected, forward gives C and backward gives A; from C, forward wraps to
        /// A. With nothing selected, the search runs off the end (index 3), so forward wraps to A
        /// and backward gives C.
        /// </summary>
        protected override void HandleTab(bool forwards)
        {
            if (_systemPictureLayout.LayoutDataPoints.Count == 0)
            {
                return;
            }

            string surveyKeyToSelect = SelectedDataPointKey;
            ICollection<string> keyEnumeration = _systemPictureLayout.LayoutDataPoints.Keys;
            List<string> keys = new List<string>();
            int currentIndex = 0;
            foreach (string key in keyEnumeration)
            {
                keys.Add(key);
            }

            foreach (string key in keys)
            {
                if (key.Equals(surveyKeyToSelect))
                {
                    break;
                }

                currentIndex++;
            }

            currentIndex += forwards ? 1 : -1;
            if (currentIndex >= keys.Count)
            {
                currentIndex = 0;
            }

            if (currentIndex < 0)
            {
                currentIndex = keys.Count - 1; // select last
            }

            SelectedDataPointKey = keys[currentIndex];
            Invalidate();
        }

        #endregion

        #region Public Functions

        /// <summary>
        /// Each control has a customized panel layout encapsulated in a
        /// SystemPictureLayout object.
        /// There are several ways to initialize the data, and this is one of
        /// them.  The panel image is initialized to the generic panel.
        /// </summary>
        public void SetGenericImage()
        {
            // Only a custom image is disposed; its record in the layout is dropped with it.
            if (_useCustomLayoutImage)
            {
                Image.Dispose();
                _systemPictureLayout.UserLayoutImage = null;
            }

            _useCustomLayoutImage = false;

            SetImage(SystemPictureLayout.GetGenericPanelImage(), 1, true);
        }

        /// <summary>
        /// Each control has a customized panel layout encapsulated in
        /// a SystemPictureLayout object.
        /// There are several ways to initialize the data, and this is one of
        /// them.  The panel image is set to the user image supplied here.
        /// </summary>
        /// <param name="image">Image to use for the panel array.</param>
        public void SetCustomImage(Image image)
        {
            // A previous custom image is disposed before the new one replaces it.
            if (_useCustomLayoutImage)
            {
                Image.Dispose();
                _systemPictureLayout.UserLayoutImage = null;
            }

            _useCustomLayoutImage = true;

            SetImage(image, 1, true);
            // The new image is also recorded in the layout as its user image.
            if (_systemPictureLayout != null)
            {
                _systemPictureLayout.UserLayoutImage = new ImageInfo(Image);
            }
        }

        /// <summary>
        /// Each control has a customized panel layout encapsulated in a
        /// SystemPictureLayout object.
        /// There are several ways to initialize the data, and this is one of
        /// them.  The panel image is set to the contents of the supplied
        /// SystemPictureLayout object, assuming it's not null.  If it's not
        /// null, it's simply copied into place and is returned on subsequent
        /// querries.  If it holds no user image, the generic panel image is
        /// used.  In the event the data is null, the image is cleared and
        /// empty layout data is created.
        /// </summary>
        public SystemPictureLayout SystemPictureLayout
        {
            // Reading has side effects: a null or disposed layout is replaced, a missing image
            // becomes the generic one, and the stored user image and composite image are rebuilt
            // from the current state.
            get
            {
                if (_systemPictureLayout == null || _systemPictureLayout.AlreadyDisposed)
                {
                    _systemPictureLayout = new SystemPictureLayout();
                }

                // A design that takes its layout from the control (a new design, or one switched
                // to no module layout) gets the generic panel picture when the control has none.
                if (Image == null)
                {
                    SetGenericImage();
                }

                if (Image != null)
                {
                    // Suppresses DoEventSurveyChanged for the refresh below, so reading the
                    // property raises no SurveyChanged.
                    _ignoreEvent = true;
                    
                    if (_useCustomLayoutImage)
                    {
                        if (_systemPictureLayout.UserLayoutImage != null)
                        {
                            _systemPictureLayout.UserLayoutImage.Dispose();
                        }

                        _systemPictureLayout.UserLayoutImage = new ImageInfo(Image);
                    }

                    UpdateCompositeImage();
                    _ignoreEvent = false;
                }

                return _systemPictureLayout;
            }
            // Null clears the image and starts an empty layout; any other value is adopted as the
            // live layout, and its user image or the generic picture becomes the display.
            set
            {
                if (value == null)
                {
                    // _image is the base class's backing field, disposed here so the displayed
                    // image is released.
                    if (_image != null)
                    {
                        _image.Dispose();
                        _image = null;
                    }

                    _useCustomLayoutImage = false;
                    _systemPictureLayout = new SystemPictureLayout();
                }
                else
                {
                    _systemPictureLayout = value;
                    if (_systemPictureLayout.UserLayoutImage != null)
                    {
                        if (_image != null)
                        {
                            _image.Dispose();
                            _image = null;
                        }

                        _useCustomLayoutImage = true;
                        SetImage(_systemPictureLayout.UserLayoutImage.GetImage(), 1, true);
                    }
                    else
                    {
                        SetGenericImage();
                    }
                }

                Invalidate();
            }
        }

        /// <summary>
        /// Renders the layout at a fixed 550x550 with the selection cleared, so no selection ring
        /// is baked into the composite, and restores the key in finally even if rendering throws.
        /// Direct field writes keep this from raising events.
        /// </summary>
        private void UpdateCompositeImage()
        {
            string tempKey = SelectedDataPointKey;

            try
            {
                _selectedDataPointKey = null;
                RectangleF bounds = new RectangleF(0, 0, 550, 550);

                Image compositeDisplay = PaintToGraphicsScaledCompositeImage(bounds);

                if (_systemPictureLayout.CompositeLayoutImage != null)
                {
                    _systemPictureLayout.CompositeLayoutImage.Dispose();
                }

                _systemPictureLayout.CompositeLayoutImage = new ImageInfo(compositeDisplay);
            }
            finally
            {
                _selectedDataPointKey = tempKey;
            }
        }

        /// <summary>
        /// Write-only: a non-empty id arms placement and an empty or null one disarms it; either
        /// way any drag and the selection are cleared without raising events.
        /// </summary>
        public string PrepareForSurveyPlacement
        {
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    _nextSurveyId = value;
                    Cursor = _notSurveyCursor;
                }
                else
                {
                    _nextSurveyId = null;
                    Cursor = Cursors.Default;
                }

                _movingSurveyKey = null;
                _selectedDataPointKey = null;
                Invalidate();
            }
        }

        /// <summary>
        /// Drops the layout and all interaction state; the current Image is kept, and no repaint or
        /// event follows.
        /// </summary>
        public void ResetControl()
        {
            _systemPictureLayout = new SystemPictureLayout();
            _nextSurveyId = null;
            _selectedDataPointKey = null;
            _movingSurveyKey = null;
            _useCustomLayoutImage = false;
            Cursor = Cursors.Default;
        }
#endregion
    }
}
