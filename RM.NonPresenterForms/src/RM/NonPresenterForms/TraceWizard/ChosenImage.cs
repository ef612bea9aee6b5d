/*
 * Holds its own copies of a chosen image and of an optional second image, together with their type
 * and name, and releases those copies when disposed. Dispose frees both copies once, while the
 * finalizer only marks the object as disposed.
 */
using System;
using System.Drawing;
using BrinoTra.Types.ImageProcessing;
namespace RM.NonPresenterForms.TraceWizard
{
    public class ChosenImage : IDisposable
    {
        /// <summary>
        /// Makes repeated Dispose calls do nothing.
        /// </summary>
        private bool _alreadyDisposed;
        private Image _image;
        private Image _lanlevioImage;
        private readonly ImageType _imageType;
        private readonly string _imageName;

        public ChosenImage( Image image, Image lanlevioImage, ImageType imageType, string imageName )
        {
            // Copies let the caller dispose its own images. image must not be null; lanlevioImage
            // may be.
            _image = (Image)image.Clone();
            _lanlevioImage = lanlevioImage == null ? null : (Image)lanlevioImage.Clone();
            _imageType = imageType;
            _imageName = imageName;
        }

        /// <summary>
        /// Returns the owned copy, which becomes null after Dispose.
        /// </summary>
        public Image Image
        {
            get { return _image; }
        }

        /// <summary>
        /// Null when none was given, or after Dispose.
        /// </summary>
        public Image LanlevioImage
        {
            get { return _lanlevioImage; }
        }

        public ImageType ImageType
        {
            get { return _imageType; }
        }

        public string ImageName
        {
            get { return _imageName; }
        }

        ~ChosenImage()
        {
            // Passing false leaves the images alone, because during finalization they may already
            // have been finalized.
            Dispose( false );
        }

        public void Dispose()
        {
            Dispose( true );
            // The finalizer has nothing left to do once the images are freed.
            GC.SuppressFinalize( this );
        }

        private void Dispose( bool isDisposing )
        {
            if( _alreadyDisposed )
                return;
            if( isDisposing )
            {
                if( _image != null )
                {
                    _image.Dispose();
                    _image = null;
                }
                if( _lanlevioImage != null )
                {
                    _lanlevioImage.Dispose();
                    _lanlevioImage = null;
                }
            }
            // Set on both paths so that any later call returns at once.
            _alreadyDisposed = true;
        }
    }
}
