/*
 * Lets the user place and adjust two reference markers over an image: a level point and a compass
 * point, each stored as an OffsetFactor measured from the image origin and scaled by the image
 * height. The compass point is always snapped onto a circle around the level point whose radius is
 * 0.45 of the clipping rectangle's shorter side. Mouse drags go StartMove, then SetReferencePoint
 * on each move, then EndMove, raising ReferencePointMoving during the drag and ReferencePointMoved
 * on release. If a Moved handler sets Cancel, the clone taken at StartMove is restored. A template
 * can also mark a shaded no-trace zone below its lowest midsummer data point.
 */
using BrinoTra.Types;
using System;
using System.Drawing;
using System.Windows.Forms;
using BrinoTra.Plugin.Types;
using BrinoTra.Controls.Resources;
using BrinoTra.Types.ImageProcessing;
using BrinoTra.Types.Serialization;

namespace BrinoTra.Controls
{
	public class BaseReferencePointControl : BasePathfinderControl
	{
		/// <summary>
		/// Handlers get the affected marker, and wasReset is true only when ResetReferencePoints
		/// raised the event. Callers read the MoveEventArgs they passed in, so a handler can set
		/// Cancel to veto a drag or a key move.
		/// </summary>
		public delegate void ReferencePointMovedEventHandler(object sender, EventArgs eventArgs, ReferencePointEnum referencePoint, bool wasReset);
		public event ReferencePointMovedEventHandler ReferencePointMoved;
        public event ReferencePointMovedEventHandler ReferencePointMoving;

		protected static readonly Color DefaultCrossHairColor = Color.Red;
		protected static readonly Color DefaultCircleColor = Color.FromArgb(DefaultCircleOpacity, Color.Yellow);
		protected static readonly Color DefaultTextBackgroundColor = Color.FromArgb(DefaultTextBackgroundOpacity, Color.White);
		public static readonly Color DefaultAngleConnectorColor = Color.Red;
		protected static readonly Color NoTraceZoneBrushColor = Color.FromArgb(150, Color.LightGreen);

		/// <summary>
		/// Invisible skips drawing the markers in PaintToGraphics. Only Enabled lets the mouse pick
		/// and drag a marker.
		/// </summary>
		protected ReferencePointOptions referencePointOptions;
		private ReferencePointEnum selectedReferencePoint = ReferencePointEnum.None;

		private System.ComponentModel.IContainer components;

		private Pen selectedPen;
		protected const int DefaultCircleRadius = 15;
		protected const int DefaultCircleOpacity = 120;
		protected const int DefaultTextBackgroundOpacity = 150;
		protected const int TextBoxPadding = 3;
		private bool showNoTraceZone;

	    /// <summary>
	    /// The template data point chosen by SetNoTraceRegionFromTemplate. The zone is painted only
	    /// while this is set and showNoTraceZone is true.
	    /// </summary>
	    private DataOffset _lowestDataOffset;

		/// <summary>
		/// Level and compass marker positions, relative to the image origin and scaled by the image
		/// height.
		/// </summary>
		protected OffsetFactor levelOffset = new OffsetFactor();
        protected OffsetFactor compassOffset = new OffsetFactor();
        /// <summary>
        /// Two offsets SetReferenceDistance places a set distance apart in image space.
        /// GetReferenceDistance measures the gap between them, in image or display coordinates.
        /// </summary>
        protected OffsetFactor contrivedTopOffset = new OffsetFactor();
        protected OffsetFactor contrivedBottomOffset = new OffsetFactor();

		/// <summary>
		/// Marker being dragged, or None when no drag is active. IsMoving and the mouse handlers
		/// depend on it.
		/// </summary>
		protected ReferencePointEnum MovingReferencePoint = ReferencePointEnum.None;

		protected Pen circlePen;
		protected Pen crossHairPen;
		protected Brush textBackgroundBrush;
		protected Brush noTraceZoneBrush;
		protected Pen connectingLinesPen;
		

		/// <summary>
		/// Image rotation is centred on the level marker, so rotating leaves the level point where
		/// it is on screen.
		/// </summary>
		protected override PointF GetImageRotationPoint(RectangleF bounds)
		{
			return GetLevelPoint(bounds);
		}

		public Color ConnectingLineColor
		{
			get { return connectingLinesPen.Color; }
			set { connectingLinesPen.Color = value; }
		}
		public int ConnectingLineWidth
		{
			// The getter truncates the pen width, so a width of 2.7 reads back as 2.
			get { return (int)connectingLinesPen.Width; }
			set { connectingLinesPen.Width = value; }
		}

		public void SetReferenceDistance(float refDistance)
		{
			// The top offset sits at the origin and the bottom one refDistance straight below it.
			// Only their separation matters to GetReferenceDistance.
			contrivedTopOffset = CreateOffsetFactor(GeneralHelpers.OriginF);
			contrivedBottomOffset = CreateOffsetFactor(new PointF(0, refDistance));
			Invalidate();
		}

		public bool ShowNoTraceZone
		{
			get { return showNoTraceZone; }
			set { showNoTraceZone = value; Invalidate(); }
		}

		public override RectangleF ClippingRectangle
		{
			get
			{
				return base.ClippingRectangle;
			}
			set
			{
				// A changed rectangle moves both markers back to their defaults. Assigning an
				// equal rectangle still goes to the base setter but keeps the markers.
				// SetClippingRectangleNoPointChanges skips the reset for any rectangle.
				if (value != ClippingRectangle)
				{
					base.ClippingRectangle = value;
					ResetReferencePoints();
				}
				else
				{
					base.ClippingRectangle = value;
				}
			}
		}

		protected void SetClippingRectangleNoPointChanges(RectangleF newRectangle)
		{
			base.ClippingRectangle = newRectangle;
		}

		public void SetNoTraceRegionFromTemplate(TemplateReference templateReference)
		{
		    // The template's midsummer month is June for the northern hemisphere and December
		    // otherwise. It is used below as an index into the monthly lists.
		    var templateMonth = templateReference.TemplateInfo.Hemisphere == Hemisphere.Northern ? Month.June : Month.December;
		    // The template's data points are ordered around the template's own level point, found
		    // by projecting its LevelOffset with the template image height and its reference
		    // distance.
		    var monthlyDataPoints = templateReference.GetOrderedDataPoints(templateReference.LevelOffset.FisheyePoint(GeneralHelpers.OriginF, templateReference.ImageInfo.GetImage().Height), templateReference.ReferenceDistance);
		    var thisMonthDataPoints = monthlyDataPoints[(int) templateMonth];
			var levelPoint = GetLevelPoint();
			var referenceDistance = GetReferenceDistance();
		    DataOffset lowestOffset = null;
		    PointF lowestPoint = Point.Empty;
			// Each entry is projected with this control's level point and reference distance. The
			// entry with the largest Y, lowest on screen, wins, and null entries are skipped.
			foreach (var thisOffset in thisMonthDataPoints)
			{
                if (thisOffset == null)
                    continue;

				var vertex = thisOffset.Offset.FisheyePoint(levelPoint, referenceDistance);
				if (lowestOffset == null || vertex.Y > lowestPoint.Y)
				{
					lowestOffset = thisOffset;
					lowestPoint = vertex;
				}
			}

			if (lowestOffset != null)
			{
                // The chosen entry's Offset is replaced by one built from its projected point
                // relative to this control's level point, so later painting places it in this
                // control's frame.
                lowestOffset.Offset = CreateOffsetFactorWRTLevel(ImageType.Fisheye, lowestPoint);
				_lowestDataOffset = lowestOffset;
			}
		}

	    /// <summary>
	    /// Wraps an offset of pointOfInterest from the current level point, at the current
	    /// reference distance, in a new ShadeDataPoint. Rectilinear points also get azimuth and
	    /// elevation computed directly from the point.
	    /// </summary>
	    protected ShadeDataPoint CreateOffsetFactorWRTLevel(ImageType imageType, PointF pointOfInterest)
	    {
	        var level = GetLevelPoint();
	        var refDist = GetReferenceDistance();
	        var factor = new OffsetFactor(level, pointOfInterest, refDist) {ImageType = imageType};
	        if (imageType == ImageType.Rectilinear)
	        {
	            var elevation = Rectilinear.GetRectElevation(pointOfInterest);
	            var azimuth = Rectilinear.GetRectAzimuth(pointOfInterest);
	            factor.Azimuth = azimuth;
	            factor.Elevation = elevation;
	        }
	        return new ShadeDataPoint(factor);
	    }

        /// <summary>
        /// Updates an existing data point in place instead of creating one. Rectilinear points get
        /// fresh azimuth and elevation from the destination point.
        /// </summary>
        internal void MoveOffsetFactorWRTLevel(ShadeDataPoint dataPoint, PointF destinationPoint)
	    {
	        var level = GetLevelPoint();
	        var refDist = GetReferenceDistance();
            dataPoint.Update(OffsetReference.Level, level, destinationPoint, refDist);

            if (dataPoint.ImageType == ImageType.Rectilinear)
            {
                var elevation = Rectilinear.GetRectElevation(destinationPoint);
                var azimuth = Rectilinear.GetRectAzimuth(destinationPoint);
                dataPoint.Azimuth = azimuth;
                dataPoint.Elevation = elevation;
            }
        }

		public ReferencePointOptions ReferencePointOptions
		{
			get { return referencePointOptions; }
			set { referencePointOptions = value; Invalidate(); }
		}

		protected override void InitializeData()
		{
			// The pens and brushes must exist before ResetReferencePoints invalidates the control,
			// because painting draws with them.
			circlePen = new Pen(DefaultCircleColor, 4);
			crossHairPen = new Pen(DefaultCrossHairColor);
			connectingLinesPen = new Pen(DefaultAngleConnectorColor);
			textBackgroundBrush = new SolidBrush(DefaultTextBackgroundColor);
			noTraceZoneBrush = new SolidBrush(NoTraceZoneBrushColor);

			// The 20 by 20 gradient tiles across whatever the selected pen draws, giving the
			// selected marker's ring its orange-to-yellow stripes.
			var linearGradientBrush = new System.Drawing.Drawing2D.LinearGradientBrush(new RectangleF(0, 0, 20, 20), Color.Orange, Color.Yellow, System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal);
			selectedPen = new Pen(linearGradientBrush, 5);

			// Level starts selected, so keyboard moves act on it until Tab switches to the
			// compass.
			SelectedReferencePoint = ReferencePointEnum.Level;
			Size = new Size(200, 200);
			ResetReferencePoints();
		}

		public OffsetFactor LevelOffset
		{
			get { return levelOffset; }
			set { levelOffset = value; }
		}

		public OffsetFactor CompassOffset
		{
			get { return compassOffset; }
			set { compassOffset = value; }
		}
		/// <summary>
		/// With no image it returns without raising events. Otherwise the level marker goes to the
		/// centre of the clipping rectangle. The compass starts 3/8 of the rectangle's height below
		/// the centre and is then snapped onto its circle. For a 400 by 400 rectangle at the
		/// origin, the centre is (200, 200), the first compass guess is (200, 350), and the circle
		/// radius is 180.
		/// </summary>
		public void ResetReferencePoints()
		{
			if (_image == null)
				return;
			var bounds = ClippingRectangle;
			var center = GeneralHelpers.GetCenterOfRectangle(bounds);
			var compass = new PointF(center.X, center.Y + 3f * bounds.Height / 8f);
			levelOffset = CreateOffsetFactor(center);
			compass = FixCompassLocation(compass);
			compassOffset = CreateOffsetFactor(compass);
			// Both events carry wasReset = true so handlers can tell a reset from a user move.
			// Their Cancel flags are ignored here.
			DoReferencePointMoved(ReferencePointEnum.Level, true);
			DoReferencePointMoved(ReferencePointEnum.Compass, true);
			Invalidate();
		}

		protected override void PaintToGraphics(Graphics graphics, RectangleF bounds)
		{
			base.PaintToGraphics(graphics, bounds);
			// Markers are drawn only when both offsets have a sizing reference distance that
			// differs from zero by more than 0.0001. An offset that was never sized draws nothing.
			if (_image != null &&
				referencePointOptions != ReferencePointOptions.Invisible &&
				compassOffset != null && Math.Abs(compassOffset.SizingReferenceDistance - 0) > .0001 &&
				levelOffset != null && Math.Abs(levelOffset.SizingReferenceDistance - 0) > .0001)
			{
				DrawReferencePoint(graphics, ReferencePointEnum.Level, bounds);
				DrawReferencePoint(graphics, ReferencePointEnum.Compass, bounds);
				ConnectReferencePoints(graphics, bounds);
			}

			//Paint no-trace zone
			if (_lowestDataOffset != null && showNoTraceZone)
			{
				// The zone's top edge is 20 pixels below the projected data point in display
				// coordinates. For a point projected at y = 300, shading starts at y = 320 and the
				// message sits at y = 370.
				var y = _lowestDataOffset.Offset.FisheyePoint(GetLevelPoint(bounds), GetReferenceDistance(bounds)).Y;

				y += 20;
				var topLeft = new PointF(0, y);
				// The shaded rectangle runs to twice the control's width and height, so it always
				// reaches past the right and bottom edges.
				var topRight = new PointF(Width * 2, y);
				var bottomLeft = new PointF(0, Height * 2);
				var bottomRight = new PointF(Width * 2, Height * 2);

				using (var path = new System.Drawing.Drawing2D.GraphicsPath())
				{
					path.AddLine(topLeft, topRight);
					path.AddLine(topRight, bottomRight);
					path.AddLine(bottomRight, bottomLeft);
					path.AddLine(bottomLeft, topLeft);
					using (var region = new Region(path))
					{
						graphics.FillRegion(noTraceZoneBrush, region);
					}
				}

				var messageSize = graphics.MeasureString(TextMessages.TracingIsNotNecessaryInT, Font).ToSize();
				graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
				// The message is centred horizontally within the scaled clipping rectangle's width
				// and placed 50 pixels below the top of the zone.
				var messagePoint = new PointF((GetScaledClippingRectangle(bounds).Width - messageSize.Width) / 2, topLeft.Y + 50);
				graphics.DrawString(TextMessages.TracingIsNotNecessaryInT, Font, Brushes.Black, messagePoint);
			}
		}

		private void ConnectReferencePoints(Graphics destinationGraphics, RectangleF bounds)
		{
			destinationGraphics.DrawLine(connectingLinesPen, GetLevelPoint(bounds), GetCompassPoint(bounds));
		}

		/// <summary>
		/// A left press within the hit square of a marker selects it and records the cursor's
		/// offset from the marker. That way the drag keeps the same grip instead of jumping the
		/// marker's centre to the cursor. Nothing happens unless the options are Enabled.
		/// </summary>
		protected override void HandleMouseDown(PointF mouseLocationUnscaled, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				var refPoint = FindReferencePointCloseTo(mouseLocationUnscaled);
				if (refPoint != ReferencePointEnum.None && referencePointOptions == ReferencePointOptions.Enabled)
				{
					SelectedReferencePoint = refPoint;
					DetermineClickModifiedPoint(GetReferencePoint(refPoint), mouseLocationUnscaled);
					StartMove(refPoint);
				}
			}
		}

		protected override void HandleMouseMove(PointF mouseLocationUnscaled, MouseEventArgs e)
		{
			if (IsMoving())
			{
				// During a drag each mouse move rewrites the marker's offset at once. A compass
				// move is also snapped onto its circle.
				var point = GetClickModifiedPoint(mouseLocationUnscaled);
				SetReferencePoint(MovingReferencePoint, point);
                DoReferencePointMoving(MovingReferencePoint);
				Invalidate();
			}
			else
			{
				// When not dragging, the cursor becomes a hand only when a press here would start
				// a drag.
				Cursor = referencePointOptions == ReferencePointOptions.Enabled && FindReferencePointCloseTo(mouseLocationUnscaled) != ReferencePointEnum.None ? Cursors.Hand : Cursors.Default;
			}
		}

		protected override void HandleMouseUp(PointF mouseLocationUnscaled, MouseEventArgs e)
		{
			if (IsMoving())
			{
				var mp = MovingReferencePoint;
				// The Moved event fires before the final position is applied. A handler that sets
				// Cancel gets the marker restored from the clone saved in StartMove. The drag then
				// ends without calling EndMove.
				var movedArgs = DoReferencePointMoved(mp);
				if (movedArgs != null && movedArgs.Cancel)
				{
					switch (MovingReferencePoint)
					{
						case ReferencePointEnum.Level:
							if (_startMoveLevelOffset != null)
							{
								levelOffset = _startMoveLevelOffset;
								_startMoveLevelOffset = null;
							}
							break;
						case ReferencePointEnum.Compass:
							if (_startMoveCompassOffset != null)
							{
								compassOffset = _startMoveCompassOffset;
								_startMoveCompassOffset = null;
							}
							break;
					}
					MovingReferencePoint = ReferencePointEnum.None;
					Capture = false;
					Invalidate();
				}
				else
				{
					var point = GetClickModifiedPoint(mouseLocationUnscaled);
					EndMove(point);
				}
			}
		}

	    /// <summary>
	    /// Clones taken in StartMove so a cancelled drag can be undone. Each is cleared once it has
	    /// been restored.
	    /// </summary>
	    private OffsetFactor _startMoveLevelOffset;
        private OffsetFactor _startMoveCompassOffset; 

		public double GetReferenceDistance()
		{
			// Returns 1 when there is no image, so callers that divide by the distance do not
			// divide by zero.
			if (Image == null)
				return 1;
			return GeneralHelpers.DistanceBetweenOffsets(contrivedTopOffset, contrivedBottomOffset, GeneralHelpers.OriginF, Image.Height);
		}

		public virtual double GetReferenceDistance(RectangleF bounds)
		{
			var top = ImagePointToCroppedBoundsPoint(contrivedTopOffset.FisheyePoint(GeneralHelpers.OriginF, Image.Height), bounds);
			var bottom = ImagePointToCroppedBoundsPoint(contrivedBottomOffset.FisheyePoint(GeneralHelpers.OriginF, Image.Height), bounds);

			return GeneralHelpers.DistanceBetweenPoints(top, bottom);
		}

		/// <summary>
		/// Draws a 30-pixel ring around the marker. The level marker also gets a crosshair reaching
		/// 15 pixels each way. The label box is placed above and to the right of the ring, offset
		/// by the radius plus TextBoxPadding.
		/// </summary>
		protected virtual void DrawReferencePoint(Graphics graphics, ReferencePointEnum referencePoint, RectangleF bounds)
		{
			var hitRectangleForCircle = GetBoundingRectangleForCircle(referencePoint, bounds);
			var pointLocation = GetReferencePoint(referencePoint, bounds);
			graphics.DrawEllipse(GetCirclePen(referencePoint), hitRectangleForCircle);
			
			if (referencePoint == ReferencePointEnum.Level)
			{
				graphics.DrawLine(crossHairPen, new PointF(pointLocation.X, pointLocation.Y - DefaultCircleRadius), new PointF(pointLocation.X, pointLocation.Y + DefaultCircleRadius));
				graphics.DrawLine(crossHairPen, new PointF(pointLocation.X - DefaultCircleRadius, pointLocation.Y), new PointF(pointLocation.X + DefaultCircleRadius, pointLocation.Y));
			}

			var message = referencePoint == ReferencePointEnum.Level ? TextMessages.Level : TextMessages.BelowCompass;
			var textSize = graphics.MeasureString(message, Font).ToSize();
			var textLocationOffset = new PointF(pointLocation.X + DefaultCircleRadius + TextBoxPadding, pointLocation.Y - DefaultCircleRadius - TextBoxPadding);
			var textBox = new RectangleF(textLocationOffset, textSize);
			
			graphics.FillRectangle(textBackgroundBrush, textBox);
			graphics.DrawString(message, Font, Brushes.Black, textLocationOffset);
		}

		protected virtual Pen GetCirclePen(ReferencePointEnum referencePoint)
		{
			// The selected marker is drawn with the gradient pen and the other with the plain
			// yellow circle pen.
			if (SelectedReferencePoint != referencePoint)
				return circlePen;
			return selectedPen;
		}

		protected RectangleF GetBoundingRectangleForCircle(ReferencePointEnum referencePoint, RectangleF bounds)
		{
			var body = GetReferencePoint(referencePoint, bounds);
			return new RectangleF(body.X - DefaultCircleRadius, body.Y - DefaultCircleRadius, 2 * DefaultCircleRadius, 2 * DefaultCircleRadius);
		}

		/// <summary>
		/// Values other than Level and Compass are ignored.
		/// </summary>
		protected void SetReferencePointOffset(ReferencePointEnum referencePointEnum, OffsetFactor newOffset)
		{
			switch (referencePointEnum)
			{
				case ReferencePointEnum.Level:
					LevelOffset = newOffset;
					break;
				case ReferencePointEnum.Compass:
					CompassOffset = newOffset;
					break;
			}
		}

		protected PointF GetReferencePoint(ReferencePointEnum referencePointEnum)
		{
			switch (referencePointEnum)
			{
				case ReferencePointEnum.Level:
					return GetLevelPoint();
				case ReferencePointEnum.Compass:
					return GetCompassPoint();
				default:
					return PointF.Empty;
			}
		}

		protected PointF GetReferencePoint(ReferencePointEnum referencePointEnum, RectangleF bounds)
		{
			switch (referencePointEnum)
			{
				case ReferencePointEnum.Level:
					return GetLevelPoint(bounds);
				case ReferencePointEnum.Compass:
					return GetCompassPoint(bounds);
				default:
					return PointF.Empty;
			}
		}

		/// <summary>
		/// Every compass position is snapped through FixCompassLocation before storing. That keeps
		/// the compass on its circle whichever path moved it.
		/// </summary>
		protected void SetReferencePoint(ReferencePointEnum referencePointEnum, PointF point)
		{
			if (referencePointEnum == ReferencePointEnum.Compass)
			{
				point = FixCompassLocation(point);
			}
			SetReferencePointOffset(referencePointEnum, CreateOffsetFactor(point));
		}

		public PointF GetLevelPoint()
		{
			var origin = GeneralHelpers.OriginF;
			// Falls back to the image centre when the level offset has no sizing distance. It
			// returns the origin when the image height is zero, and then the level offset is not
			// used.
			if (levelOffset.SizingReferenceDistance > 0 && Image.Height > 0)
			{
				origin = levelOffset.FisheyePoint(origin, Image.Height);
			}
			else if (Image.Height > 0)
			{
				origin = new PointF(Image.Width / 2f, Image.Height / 2f);
			}
			return origin;
		}

		public PointF GetLevelPoint(RectangleF bounds)
		{
			return ImagePointToCroppedBoundsPoint(GetLevelPoint(), bounds);
		}

		public PointF GetCompassPoint()
		{
			return compassOffset.FisheyePoint(GeneralHelpers.OriginF, Image.Height);
		}

        public PointF GetCompassPoint(RectangleF bounds)
        {
            return ImagePointToCroppedBoundsPoint(GetCompassPoint(), bounds);
        }

        /// <summary>
        /// The Level marker is checked first, so when both markers are under the cursor the level
        /// point wins.
        /// </summary>
        protected ReferencePointEnum FindReferencePointCloseTo(PointF pointToCheck)
        {
            // Both hit squares are the same 30 by 30 square centred on the cursor. A marker is
            // found when its image-space position lies inside that square, that is within 15
            // pixels on each axis.
            var origin = GetHitRectangle(pointToCheck);
            var compass = GetHitRectangle(pointToCheck);
            if (origin.Contains(GetReferencePoint(ReferencePointEnum.Level)))
            {
                return ReferencePointEnum.Level;
            }
            if (compass.Contains(GetReferencePoint(ReferencePointEnum.Compass)))
            {
                return ReferencePointEnum.Compass;
            }
            return ReferencePointEnum.None;
        }

		protected virtual RectangleF GetHitRectangle(PointF referencePoint)
		{
			return new RectangleF(referencePoint.X - DefaultCircleRadius, referencePoint.Y - DefaultCircleRadius, 2*DefaultCircleRadius, 2*DefaultCircleRadius);
		}

        protected virtual bool IsMoving()
        {
            return MovingReferencePoint != ReferencePointEnum.None;
        }

        /// <summary>
        /// The marker's current offset is cloned before the drag starts. Capture keeps mouse events
        /// coming to this control even when the cursor leaves it.
        /// </summary>
        protected virtual void StartMove(ReferencePointEnum referencePoint)
        {
            MovingReferencePoint = referencePoint;
            switch (referencePoint)
            {
                case ReferencePointEnum.Level:
                    _startMoveLevelOffset = (OffsetFactor) LevelOffset.Clone();
                    break;
                case ReferencePointEnum.Compass:
                    _startMoveCompassOffset = (OffsetFactor) CompassOffset.Clone();
                    break;
            }
            Capture = true;
        }

        /// <summary>
        /// The drag's final point is stored the same way as intermediate moves, then the drag state
        /// and capture are cleared.
        /// </summary>
        protected virtual void EndMove(PointF destinationPoint)
        {
            SetReferencePoint(MovingReferencePoint, destinationPoint);
            MovingReferencePoint = ReferencePointEnum.None;
            Capture = false;
            Invalidate();
        }

	    protected MoveEventArgs DoReferencePointMoved(ReferencePointEnum referencePoint)
	    {
	        return DoReferencePointMoved(referencePoint, false);
	    }

        /// <summary>
        /// Returns null when there are no subscribers. Callers must check for null before reading
        /// Cancel.
        /// </summary>
        protected MoveEventArgs DoReferencePointMoved(ReferencePointEnum referencePoint, bool wasReset)
		{
			if (ReferencePointMoved != null)
			{
			    var e = new MoveEventArgs();
				ReferencePointMoved(this, e, referencePoint, wasReset);
                return e;
			}
		    return null;
		}

        protected MoveEventArgs DoReferencePointMoving(ReferencePointEnum referencePoint)
        {
            if (ReferencePointMoving != null)
            {
                var e = new MoveEventArgs();
                ReferencePointMoving(this, e, referencePoint, false);
                return e;
            }
            return null;
        }

		/// <summary>
		/// Moves both markers halfway toward the centre of the clipping rectangle by the same
		/// shift, which keeps their relative placement. For a clip centre of (200, 200) and a level
		/// point of (180, 220), the shift is (10, -10). The level point becomes (190, 210) and the
		/// compass moves by the same amount. Only the out parameters change, not this control's
		/// offsets.
		/// </summary>
		public void GetCorrectedReferencesBasedOnClippingRectangle(out OffsetFactor newLevelOffset, out OffsetFactor newCompassOffset)
		{
			var clipCenter = GeneralHelpers.GetCenterOfRectangle(ClippingRectangle);
			var level = GetLevelPoint();
			var xDiff = (clipCenter.X - level.X) / 2;
			var yDiff = (clipCenter.Y - level.Y) / 2;

			var compassPoint = GetCompassPoint();
			compassPoint.X += xDiff;
			compassPoint.Y += yDiff;
			level.X += xDiff;
			level.Y += yDiff;

			newLevelOffset = CreateOffsetFactor(level);
			newCompassOffset = CreateOffsetFactor(compassPoint);
		}

		private ReferencePointEnum SelectedReferencePoint
		{
			get { return selectedReferencePoint; }
			set { selectedReferencePoint = value; Invalidate(); }
		}

		/// <summary>
		/// The Moved event is raised with the current selection before any change, and a Cancel
		/// from it blocks the key move entirely.
		/// </summary>
		protected override void HandleKeyMove(int xChange, int yChange)
		{
			var movedArgs = DoReferencePointMoved(selectedReferencePoint);
			if (movedArgs != null && movedArgs.Cancel)
				return;
			// The work is done in display coordinates using the control's Bounds and converted
			// back to image coordinates at the end.
			var existingLabelLocation = GetReferencePoint(SelectedReferencePoint, Bounds);
			if (SelectedReferencePoint == ReferencePointEnum.Level)
			{
				// move origin
				existingLabelLocation.X += xChange;
				existingLabelLocation.Y += yChange;
			}
			else
			{
				// The compass keeps its angle around the level point and steps along its circle
				// instead of moving by pixels.
				var angleFromOriginRadians = (float)GeneralHelpers.AngleForLine(GetLevelPoint(), GetCompassPoint(), Axis.NegativeY);
				var adjustment = Math.Abs(xChange) == 5 || Math.Abs(yChange) == 5 ? .017453292f : .0021816615f;  //1 degree and 1/8 of a degree respectively
				// A positive x step or a negative y step increases the angle, and the opposite
				// keys decrease it.
				angleFromOriginRadians += xChange > 0 || yChange < 0 ? adjustment : -adjustment;
				
				var scaled = GetScaledClippingRectangle(Bounds);
				var minDimension = Math.Min(scaled.Width, scaled.Height);
				// The radius comes from the scaled clipping rectangle here. That keeps the stepped
				// position on the circle shown on screen before SetReferencePoint snaps it again
				// in image space.
				var distanceLabelFromOrigin = .45f * minDimension;
				var xBump = (float)(distanceLabelFromOrigin * Math.Sin(angleFromOriginRadians));
				// An angle of zero puts the compass straight below the level point. For a
				// 400-pixel shorter side the radius is 180, so the compass lands 180 pixels below.
				var yBump = (float)(distanceLabelFromOrigin * Math.Cos(angleFromOriginRadians));
				var levelLocation = GetLevelPoint(Bounds);
				existingLabelLocation = new PointF(xBump + levelLocation.X, yBump + levelLocation.Y);
			}
			var finalLabelLocation = CroppedBoundsPointToImagePoint(existingLabelLocation, Bounds);
			SetReferencePoint(SelectedReferencePoint, finalLabelLocation);
			Invalidate();
		}
				
		protected override void HandleTab(bool forwards)
		{
			// The forwards flag is ignored. With only two markers, Tab always toggles between
			// them.
			var nextSelected = SelectedReferencePoint == ReferencePointEnum.Level ? ReferencePointEnum.Compass : ReferencePointEnum.Level;
			SelectedReferencePoint = nextSelected;
		}

		/// <summary>
		/// Keeps the direction from the level point to the suggested location but fixes the
		/// distance at 0.45 of the clipping rectangle's shorter side. For a 400 by 300 rectangle,
		/// that distance is 135 wherever the cursor is.
		/// </summary>
		protected PointF FixCompassLocation(PointF suggestedLocationUnscaled)
		{
			var origin = GetLevelPoint();

			var angleFromOriginRadians = (float)GeneralHelpers.AngleForLine(origin, suggestedLocationUnscaled, Axis.NegativeY);
			var minDimension = Math.Min(ClippingRectangle.Width, ClippingRectangle.Height);
			var distanceLabelFromOrigin = .45f * minDimension;
			var xBump = (float)(distanceLabelFromOrigin * Math.Sin(angleFromOriginRadians));
			var yBump = (float)(distanceLabelFromOrigin * Math.Cos(angleFromOriginRadians));
			return new PointF(xBump + origin.X, yBump + origin.Y);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			// Each pen and brush is nulled after disposal, so a second Dispose call skips it.
			if (circlePen != null)
			{
				circlePen.Dispose();
				circlePen = null;
			}
			if (connectingLinesPen != null)
			{
				connectingLinesPen.Dispose();
				connectingLinesPen = null;
			}
			if (crossHairPen != null)
			{
				crossHairPen.Dispose();
				crossHairPen = null;
			}
			if (noTraceZoneBrush != null)
			{
				noTraceZoneBrush.Dispose();
				noTraceZoneBrush = null;
			}
			if (selectedPen != null)
			{
				selectedPen.Dispose();
				selectedPen = null;
			}
			if (textBackgroundBrush != null)
			{
				textBackgroundBrush.Dispose();
				textBackgroundBrush = null;
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion
	}
}
