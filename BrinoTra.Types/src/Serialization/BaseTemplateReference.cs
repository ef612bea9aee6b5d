/*
 * Base for serializable template references. It holds a template image in an ImageInfo, a level
 * offset and a reference distance, and subclasses turn their data points into offsets from a level
 * position. XmlInclude names both subclasses so that the serializer can read either one through
 * this base. The ImageInfo is released once, whether Dispose is called directly or the finalizer
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml.Serialization;

namespace BrinoTra.Types.Serialization
{
    [Serializable]
    [XmlType(TypeName = XmlTypeNames.BaseTemplateReferenceType, Namespace = XmlTypeNames.SchemaUrl)]
    [XmlInclude(typeof(TemplateReference))]
    [XmlInclude(typeof(AngleEstimatorTemplateReference))]
    public abstract class BaseTemplateReference : IDisposable
    {
        protected BaseTemplateReference()
        {
        }

        protected ImageInfo _imageInfo;

        protected BaseTemplateReference(Image image)
        {
            if (_imageInfo != null)
            {
                _imageInfo.Dispose();
            }
            _imageInfo = new ImageInfo(image);
        }

        public OffsetFactor LevelOffset { get; set; }
        public int ReferenceDistance { get; set; }
        public ImageInfo ImageInfo
        {
            get { return _imageInfo; }
            set { _imageInfo = value; }
        }

        public abstract List<OffsetFactor> ConvertDataOffsets(PointF levelPosition, double referenceDistance);

        ~BaseTemplateReference()
        {
            Dispose(false);
        }

        private bool _alreadyDisposed;

        public void Dispose()
        {
            Dispose(true);
            // The finalizer is skipped because Dispose(true) has already released the ImageInfo.
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool isDisposing)
        {
            if (_alreadyDisposed)
            {
                return;
            }

            // The ImageInfo is disposed only on an explicit Dispose. When called from the
            // finalizer it is left alone, because it may already have been finalized itself.
            if (isDisposing &&
                _imageInfo != null)
            {
                _imageInfo.Dispose();
                _imageInfo = null;
            }

            _alreadyDisposed = true;
        }
    }
}
