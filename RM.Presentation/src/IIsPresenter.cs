/*
 * Declares LocationListBoxEntries, a mutable struct pairing a display string with a panel and
 * plugin, and the NavBarControl enum.
 */
using BrinoTra.Plugin.Types;
using DevExpress.XtraEditors;

namespace RM.Presentation
{
    public struct LocationListBoxEntries
    {
        public string EntryString;
        public PanelControl Panel;
        public BrinoTra.Types.SPFALocationPlugin Plugin;
    }

    public enum NavBarControl
    {
        RoofProperties, PlaneOrientation, Shading, EquipmentNoTarget, ArrayModules, Inverter, Derate, SiteImage
    }
}
