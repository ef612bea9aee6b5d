using System;

namespace BrinoTra.Plugin.Attributes
{
    /// <summary>
    /// Plug in attribute for loaded plug ins.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class SPFAToolPlugInAttribute : Attribute
    {
        /// <summary>
        /// This may be null; no value is enforced.
        /// </summary>
        private readonly string m_description;

        /// <summary>
        /// Construct new instance.
        /// </summary>
        public SPFAToolPlugInAttribute(string description)
        {
            m_description = description;
        }

        /// <summary>
        /// Gets the name of a plug-in with this attribute.
        /// </summary>
        public string Description => m_description;
    }
}
