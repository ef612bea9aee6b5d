/*
 * Connects the host to zip-code lookups: InitializePlugin stores the host in a static property
 * that ZipCodeManager logs through, GetCodedLocation forwards codes to ZipCodeManager's lazily
 * built map, and LocationCode and LocationControl read or write the current ZipCodeInputForm.
 */
using BrinoTra.Plugin.Attributes;
using BrinoTra.Plugin.Interfaces;
using BrinoTra.Plugin.Types;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace ZipCodeTool
{
    [SPFAToolPlugIn("This plug-in implements the ZipCode functionality")]
    public class ZipCodeTool : ILocationPlugin, IPluginBase
    {
        /// <summary>
        /// Static so ZipCodeManager can reach the host for logging; it stays null until
        /// InitializePlugin runs.
        /// </summary>
        public static IHost Host { get; set; }
        public string GetPluginName => "ZipCode";
        public string GetPluginVersion => "1.0";

        private ZipCodeInputForm zipCodeForm;
        
        public void InitializePlugin(IHost host)
        {

            Host = host;
            zipCodeForm = new ZipCodeInputForm();

        }

        public void RestoreDefaultSettings() { }
        public PanelControl GetLocationPanel(LocationUpdateDelegate locationUpdateDelegate)
        {
            // Each call replaces the form, so LocationCode afterwards reads the panel just
            // returned.
            zipCodeForm = new ZipCodeInputForm();
            return zipCodeForm.GetPanel(locationUpdateDelegate);
        }
        /// <summary>
        /// The lookup uses the exact key, so "501" misses while "00501" matches the padded key the
        /// loader stored; unknown codes return null.
        /// </summary>
        CodedLocation ILocationPlugin.GetCodedLocation(string code) => ZipCodeManager.GetZipCode(code);
        string ILocationPlugin.LocationCode
        {
            get
            {
                if (zipCodeForm == null || zipCodeForm.IsDisposed)
                {
                    return null;
                }

                return (zipCodeForm.ZipCode);
            }
            set
            {
                // make sure we have a good external reference
                if (zipCodeForm == null || zipCodeForm.IsDisposed)
                {
                    // Recreating a missing or disposed form lets the setter store the value
                    // instead of failing.
                    zipCodeForm = new ZipCodeInputForm();
                }

                zipCodeForm.ZipCode = value;
            }

        }
        Control ILocationPlugin.LocationControl => zipCodeForm.LocationControl;
    }
}
