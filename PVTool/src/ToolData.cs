using System;
using BrinoTra.Plugin.Interfaces;
using BrinoTra.Plugin.Types;

namespace PVTool
{
    /// <summary>
    /// This class will handle the storage of generic PV Tool data. The inverter and panel information are
    /// included in every design. The information was typically placed in the tool specific data for all designs to read.
    /// With the new injection of PV Tool into CSI, each design could have a different inverter and panel. For this reason,
    /// the tool specific data should store panels and inverters for individual designs.
    /// </summary>
    [Serializable]
    public class ToolData
    {
        /// <summary>
        /// Null until a PV or CSI report has finished loading.
        /// </summary>
        public PanelCharacteristics PanelCharacteristics { get; set; }

        public InverterCharacteristics InverterCharacteristics { get; set; }
    }
}
