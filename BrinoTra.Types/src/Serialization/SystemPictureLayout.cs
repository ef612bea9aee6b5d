using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;

namespace BrinoTra.Types.Serialization
{
    [Serializable, XmlType(TypeName = "SystemPictureLayout", Namespace = "http://schemas.product.example/templateReference/1.2")]
    public class SystemPictureLayout : BaseSaveData, ICloneable, IDisposable
    {
        #region Static data

        private bool _alreadyDisposed;

        /// <summary>
        /// We'd like a panel image to show as a default if nothing is specified
        /// </summary>
        private static Image _genericPanelImage;

        #endregion

        public ImageInfo UserLayoutImage { get; set; }

        public ImageInfo CompositeLayoutImage { get; set; }

        /// <summary>
        /// Recording the positions to record various user created data points on this layout
        /// </summary>
        private readonly SerialDictionary<string, OffsetFactor> _layoutDataPoints = new SerialDictionary<string, OffsetFactor>();

        public SerialDictionary<string, OffsetFactor> LayoutDataPoints
        {
            get { return _layoutDataPoints; }
            set
            {
                _layoutDataPoints.Clear();
                foreach (KeyValuePair<string,OffsetFactor> pair in value)
                {
                    // Each point is cloned, so this layout never shares OffsetFactor instances
                    // with the source dictionary. A null value throws only after the existing
                    // points have been cleared.
                    _layoutDataPoints.Add(pair.Key, (OffsetFactor) pair.Value.Clone());
                }
            }
        }

        public override bool IsSurveyUsed(string key)
        {
            foreach (KeyValuePair<string, OffsetFactor> pair in _layoutDataPoints)
            {
                // Keys match case-sensitively and ordinally, so "A1" and "a1" are different
                // points.
                if (pair.Key.Equals(key))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Get a panel image to use when none is specified for whatever reason
        /// </summary>
        /// <returns></returns>
        public static Image GetGenericPanelImage()
        {
            // The image is built once and cached. Every caller gets the same instance, and Dispose
            // never releases it.
            if (_genericPanelImage == null)
            {
                Image originalImage = GeneralHelpers.GetImage(typeof (SystemPictureLayout).Assembly, "GenericPanel1.jpg");

                using (Font font = new Font("Ariel", 24))
                {
                    // The label is drawn straight onto the loaded image, so the cached image
                    // already carries the text.
                    using (Graphics graphics = Graphics.FromImage(originalImage))
                    {
                        String text = Resources.TextMessages.PanelArray;
                        SizeF fontSize = graphics.MeasureString(text, font);

                        // Centres the label horizontally, whatever the image width.
                        float x = (originalImage.Width - fontSize.Width)/2;
                        // The bottom of the label sits 7 pixels above y = 311. For example, a
                        // label 37 pixels high gives y = 311 - 37 - 7 = 267.
                        float y = 576 - 265 - fontSize.Height - 7;

                        graphics.DrawString(text, font, Brushes.Black, x, y);
                    }
                }

                _genericPanelImage = originalImage;
            }

            return _genericPanelImage;
        }

        public object Clone()
        {
            SystemPictureLayout layout = new SystemPictureLayout();
            if (UserLayoutImage != null)
            {
                layout.UserLayoutImage = (ImageInfo) UserLayoutImage.Clone();
            }

            if (CompositeLayoutImage != null)
            {
                layout.CompositeLayoutImage = (ImageInfo)CompositeLayoutImage.Clone();
            }

            // This assignment goes through the setter, which clones every point, so the copy's
            // data points are independent of this layout's.
            layout.LayoutDataPoints = LayoutDataPoints;

            return layout;
        }

        #region Disposal

        ~SystemPictureLayout()
        {
            // Finalizer calls Dispose(false)
            Dispose(false);
        }

        // implement IDisposable.
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public bool AlreadyDisposed
        {
            get { return _alreadyDisposed; }
        }

        // Dispose(bool disposing) executes in two distinct scenarios.
        // If disposing equals true, the method has been called directly
        // or indirectly by a user's code. Managed and unmanaged resources
        // can be disposed.
        // If disposing equals false, the method has been called by the
        // runtime from inside the finalizer and you should not reference
        // other objects. Only unmanaged resources can be disposed.
        private void Dispose(bool isDisposing)
        {
            // Check to see if Dispose has already been called.
            if (_alreadyDisposed)
                return;

            // If disposing equals true, dispose all managed
            // and unmanaged resources.
            if (isDisposing)
            {
                // The images are released only on the explicit Dispose path. They are set to null,
                // so a later Clone copies no image.
                if (UserLayoutImage != null)
                {
                    UserLayoutImage.Dispose();
                    UserLayoutImage = null;
                }
                if (CompositeLayoutImage != null)
                {
                    CompositeLayoutImage.Dispose();
                    CompositeLayoutImage = null;
                }
            }

            // Note that this is not thread safe.
            // Another thread could start disposing the object
            // after the managed resources are disposed,
            // but before the disposed flag is set to true.
            // If thread safety is necessary, it must be
            // implemented by the client.

            _alreadyDisposed = true;
        }

        #endregion
    }
}
