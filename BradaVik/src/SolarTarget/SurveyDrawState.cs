using System;
using System.Drawing;
using System.Windows.Forms;
using BrinoTra.Controls;
using BrinoTra.Types;

namespace BradaVik.SolarTarget
{
    /// <summary>
    /// This handles all drawing and drawing events while in the Survey draw mode on the solar target plugin
    /// </summary>
    public class SurveyDrawState : DrawState
    {
        #region Constructor

        /// <summary>
        /// Constructor for this DrawState object
        /// </summary>
        /// <param name="control"></param>
        /// <param name="solarTarget"></param>
        public SurveyDrawState(ISolarTargetControl control, ISolarTarget solarTarget) : base()
        {
            Control = control;
            SolarTarget = solarTarget;
        }
        #endregion

        #region Properties

        public bool AddSurvey
        {
            get;
            set;
        }

        public string NextSurveyId
        {
            get;
            set;
        }

        public string SelectedSurveyKey
        {
            get;
            set;
        }

        public PointF LastSelectedSurveyOffset
        {
            get;
            set;
        }

        public bool SurveyPointMoved
        {
            get;
            set;
        }
        #endregion

        #region Handle Mouse Events
        /// <summary>
        /// Handle a mouse down event in Survey mode
        /// </summary>
        /// <param name="currentMousePoint">mouse location</param>
        /// <param name="e">mouse details</param>
        public override void HandleMouseDown(PointF currentMousePoint, MouseEventArgs e)
        {
            // Hit testing, workspace checks and stored positions all use workspace-relative
            // pixels, so the workspace offset is removed before any comparison.
            PointF mouredownPoint = SolarTarget.SubtractWorkspaceOffset(currentMousePoint);

            if (AddSurvey)
            {
                // While in add mode, a right click leaves add mode through ClearAllState instead
                // of placing a point.
                if (e.Button == MouseButtons.Right)
                {
                    SolarTarget.ClearAllState();
                }
                else if (SolarTarget.IsInWorkspace(mouredownPoint))
                {
                    // The new point becomes selected, and add mode ends after a single placement.
                    // A key that already exists keeps its old location, but the Add event still
                    // fires.
                    string key = NextSurveyId;
                    SelectedSurveyKey = key;
                    AddSurvey = false;

                    if (!SolarTarget.SaveData.SurveyLocations.ContainsKey(key))
                        SolarTarget.SaveData.SurveyLocations.Add(key, Control.PixelsToCm(mouredownPoint));

                    SolarTarget.DoEventSurveyChanged(TargetChangeType.Add, key);

                    Control.CursorProperty = Cursors.Default;
                }
            }
            else if (FindSurveyCloseTo(mouredownPoint) is string key)
            {
                // Any current selection is cleared first, which also raises a SelectionChanged event
                // with null before the new selection or removal.
                DeselectAll();
                if (e.Button == MouseButtons.Left)
                {
                    SelectedSurveyKey = key;

                    // The grab offset is how far the click was from the point's centre. When a
                    // drag applies it, the point keeps that distance and does not jump to the
                    // cursor. Example: a click at (105,52) on a point at (100,50) gives an offset
                    // of (5,2).
                    PointF pixelLocation;
                    if (SolarTarget.SaveData.SurveyLocations.ContainsKey(key))
                    {
                        pixelLocation = Control.CmToPixels(SolarTarget.SaveData.SurveyLocations[key]);
                        LastSelectedSurveyOffset = new PointF(mouredownPoint.X - pixelLocation.X, mouredownPoint.Y - pixelLocation.Y);
                    }
                    else
                    {
                        // A key found only among auto-adjusted surveys is looked up there.
                        // Dragging such a point does not move it, because MoveSelectedSurvey only
                        // updates SurveyLocations.
                        PointF cmLocation = SolarTarget.SaveData.AutoAdjustedSurveys[key];
                        pixelLocation = Control.CmToPixels(cmLocation);
                        LastSelectedSurveyOffset = new PointF(mouredownPoint.X - pixelLocation.X, mouredownPoint.Y - pixelLocation.Y);
                    }
                    SolarTarget.DoEventSurveyChanged(TargetChangeType.SelectionChanged, key);
                }
                else if (e.Button == MouseButtons.Right)
                {
                    SelectedSurveyKey = null;

                    // Only user-placed locations are removed; auto-adjusted keys are not removed
                    // from that collection, and then no Delete event is raised.
                    if (SolarTarget.SaveData.SurveyLocations.Remove(key))
                    {
                        // When the last survey point is gone the heatmap is dropped, because there
                        // are no points left to support it.
                        if (SolarTarget.SaveData.SurveyLocations.Count == 0)
                            SolarTarget.SaveData.Heatmap = null;

                        SolarTarget.DoEventSurveyChanged(TargetChangeType.Delete, key);
                    }
                }
            }
            else if (SelectedSurveyKey != null)
            {
                SelectedSurveyKey = null;
                SolarTarget.DoEventSurveyChanged(TargetChangeType.SelectionChanged, null);
            }
        }

        /// <summary>
        /// Handle a mouse up event in Survey mode.
        /// </summary>
        /// <param name="currentMousePoint">mouse location</param>
        /// <param name="e">mouse details</param>
        public override void HandleMouseUp(PointF currentMousePoint, MouseEventArgs e)
        {
            // A single Move event is raised per drag, on release, instead of one per mouse-move
            // step.
            if (SurveyPointMoved)
            {
                SurveyPointMoved = false;
                SolarTarget.DoEventSurveyChanged(TargetChangeType.Move, SelectedSurveyKey);
            }
        }

        /// <summary>
        /// Handle a mouse double click event in Survey mode.
        /// </summary>
        /// <param name="currentMousePoint">mouse location</param>
        /// <param name="e">mouse details</param>
        public override void HandleMouseDoubleClick(PointF currentMousePoint, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Handle a mouse move/drag event in Survey mode.
        /// </summary>
        /// <param name="currentMousePoint">new mouse location</param>
        /// <param name="e">mouse details</param>
        public override void HandleMouseMove(PointF currentMousePoint, MouseEventArgs e)
        {
            PointF mouseMovePoint = SolarTarget.SubtractWorkspaceOffset(currentMousePoint);
            // The cursor is updated on every move, including during a drag.
            CheckChangeCursors(mouseMovePoint);

            if (e.Button == MouseButtons.Left && SelectedSurveyKey != null)
            {
                // The grab offset is subtracted so the point follows the cursor with the same
                // relative position it had at mouse down.
                mouseMovePoint = new PointF(mouseMovePoint.X - LastSelectedSurveyOffset.X, mouseMovePoint.Y - LastSelectedSurveyOffset.Y);
                MoveSelectedSurvey(mouseMovePoint);
            }
            else if (e.Button == MouseButtons.Left && SelectedSurveyKey == null)
            {
                // An empty rectangle means no selection box has been started yet, so the first
                // left-drag move sets its origin and later moves change only its size. Width and
                // height go negative when dragging up or left.
                if (SolarTarget.SelectingRectangle != RectangleF.Empty)
                {
                    RectangleF selectingRectangle = SolarTarget.SelectingRectangle;
                    selectingRectangle.Width = mouseMovePoint.X - SolarTarget.SelectingRectangle.X;
                    selectingRectangle.Height = mouseMovePoint.Y - SolarTarget.SelectingRectangle.Y;
                    SolarTarget.SelectingRectangle = selectingRectangle;
                }
                else
                {
                    RectangleF selectingRectangle = SolarTarget.SelectingRectangle;
                    selectingRectangle.Location = mouseMovePoint;
                    SolarTarget.SelectingRectangle = selectingRectangle;
                }
            }
        }

        /// <summary>
        /// Move a selected point from the keyboard.  Arrow keys will be converted to a change amount and be passed to this function.
        /// </summary>
        /// <param name="xChange"></param>
        /// <param name="yChange"></param>
        public override void HandleKeyMove(int xChange, int yChange)
        {
            if (SelectedSurveyKey != null && SolarTarget.SaveData.SurveyLocations.ContainsKey(SelectedSurveyKey))
            {
                PointF currentLocation = SolarTarget.SaveData.SurveyLocations[SelectedSurveyKey];

                // The key-move deltas are in pixels, so the stored location in cm is converted to
                // pixels, shifted, and then converted back by MoveSelectedSurvey.
                currentLocation = Control.CmToPixels(currentLocation);

                currentLocation.X += xChange;
                currentLocation.Y += yChange;

                MoveSelectedSurvey(currentLocation);
                SolarTarget.DoEventSurveyChanged(TargetChangeType.Move, SelectedSurveyKey);
                // The Move event has already been raised here, so the flag is reset to stop the
                // next mouse up from raising it again.
                SurveyPointMoved = false;
            }
        }
        #endregion

        #region Deselecting and Cancelling

        /// <summary>
        /// Deselect anything we can for this mode.  Usually will be a callback from the control bubbled up from the user hitting ESC while in edit mode
        /// </summary>
        public override void DeselectAll()
        {
            DeselectSurvey();
        }

        /// <summary>
        /// Cancel adding an object for this mode. Usually will be a call from the control bub
        /// </summary>
        public override void CancelActiveAdd()
        {
            CancelActiveAddSurvey();
        }

        /// <summary>
        /// Cancel active adding of a new survey point.
        /// </summary>
        private void CancelActiveAddSurvey()
        {
            if (AddSurvey)
            {
                SolarTarget.DoEventSurveyChanged(TargetChangeType.Cancel, null);

                AddSurvey = false;
                Control.CursorProperty = Cursors.Default;
            }
        }

        /// <summary>
        /// Deselect the current selected survey point.
        /// </summary>
        private void DeselectSurvey()
        {
            if (SelectedSurveyKey != null)
            {
                SelectedSurveyKey = null;
                SolarTarget.DoEventSurveyChanged(TargetChangeType.SelectionChanged, null);
            }
        }

        #endregion

        #region Private helpers
        /// <summary>
        /// Check to see if the mouse point is really close to the center of any survey coord.  We will return this result.
        /// If the survey point isn't in the cache for whatever reason, we will ignore it.
        /// </summary>
        /// <param name="point">point to search for</param>
        /// <returns>a survey cood key</returns>
        private string FindSurveyCloseTo(PointF point)
        {
            // A point counts as hit when its centre lies inside a 20x20-pixel box around the
            // cursor, that is within 10 pixels on each axis. User-placed points are checked before
            // auto-adjusted ones.
            RectangleF surveyPointRect = BrinoTra.Types.GeneralHelpers.CenterAroundPoint(point, 20, 20);

            string foundKey = null;
            // Auto-adjusted surveys are only searched when at least one user-placed location
            // exists.
            if (SolarTarget.SaveData.SurveyLocations != null && SolarTarget.SaveData.SurveyLocations.Count > 0)
            {
                foreach (System.Collections.Generic.KeyValuePair<string, PointF> kvp in SolarTarget.SaveData.SurveyLocations)
                {
                    PointF center = Control.CmToPixels(kvp.Value);
                    if (surveyPointRect.Contains(center))
                    {
                        foundKey = kvp.Key;
                        break;
                    }
                }
                if(foundKey == null)
                {
                    foreach (System.Collections.Generic.KeyValuePair<string, PointF> kvp in SolarTarget.SaveData.AutoAdjustedSurveys)
                    {
                        PointF center = Control.CmToPixels(kvp.Value);
                        if (surveyPointRect.Contains(center))
                        {
                            foundKey = kvp.Key;
                            break;
                        }
                    }
                }
            }
            return foundKey;
        }

        private void CheckChangeCursors(PointF mousePoint)
        {
            //Cursor change options
            if (AddSurvey)
            {
                Control.CursorProperty = SolarTarget.IsInWorkspace(mousePoint) ? SolarTarget.SurveyCursor : 
                                                                                 SolarTarget.NotSurveyCursor;
            }
            else
            {
                if (FindSurveyCloseTo(mousePoint) != null)
                {
                    Control.CursorProperty = Cursors.Hand;
                }
                else
                {
                    Control.CursorProperty = Cursors.Default;
                }
            }
        }


        /// <summary>
        /// Move the selected survey point to a new location.
        /// </summary>
        /// <param name="newLocation"></param>
        private void MoveSelectedSurvey(PointF newLocation)
        {
            if (SolarTarget.SaveData.SurveyLocations.ContainsKey(SelectedSurveyKey))
            {
                // The point is clamped to the workspace bounds on each axis, edges included, so
                // dragging or key moves cannot push it outside.
                if (newLocation.X <= SolarTarget.WorkspaceBoundsInPixels.X)
                {
                    newLocation.X = SolarTarget.WorkspaceBoundsInPixels.X;
                }
                else if (newLocation.X >= SolarTarget.WorkspaceBoundsInPixels.Right)
                {
                    newLocation.X = SolarTarget.WorkspaceBoundsInPixels.Right;
                }

                if (newLocation.Y <= SolarTarget.WorkspaceBoundsInPixels.Y)
                {
                    newLocation.Y = SolarTarget.WorkspaceBoundsInPixels.Y;
                }
                else if (newLocation.Y >= SolarTarget.WorkspaceBoundsInPixels.Bottom)
                {
                    newLocation.Y = SolarTarget.WorkspaceBoundsInPixels.Bottom;
                }

                // Locations are always stored in cm, so the saved position does not depend on the
                // current pixel scale.
                SolarTarget.SaveData.SurveyLocations[SelectedSurveyKey] = Control.PixelsToCm(newLocation);

                SurveyPointMoved = true;
            }
        }
        #endregion
    }
}
