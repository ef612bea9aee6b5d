using System;
using System.Xml.Serialization;

namespace BrinoTra.Types.Serialization
{
    /// <summary>
    /// The kind of report a design is made for ("PV" or "CSI"), saved with the design by its invariant name.
    /// </summary>
    [Serializable]
    [XmlType(TypeName = "ReportType", Namespace = XmlTypeNames.SchemaUrl)]
    public class ReportType
    {
        public ReportType()
        {
        }

        public ReportType(string invariantTypeName)
        {
            InvariantTypeName = invariantTypeName;
        }

        public string InvariantTypeName { get; set; }

        /// <summary>
        /// The name shown to the user; the program has one language, so it is the invariant name.
        /// </summary>
        [XmlIgnore]
        public string LocalizedTypeName => InvariantTypeName;
    }
}
