using BrinoTra.Types.ImageProcessing;
using System;
using System.Drawing;

namespace BrinoTra.Types
{
    /// <summary>
    /// Holds the small amount of information we want to save after "Use Sunpath",
    /// so that we don't have to save (and encrypt) the whole RawImageData
    /// </summary>
    public class ReferenceImageData : IDisposable
    {
        /// <summary>
        /// Only the composite image is owned and disposed here; the other fields are plain values
        /// or shared references.
        /// </summary>
        private readonly PointF traceImageLevelPoint;
        private readonly double traceImageReferenceDistance;
        private Image compositeImage;
        /// <summary>
        /// The caller's array is stored as-is, so later changes to it show through RegionPoints.
        /// </summary>
        private readonly PointF[] regionPoints;
        private bool isDisposed;

        public ReferenceImageData(PointF traceImageLevelPoint, double traceImageReferenceDistance, Image compositeImage, PointF[] regionPoints, ImageType imageType)
        {
            this.traceImageLevelPoint = traceImageLevelPoint;
            this.traceImageReferenceDistance = traceImageReferenceDistance;
            // This instance takes ownership of the image and disposes it in Dispose.
            this.compositeImage = compositeImage;
            this.regionPoints = regionPoints;
            ImageType = imageType;
        }

        public PointF[] RegionPoints
        {
            get { return regionPoints; }
        }

        public Image CompositeImage
        {
            // Returns null once the instance has been disposed.
            get { return compositeImage; }
        }


        public PointF TraceImageLevelPoint
        {
            get { return traceImageLevelPoint; }
        }

        public double TraceImageReferenceDistance
        {
            get { return traceImageReferenceDistance; }
        }

        /// <summary>
        /// Unlike the other members, the image type can be changed after construction.
        /// </summary>
        public ImageType ImageType { get; set; }

        public void Dispose()
        {
            Dispose(true);
        }

        // ReSharper disable once UnusedParameter.Local
        // ReSharper disable once RedundantAssignment
        private void Dispose(bool isDisposing)
        {
            // Repeated calls do nothing, so Dispose may be called more than once.
            if (isDisposed)
                return;

            if (isDisposing)
            {
                // Free managed ressources here (typically other IDisposable members)
                if (compositeImage != null)
                {
                    compositeImage.Dispose();
                    compositeImage = null;
                }
            }

            isDisposed = true;
        }

        ~ReferenceImageData()
        {
            Dispose(false);
            GC.SuppressFinalize(this);
        }
    }
}
