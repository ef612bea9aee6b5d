/*
 * Adapts an ILocationPlugin to the plugin base: each interface member forwards to the wrapped
 * plugin through the base class's ProtectedExecute, labelled with the member's name.
 */
using System.Windows.Forms;
using DevExpress.XtraEditors;
using BrinoTra.Plugin.Interfaces;
using BrinoTra.Plugin.Types;

namespace BrinoTra.Types
{
    public class SPFALocationPlugin : SPFAPluginBase, ILocationPlugin
    {
        public SPFALocationPlugin(ILocationPlugin tool) : base(tool)
        {
        }

        private ILocationPlugin Plugin
        {
            // The as cast yields null when BasePlugin is not an ILocationPlugin.
            get { return (BasePlugin as ILocationPlugin); }
        }

        public CodedLocation GetCodedLocation(string code)
        {
            return ProtectedExecute("GetCodedLocation",
                delegate { return Plugin.GetCodedLocation(code); });
        }

        public string LocationCode
        {
            get { return ProtectedExecute("LocationCode(Get)", delegate { return Plugin.LocationCode; }); }
            // The assignment expression yields value, fitting the value-returning delegate form.
            set { ProtectedExecute("LocationCode(Set)", delegate { return Plugin.LocationCode = value; }); }
        }

        public string GetLocationName
        {
            // Reads the wrapped plugin's GetPluginName, not a location-specific member.
            get { return ProtectedExecute("GetLocationName", delegate { return Plugin.GetPluginName; }); }
        }

        public PanelControl GetLocationPanel(LocationUpdateDelegate locationUpdateDelegate)
        {
            return ProtectedExecute("GetLocationPanel",
                delegate { return Plugin.GetLocationPanel(locationUpdateDelegate); });
        }

        public Control LocationControl
        {
            get { return ProtectedExecute("LocationControl", delegate { return Plugin.LocationControl; }); }
        }
    }
}
