using System.Xml.Serialization;

namespace BrinoTra.Types.Serialization
{
    /// <summary>
    /// Abstract class for storing data needed for rebuilding a view
    /// </summary>
    public abstract class BaseSaveData
    {
        /// <summary>
        /// Each derived view decides for itself what counts as using the given survey key.
        /// </summary>
        public abstract bool IsSurveyUsed(string key);
    }
}
