using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace BrinoTra.Types.Resources
{
    [GeneratedCode("xsd", "2.0.50727.42")]
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.brinotra.com/templateReference/1.0")]
    public class TemplateInfoType
    {
        private LatitudeType latitudeField;
        private HemisphereType hemisphereField;
        private PurposeType purposeField;

        public LatitudeType Latitude
        {
            get => latitudeField;
            set => latitudeField = value;
        }

        public HemisphereType Hemisphere
        {
            get => hemisphereField;
            set => hemisphereField = value;
        }

        public PurposeType Purpose
        {
            get => purposeField;
            set => purposeField = value;
        }
    }
}
