/*
 * Shade areas for deciduous trees, each one a list of shade points, plus editing state such as the
 * area being drawn and the current selection. XmlSerializer writes only Areas and AllAreas,
 * because the selection and input state are marked XmlIgnore. Clone makes a deep copy by writing
 * the object to memory with DataContractSerializer and reading it back.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace BrinoTra.Types.Serialization
{
    /// <summary>
    /// Multi point deciduous shades
    /// </summary>
    [Serializable]
    [XmlType(TypeName = XmlTypeNames.DeciduousShadeAreas, Namespace = XmlTypeNames.SchemaUrl)]
    public class DeciduousShadeAreas : ICloneable
    {
        public DeciduousShadeAreas()
        {
            Areas = new List<List<ShadeDataPoint>>();
            InputArea = new List<ShadeDataPoint>();
            // -1 means nothing is selected; Clear restores these same values.
            SelectedInputAreaIndex = -1;
            SelectedArea = -1;
        }

        public object Clone()
        {
            DeciduousShadeAreas clone;
            var serializer = new DataContractSerializer(typeof(DeciduousShadeAreas));
            using (var stream = new MemoryStream())
            {
                serializer.WriteObject(stream, this);
                // The stream is rewound so that ReadObject starts at the data just written.
                stream.Seek(0, SeekOrigin.Begin);
                clone = (DeciduousShadeAreas) serializer.ReadObject(stream);
            }

            return clone;
        }
        public List<List<ShadeDataPoint>> Areas { get; set; }

        public List<List<OffsetFactor>> AllAreas { get; set; }

        [XmlIgnore]
        public int SelectedInputAreaIndex { get; set; }

        [XmlIgnore]
        public int SelectedArea { get; set; }

        [XmlIgnore]
        public bool ClosedArea { get; set; }

        [XmlIgnore]
        public List<ShadeDataPoint> InputArea { get; set; }

        [XmlIgnore]
        public bool InputFocus { get; set; }

        public void Clear()
        {
            // Clear leaves AllAreas as it is.
            Areas.Clear();
            InputArea.Clear();
            SelectedArea = -1;
            SelectedInputAreaIndex = -1;
            InputFocus = false;
            ClosedArea = false;
        }
    }
}
