using System;

namespace BradaVik.CSITool
{
    /// <summary>
    /// Provide a class interface to store and manage CSIInverters.
    /// </summary>
    public class CSIInverter : IComparable<CSIInverter>
    {
        /// <summary>
        /// Provide a constructor with all of the data needed to build and store a CSIInverter.
        /// This class is not enumerable, so we just need to store this data.
        /// </summary>
        /// <param name="manufacturer">Source of the item.</param>
        /// <param name="model">Manufacturer's model name</param>
        /// <param name="description">Manufacturer's description (possibly formatted as html)</param>
        /// <param name="powerInWatts">Power output of inverter after DC and AC losses (converted to Kw in html represeentation)</param>
        /// <param name="weightedEfficiency">Efficiency of inverter (in percent)</param>
        public CSIInverter(String manufacturer, String model, String description, Double powerInWatts, Double weightedEfficiency)
        {
            // Manufacturer and Model stay publicly settable after construction, and changing them
            // changes where the inverter sorts.
            Manufacturer = manufacturer;
            Model = model;
            Description = description;
            PowerInWatts = powerInWatts;
            WeightedEfficiency = weightedEfficiency;
        }


        /// <summary>
        /// Get or set the manufacturer being referred to this CSIInverter
        /// </summary>
        public String Manufacturer { get; set; }

        /// <summary>
        /// Get or set the model being referred to this CSIInverter
        /// </summary>
        public String Model { get; set; }

        /// <summary>
        /// Readonly property for setting and returning the description as formatted within the lib.xml file.
        /// </summary>
        public String Description { get; private set; }

        /// <summary>
        /// Readonly property for setting and returning the power output just after the inverter.
        /// </summary>
        public Double PowerInWatts { get; private set; }

        /// <summary>
        /// Readonly property for setting and returning the weighted efficiency of the inverter
        /// </summary>
        public Double WeightedEfficiency { get; private set; }

        /// <summary>
        /// Provide a function interface to comparing two module objects.
        /// </summary>
        /// <param name="other">Second module to compare vs. self.</param>
        /// <returns>Consistent with the CompareTo function, it returns zero if this.Manufacturer + this.Model == other.Manufacturer + other.Model, -1 if this is before other 
        /// vs 1 if this string sums alphabetically after other.  This is an alphabetic ordering not an alphanumeric ordering
        /// i.e. B102Z is more similar to C100A than A102C or B100Z since the second characters ('Z' vs 'C') determine the outcome.  It's an ordinal string comparison.
        /// </returns>
        public int CompareTo(CSIInverter other)
        {
            // The two strings are joined before comparing, so "AB"+"C" and "A"+"BC" compare equal.
            // Case is ignored, and a null other throws.
            return String.Compare(this.Manufacturer + this.Model, other.Manufacturer + other.Model, StringComparison.OrdinalIgnoreCase);
        }

    }
}
