/*
 * Handles mouse and keyboard editing of a workspace outline made of corner points, and of
 * no-module zones, which are rectangular or round areas with a text label. Positions are stored in
 * centimetres. Handlers subtract the workspace offset from the mouse point and convert stored
 * positions to pixels for hit-testing and clamping. Mouse-down either places a corner on the
 * nearest edge, places a pending zone, or selects and deletes existing items. Mouse-move then
 * drags or resizes what mouse-down selected. Mouse-up ends a resize or opens the label box for a
 * newly placed zone.
 */
using BrinoTra.Controls;
using BrinoTra.Types;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BradaVik.SolarTarget
{
    public class CornerDrawState : DrawState
    {
        /// <summary>
        /// Cosine of 45 degrees, used to put a round zone's resize handle on its circle, down and
        /// to the right of the centre.
        /// </summary>
        private const float Cos45 = 0.7071068f;

        /// <summary>
        /// Parameterless construction is possible only inside this class, so outside code must
        /// supply the control and target through the public constructor.
        /// </summary>
        private CornerDrawState()
        {
        }

        /// <summary>
        /// Stores the collaborators that every handler below depends on for unit conversion,
        /// cursors, workspace bounds and the saved corner and zone lists.
        /// </summary>
        public CornerDrawState(ISolarTargetControl control, ISolarTarget solarTarget)
        {
            Control = control;
            SolarTarget = solarTarget;
        }

        /// <summary>
        /// While true, the next left or middle click inserts a corner on the nearest outline edge
        /// instead of hit-testing existing items.
        /// </summary>
        public bool AddCorner { get; set; }

        /// <summary>
        /// While true, the next click tries to place the pending NoModuleZone with its top-left
        /// corner at the mouse.
        /// </summary>
        public bool AddNoModuleZone { get; set; }

        /// <summary>
        /// Pending zone waiting to be placed; only its size and type are used before placement. It
        /// is set back to null once the zone is placed or the add is cancelled.
        /// </summary>
        public NoModuleZone NoModuleZone { get; set; }

        /// <summary>
        /// Selected zone and its drag data are set and cleared together; mouse-move and key moves
        /// act on them.
        /// </summary>
        public NoModuleZone SelectedNoModuleZone { get; set; }

        public SelectionData SelectedNoModuleZoneData { get; set; }

        /// <summary>
        /// Selected corner and its drag data; a corner selection takes priority over a zone
        /// selection in mouse-move and key moves.
        /// </summary>
        public CornerPoint SelectedCornerPoint { get; set; }

        public SelectionData SelectedCornerPointData { get; set; }

        public override void HandleMouseDown(PointF currentMousePoint, MouseEventArgs e)
        {
            // Everything below works in workspace-relative pixels, while the saved lists hold
            // centimetres.
            PointF imageMousePoint = SolarTarget.SubtractWorkspaceOffset(currentMousePoint);

            if (AddCorner)
            {
                // Cancel the add if a right-click was performed
                if (e.Button == MouseButtons.Right)
                {
                    SolarTarget.ClearAllState();
                    return;
                }
                // The new corner is projected onto the closest edge, so inserting it does not
                // change the outline's shape until it is dragged.
                LineSegment segment = (SolarTarget.FindClosestLine(imageMousePoint));
                // With no segment or no projection the click does nothing and add-corner mode
                // stays active.
                if (segment != null)
                {
                    PointF? newPoint = GeneralHelpers.ClosestPointOnLineSegment(imageMousePoint, segment.Node1.Point, segment.Node2.Point);
                    if (newPoint.HasValue)
                    {
                        CornerPoint addCorner = new CornerPoint(Control.PixelsToCm(newPoint.Value));
                        // Inserting after the segment's PointIndex places the corner between the
                        // edge's two ends; with PointIndex 2 the corner goes to index 3, and the
                        // old corner at 3 moves to 4.
                        SolarTarget.SaveData.CornerPoints.Insert(segment.PointIndex + 1, addCorner);
                        // The new corner is selected right away, so holding the button and moving
                        // drags it.
                        SelectedCornerPoint = addCorner;
                        SelectedCornerPointData = new SelectionData();
                        SelectedCornerPointData.OriginalPoint = newPoint.Value;
                        AddCorner = false;
                        Control.CursorProperty = Cursors.Default;

                        SolarTarget.DoEventCornerChanged();
                    }
                }
            }
            else if (AddNoModuleZone)
            {
                // The pending zone's size is converted to pixels and its top-left is moved to the
                // mouse, giving the rectangle it would occupy.
                RectangleF noModuleZone = Control.CmToPixels(NoModuleZone.BoundingRectangle);
                noModuleZone.Location = imageMousePoint;

                if (e.Button == MouseButtons.Right)
                {
                    SolarTarget.ClearAllState();
                    return;
                }
                // A click where the zone would not fit inside the workspace places nothing and
                // keeps add-zone mode active.
                if (SolarTarget.IsInWorkspace(noModuleZone))
                {
                    NoModuleZone.BoundingRectangle = Control.PixelsToCm(noModuleZone);
                    SolarTarget.SaveData.NoModuleZones.Add(NoModuleZone);

                    SelectedNoModuleZone = NoModuleZone;
                    SelectedNoModuleZoneData = new SelectionData();

                    // This flag stops mouse-move from dragging the new zone until mouse-up, which
                    // opens its label box.
                    NewNoModuleZoneWasCreated = true;
                    AddNoModuleZone = false;
                    NoModuleZone = null;

                    SolarTarget.DoEventNoModuleZoneChanged();
                    Control.CursorProperty = Cursors.Default;
                }
            }
            else
            {
                // Corners are hit-tested before zones, so a corner lying inside a zone wins the
                // click.
                int cornerPointIndex = FindCornerPointIndexCloseTo(imageMousePoint);
                if (cornerPointIndex != -1)
                {
                    SelectedNoModuleZone = null;
                    SelectedNoModuleZoneData = null;

                    // Left button selects the corner for dragging. Right button deletes it, which
                    // is refused when three or fewer corners remain.
                    if (e.Button == MouseButtons.Left)
                    {
                        SelectedCornerPoint = SolarTarget.SaveData.CornerPoints[cornerPointIndex];
                        SelectedCornerPointData = new SelectionData();
                        SelectedCornerPointData.OriginalPoint = Control.CmToPixels(SelectedCornerPoint.Point);
                    }
                    else if (e.Button == MouseButtons.Right)
                    {
                        DeleteCornerPoint(cornerPointIndex);
                    }
                }
                else
                {
                    SelectedCornerPoint = null;

                    // Only the selected zone has a resize handle, so this can match only after
                    // that zone was selected by an earlier click.
                    int noModuleZoneHandleIndex = FindNoModuleZoneHandleCloseTo(imageMousePoint);
                    if (noModuleZoneHandleIndex != -1)
                    {
                        if (e.Button == MouseButtons.Left)
                        {
                            SelectedNoModuleZone = SolarTarget.SaveData.NoModuleZones[noModuleZoneHandleIndex];
                            SelectedNoModuleZoneData = new SelectionData();
                            SelectedNoModuleZoneData.OriginalPoint = Control.CmToPixels(SelectedNoModuleZone.BoundingRectangle.Location);
                            SelectedNoModuleZoneData.MousePoint = imageMousePoint;
                            SelectedNoModuleZoneData.IsResizing = true;
                        }
                        // Returning here means a right-click on a handle does nothing, so it
                        // neither deletes the zone nor clears the selection.
                        return;
                    }

                    int noModuleZoneIndex = FindNoModuleZoneIndexCloseTo(imageMousePoint);
                    if (noModuleZoneIndex != -1)
                    {
                        if (e.Button == MouseButtons.Left)
                        {
                            SelectedNoModuleZone = SolarTarget.SaveData.NoModuleZones[noModuleZoneIndex];
                            SelectedNoModuleZoneData = new SelectionData();
                            SelectedNoModuleZoneData.OriginalPoint = Control.CmToPixels(SelectedNoModuleZone.BoundingRectangle.Location);
                            SelectedNoModuleZoneData.MousePoint = imageMousePoint;
                        }
                        else if (e.Button == MouseButtons.Right)
                            DeleteNoModuleZone(noModuleZoneIndex);
                    }
                    else
                    {
                        SelectedNoModuleZone = null;
                        SelectedNoModuleZoneData = null;

                        // A right-click on empty space clears all state, while a left-click there
                        // only drops the selections.
                        if (e.Button == MouseButtons.Right)
                            SolarTarget.ClearAllState();
                    }
                }
            }
        }

        public override void HandleMouseUp(PointF imagePoint, MouseEventArgs e)
        {
            // The zone stays selected after release; only the resizing flag is reset.
            if (SelectedNoModuleZone != null)
            {
                if (SelectedNoModuleZoneData.IsResizing)
                {
                    SelectedNoModuleZoneData.IsResizing = false;
                }

                // A zone placed on mouse-down gets its label box here, on release, and the flag is
                // cleared so later releases do not reopen it.
                if (NewNoModuleZoneWasCreated)
                {
                    CreateTextBox(SelectedNoModuleZone);
                    NewNoModuleZoneWasCreated = false;
                }
            }
        }

        public override void HandleMouseDoubleClick(PointF currentMousePoint, MouseEventArgs e)
        {
            PointF imageMousePoint = SolarTarget.SubtractWorkspaceOffset(currentMousePoint);
            // Zones are tested in list order against their bounding rectangles, so a round zone
            // also opens on a double-click in the corners of its box, and the first match wins.
            foreach (NoModuleZone noModuleZone in SolarTarget.SaveData.NoModuleZones)
            {
                if (Control.CmToPixels(noModuleZone.BoundingRectangle).Contains(imageMousePoint))
                {
                    CreateTextBox(noModuleZone);
                    return;
                }
            }
        }

        /// <summary>
        /// Sets the cursor for the mouse point, which is already workspace-relative. In add-corner
        /// mode the cursor is left as it is.
        /// </summary>
        private void CheckChangeCursors(PointF mousePoint)
        {
            if (AddNoModuleZone)
            {
                RectangleF boundingBox = NoModuleZone.BoundingRectangle;
                // The pending zone's width and height in centimetres are converted as a point to
                // get its pixel size for the preview rectangle at the mouse.
                PointF bottomRight = Control.CmToPixels(new PointF(boundingBox.Width, boundingBox.Height));
                RectangleF newRectangle = new RectangleF(mousePoint, new SizeF(bottomRight.X, bottomRight.Y));
                // The cursor shows the zone type and uses the "Not" variant when the preview
                // rectangle would not fit the workspace.
                if (NoModuleZone.NoModuleZoneType == NoModuleZoneType.Round)
                {
                    if (!SolarTarget.IsInWorkspace(newRectangle))
                    {
                        Control.CursorProperty = SolarTarget.RoundNoModuleCursorNot;
                    }
                    else
                    {
                        Control.CursorProperty = SolarTarget.IsInWorkspace(newRectangle) ? SolarTarget.RoundNoModuleCursor : SolarTarget.RoundNoModuleCursorNot;
                    }
                }
                else
                {
                    if (!SolarTarget.IsInWorkspace(newRectangle))
                    {
                        Control.CursorProperty = SolarTarget.RectangularNoModuleCursorNot;
                    }
                    else
                    {
                        Control.CursorProperty = SolarTarget.IsInWorkspace(newRectangle) ? SolarTarget.RectangularNoModuleCursor : SolarTarget.RectangularNoModuleCursorNot;
                    }
                }
            }
            else
            {
                if (!AddCorner)
                {
                    // Resizing NoModuleZone
                    if (FindNoModuleZoneHandleCloseTo(mousePoint) != -1 ||
                        (SelectedNoModuleZone != null && SelectedNoModuleZoneData.IsResizing))
                    {
                        Control.CursorProperty = Cursors.SizeNWSE;
                    }
                    else if (FindNoModuleZoneIndexCloseTo(mousePoint) != -1)
                    {
                        Control.CursorProperty = Cursors.Hand;
                    }
                    else if (FindCornerPointIndexCloseTo(mousePoint) != -1)
                    {
                        Control.CursorProperty = Cursors.Hand;
                    }
                    else
                    {
                        Control.CursorProperty = Cursors.Default;
                    }
                }
            }
        }

        public override void HandleMouseMove(PointF currentMousePoint, MouseEventArgs e)
        {
            PointF imageMousePoint = SolarTarget.SubtractWorkspaceOffset(currentMousePoint);

            // The cursor is updated on every move, before and regardless of any drag.
            CheckChangeCursors(imageMousePoint);

            if (SelectedCornerPoint != null)
            {
                // The move applies only while the left button is held and after a previous move
                // has recorded LastDragPoint, so LastDragPoint must still differ from
                // PointF.Empty.
                if (e.Button == MouseButtons.Left && SelectedCornerPointData.LastDragPoint != PointF.Empty)
                {
                    PointF newPoint = imageMousePoint;

                    // Clamping the point, not the delta, keeps the corner inside the workspace
                    // pixel bounds on each axis even when the mouse goes outside.
                    if (newPoint.X > SolarTarget.WorkspaceBoundsInPixels.Right)
                    {
                        newPoint.X = SolarTarget.WorkspaceBoundsInPixels.Right;
                    }
                    else if (newPoint.X < SolarTarget.WorkspaceBoundsInPixels.X)
                    {
                        newPoint.X = SolarTarget.WorkspaceBoundsInPixels.X;
                    }

                    if (newPoint.Y > SolarTarget.WorkspaceBoundsInPixels.Bottom)
                    {
                        newPoint.Y = SolarTarget.WorkspaceBoundsInPixels.Bottom;
                    }
                    else if (newPoint.Y < SolarTarget.WorkspaceBoundsInPixels.Y)
                    {
                        newPoint.Y = SolarTarget.WorkspaceBoundsInPixels.Y;
                    }

                    newPoint = Control.PixelsToCm(newPoint);
                    MoveSelectedCornerPoint(newPoint);
                }
                // Recorded on every move, with or without a button held, so the next move can
                // drag.
                SelectedCornerPointData.LastDragPoint = imageMousePoint;
            }
            else
            {
                // Dragging is blocked while a freshly placed zone waits for mouse-up.
                if (SelectedNoModuleZone != null && !NewNoModuleZoneWasCreated)
                {
                    if (e.Button == MouseButtons.Left && SelectedNoModuleZoneData.LastDragPoint != PointF.Empty)
                    {
                        if (SelectedNoModuleZoneData.IsResizing)
                        {
                            ResizeSelectedNoModuleZone(imageMousePoint);
                        }
                        else
                        {
                            // The selection's Offset is subtracted from the mouse point to get the
                            // zone's new top-left, which MoveSelectedNoModuleZone then clamps.
                            PointF newPoint = new PointF(imageMousePoint.X - SelectedNoModuleZoneData.Offset.X,
                                                         imageMousePoint.Y - SelectedNoModuleZoneData.Offset.Y);

                            MoveSelectedNoModuleZone(newPoint);
                        }
                    }

                    SelectedNoModuleZoneData.LastDragPoint = imageMousePoint;
                }
            }
        }

        /// <summary>
        /// Arrow-key nudges measured in pixels; a selected corner is moved in preference to a
        /// selected zone.
        /// </summary>
        public override void HandleKeyMove(int xChange, int yChange)
        {
            if (SelectedCornerPoint != null)
            {
                PointF point = Control.CmToPixels(SelectedCornerPoint.Point);
                // A corner step that would leave the workspace is dropped whole rather than
                // clamped, so the corner stays where it was.
                if (point.X + xChange < SolarTarget.WorkspaceBoundsInPixels.X ||
                    point.X + xChange > SolarTarget.WorkspaceBoundsInPixels.Right ||
                    point.Y + yChange < SolarTarget.WorkspaceBoundsInPixels.Y ||
                    point.Y + yChange > SolarTarget.WorkspaceBoundsInPixels.Bottom)
                {
                    return;
                }

                MoveSelectedCornerPoint(xChange, yChange);
            }
            else if (SelectedNoModuleZone != null)
            {
                PointF point = Control.CmToPixels(SelectedNoModuleZone.BoundingRectangle.Location);
                PointF newPoint = new PointF(point.X + xChange, point.Y + yChange);
                // Zone steps are not rejected; MoveSelectedNoModuleZone clamps the new top-left
                // instead.
                MoveSelectedNoModuleZone(newPoint);
            }
        }

        /// <summary>
        /// Takes a proposed top-left in pixels and clamps it so the whole zone stays inside the
        /// workspace. With a right bound of 800 and a width of 100, a proposed X of 750 becomes
        /// 700.
        /// </summary>
        private void MoveSelectedNoModuleZone(PointF mousePoint)
        {
            if (SelectedNoModuleZone != null)
            {
                float width = Control.CmToPixels(SelectedNoModuleZone.BoundingRectangle.Width);
                float height = Control.CmToPixels(SelectedNoModuleZone.BoundingRectangle.Height);

                if (mousePoint.X + width > SolarTarget.WorkspaceBoundsInPixels.Right)
                {
                    mousePoint.X = SolarTarget.WorkspaceBoundsInPixels.Right - width;
                }
                else if (mousePoint.X < SolarTarget.WorkspaceBoundsInPixels.X)
                {
                    mousePoint.X = SolarTarget.WorkspaceBoundsInPixels.X;
                }

                if (mousePoint.Y + height > SolarTarget.WorkspaceBoundsInPixels.Bottom)
                {
                    mousePoint.Y = SolarTarget.WorkspaceBoundsInPixels.Bottom - height;
                }
                else if (mousePoint.Y < SolarTarget.WorkspaceBoundsInPixels.Y)
                {
                    mousePoint.Y = SolarTarget.WorkspaceBoundsInPixels.Y;
                }

                // The clamped pixel position is converted back to centimetres before it is stored.
                SelectedNoModuleZone.Location = Control.PixelsToCm(mousePoint);
            }
        }

        /// <summary>
        /// Keeps the top-left fixed and sizes the zone from the dragged handle position, in pixels.
        /// </summary>
        private void ResizeSelectedNoModuleZone(PointF mousePoint)
        {
            if (SelectedNoModuleZone != null)
            {
                RectangleF noModuleZone = Control.CmToPixels(SelectedNoModuleZone.BoundingRectangle);
                float cmWidth, cmHeight;

                float mouseX = mousePoint.X;
                float mouseY = mousePoint.Y;
                // The handle is held at least 20 pixels right of and below the top-left, so a zone
                // cannot be shrunk to nothing or flipped.
                if (mouseX < noModuleZone.X + 20)
                {
                    mouseX = noModuleZone.X + 20;
                }
                if (mouseY < noModuleZone.Y + 20)
                {
                    mouseY = noModuleZone.Y + 20;
                }

                float newWidth, newHeight;
                if (SelectedNoModuleZone.NoModuleZoneType == NoModuleZoneType.Rectangular)
                {
                    newWidth = mouseX - noModuleZone.X;
                    newHeight = mouseY - noModuleZone.Y;
                    // A rectangular zone is clipped on its right and bottom edges separately, so
                    // only the overflowing side is shortened.
                    if (noModuleZone.X + newWidth > SolarTarget.WorkspaceBoundsInPixels.Right)
                    {
                        newWidth = SolarTarget.WorkspaceBoundsInPixels.Right - noModuleZone.X;
                    }
                    if (noModuleZone.Y + newHeight > SolarTarget.WorkspaceBoundsInPixels.Bottom)
                    {
                        newHeight = SolarTarget.WorkspaceBoundsInPixels.Bottom - noModuleZone.Y;
                    }
                }
                else
                {
                    // A round zone stays square. After clipping either side, the other side is set
                    // equal to the clipped one, and only one side is clipped per call.
                    SizeF newSize = GetEllipseSizeFromHandle(noModuleZone.Location, mouseX, mouseY);
                    newWidth = newSize.Width;
                    newHeight = newSize.Height;

                    if (noModuleZone.X + newWidth > SolarTarget.WorkspaceBoundsInPixels.Right)
                    {
                        newWidth = SolarTarget.WorkspaceBoundsInPixels.Right - noModuleZone.X;
                        newHeight = newWidth;
                    }
                    else if (noModuleZone.Y + newHeight > SolarTarget.WorkspaceBoundsInPixels.Bottom)
                    {
                        newHeight = SolarTarget.WorkspaceBoundsInPixels.Bottom - noModuleZone.Y;
                        newWidth = newHeight;
                    }
                }

                // The new size is stored in centimetres, like every saved position.
                cmWidth = Control.PixelsToCm(newWidth);
                cmHeight = Control.PixelsToCm(newHeight);
                SelectedNoModuleZone.Size = new SizeF(cmWidth, cmHeight);
            }
        }

        /// <summary>
        /// The label editor currently shown over a zone, or null; it is parented on the control, so
        /// its location is in control coordinates.
        /// </summary>
        public TextBox SelectedNoModuleZoneTextBox { get; set; }
        
        public bool NewNoModuleZoneWasCreated { get; set; }

        /// <summary>
        /// Opens a label editor centred on the zone. Return and losing focus save the text; Escape
        /// leaves without saving.
        /// </summary>
        private void CreateTextBox(NoModuleZone noModuleZone)
        {
            // Only one label box exists at a time; any previous one is disposed first.
            if (SelectedNoModuleZoneTextBox != null)
            {
                SelectedNoModuleZoneTextBox.Dispose();
                SelectedNoModuleZoneTextBox = null;
            }
            // A zone with no label starts with a placeholder prompt, selected in full so typing
            // replaces it.
            string text = noModuleZone.Text ?? "[Enter Zone Label]";

            Control.CursorProperty = Cursors.Default;

            SelectedNoModuleZoneTextBox = new TextBox();
            SelectedNoModuleZoneTextBox.Width = 75;
            SelectedNoModuleZoneTextBox.Parent = (System.Windows.Forms.Control)Control;
            RectangleF rectangle = Control.CmToPixels(noModuleZone.BoundingRectangle);
            // The workspace offset is added back because the box sits in control coordinates, not
            // workspace coordinates.
            rectangle.Location = SolarTarget.AddWorkspaceOffset(rectangle.Location);
            PointF midPoint = new PointF(rectangle.X + rectangle.Width / 2 - SelectedNoModuleZoneTextBox.Width / 2f,
                                         rectangle.Y + rectangle.Height / 2 - SelectedNoModuleZoneTextBox.Height / 2f);
            SelectedNoModuleZoneTextBox.Location = Point.Round(midPoint);
            SelectedNoModuleZoneTextBox.Text = text;
            SelectedNoModuleZoneTextBox.SelectAll();

            // Both flags are captured by the handlers below. Escape sets escaped, which makes the
            // LostFocus handler skip saving and disposing.
            bool disposeTextBox = true;
            bool escaped = false;

            SelectedNoModuleZoneTextBox.KeyDown += (sender, args) =>
            {
                if (args.KeyCode == Keys.Escape)
                {
                    escaped = true;
                    // text holds the label as it was when the box opened, so Escape deletes the
                    // selected objects only when that stored label was an empty string.
                    if (string.IsNullOrEmpty(text))
                    {
                        DeleteSelectedObjects();
                    }
                    // Moving the focus to the editor raises LostFocus. Setting escaped first makes
                    // that handler skip saving the text.
                    Control.Focus();
                    SelectedNoModuleZoneTextBox.Parent = null;
                    return;
                }

                if (args.KeyCode == Keys.Return && SelectedNoModuleZoneTextBox != null)
                {
                    disposeTextBox = true;
                    noModuleZone.Text = SelectedNoModuleZoneTextBox.Text;
                    // Moving the focus to the editor raises LostFocus, whose handler detaches and
                    // disposes the box.
                    Control.Focus();
                }
            };

            SelectedNoModuleZoneTextBox.LostFocus += (sender, args) =>
            {
                // Saves the typed label when focus leaves the box any way other than Escape,
                // including through Return. The field is cleared first, since detaching and
                // disposing the box raise LostFocus again.
                if (SelectedNoModuleZoneTextBox != null && disposeTextBox && !escaped)
                {
                    var textBox = SelectedNoModuleZoneTextBox;
                    SelectedNoModuleZoneTextBox = null;
                    noModuleZone.Text = textBox.Text;
                    textBox.Parent = null;
                    textBox.Dispose();
                }
            };

            // The box must get focus so that clicking elsewhere raises LostFocus, which saves the
            // label.
            SelectedNoModuleZoneTextBox.Focus();

            Control.Invalidate();
        }

        /// <summary>
        /// Moves by a pixel delta: the stored centimetre point is converted to pixels, shifted and
        /// converted back. It does no bounds check; HandleKeyMove does that first.
        /// </summary>
        public void MoveSelectedCornerPoint(int xChange, int yChange)
        {
            if (SelectedCornerPoint != null)
            {
                PointF pointImage = Control.CmToPixels(SelectedCornerPoint.Point);
                pointImage.X += xChange;
                pointImage.Y += yChange;

                SelectedCornerPoint.Point = Control.PixelsToCm(pointImage);
            }
        }

        /// <summary>
        /// Expects a point already in centimetres; HandleMouseMove clamps and converts before
        /// calling.
        /// </summary>
        public void MoveSelectedCornerPoint(PointF point)
        {
            if (SelectedCornerPoint != null)
            {
                SelectedCornerPoint.Point = point;
            }
        }

        /// <summary>
        /// Raises the zone-changed event only when a zone was actually selected.
        /// </summary>
        public void DeselectNoModuleZone()
        {
            if (SelectedNoModuleZone != null)
            {
                SelectedNoModuleZone = null;
                SelectedNoModuleZoneData = null;
                SolarTarget.DoEventNoModuleZoneChanged();
            }
        }

        /// <summary>
        /// Returns the index of a corner inside a 20 by 20 pixel box built around the point, or -1.
        /// Corners are searched from last to first, so the later corner wins when two overlap.
        /// </summary>
        public int FindCornerPointIndexCloseTo(PointF point)
        {
            RectangleF selectionRectangle = GeneralHelpers.CenterAroundPoint(point, 20, 20);
            for (int i = SolarTarget.SaveData.CornerPoints.Count - 1; i >= 0; --i)
            {
                PointF cornerPoint = Control.CmToPixels(SolarTarget.SaveData.CornerPoints[i].Point);
                if (selectionRectangle.Contains(cornerPoint))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns the topmost zone under the point, searching from last to first, or -1.
        /// Rectangles use their bounds; round zones use a circle test.
        /// </summary>
        public int FindNoModuleZoneIndexCloseTo(PointF mousePoint)
        {
            for (int i = SolarTarget.SaveData.NoModuleZones.Count - 1; i >= 0; --i)
            {
                NoModuleZone noModuleZone = SolarTarget.SaveData.NoModuleZones[i];
                RectangleF rectangle = Control.CmToPixels(noModuleZone.BoundingRectangle);
                if (noModuleZone.NoModuleZoneType == NoModuleZoneType.Rectangular)
                {
                    if (rectangle.Contains(mousePoint))
                    {
                        return i;
                    }
                }
                else
                {
                    // The value named diameter is half the width and serves as the radius. The
                    // centre is offset by it on both axes, which treats the zone's box as square.
                    float diameter = rectangle.Width / 2;
                    PointF midPoint = new PointF(rectangle.X + diameter, rectangle.Y + diameter);

                    float xDiff = mousePoint.X - midPoint.X;
                    float yDiff = mousePoint.Y - midPoint.Y;
                    if (Math.Sqrt(xDiff * xDiff + yDiff * yDiff) <= diameter)
                    {
                        return i;
                    };
                }
            }
            return -1;
        }

        /// <summary>
        /// Only the selected zone is checked, so the result is either its index or -1.
        /// </summary>
        public int FindNoModuleZoneHandleCloseTo(PointF mousePoint)
        {
            for (int i = SolarTarget.SaveData.NoModuleZones.Count - 1; i >= 0; --i)
            {
                NoModuleZone noModuleZone = SolarTarget.SaveData.NoModuleZones[i];
                if (SelectedNoModuleZone == noModuleZone)
                {
                    RectangleF rectangle = Control.CmToPixels(noModuleZone.BoundingRectangle);

                    PointF point = GetResizePoint(noModuleZone.NoModuleZoneType, rectangle);
                    if (GetResizeHandle(point).Contains(mousePoint))
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns an 8 by 8 box centred on the handle point: a zero-size rectangle grown by 4 on
        /// each side.
        /// </summary>
        public RectangleF GetResizeHandle(PointF handlePoint)
        {
            var rectangle = new RectangleF(handlePoint, new Size(0, 0));
            rectangle.Inflate(4, 4);
            return rectangle;
        }

        /// <summary>
        /// Works back from a handle position to a circle size, since GetResizePoint puts the handle
        /// at top-left plus r + r·Cos45 = r × 1.7071068 on each axis. A handle 100 pixels right and
        /// 120 pixels below gives r = 100 / 1.7071068 ≈ 58.58 and a 117.16 square.
        /// </summary>
        public SizeF GetEllipseSizeFromHandle(PointF location, float x, float y)
        {
            var newWidth = x - location.X;
            var newHeight = y - location.Y;
            // The smaller of the two offsets is used, so the circle follows whichever axis is
            // shorter.
            var minSize = (newWidth <= newHeight ? newWidth : newHeight) / 1.7071068F;

            return new SizeF(minSize * 2, minSize * 2);
        }

        public PointF GetResizePoint(NoModuleZoneType noModuleZoneType, RectangleF rectangle)
        {
            // A rectangle's handle is its bottom-right corner; a round zone's handle sits on the
            // circle at 45 degrees, so it stays on the visible outline.
            if (noModuleZoneType == NoModuleZoneType.Rectangular)
            {
                return new PointF(rectangle.Right, rectangle.Bottom);
            }
            float radius = rectangle.Height / 2;
            float x = rectangle.X + rectangle.Width / 2 + radius * Cos45;
            float y = rectangle.Y + rectangle.Height / 2 + radius * Cos45;
            return new PointF(x, y);
        }

        /// <summary>
        /// Removes by index and clears the selection if it pointed at the removed zone. No change
        /// event is raised here.
        /// </summary>
        private void DeleteNoModuleZone(int index)
        {
            NoModuleZone noModuleZone = SolarTarget.SaveData.NoModuleZones[index];
            SolarTarget.SaveData.NoModuleZones.RemoveAt(index);

            if (SelectedNoModuleZone == noModuleZone)
            {
                SelectedNoModuleZone = null;
                SelectedNoModuleZoneData = null;
            }
        }

        private void DeleteCornerPoint(int index)
        {
            // Refuses to delete when three or fewer corners remain, so the outline never drops
            // below three corners.
            if (SolarTarget.SaveData.CornerPoints.Count <= 3)
            {
                return;
            }
            CornerPoint cornerPoint = SolarTarget.SaveData.CornerPoints[index];
            SolarTarget.SaveData.CornerPoints.RemoveAt(index);

            if (SelectedCornerPoint == cornerPoint)
            {
                SelectedCornerPoint = null;
            }
        }

        /// <summary>
        /// Looks up each selected item by reference. A corner and a zone selected together are both
        /// removed, and an item no longer in its list is skipped.
        /// </summary>
        public void DeleteSelectedObjects()
        {
            if (SelectedCornerPoint != null)
            {
                int cornerIndex = SolarTarget.SaveData.CornerPoints.IndexOf(SelectedCornerPoint);
                if (cornerIndex != -1)
                {
                    DeleteCornerPoint(cornerIndex);
                }
            }
            if (SelectedNoModuleZone != null)
            {
                int noModuleZoneIndex = SolarTarget.SaveData.NoModuleZones.IndexOf(SelectedNoModuleZone);
                if (noModuleZoneIndex != -1)
                {
                    DeleteNoModuleZone(noModuleZoneIndex);
                }
            }
        }

        private void CancelActiveAddCorner()
        {
            // The change event is raised before the flag is cleared, so its handlers still see
            // AddCorner as true.
            if (AddCorner)
            {
                SolarTarget.DoEventCornerChanged();
                AddCorner = false;
                Control.CursorProperty = Cursors.Default;
            }
        }

        private void CancelActiveAddNoModuleZone()
        {
            // Like the corner case, and it also drops the pending zone so a later add starts
            // fresh.
            if (AddNoModuleZone)
            {
                SolarTarget.DoEventNoModuleZoneChanged();
                AddNoModuleZone = false;
                NoModuleZone = null;
                Control.CursorProperty = Cursors.Default;
            }
        }

        public override void DeselectAll()
        {
            // Clearing the corner raises no event, while the zone part raises one if a zone was
            // selected.
            SelectedCornerPoint = null;
            DeselectNoModuleZone();
        }

        public override void CancelActiveAdd()
        {
            CancelActiveAddCorner();
            CancelActiveAddNoModuleZone();
        }
    }
}
