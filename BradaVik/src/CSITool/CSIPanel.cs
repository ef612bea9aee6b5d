using System;

namespace BradaVik.CSITool
{
    /// <summary>
    /// The CSIPanel class holds data associated with each individual panel in the 
    /// enumerable set of panels.
    /// </summary>
    public class CSIPanel : IComparable<CSIPanel>
    {

        /// <summary>
        /// Constructor with all of the fields to define a single panel.
        /// A CSIPanel holds all of the configuration properties associated with a single 
        /// enumerated item within the list of panels.
        /// </summary>
        /// <param name="manufacturer">The name of the manufacturer provided in the model library files</param>
        /// <param name="model">Additional set of alphanumeric name and numbers provided by the manufacturer as unique to manufacturer and model.</param>
        /// <param name="description">The description of the module and technology in contemporary terms.</param>
        /// <param name="cECPTCRating">The output power rated by the CEC using the PTC pathway.
        /// There are other available output power ratings, but this is designed
        /// to work with the CSI pathways</param>
        /// <param name="wattage">The rated power under 1000 W/m^2 while the temperature of the cells is 25 Celsius.
        /// This is derived by CEC during the evaluation of the model.</param>
        public CSIPanel(String manufacturer, String model, String description, double cECPTCRating, double wattage)
        {
            // Nothing is validated; nulls and zero or negative ratings are stored as they are.
            Manufacturer = manufacturer;
            Model = model;
            Description = description;
            CECPTCRating = cECPTCRating;
            Wattage = wattage;
        }

        /// <summary>
        /// Read-only property that returns the name of the manufacturer of the solar panel.
        /// </summary>
	    public String Manufacturer { get; private set; }

        /// <summary>
        /// Read-only property that returns name of the model.
        /// </summary>
        public String Model { get; private set; }

        /// <summary>
        /// Read-only property that returns an html-formatted description of the model
        /// </summary>
        public String Description { get; private set; }

        /// <summary>
        /// Read-only property that returns the PTC rating (the CEC rating) of the module
        /// </summary>
        public Double CECPTCRating { get; private set; }

        /// <summary>
        /// Read-only property that returns the watt-rating assuming cells at 25 
        /// Celsius and under 1000 W/m^2  illumination.
        /// </summary>
        public Double Wattage { get; private set; }

        /// <summary>
        /// Provide a function interface to comparing two module objects.
        /// </summary>
        /// <param name="other">Second module to compare vs. self.</param>
        /// <returns>Consistent with the CompareTo function, it returns zero if this.Manufacturer + this.Model == other.Manufacturer + other.Model, -1 if this is before other 
        /// vs 1 if this string sums alphabetically after other.  This is an alphabetic ordering not an alphanumeric ordering
        /// i.e. B102Z is more similar to C100A than A102C or B100Z since the second characters ('Z' vs 'C') determine the outcome.  It's an ordinal string comparison.
        /// </returns>
        public int CompareTo(CSIPanel other)
        {
            // Manufacturer and model are joined before comparing and case is ignored, so different
            // splits of the same text compare equal. A null other throws.
            return String.Compare(this.Manufacturer + this.Model, other.Manufacturer + other.Model, StringComparison.OrdinalIgnoreCase);
        }
    }
}
