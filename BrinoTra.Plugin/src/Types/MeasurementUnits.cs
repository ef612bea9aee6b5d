using BrinoTra.Plugin.Interfaces;
using BrinoTra.Plugin.Types;
using System;
using System.Xml.Serialization;
using System.Windows.Forms;

namespace BrinoTra.Plugin.Types
{
    /// <summary>
    /// Units of measurement used for this design.
    /// </summary>
    /// <remarks>
    /// This class cannot be version constrained, because
    /// the contents are shared with the main assembly.
    /// </remarks>
     [Serializable]
     public enum MeasurementUnits
     {
        /// <summary>
        /// Units are specified in feet.
        /// </summary>
        Feet,

        /// <summary>
        /// Units are specified in meters.
        /// </summary>
        Meters
    }
}
