/*
 * Pairs each ModuleType member with a same-named coefficient constant; the two are linked only by
 * name.
 */
namespace BrinoTra.Plugin.Types
{
    public static class ModuleTypeCoefficient
    {
        /// <summary>
        /// All three coefficients are negative, and ThinFilm's is the smallest in magnitude.
        /// </summary>
        public const double Standard = -0.0047;
        public const double Premium  = -0.0035;
        public const double ThinFilm = -0.0020;
    }

    /// <summary>
    /// Type of solar module.
    /// </summary>
    [System.Serializable]
    [System.Xml.Serialization.XmlType(TypeName = "ModuleType", Namespace="http://schemas.brinotra.example/templateReference/1.2")]
    public enum ModuleType
    {
        /// <summary>
        /// Standard is 0, so it is the default ModuleType.
        /// </summary>
        Standard,
        Premium,
        ThinFilm
    }
}
