using System;
using System.Drawing;
using System.Xml.Serialization;

namespace BrinoTra.Types.Serialization
{
    /// <summary>
    /// Data to hold info for the rectilinear image or fisheye image. Only one of these images will be showing at
    /// any given time. If the user switches the image we need to maintain the data for the other one, so that it can be restored
    /// when the user switches back.
    /// </summary>
    [Serializable]
    [XmlType(TypeName = "RectilinearDataType",
        Namespace = "http://schemas.shadesurvey.example/templateReference/1.2")]
    public class RectilinearData : IDisposable, ICloneable
    {
        /// <summary>
        /// The _already disposed
        /// </summary>
        private bool _alreadyDisposed;

        /// <summary>
        /// The _saved fisheye rotation
        /// </summary>
        private double _savedFisheyeRotation;

        /// <summary>
        /// The _saved fisheye clipping rectangle
        /// </summary>
        private RectangleF _savedFisheyeClippingRectangle;

        /// <summary>
        /// The saved fisheye level <see cref="OffsetFactor" />
        /// </summary>
        private OffsetFactor _savedFisheyeLevelOffset;

        /// <summary>
        /// The saved fisheye compass <see cref="OffsetFactor" />
        /// </summary>
        private OffsetFactor _savedFisheyeCompassOffset;

        /// <summary>
        /// Gets or sets the fisheye Compass <see cref="OffsetFactor" />
        /// </summary>
        public OffsetFactor SavedFisheyeCompassOffset
        {
            get => _savedFisheyeCompassOffset;
            set => _savedFisheyeCompassOffset = value;
        }

        /// <summary>
        /// Gets or sets the fisheye Level <see cref="OffsetFactor" />
        /// </summary>
        public OffsetFactor SavedFisheyeLevelOffset
        {
            get => _savedFisheyeLevelOffset;
            set => _savedFisheyeLevelOffset = value;
        }

        /// <summary>
        /// Gets or sets the saved fisheye clipping rectangle.
        /// </summary>
        /// <value>The saved fisheye clipping rectangle.</value>
        public RectangleF SavedFisheyeClippingRectangle
        {
            get => _savedFisheyeClippingRectangle;
            set => _savedFisheyeClippingRectangle = value;
        }

        /// <summary>
        /// Gets or sets the saved fisheye image.
        /// </summary>
        /// <value>The saved fisheye image.</value>
        public ImageInfo SavedFisheyeImage { get; set; }
        
        /// <summary>
        /// Gets or sets the saved rectilinear image.
        /// </summary>
        /// <value>The saved rectilinear image.</value>
        public ImageInfo SavedRectilinearImage { get; set; }
        
        /// <summary>
        /// Gets or sets the saved Lanlevio image.
        /// </summary>
        /// <value>The saved Lanlevio image.</value>
        public ImageInfo SavedLanlevioImage { get; set; }

        /// <summary>
        /// Gets or sets the saved fisheye rotation.
        /// </summary>
        /// <value>The saved fisheye rotation.</value>
        public double SavedFisheyeRotation
        {
            get => _savedFisheyeRotation;
            set => _savedFisheyeRotation = value;
        }

        /// <summary>
        /// Clears the fisheye data (only the data that was populated when in fisheye mode; the rectilinear image is kept).
        /// </summary>
        public void ClearFisheyeData()
        {
            // Each image is set to null after Dispose, so a later Dispose call does not dispose it
            // a second time. The rectilinear image is left in place so that mode can be restored
            // when the user switches back.
            if (SavedFisheyeImage != null)
            {
                SavedFisheyeImage.Dispose();
                SavedFisheyeImage = null;
            }
            if (SavedLanlevioImage != null)
            {
                SavedLanlevioImage.Dispose();
                SavedLanlevioImage = null;
            }
            // These are the same values a new instance starts with: rotation 0, RectangleF.Empty
            // and no offsets.
            _savedFisheyeRotation = 0;
            _savedFisheyeClippingRectangle = RectangleF.Empty;
            _savedFisheyeLevelOffset = null;
            _savedFisheyeCompassOffset = null;
        }

        /// <summary>
        /// Clears the rectilinear data.
        /// </summary>
        public void ClearRectilinearData()
        {
            if (SavedRectilinearImage != null)
            {
                SavedRectilinearImage.Dispose();
            }

            // Set to null outside the check so the property ends null either way.
            SavedRectilinearImage = null;
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        public object Clone()
        {
            // Images and offsets go through their own Clone instead of sharing the reference,
            // because Dispose on either object disposes its images and would otherwise reach the
            // other's. RectangleF and double are value types and copy directly. The new object
            // starts with _alreadyDisposed false.
            var newObject = new RectilinearData
            {
                SavedFisheyeClippingRectangle = SavedFisheyeClippingRectangle, 
                SavedFisheyeImage = CloneImageInfo(SavedFisheyeImage),
                SavedLanlevioImage = CloneImageInfo(SavedLanlevioImage),
                SavedFisheyeRotation = SavedFisheyeRotation,
                SavedFisheyeLevelOffset = CloneOffsetFactor(SavedFisheyeLevelOffset),
                SavedFisheyeCompassOffset = CloneOffsetFactor(SavedFisheyeCompassOffset),
                SavedRectilinearImage = CloneImageInfo(SavedRectilinearImage)
            };

            return newObject;
        }

        /// <summary>
        /// Clones the <see cref="ImageInfo" />.
        /// </summary>
        /// <param name="imageInfo">The image information.</param>
        /// <returns>ImageInfo.</returns>
        private static ImageInfo CloneImageInfo(ImageInfo imageInfo)
        {
            // Null stays null, so a copy of an object with an empty image slot also has that slot
            // empty.
            if (imageInfo == null)
            {
                return null;
            }

            return (ImageInfo)imageInfo.Clone();
        }

        /// <summary>
        /// Clones the <see cref="OffsetFactor" />.
        /// </summary>
        /// <param name="offsetFactor">The offset factor.</param>
        /// <returns>OffsetFactor.</returns>
        private static OffsetFactor CloneOffsetFactor(OffsetFactor offsetFactor)
        {
            if (offsetFactor == null)
            {
                return null;
            }
            return (OffsetFactor) offsetFactor.Clone();
        }


        /// <summary>
        /// Finalizes an instance of the <see cref="RectilinearData" /> class.
        /// </summary>
        ~RectilinearData()
        {
            // Runs only if Dispose was never called, since Dispose suppresses finalization.
            Dispose(false);
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Suppressed after cleanup so the finalizer does not repeat it.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes of retained resources
        /// </summary>
        /// <param name="isDisposing">if set to <c>true</c> [is disposing].</param>
        private void Dispose(bool isDisposing)
        {
            // The guard makes repeated calls do nothing. Both paths release the same three images;
            // isDisposing is not consulted.
            if (_alreadyDisposed)
            {
                return;
            }

            if (SavedFisheyeImage != null)
            {
                SavedFisheyeImage.Dispose();
                SavedFisheyeImage = null;
            }
            if (SavedLanlevioImage != null)
            {
                SavedLanlevioImage.Dispose();
                SavedLanlevioImage = null;
            }
            if (SavedRectilinearImage != null)
            {
                SavedRectilinearImage.Dispose();
                SavedRectilinearImage = null;
            }
            // Set only after all three image slots are cleared.
            _alreadyDisposed = true;
        }
    }
}
