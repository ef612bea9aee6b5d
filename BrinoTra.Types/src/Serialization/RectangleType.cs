/*
 * A serializable rectangle with double position and size that converts to and from RectangleF;
 * Right and Bottom are derived from position plus size.
 */
using System;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;

namespace BrinoTra.Types.Serialization
{
    [Serializable, SuppressMessage("Microsoft.Usage", "CA2235:MarkAllNonSerializableFields")]

        [ XmlTypeAttribute(Namespace = XmlTypeNames.SchemaUrl)]
    public class RectangleType : ICloneable
    {
        public RectangleType()
        {
        }

        public RectangleType(RectangleF rectangle)
        {
            X = rectangle.X;
            Y = rectangle.Y;
            Width = rectangle.Width;
            Height = rectangle.Height;
        }

        public void Clear()
        {
            X = 0;
            Y = 0;
            Width = 0;
            Height = 0;
        }

        [XmlIgnore]
        public double Right
        {
            // Setting Right keeps X and changes Width. Example: X 10 and Right 25 give Width 15.
            // Bottom works the same way with Y and Height.
            get => X + Width;
            set => Width = value - X;
        }

        [XmlIgnore]
        public double Bottom
        {
            get => Y + Height;
            set => Height = value - Y;
        }

        public RectangleF ToRectangleF()
        {
            return new RectangleF((float)X, (float)Y, (float)Width, (float)Height);
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }

        public object Clone()
        {
            // The clone passes through RectangleF, so its values are narrowed to float precision.
            return new RectangleType(ToRectangleF());
        }
    }
}
