/*
 * A serializable value holding one setback distance per side; Greatest reports the largest and is
 * left out of XML serialization.
 */
using System;
using System.Xml.Serialization;

namespace BrinoTra.Controls
{
    [Serializable]
    public struct RoofSetbacks
    {
        public RoofSetbacks(float top, float right, float bottom, float left)
            : this()
        {
            Top = top;
            Right = right;
            Bottom = bottom;
            Left = left;
        }

        public float Top { get; set; }
        public float Right { get; set; }
        public float Bottom { get; set; }
        public float Left { get; set; }

        [XmlIgnore]
        public float Greatest
        {
            get
            {
                // Starting from 0 means negative setbacks never win, e.g. (1, 3, 2, -4) gives 3
                // and all-negative values give 0.
                float retVal = 0;
                retVal = Math.Max(Top, retVal);
                retVal = Math.Max(Right, retVal);
                retVal = Math.Max(Bottom, retVal);
                retVal = Math.Max(Left, retVal);

                return retVal;
            }
        }
    }
}
