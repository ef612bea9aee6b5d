using System;
using System.Drawing;
using System.Xml.Serialization;

namespace BrinoTra.Plugin.Types
{
    /// <summary>
    /// Panel rectangle carrying a guid that keeps its identity across copies.
    /// </summary>
    [Serializable]
    public class PanelLocation : ICloneable
    {
        public PanelLocation() { }

        public PanelLocation(RectangleF panel)
        {
            Panel = panel;
            // Only this constructor assigns a guid; the parameterless one leaves it empty for
            // deserialization to fill.
            PanelGuid = Guid.NewGuid();
        }

        /// <summary>
        /// A unique guid that stays with this panel (for instance, so a panel clone won't be put into OtherPanels).
        /// </summary>
        public System.Guid PanelGuid { get; set; }

        public RectangleF Panel { get; set; }

        [XmlIgnore]
        public bool Selected { get; set; }

        public object Clone()
        {
            // The shallow copy keeps PanelGuid and the Selected flag.
            return MemberwiseClone();
        }
    }
}
