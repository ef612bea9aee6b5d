/*
 * Handles mouse and keyboard input for placing, selecting, moving and deleting panels, which are
 * the PanelLocation entries in SolarTarget.SaveData.PanelLocations. Panels are stored in cm, mouse
 * points are shifted by the workspace offset, and Control.CmToPixels/PixelsToCm convert between
 * the two. In add mode (AddModule) a click places a panel of the saved size at the pointer if it
 * fits. Otherwise a left click selects the panel under the pointer and a right click deletes it. A
 * left drag either moves the whole selection or grows a selection rectangle that HandleMouseUp
 * turns into the new selection. Drags rely on state kept between calls: the anchor panel and grab
 * offset, a pre-move snapshot, and the PanelPointMoved flag. HandleMouseUp uses these to raise a
 * Move event and record an undo entry. Adds and deletes push an UndoPanelState before changing the
 * list and call FireUndoStateEvent afterwards.
 */
using BrinoTra.Controls;
using BrinoTra.Plugin.Types;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BradaVik.SolarTarget
{
    public class ModuleDrawState : DrawState
    {
        #region Private Constructors

        /// <summary>
        /// Reached only through the public constructor, which chains to it.
        /// </summary>
        private ModuleDrawState() : base() { }

        #endregion Private Constructors

        #region Public Constructors

        /// <summary>
        /// Every handler uses Control for unit conversion and cursors, and SolarTarget for the
        /// saved panels, undo manager and events. Neither is checked for null here.
        /// </summary>
        public ModuleDrawState(ISolarTargetControl control, ISolarTarget solarTarget) : this()
        {
            Control = control;
            SolarTarget = solarTarget;
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// When true, the next click places a new panel instead of hit-testing, and
        /// CheckChangeCursors shows the placement cursors. It is cleared after a successful
        /// placement or by CancelActiveAddModule.
        /// </summary>
        public bool AddModule { get; set; }

        /// <summary>
        /// Guid of the drag anchor: the panel hit by the last left click, or the first panel caught
        /// by a selection rectangle. Guid.Empty means there is no anchor, which turns off dragging
        /// and keyboard nudges.
        /// </summary>
        public Guid LastSelectedModule { get; set; }

        /// <summary>
        /// Pointer minus the anchor's pixel top-left at grab time, so the same spot of the panel
        /// stays under the pointer. Example: a click at (130, 85) on a panel whose top-left is
        /// (100, 60) stores (30, 25).
        /// </summary>
        public PointF LastSelectedModuleOffset { get; set; }

        /// <summary>
        /// Cloned selected panels taken before a move. It is handed to the Move undo entry and set
        /// back to null once recorded.
        /// </summary>
        public PanelLocation[] StartModuleMoveState { get; set; }

        /// <summary>
        /// Set by MoveSelectedPanels only when at least one selected panel actually shifted. The
        /// mouse-up and key-move paths clear it after raising the Move event.
        /// </summary>
        public bool PanelPointMoved { get; set; }

        #endregion Public Properties

        #region Public Methods

        public override void HandleMouseDown(PointF currentMousePoint, MouseEventArgs e)
        {
            // All hit tests and panel pixel positions below work in workspace-relative pixels, not
            // raw control coordinates.
            PointF adjustedMousePoint = SolarTarget.SubtractWorkspaceOffset(currentMousePoint);

            if (AddModule)
            {
                //// Add a new panel

                PointF adjustedLocation = adjustedMousePoint;
                // Candidate rectangle for the new panel: top-left at the pointer, sized from the
                // saved panel size converted from cm to pixels.
                RectangleF bounds = new RectangleF
                    (
                        adjustedLocation.X,
                        adjustedLocation.Y,
                        Control.CmToPixels(SolarTarget.SaveData.PanelSizeInCmUnits.Width),
                        Control.CmToPixels(SolarTarget.SaveData.PanelSizeInCmUnits.Height)
                        );

                // A right click in add mode goes to ClearAllState. Any other button places the
                // panel only if the rectangle overlaps no panel or zone and lies in the workspace.
                // Otherwise the click is ignored and add mode stays on.
                if ((e).Button == MouseButtons.Right)
                    SolarTarget.ClearAllState();
                else if (!SolarTarget.OverlapsModulesOrZones(bounds) && SolarTarget.IsInWorkspace(bounds))
                {
                    // Stored in cm so the saved position does not depend on the current zoom.
                    PanelLocation panelLocation = new PanelLocation(Control.PixelsToCm(bounds));

                    UndoPanelState undoItem = new UndoPanelState
                    {
                        TargetChangeType = TargetChangeType.Add
                    };
                    // The undo entry and the later event each receive a Clone() of the panel
                    // rather than the live object that goes into PanelLocations.
                    undoItem.SaveAffectedPanels(new[] { (PanelLocation)panelLocation.Clone() });
                    // The undo state is saved before the list changes. FireUndoStateEvent runs
                    // only after the panel is added and the Add event raised.
                    SolarTarget.UndoModuleStateManager.SaveUndoState(undoItem);

                    SolarTarget.SaveData.PanelLocations.Add(panelLocation);
                    AddModule = false;
                    SolarTarget.DoEventPanelChanged(TargetChangeType.Add, new[] { (PanelLocation)panelLocation.Clone() });
                    SolarTarget.FireUndoStateEvent();

                    // Leaving add mode restores the normal cursor; the next mouse move recomputes
                    // it in CheckChangeCursors.
                    Control.CursorProperty = Cursors.Default;
                }
            }
            else
            {
                // Hit test that prefers panels that are already selected; -1 means the pointer is
                // over empty space.
                int index = FindPanelIndexCloseTo(adjustedMousePoint);
                // A click with any button on empty space goes to SolarTarget.DeselectAll. The
                // selection rectangle itself is started later, by HandleMouseMove.
                if (index != -1)
                {
                    //// Select or move the panel
                    if (e.Button == MouseButtons.Left)
                    {
                        PanelLocation panelLocation = SolarTarget.SaveData.PanelLocations[index];
                        PointF panelLocationLocationInPixels = Control.CmToPixels(panelLocation.Panel.Location);
                        // Makes the clicked panel the anchor that HandleMouseMove drags by.
                        LastSelectedModule = panelLocation.PanelGuid;
                        LastSelectedModuleOffset = new PointF(adjustedMousePoint.X - panelLocationLocationInPixels.X, adjustedMousePoint.Y - panelLocationLocationInPixels.Y);

                        // Clicking an unselected panel adds it to the selection without clearing
                        // the others. Clicking an already selected one keeps the whole group, so
                        // it can be dragged together. Only a newly selected panel is reported in a
                        // SelectionChanged event.
                        if (!panelLocation.Selected)
                        {
                            panelLocation.Selected = true;
                            if (SolarTarget.SaveData.PanelLocations.Count > 0)
                                SolarTarget.DoEventPanelChanged(TargetChangeType.SelectionChanged, new[] { (PanelLocation)panelLocation.Clone() });
                        }

                        // Snapshot of every selected panel before any drag, used for the Move undo
                        // entry at mouse-up.
                        StartModuleMoveState = SolarTarget.SaveData.ClonedSelectedPanelLocations;
                    }
                    else if (e.Button == MouseButtons.Right)
                    {
                        // A right click deletes the panel under the pointer at once, selected or
                        // not. A Delete undo entry holding a clone is recorded first; other
                        // buttons do nothing here.
                        PanelLocation panelLocation = SolarTarget.SaveData.PanelLocations[index];
                        UndoPanelState undoItem = new UndoPanelState
                        {
                            TargetChangeType = TargetChangeType.Delete
                        };
                        undoItem.SaveAffectedPanels(new[] { (PanelLocation)panelLocation.Clone() });
                        SolarTarget.UndoModuleStateManager.SaveUndoState(undoItem);

                        // Removed by the index found above. The event then reports a clone of the
                        // removed panel.
                        SolarTarget.SaveData.PanelLocations.RemoveAt(index);
                        SolarTarget.DoEventPanelChanged(TargetChangeType.Delete, new[] { (PanelLocation)panelLocation.Clone() });
                        SolarTarget.FireUndoStateEvent();
                    }
                }
                else
                    SolarTarget.DeselectAll();
            }
        }

        /// <summary>
        /// Two independent endings are checked in order. First, a finished drag raises Move and
        /// records undo from the start snapshot. Then, if a selection rectangle is valid, it
        /// becomes the new selection.
        /// </summary>
        public override void HandleMouseUp(PointF imagePoint, MouseEventArgs e)
        {
            //// Ending the move of a panel
            if (PanelPointMoved)
            {
                PanelPointMoved = false;
                // The Move event carries clones of the new positions, while the undo entry gets
                // the snapshot taken before the move.
                SolarTarget.DoEventPanelChanged(TargetChangeType.Move, SolarTarget.SaveData.ClonedSelectedPanelLocations);

                // With no start snapshot the Move event is still raised, but no undo entry is
                // made.
                if (StartModuleMoveState != null)
                {
                    UndoPanelState undoItem = new UndoPanelState
                    {
                        TargetChangeType = TargetChangeType.Move
                    };
                    undoItem.SaveAffectedPanels(StartModuleMoveState);
                    SolarTarget.UndoModuleStateManager.SaveUndoState(undoItem);

                    StartModuleMoveState = null;

                    SolarTarget.FireUndoStateEvent();
                }
            }

            // Rectangle selection replaces the previous selection. Each panel's Selected flag is
            // set from whether its pixel bounds intersect the rectangle, so panels outside it are
            // deselected. A panel need not be fully enclosed to count.
            if (SolarTarget.ValidSelectingRectangle)
            {
                //// Ending the selection of a group of panels
                System.Collections.Generic.List<PanelLocation> selectedPanelLocations = new System.Collections.Generic.List<PanelLocation>();
                RectangleF selectedRectangle = SolarTarget.NormalizedSelectingRectangle;
                // The anchor is reset here and then set to the first selected panel in list order,
                // with a zero grab offset.
                LastSelectedModule = Guid.Empty;
                LastSelectedModuleOffset = PointF.Empty;
                foreach (PanelLocation panelLocation in SolarTarget.SaveData.PanelLocations)
                {
                    RectangleF panelBounds = Control.CmToPixels(panelLocation.Panel);
                    panelLocation.Selected = RectangleF.Intersect(panelBounds, selectedRectangle) != RectangleF.Empty;
                    if (panelLocation.Selected)
                    {
                        selectedPanelLocations.Add(panelLocation);
                        if (LastSelectedModule == Guid.Empty)
                            LastSelectedModule = panelLocation.PanelGuid;
                    }
                }

                // SelectionChanged reports clones of only the panels now selected. Panels that
                // were just deselected are not reported, and no event is raised when none
                // intersect.
                if (selectedPanelLocations.Count > 0)
                {
                    PanelLocation[] panelLocations = new PanelLocation[selectedPanelLocations.Count];
                    for (int pX = 0; pX < selectedPanelLocations.Count; pX++)
                        panelLocations[pX] = (PanelLocation)selectedPanelLocations[pX].Clone();

                    SolarTarget.DoEventPanelChanged(TargetChangeType.SelectionChanged, panelLocations);
                }

                // Clearing the rectangle makes the next left drag on empty space start a fresh one
                // in HandleMouseMove.
                SolarTarget.SelectingRectangle = RectangleF.Empty;
            }
        }

        public override void HandleMouseDoubleClick(PointF currentMousePoint, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Picks the cursor for a workspace point. In add mode it tests a panel-sized rectangle at
        /// the pointer with the same overlap and workspace checks HandleMouseDown uses when
        /// placing. Outside add mode it shows a hand over any panel FindPanelIndexCloseTo finds and
        /// the default cursor elsewhere.
        /// </summary>
        private void CheckChangeCursors(PointF mousePoint)
        {
            if (AddModule)
            {
                // The cm size is converted as a PointF, and its X and Y then serve as the pixel
                // width and height.
                PointF bounds = Control.CmToPixels(new PointF(SolarTarget.SaveData.PanelSizeInCmUnits.Width, SolarTarget.SaveData.PanelSizeInCmUnits.Height));

                RectangleF rectangleF = new RectangleF(mousePoint, new SizeF(bounds.X, bounds.Y));

                // The vertical cursor set is used when the panel is no wider than tall. Example:
                // 100 x 170 cm uses the vertical cursors and 170 x 100 the horizontal ones; a
                // square uses the vertical set.
                if (SolarTarget.SaveData.PanelSizeInCmUnits.Width <= SolarTarget.SaveData.PanelSizeInCmUnits.Height)
                {
                    if (SolarTarget.OverlapsModulesOrZones(rectangleF))
                        Control.CursorProperty = SolarTarget.NotModuleCursor;
                    else
                        Control.CursorProperty = SolarTarget.IsInWorkspace(rectangleF) ? SolarTarget.ModuleCursor : SolarTarget.NotModuleCursor;
                }
                else
                {
                    if (SolarTarget.OverlapsModulesOrZones(rectangleF))
                        Control.CursorProperty = SolarTarget.NotModuleHorizontalCursor;
                    else
                        Control.CursorProperty = SolarTarget.IsInWorkspace(rectangleF) ? SolarTarget.ModuleHorizontalCursor : SolarTarget.NotModuleHorizontalCursor;
                }
            }
            else
            {
                int index = FindPanelIndexCloseTo(mousePoint);
                if (index >= 0)
                    Control.CursorProperty = Cursors.Hand;
                else
                    Control.CursorProperty = Cursors.Default;
            }
        }

        /// <summary>
        /// The cursor is refreshed on every move. With the left button held, the selection is
        /// dragged when an anchor exists; otherwise the selection rectangle is started or grown.
        /// </summary>
        public override void HandleMouseMove(PointF currentMousePoint, MouseEventArgs e)
        {
            PointF adjustedMousePoint = SolarTarget.SubtractWorkspaceOffset(currentMousePoint);

            CheckChangeCursors(adjustedMousePoint);

            if (e.Button == MouseButtons.Left && LastSelectedModule != Guid.Empty)
            {
                //// Adjust the location of all of the selected panels

                PointF addOffset = SolarTarget.PanelPixelLocation(LastSelectedModule);
                // Where the pointer would be if it were still on the anchor's grab spot; the delta
                // is how far it has moved from there. Example: anchor at (100, 60), offset (30,
                // 25) and pointer at (140, 90) give a grab spot of (130, 85) and a delta of (10,
                // 5).
                PointF newTopLeft = new PointF(addOffset.X + LastSelectedModuleOffset.X, addOffset.Y + LastSelectedModuleOffset.Y);
                PointF deltaPoint = new PointF(adjustedMousePoint.X - newTopLeft.X, adjustedMousePoint.Y - newTopLeft.Y);

                // The pointer is passed as well, so the clamping in MoveSelectedPanels can pin the
                // group to an edge when the pointer is outside the workspace.
                MoveSelectedPanels(adjustedMousePoint, deltaPoint);
            }
            else if (e.Button == MouseButtons.Left)
            {
                //// Resize the select range
                if (SolarTarget.SelectingRectangle != RectangleF.Empty)
                {
                    // An existing rectangle keeps its start corner and follows the pointer. Width
                    // and height become negative when the pointer is left of or above that corner.
                    RectangleF selectingRectangle = SolarTarget.SelectingRectangle;
                    selectingRectangle.Width = adjustedMousePoint.X - SolarTarget.SelectingRectangle.X;
                    selectingRectangle.Height = adjustedMousePoint.Y - SolarTarget.SelectingRectangle.Y;
                    SolarTarget.SelectingRectangle = selectingRectangle;
                }
                else
                {
                    // With no rectangle yet, the pointer becomes the start corner of a zero-size
                    // rectangle. A start exactly at (0, 0) still equals RectangleF.Empty, so the
                    // next move starts again.
                    RectangleF selectingRectangle = SolarTarget.SelectingRectangle;
                    selectingRectangle.Location = adjustedMousePoint;
                    SolarTarget.SelectingRectangle = selectingRectangle;
                }
            }
        }

        /// <summary>
        /// Nudges the selection by the given pixel amounts and, unlike a mouse drag, finishes the
        /// move in the same call, raising the event and recording the undo entry. Nothing happens
        /// without an anchor.
        /// </summary>
        public override void HandleKeyMove(int xChange, int yChange)
        {
            //// Moved by the keyboard, either move the selected panel or resize the new panel rectangle
            if (LastSelectedModule != Guid.Empty)
            {
                PointF deltaPoint = new PointF(xChange, yChange);

                //// Adjust the location of all of the selected panels
                PointF addOffset = SolarTarget.PanelPixelLocation(LastSelectedModule);
                // The anchor's intended top-left is passed in place of a pointer, so
                // MoveSelectedPanels clamps against where that corner would land.
                PointF newTopLeft = new PointF(addOffset.X + xChange, addOffset.Y + yChange);

                // A fresh snapshot is taken on each call, so every nudge becomes its own undo
                // step.
                StartModuleMoveState = SolarTarget.SaveData.ClonedSelectedPanelLocations;

                MoveSelectedPanels(newTopLeft, deltaPoint);

                if (PanelPointMoved)
                {
                    PanelPointMoved = false;
                    SolarTarget.DoEventPanelChanged(TargetChangeType.Move, SolarTarget.SaveData.ClonedSelectedPanelLocations);

                    if (StartModuleMoveState != null)
                    {
                        UndoPanelState undoItem = new UndoPanelState
                        {
                            TargetChangeType = TargetChangeType.Move
                        };
                        undoItem.SaveAffectedPanels(StartModuleMoveState);
                        SolarTarget.UndoModuleStateManager.SaveUndoState(undoItem);
                        StartModuleMoveState = null;

                        SolarTarget.FireUndoStateEvent();
                    }
                }
            }
        }

        /// <summary>
        /// Shifts all selected panels by one common delta. The delta is first clamped so the union
        /// of their pixel bounds stays in WorkspaceBoundsInPixels, which keeps the group's layout
        /// unchanged.
        /// </summary>
        private void MoveSelectedPanels(PointF adjustedMousePoint, PointF deltaPoint)
        {
            //// Calcuate the panel bound
            RectangleF selectedModuleBounds = RectangleF.Empty;
            // The union is grown one panel at a time. The first panel seeds it, since growing from
            // RectangleF.Empty would stretch the union to the origin.
            foreach (RectangleF panelBounds in SolarTarget.SaveData.PanelLocations.Where(panelLocation => panelLocation.Selected).Select(panelLocation => Control.CmToPixels(panelLocation.Panel)))
            {
                if (selectedModuleBounds == RectangleF.Empty)
                    selectedModuleBounds = panelBounds;
                else
                {
                    // Example: union (10, 10, 20, 20) and panel (5, 15, 10, 10). Width grows by 5
                    // to 25 and X moves to 5; the panel's right (15) and bottom (25) lie inside,
                    // so the union becomes (5, 10, 25, 20).
                    if (panelBounds.X < selectedModuleBounds.X)
                    {
                        selectedModuleBounds.Width += selectedModuleBounds.X - panelBounds.X;
                        selectedModuleBounds.X += panelBounds.X - selectedModuleBounds.X;
                    }
                    if (panelBounds.Y < selectedModuleBounds.Y)
                    {
                        selectedModuleBounds.Height += selectedModuleBounds.Y - panelBounds.Y;
                        selectedModuleBounds.Y += panelBounds.Y - selectedModuleBounds.Y;
                    }
                    if (panelBounds.Right > selectedModuleBounds.Right)
                        selectedModuleBounds.Width = panelBounds.Right - selectedModuleBounds.X;
                    if (panelBounds.Bottom > selectedModuleBounds.Bottom)
                        selectedModuleBounds.Height = panelBounds.Bottom - selectedModuleBounds.Y;
                }
            }

            // Kept so the applied delta can be recomputed from where the clamped union ends up.
            RectangleF originalModuleBounds = selectedModuleBounds;

            //// Check the horizontal placment of the panels
            selectedModuleBounds.X += deltaPoint.X;

            //// Check if the mouse is slower/faster than the window adjustments
            if (!SolarTarget.WorkspaceBoundsInPixels.Contains(new Point((int)adjustedMousePoint.X, 0)))
            {
                // When the point (pointer X, 0) is outside the workspace, the group is pinned to
                // the left edge if the pointer is left of it, or to the right edge if right of it.
                // If neither holds, the shifted X is kept as is.
                if (adjustedMousePoint.X < SolarTarget.WorkspaceBoundsInPixels.X)
                    selectedModuleBounds.X = SolarTarget.WorkspaceBoundsInPixels.X;
                else if (adjustedMousePoint.X > SolarTarget.WorkspaceBoundsInPixels.Right)
                    selectedModuleBounds.X = SolarTarget.WorkspaceBoundsInPixels.Right - selectedModuleBounds.Width;
            }
            else
            {
                // Otherwise the shifted union is clamped to the workspace. Example: workspace X
                // range 0 to 800 and a union at X 750 with width 100 gives Right 850, so X becomes
                // 700.
                if (selectedModuleBounds.X <= SolarTarget.WorkspaceBoundsInPixels.X)
                    selectedModuleBounds.X = SolarTarget.WorkspaceBoundsInPixels.X;
                else if (selectedModuleBounds.Right >= SolarTarget.WorkspaceBoundsInPixels.Right)
                    selectedModuleBounds.X = SolarTarget.WorkspaceBoundsInPixels.Right - selectedModuleBounds.Width;
            }
            // The delta is recomputed from the clamped position, so every panel moves by exactly
            // what the union moved.
            deltaPoint.X = selectedModuleBounds.X - originalModuleBounds.X;

            //// Check the vertical placment of the panels
            selectedModuleBounds.Y += deltaPoint.Y;

            //// Check if the mouse is slower/faster than the window adjustments
            if (!SolarTarget.WorkspaceBoundsInPixels.Contains(new Point(0, (int)adjustedMousePoint.Y)))
            {
                // Same pinning as the horizontal case, using the point (0, pointer Y) and the top
                // and bottom edges.
                if (adjustedMousePoint.Y < SolarTarget.WorkspaceBoundsInPixels.Y)
                    selectedModuleBounds.Y = SolarTarget.WorkspaceBoundsInPixels.Y;
                else if (adjustedMousePoint.Y > SolarTarget.WorkspaceBoundsInPixels.Bottom)
                    selectedModuleBounds.Y = SolarTarget.WorkspaceBoundsInPixels.Bottom - selectedModuleBounds.Height;
            }
            else
            {
                // Clamps top and bottom. Example: workspace bottom 600 and a union of height 50
                // pushed to Y 570 gives Y 550.
                if (selectedModuleBounds.Y <= SolarTarget.WorkspaceBoundsInPixels.Y)
                    selectedModuleBounds.Y = SolarTarget.WorkspaceBoundsInPixels.Y;
                else if (selectedModuleBounds.Bottom >= SolarTarget.WorkspaceBoundsInPixels.Bottom)
                    selectedModuleBounds.Y = SolarTarget.WorkspaceBoundsInPixels.Bottom - selectedModuleBounds.Height;
            }
            // Final vertical delta after clamping, mirroring the horizontal one.
            deltaPoint.Y = selectedModuleBounds.Y - originalModuleBounds.Y;

            // Example: a clamped delta of (0.3, -0.2) moves nothing and leaves PanelPointMoved as
            // it was.
            if (Math.Abs(deltaPoint.X) >= 0.5f || Math.Abs(deltaPoint.Y) >= 0.5f)
            {
                //// Don't do tiny changes - rounding errors can cause the module to move - particularly with small zooms
                foreach (PanelLocation panelLocation in SolarTarget.SaveData.PanelLocations.Where(panelLocation => panelLocation.Selected))
                {
                    // Each panel goes from cm to pixels, is shifted, and is stored back in cm.
                    RectangleF panelBounds = Control.CmToPixels(panelLocation.Panel);
                    panelBounds.X += deltaPoint.X;
                    panelBounds.Y += deltaPoint.Y;
                    panelLocation.Panel = Control.PixelsToCm(panelBounds);

                    // Set only inside the loop, so it stays false when no panel is selected.
                    PanelPointMoved = true;
                }
            }
        }

        /// <summary>
        /// Acts only in add mode: it raises a Cancel change with a null panel array, leaves add
        /// mode and restores the default cursor.
        /// </summary>
        private void CancelActiveAddModule()
        {
            if (AddModule)
            {
                SolarTarget.DoEventPanelChanged(TargetChangeType.Cancel, null);
                AddModule = false;
                Control.CursorProperty = Cursors.Default;
            }
        }

        /// <summary>
        /// Returns the PanelLocations index of a panel whose pixel bounds intersect a small area
        /// around the point, or -1 if none does. Selected panels are tried before unselected ones,
        /// and each pass runs from the highest index down, so among overlapping candidates the
        /// later list entry wins.
        /// </summary>
        private int FindPanelIndexCloseTo(PointF point)
        {
            RectangleF adjustedPoint = BrinoTra.Types.GeneralHelpers.CenterAroundPoint(point, 4f, 4f); // Gives a grab-able area around the point

            // Check the selected panel first
            for (int index = SolarTarget.SaveData.PanelLocations.Count - 1; index >= 0; index--)
            {
                if (SolarTarget.SaveData.PanelLocations[index].Selected)
                {
                    RectangleF panelBounds = Control.CmToPixels(SolarTarget.SaveData.PanelLocations[index].Panel);
                    if (adjustedPoint.IntersectsWith(panelBounds))
                        return index;
                }
            }

            // Check the remaining the panels
            for (int index = SolarTarget.SaveData.PanelLocations.Count - 1; index >= 0; index--)
            {
                if (!SolarTarget.SaveData.PanelLocations[index].Selected)
                {
                    RectangleF panelBounds = Control.CmToPixels(SolarTarget.SaveData.PanelLocations[index].Panel);
                    if (adjustedPoint.IntersectsWith(panelBounds))
                        return index;
                }
            }

            return -1;
        }

        /// <summary>
        /// Public entry point for cancelling placement; it forwards to CancelActiveAddModule.
        /// </summary>
        public override void CancelActiveAdd()
        {
            CancelActiveAddModule();
        }
        /// <summary>
        /// Clears the drag anchor and every panel's Selected flag. It then raises one
        /// SelectionChanged event with clones of only the panels that had been selected, or no
        /// event if none were. A null SaveData skips the panel pass.
        /// </summary>
        public override void DeselectAll()
        {
            LastSelectedModule = Guid.Empty;
            LastSelectedModuleOffset = PointF.Empty;

            if (SolarTarget.SaveData != null && SolarTarget.SaveData.PanelLocations.Count > 0)
            {
                System.Collections.Generic.List<PanelLocation> changedPanelLocations = new System.Collections.Generic.List<PanelLocation>();
                foreach (PanelLocation panelLocation in SolarTarget.SaveData.PanelLocations)
                {
                    if (panelLocation.Selected)
                    {
                        panelLocation.Selected = false;
                        changedPanelLocations.Add(panelLocation);
                    }
                }

                if (changedPanelLocations.Count > 0)
                {
                    PanelLocation[] panelLocations = new PanelLocation[changedPanelLocations.Count];
                    for (int pX = 0; pX < changedPanelLocations.Count; pX++)
                        panelLocations[pX] = (PanelLocation)changedPanelLocations[pX].Clone();

                    SolarTarget.DoEventPanelChanged(TargetChangeType.SelectionChanged, panelLocations);
                }
            }
        }

        #endregion Public Methods
    }
}
