namespace BrinoTra.Plugin.Types
{
    /// <summary>
    /// Namespaces for serialized classes.
    /// </summary>
    public class SerializationConstants
    {
        /// <summary>
        /// Template reference namespace version 1.0.
        /// </summary>
        public const string TemplateReferenceNamespace1_0 = "http://schemas.brinotra.com/templateReference/1.0";

        /// <summary>
        /// Template reference namespace for locations, PVDesigCharacteristics, InverterCharacteristics,
        /// and DerateSettings.
        /// </summary>
        public const string TemplateReferenceNamespace = "http://schemas.brinotra.com/templateReference/1.2";
    }
}
