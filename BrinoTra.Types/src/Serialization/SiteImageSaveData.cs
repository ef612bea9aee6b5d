using System;
using System.Drawing;
using System.Xml.Serialization;

namespace BrinoTra.Types.Serialization
{
    /// <summary>
    /// A design's site photo and the overlay warped onto it, saved with the design.
    /// </summary>
    [Serializable]
    [XmlType(TypeName = "SiteImageSaveData", Namespace = XmlTypeNames.SchemaUrl)]
    public class SiteImageSaveData : ICloneable
    {
        /// <summary>
        /// Ratios of 1 leave the overlay undistorted.
        /// </summary>
        public SiteImageSaveData()
        {
            WidthStartRatio = 1;
            WidthEndRatio = 1;
            HeightStartRatio = 1;
            HeightEndRatio = 1;
        }

        public ImageInfo SiteImage { get; set; }

        public ImageInfo OverlayImage { get; set; }

        /// <summary>
        /// The overlay's corners in site image pixels: top left, top right, bottom left, bottom
        /// right.
        /// </summary>
        public PointF[] OverlayUnscaledLocation { get; set; }

        /// <summary>
        /// The part of the site image shown, which is all of it; empty while there is no site
        /// image.
        /// </summary>
        public RectangleF SiteImageRectangle
        {
            get
            {
                var image = SiteImage?.GetImage();
                return image == null ? RectangleF.Empty : new RectangleF(0, 0, image.Width, image.Height);
            }
        }

        public double WidthStartRatio { get; set; }

        public double WidthEndRatio { get; set; }

        public double HeightStartRatio { get; set; }

        public double HeightEndRatio { get; set; }

        /// <summary>
        /// Deep copy: the images and the corner array are the clone's own.
        /// </summary>
        public object Clone()
        {
            var clone = (SiteImageSaveData)MemberwiseClone();
            clone.SiteImage = (ImageInfo)SiteImage?.Clone();
            clone.OverlayImage = (ImageInfo)OverlayImage?.Clone();
            clone.OverlayUnscaledLocation = (PointF[])OverlayUnscaledLocation?.Clone();
            return clone;
        }
    }
}
