/*
 * Defines a rectangular or elliptical area, stored in cm, with a kind and a Text label, that can
 * draw itself onto a Graphics. PaintToGraphics converts the bounds to pixels and shifts them by
 * the workspace offset. It fills the shape gray with a resize handle when the given
 * CornerDrawState holds this exact instance as its selected zone, and light gray otherwise. It
 * then writes the size alone while a resize is in progress, or the Text with the size below it.
 * Location and Size only rebuild BoundingRectangle and are XML-ignored, so XmlSerializer writes
 * just the kind, the rectangle and Text.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Xml.Serialization;

namespace BradaVik.SolarTarget
{
    /// <summary>
    /// To be used for NoPanelZones and Zone Check areas
    /// </summary>
    [Serializable]
    public class NoModuleZone : ICloneable
    {
        #region Public Constructors

        /// <summary>
        /// Needed by XmlSerializer, which requires a public parameterless constructor.
        /// </summary>
        public NoModuleZone()
        {
        }

        /// <summary>
        /// Text is left unset; Clone is what copies it.
        /// </summary>
        public NoModuleZone(NoModuleZoneType noModuleZoneType, RectangleF bounds)
            : this()
        {
            NoModuleZoneType = noModuleZoneType;
            BoundingRectangle = bounds;
        }

        #endregion Public Constructors

        #region Public Properties

        public NoModuleZoneType NoModuleZoneType { get; set; }

        public RectangleF BoundingRectangle { get; set; }

        /// <summary>
        /// The top/left corner of the rectangle that bounds the entire panel in cm units.
        /// </summary>
        [XmlIgnore]
        public PointF Location
        {
            get
            {
                return BoundingRectangle.Location;
            }
            set
            {
                // RectangleF is a value type, so changing the location means assigning a whole new
                // rectangle with the old size.
                BoundingRectangle = new RectangleF(value, BoundingRectangle.Size);
            }
        }

        /// <summary>
        /// Size of the entire module in cm units.
        /// </summary>
        [XmlIgnore]
        public SizeF Size
        {
            // Write-only: it replaces the rectangle, keeping the current location.
            set
            {
                BoundingRectangle = new RectangleF(BoundingRectangle.Location, value);
            }
        }

        #endregion Public Properties

        #region Public Methods

        public void PaintToGraphics(Graphics graphics, CornerDrawState cornerDrawState, ISolarTargetControl control, ISolarTarget solarTarget)
        {
            // The bounds go from cm to pixels, then only the corner is shifted by the workspace
            // offset and the size stays as zoomed.
            RectangleF zoomBounds = control.CmToPixels(BoundingRectangle);
            PointF topLeft = zoomBounds.Location;
            topLeft = solarTarget.AddWorkspaceOffset(topLeft);
            RectangleF adjustedLocation = new RectangleF(topLeft, zoomBounds.Size);

            // The selection test compares by reference, so a clone with the same bounds is not
            // drawn as selected.
            if (cornerDrawState != null && ReferenceEquals(cornerDrawState.SelectedNoModuleZone, this))
            {
                if (NoModuleZoneType == NoModuleZoneType.Rectangular)
                    graphics.FillRectangle(Brushes.Gray, adjustedLocation);
                else
                    graphics.FillEllipse(Brushes.Gray, adjustedLocation);

                // CornerDrawState supplies the handle position for this shape and the on-screen
                // rectangle.
                PointF resizePoint = cornerDrawState.GetResizePoint(NoModuleZoneType, adjustedLocation);
                DrawResizeHandle(graphics, resizePoint, cornerDrawState);
            }
            else
            {
                if (NoModuleZoneType == NoModuleZoneType.Rectangular)
                    graphics.FillRectangle(Brushes.LightGray, adjustedLocation);
                else
                    graphics.FillEllipse(Brushes.LightGray, adjustedLocation);
            }

            // While the CornerDrawState reports resizing, every zone, not only the selected one,
            // shows just its size centred in its bounds.
            if (cornerDrawState != null && cornerDrawState.SelectedNoModuleZoneData != null && cornerDrawState.SelectedNoModuleZoneData.IsResizing)
            {
                string entireModuleString = SizeString(control, adjustedLocation);
                SizeF stringSize = graphics.MeasureString(entireModuleString, control.Font);
                PointF pointOnModule = new PointF(adjustedLocation.X + adjustedLocation.Width / 2, adjustedLocation.Y + adjustedLocation.Height / 2);
                pointOnModule.X -= stringSize.Width / 2;
                pointOnModule.Y -= stringSize.Height / 2;
                graphics.DrawString(entireModuleString, control.Font, Brushes.Black, pointOnModule);
            }
            else if (cornerDrawState == null || !Equals(cornerDrawState.SelectedNoModuleZone, this) || cornerDrawState.SelectedNoModuleZoneTextBox == null || !cornerDrawState.SelectedNoModuleZoneTextBox.Focused)
            {
                //// Don't draw the label if the textbox label is on top
                SizeF stringSize = graphics.MeasureString(Text, control.Font);
                // The centre is moved up by one full text height (half, twice). Text therefore
                // ends at the centre line and the size line starts there. Example: centre Y 100
                // and text height 14 put Text at 86 and the size at 100.
                PointF pointOnModule = new PointF(adjustedLocation.X + adjustedLocation.Width / 2, adjustedLocation.Y + adjustedLocation.Height / 2);
                pointOnModule.X -= stringSize.Width / 2;
                pointOnModule.Y -= stringSize.Height / 2;
                pointOnModule.Y -= stringSize.Height / 2;
                graphics.DrawString(Text, control.Font, Brushes.Black, pointOnModule);

                string panelSizeString = SizeString(control, adjustedLocation);
                stringSize = graphics.MeasureString(panelSizeString, control.Font);
                pointOnModule.Y = pointOnModule.Y + stringSize.Height;
                // X is recentred for the size string's own width.
                pointOnModule.X = adjustedLocation.X + adjustedLocation.Width / 2;
                pointOnModule.X -= stringSize.Width / 2;
                graphics.DrawString(panelSizeString, control.Font, Brushes.Black, pointOnModule);
            }
        }

        /// <summary>
        /// The on-screen pixel size is converted back to cm, and each side is formatted with one
        /// decimal in the current culture, for example "120.0 x 80.5".
        /// </summary>
        private static string SizeString(ISolarTargetControl control, RectangleF adjustedRectangle)
        {
            float widthInLocalUnits = control.PixelsToCm(adjustedRectangle.Width);
            float heightInLocalUnits = control.PixelsToCm(adjustedRectangle.Height);
            return string.Format(@"{0} x {1}", widthInLocalUnits.ToString("n1", CultureInfo.CurrentCulture), heightInLocalUnits.ToString("n1", CultureInfo.CurrentCulture));
        }

        /// <summary>
        /// Draws a white square with a black border around the handle point, sized by the
        /// CornerDrawState.
        /// </summary>
        private static void DrawResizeHandle(Graphics pGraphics, PointF handlePoint, CornerDrawState cornerDrawState)
        {
            RectangleF resizeRectangle = cornerDrawState.GetResizeHandle(handlePoint);
            pGraphics.FillRectangle(Brushes.White, resizeRectangle);
            pGraphics.DrawRectangle(Pens.Black, Rectangle.Round(resizeRectangle)); // Rectangle is the 'int' version of the structure so the round function is used here
        }

        #endregion Public Methods

        /// <summary>
        /// Label drawn above the centre of the zone, serialized with it and copied by Clone.
        /// </summary>
        public string Text { get; set; }

        #region ICloneable Members

        /// <summary>
        /// Copies the kind, the bounds and Text. RectangleF is a value type and strings are
        /// immutable, so the copy shares no mutable state with the original.
        /// </summary>
        public object Clone()
        {
            return new NoModuleZone(NoModuleZoneType, BoundingRectangle)
            {
                Text = Text
            };
        }

        #endregion
    }
}
