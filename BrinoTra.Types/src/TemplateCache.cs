/*
 * Keeps one set of reference templates in static fields, keyed by the image type, location and
 * tilt settings it was made for. SaveTemplate replaces the set and its key, GetTemplate returns
 * the set only when every key value matches the caller's, and Clear disposes both templates and
 * empties the cache.
 */
using BrinoTra.Plugin.Types;
using BrinoTra.Types.ImageProcessing;
using BrinoTra.Types.Serialization;
using System;

namespace BrinoTra.Types
{
    public static class TemplateCache
    {
        /// <summary>
        /// The key stored with the cached templates; GetTemplate compares each of these against its
        /// arguments.
        /// </summary>
        private static ImageType _imageType;
        private static ReferenceTemplates _templateCache;
        private static double _latitude;
        private static double _longitude;
        private static TiltMode _tiltMode;
        private static WellKnownTiltUse _wellKnownTiltUse;
        private static double _tiltAngle;
        private static double _azimuth;

        /// <summary>
        /// Overwrites the previous set and key without disposing the old templates; only Clear
        /// disposes them.
        /// </summary>
        public static void SaveTemplate(ImageType imageType, ReferenceTemplates referenceTemplates, ExactLocation location, TiltMode tiltMode, WellKnownTiltUse wellKnownTiltUse, double tiltAngle, double surfaceAzimuth)
        {
            _imageType = imageType;
            _templateCache = referenceTemplates;
            _latitude = location.Latitude;
            _longitude = location.Longitude;
            _tiltMode = tiltMode;
            _wellKnownTiltUse = wellKnownTiltUse;
            _tiltAngle = tiltAngle;
            _azimuth = surfaceAzimuth;
        }

        internal static ReferenceTemplates GetTemplate(ImageType imageType, ExactLocation location, TiltMode tiltMode, WellKnownTiltUse wellKnownTiltUse, double tiltAngle, double surfaceAzimuth)
        {
            // Null before any SaveTemplate call and after Clear, so there is a miss until the next
            // save.
            if (_templateCache == null)
                return null;

            if (_imageType != imageType)
                return null;

            // Doubles match within 1e-8: a stored latitude of 40.0 and a query of 40.000000005
            // differ by 5e-9, which is a hit; 40.0001 is a miss.
            if (Math.Abs(location.Latitude - _latitude) > 0.00000001)
                return null;

            if (Math.Abs(location.Longitude - _longitude) > 0.00000001)
                return null;

            if (tiltMode != _tiltMode)
                return null;

            if (wellKnownTiltUse != _wellKnownTiltUse)
                return null;

            if (Math.Abs(tiltAngle - _tiltAngle) > 0.00000001)
                return null;

            if (Math.Abs(surfaceAzimuth - _azimuth) > 0.00000001)
                return null;

            return _templateCache;
        }

        /// <summary>
        /// Disposes each template that is present, then drops the set, so later GetTemplate calls
        /// return null.
        /// </summary>
        public static void Clear()
        {
            if (_templateCache != null)
            {
                if (_templateCache.SunpathTemplate != null)
                    _templateCache.SunpathTemplate.Dispose();

                if (_templateCache.CompositeTemplate != null)
                    _templateCache.CompositeTemplate.Dispose();

                _templateCache = null;
            }
        }
    }
}
