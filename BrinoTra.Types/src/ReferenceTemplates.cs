/*
 * Groups the sunpath and composite template references that TemplateCache stores and disposes.
 */
using BrinoTra.Types.Serialization;

namespace BrinoTra.Types
{
    public class ReferenceTemplates
    {
        public TemplateReference SunpathTemplate { get; set; }
        public TemplateReference CompositeTemplate { get; set; }
    }
}
