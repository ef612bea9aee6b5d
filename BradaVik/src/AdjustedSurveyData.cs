/*
 * Holds one adjusted survey: an image, its location and a base name, with the image and the key
 * left out of XML serialization. Clone makes a shallow member copy, then gives the copy its own
 * cloned image, so each object can dispose its image on its own.
 */
using System;
using System.Drawing;
using System.Xml.Serialization;

namespace BradaVik
{
    [Serializable]
    public class AdjustedSurveyData : IDisposable, ICloneable
    {
        [XmlIgnore]
        public RoofImage RoofImage { get; set; }
        public PointF Location { get; set; }
        public string BaseName { get; set; }
        [XmlIgnore]
        public string Key { get; set; }

        #region constructors & destructor

        ~AdjustedSurveyData()
        {
            this.Dispose(false);
        }

        #endregion

        #region ICloneable member

        public object Clone()
        {
            var newData = (AdjustedSurveyData)this.MemberwiseClone();
            // The null-conditional leaves RoofImage null in the copy when the source has none,
            // instead of throwing.
            newData.RoofImage = (RoofImage)this.RoofImage?.Clone();
            return newData;
        }

        #endregion

        #region public Methods

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region private Members

        /// <summary>
        /// The flag makes repeat calls do nothing. The image is released only on explicit Dispose,
        /// not from the finalizer.
        /// </summary>
        private void Dispose(bool isDisposing)
        {
            if (this._alreadyDisposed)
                return;

            if (isDisposing)
                if (this.RoofImage != null)
                {
                    this.RoofImage.Dispose();
                    this.RoofImage = null;
                }

            this._alreadyDisposed = true;
        }

        private bool _alreadyDisposed = false;

        #endregion
    }
}
