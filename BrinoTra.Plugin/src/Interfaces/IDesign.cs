using BrinoTra.Plugin.Types;

namespace BrinoTra.Plugin.Interfaces
{
    /// <summary>
    /// Implemented by the host (SPFA) application.
    /// </summary>
    public interface IDesign
    {
        /// <summary>
        /// Gets the solar module type of this design.
        /// </summary>
        PanelCharacteristics PanelCharacteristics { get; }

        /// <summary>
        /// Gets the inveerter type for this design.
        /// </summary>
        InverterCharacteristics InverterCharacteristics { get; }

        /// <summary>
        /// Gets the ideal azimuth angle for this design.
        /// </summary>
        double IdealAzimuthAngle { get; }

        /// <summary>
        /// Gets the ideal slant angle for this design.
        /// </summary>
        double IdealTiltAngle { get; }

        /// <summary>
        /// Gets the azimuth angle for this oriented design.
        /// </summary>
        double AzimuthAngle { get; }

        /// <summary>
        /// Gets the slant angle for this oriented design.
        /// </summary>
        double TiltAngle { get; }
       
        /// <summary>
        /// Gets the value indicating if windowed access is enabled for this design.
        /// </summary>
        WindowedAccess WindowedAccess { get; }
    }
}
