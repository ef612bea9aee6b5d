using System;
using System.Drawing;
using System.Globalization;

namespace BradaVik.SolarTarget
{
    /// <summary>
    /// A ruler painted by its host control along one edge of the workspace. The scale is custom:
    /// RulerScale pixels (times ZoomFactor) make one major interval, labelled StartValue,
    /// StartValue + MajorInterval, and so on; each major interval is cut into Divisions marks.
    /// Location, Size and the mouse position are in the host's drawing coordinates.
    /// </summary>
    public class Ruler : IRuler
    {
        private ISolarTargetControl _control;
        private float _mousePosition = float.NaN;

        public Ruler()
        {
            DivisionMarkFactor = 4;
            Divisions = 4;
            MajorInterval = 1;
            MiddleMarkFactor = 2;
            RulerScale = 100F;
            ZoomFactor = 1F;
            Visible = true;
            VerticalNumbers = true;
            RulerAlignment = EnumRulerAlignment.RaBottomOrRight;
        }

        /// <summary>
        /// Kept for the host's settings; the scale always comes from RulerScale, as the host sets
        /// it from its pixels per unit.
        /// </summary>
        public bool ActualSize { get; set; }

        /// <summary>Division marks are the ruler's thickness divided by this.</summary>
        public int DivisionMarkFactor { get; set; }

        /// <summary>Marks per major interval.</summary>
        public int Divisions { get; set; }

        /// <summary>Value step between two labelled marks.</summary>
        public int MajorInterval { get; set; }

        /// <summary>The middle mark of an even division is the thickness divided by this.</summary>
        public int MiddleMarkFactor { get; set; }

        public bool MouseTrackingOn { get; set; }

        public EnumOrientation Orientation { get; set; }

        public EnumRulerAlignment RulerAlignment { get; set; }

        /// <summary>Pixels per major interval.</summary>
        public float RulerScale { get; set; }

        /// <summary>Kept for the host's settings; see ActualSize.</summary>
        public EnumScaleMode ScaleMode { get; set; }

        public float StartValue { get; set; }

        /// <summary>On a vertical ruler, labels are turned to read bottom to top.</summary>
        public bool VerticalNumbers { get; set; }

        public bool Visible { get; set; }

        public float ZoomFactor { get; set; }

        public Point Location { get; set; }

        public Size Size { get; set; }

        public int Height
        {
            get => Size.Height;
            set => Size = new Size(Size.Width, value);
        }

        public int Width
        {
            get => Size.Width;
            set => Size = new Size(value, Size.Height);
        }

        private bool IsHorizontal => Orientation == EnumOrientation.OrHorizontal;

        public void SetControl(ISolarTargetControl controlToSet)
        {
            _control = controlToSet;
        }

        /// <summary>
        /// The position is along the ruler's axis, in the same coordinates as Location.
        /// </summary>
        public void ChangeMousePosition(float position)
        {
            _mousePosition = position;
        }

        public void DrawControl(Graphics graphics)
        {
            if (!Visible || Size.Width <= 0 || Size.Height <= 0)
            {
                return;
            }

            Rectangle bounds = new Rectangle(Location, Size);
            graphics.FillRectangle(Brushes.White, bounds);
            graphics.DrawRectangle(Pens.Black, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);

            float length = IsHorizontal ? bounds.Width : bounds.Height;
            float thickness = IsHorizontal ? bounds.Height : bounds.Width;
            float start = IsHorizontal ? bounds.X : bounds.Y;
            float pixelsPerMajor = RulerScale * ZoomFactor;
            int divisions = Math.Max(1, Divisions);
            Font font = (_control == null ? null : _control.Font) ?? SystemFonts.DefaultFont;

            if (pixelsPerMajor > 0.5F)
            {
                float pixelsPerDivision = pixelsPerMajor / divisions;
                // Minor marks closer than two pixels would only blur into a bar.
                bool drawMinor = pixelsPerDivision >= 2F;
                int count = (int)Math.Floor(length / pixelsPerDivision);
                for (int i = 0; i <= count; i++)
                {
                    float position = start + i * pixelsPerDivision;
                    bool major = i % divisions == 0;
                    if (!major && !drawMinor)
                    {
                        continue;
                    }

                    float markLength;
                    if (major)
                    {
                        markLength = thickness;
                    }
                    else if (divisions % 2 == 0 && i % divisions == divisions / 2)
                    {
                        markLength = thickness / Math.Max(1, MiddleMarkFactor);
                    }
                    else
                    {
                        markLength = thickness / Math.Max(1, DivisionMarkFactor);
                    }

                    DrawMark(graphics, Pens.Black, bounds, position, markLength);
                    if (major)
                    {
                        float value = StartValue + (i / divisions) * MajorInterval;
                        DrawLabel(graphics, font, bounds, position, value.ToString("0.##", CultureInfo.CurrentCulture));
                    }
                }
            }

            if (MouseTrackingOn && !float.IsNaN(_mousePosition) &&
                _mousePosition >= start && _mousePosition <= start + length)
            {
                DrawMark(graphics, Pens.Red, bounds, _mousePosition, thickness);
            }
        }

        /// <summary>
        /// Marks grow from the edge given by RulerAlignment, or sit centred across the ruler.
        /// </summary>
        private void DrawMark(Graphics graphics, Pen pen, Rectangle bounds, float position, float markLength)
        {
            float thickness = IsHorizontal ? bounds.Height : bounds.Width;
            float nearEdge = IsHorizontal ? bounds.Y : bounds.X;
            float from;
            switch (RulerAlignment)
            {
                case EnumRulerAlignment.RaTopOrLeft:
                    from = nearEdge;
                    break;
                case EnumRulerAlignment.RaMiddle:
                    from = nearEdge + (thickness - markLength) / 2F;
                    break;
                default:
                    from = nearEdge + thickness - markLength;
                    break;
            }

            if (IsHorizontal)
            {
                graphics.DrawLine(pen, position, from, position, from + markLength);
            }
            else
            {
                graphics.DrawLine(pen, from, position, from + markLength, position);
            }
        }

        private void DrawLabel(Graphics graphics, Font font, Rectangle bounds, float position, string text)
        {
            if (IsHorizontal)
            {
                graphics.DrawString(text, font, Brushes.Black, position + 2F, bounds.Y + 1F);
                return;
            }

            if (!VerticalNumbers)
            {
                graphics.DrawString(text, font, Brushes.Black, bounds.X + 1F, position + 2F);
                return;
            }

            // Turned a quarter to the left, so the text runs up the ruler just past the mark.
            SizeF size = graphics.MeasureString(text, font);
            var state = graphics.Save();
            graphics.TranslateTransform(bounds.X + 1F, position + 2F + size.Width);
            graphics.RotateTransform(-90F);
            graphics.DrawString(text, font, Brushes.Black, 0F, 0F);
            graphics.Restore(state);
        }
    }
}
