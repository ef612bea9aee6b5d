using System.Collections.Generic;
using System.Drawing;
using BrinoTra.Types.Serialization;

namespace BrinoTra.Controls
{
    /// <summary>
    /// The model behind the distance page of DiagramTracerAdjustor: it owns the distance regions
    /// laid over the trace, paints them, and moves the survey point. ShadeDistanceModel1 is the
    /// only implementation.
    /// </summary>
    public interface IShadeDistanceManager
    {
        void PaintToGraphics(Graphics graphics, RectangleF bounds);

        /// <summary>
        /// The trace points the distance regions are clipped to.
        /// </summary>
        List<ShadeDataPoint> GetObstructionPoints();

        /// <summary>
        /// Up, forward and right are positive.
        /// </summary>
        MoveSurveyStatus MoveSurvey(double upDown, double forwardBackward, double rightLeft);

        void ResetSurvey();
        void SetMaxShade();
        void DeleteRegion(DistanceObstructionRegion regionToDelete);
        void InsertNewRegion(DistanceObstructionRegion newRegion);

        /// <summary>
        /// Called after regions were inserted or deleted, so the default regions can be rebuilt.
        /// </summary>
        void NotifyOfRegionUpdate();
    }
}
