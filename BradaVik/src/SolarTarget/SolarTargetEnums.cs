/*
 * Enumerations for the solar target editor: quadrants, edges, no-module zone shapes, the draw
 * styles set through ISolarTarget.DrawStyle, and the view modes set through ISolarTarget.ViewMode.
 */
namespace BradaVik.SolarTarget
{
    public enum Quadrant
    {
        I = 0,
        II,
        III,
        IV
    }

    public enum SolarTargetDrawStyle
    {
        Default = 0,
        ModuleOnly,
        Report
    }

    public enum EdgeType
    {
        Top = 0,
        Right,
        Bottom,
        Left
    }

    public enum NoModuleZoneType
    {
        None = 0,
        Round,
        Rectangular
    }

    public enum SolarTargetViewMode
    {
        EditCorners = 0,
        EditModules,
        EditInverters,
        EditSurveys,
        ViewBackground,
    }
}
