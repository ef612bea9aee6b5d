using System;
using OpenCvSharp;

namespace BrinoTra.Controls
{
    /// <summary>
    /// Class to gather statistics on a slice of image data
    /// </summary>
    public class ImageSliceStats
    {
        /// <summary>
        /// Plain integer fields with no checks, so any value, including negative ones, can be
        /// stored and callers must keep them consistent.
        /// </summary>
        public int Mean;
        public int StandardDev;
        /// <summary>
        /// Holds an absolute delta, so its sign is lost and no direction can be read back from it.
        /// </summary>
        public int DeltaAbs;

        //! Color intensity of run on left >0 valid image, <0 color changed to unvalid, 0 photocopied or undefined
        public int ColorRunLeft;
        //! Index of start of run
        public int ColorRunStartIndex;
        //! Contiguous width of run of the same direction
        public int ColorRunSize;
        //! Number of points until next edge of same color (and same direction)
        public int ColorNextEdgeIndex;
        //! Number of points since previous edge (of any color)
        public int ColorPrevEdgeIndex;
        //! True if this slice goes the full row of the image
        public bool IsColorFullWidth;
    }
}
