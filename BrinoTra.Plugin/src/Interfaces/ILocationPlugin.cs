using DevExpress.XtraEditors;
using System.Windows.Forms;
using BrinoTra.Plugin.Types;

namespace BrinoTra.Plugin.Interfaces
{
    /// <summary>
    /// Represents functions used to convert location codes into location names (for map lookups)
    /// and into citystatelocations for weather adjustments.
    /// </summary>
    public interface ILocationPlugin : IPluginBase
    {
        /// <summary>
        /// Selects a location and justifies the available map coordinates to that location.
        /// </summary>
        /// <param name="locationUpdateDelegate">
        /// Host delegate that will update the relative listing of locations within 50 miles of this one.
        /// </param>
        /// <returns>A UserControl instance that prompts the user for location information.</returns>
        PanelControl GetLocationPanel(LocationUpdateDelegate locationUpdateDelegate);

        /// <summary>
        /// Gets the CodedLocation instance for the specified code.
        /// </summary>
        /// <param name="code">A location code supplied by the user through this plugin's custom location control.</param>
        /// <returns>A valid CodedLocation instance or null (if there are no valid locations for this code).</returns>
        CodedLocation GetCodedLocation(string code);

        /// <summary>
        /// Gets or sets the location code selected by the user.
        /// </summary>
        string LocationCode { get; set; }

        /// <summary>
        ///  Gets the current control used to display the current settings.
        /// </summary>
        /// <remarks>
        /// This is currently used to control visiblility of the report data that depends entirely 
        /// on latitude, which affects tilts, solar, and chance pie charts.
        /// </remarks>
        Control LocationControl { get; }
    }
}
