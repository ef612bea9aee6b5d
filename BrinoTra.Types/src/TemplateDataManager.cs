/*
 * Loads angle-estimator template references from XML files embedded in this assembly, one per
 * hemisphere, and keeps each one after its first load.
 */
using BrinoTra.Plugin.Types;
using BrinoTra.Types.Serialization;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

namespace BrinoTra.Types
{
    public static class TemplateDataManager
    {
        /// <summary>
        /// Full manifest names, namespace included. The northern hemisphere uses the south-facing
        /// file and the southern hemisphere uses the north-facing one.
        /// </summary>
        private const string AngleEstimatorSouthFacingResourceName = "BrinoTra.Types.Resources.AngleEstimator.xml";
        private const string AngleEstimatorNorthFacingResourceName = "BrinoTra.Types.Resources.AngleEstimatorNorthFacing.xml";
        
        private static AngleEstimatorTemplateReference northernReference;
        private static AngleEstimatorTemplateReference southernReference;

        /// <summary>
        /// The first request for a hemisphere deserializes its resource, and later requests return
        /// that same instance. Any other Hemisphere value returns null and loads nothing.
        /// </summary>
        public static AngleEstimatorTemplateReference GetAngleEstimatorTemplateReference(Hemisphere hemisphere)
        {
            switch (hemisphere)
            {
                case Hemisphere.Northern:
                    if (northernReference == null)
                        northernReference = GetReference(AngleEstimatorSouthFacingResourceName);

                    return northernReference;

                case Hemisphere.Southern:
                    if (southernReference == null)
                        southernReference = GetReference(AngleEstimatorNorthFacingResourceName);

                    return southernReference;

                default:
                    return null;
            }
        }

        /// <summary>
        /// Reads the named embedded resource with XmlSerializer, and the using block closes the
        /// stream after deserializing.
        /// </summary>
        private static AngleEstimatorTemplateReference GetReference(string resourceName)
        {
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
            {
                // ReSharper disable once AssignNullToNotNullAttribute
                XmlSerializer s = new XmlSerializer(typeof(AngleEstimatorTemplateReference));
                // ReSharper disable once PossibleNullReferenceException
                return ((AngleEstimatorTemplateReference)s.Deserialize(stream));
            }
        }
    }
}
