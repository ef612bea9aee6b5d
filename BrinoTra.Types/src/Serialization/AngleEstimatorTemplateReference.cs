/*
 * Holds a template image and its angle-estimator data points, and turns those points into offsets
 * measured from a given level position. The first GetDataPoint call builds a lookup table from
 * AngleEstimatorDataPoints, and later calls reuse that table, so the array must be filled before
 * the first lookup. ConvertDataOffsets passes each point through ConvertDataOffset. That method
 * returns level-relative points as they are and rebuilds the others from their fisheye point.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml.Serialization;

namespace BrinoTra.Types.Serialization
{
    [Serializable]
    [XmlType(TypeName = XmlTypeNames.AngleEstimatorTemplateReferenceType, Namespace = XmlTypeNames.SchemaUrl)]
    public class AngleEstimatorTemplateReference : BaseTemplateReference
    {
        /// <summary>
        /// Cache keyed by the packed angle pair. It is filled only once, so later changes to
        /// AngleEstimatorDataPoints are not seen by GetDataPoint.
        /// </summary>
        private Dictionary<long, AngleEstimatorDataOffset> dataOffsetDict;
        public AngleEstimatorTemplateReference()
        {
        }

        public AngleEstimatorTemplateReference(Image image) : base(image)
        {
        }

        [XmlArrayItem("AngleEstimatorDataPoint", IsNullable = false)]
        public AngleEstimatorDataOffset[] AngleEstimatorDataPoints { get; set; }

        public AngleEstimatorDataOffset GetDataPoint(int azimuthAngle, int altitudeAngle)
        {
            long hash;
            if (dataOffsetDict == null)
            {
                AngleEstimatorDataOffset dataPt;
                // ReSharper disable RedundantNameQualifier
                dataOffsetDict = new System.Collections.Generic.Dictionary<long, AngleEstimatorDataOffset>();
                // ReSharper restore RedundantNameQualifier
                for (var i = 0; i < AngleEstimatorDataPoints.Length; i++)
                {
                    dataPt = this.AngleEstimatorDataPoints[i];
                    // The key puts azimuth above the low seven bits and altitude in them. Example:
                    // azimuth 3, altitude 45 gives 3*128 + 45 = 429. Keys stay distinct while
                    // altitude is within 0 to 127, and Add throws if two points share a key.
                    hash = (((long)dataPt.AzimuthAngle) << 7) | (long)dataPt.AltitudeAngle;
                    dataOffsetDict.Add(hash, dataPt);
                }
            }
            hash = (((long)azimuthAngle) << 7) | (long)altitudeAngle;
            AngleEstimatorDataOffset result;
            if (dataOffsetDict.TryGetValue(hash, out result))
            {
                return result;
            }

            // Null when no stored point has this angle pair.
            return null;
        }

        public AngleEstimatorDataOffset ConvertDataOffset(AngleEstimatorDataOffset dataOffset, PointF levelPosition,
            double referenceDistance)
        {
            // Points already relative to the level need no conversion, and the same instance is
            // returned.
            if (dataOffset.Offset.OffsetReference == OffsetReference.Level)
            {
                return dataOffset;
            }

            // Treat the level position as "origin" for the fisheye-image
            PointF fishEyePoint = dataOffset.Offset.FisheyePoint(GeneralHelpers.OriginF,
                this.ImageInfo.GetImage().Height);

            OffsetFactor resultOffset = new OffsetFactor(levelPosition, fishEyePoint, referenceDistance);

            // A new point carries the same angles with the recomputed offset, and the input point
            // is left unchanged.
            return new AngleEstimatorDataOffset(dataOffset.AzimuthAngle, dataOffset.AltitudeAngle, resultOffset);
        }

        public override List<OffsetFactor> ConvertDataOffsets(PointF levelPosition, double referenceDistance)
        {
            OffsetFactor resultOffset;
            var result = new List<OffsetFactor>();

            // The result has one offset per data point, in array order.
            foreach (var dataOffset in AngleEstimatorDataPoints)
            {
                //Treat the level position as "origin" for the fisheye-image
                resultOffset = ConvertDataOffset(dataOffset, levelPosition, referenceDistance).Offset;

                result.Add(resultOffset);
            }

            return result;
        }
    }
}
