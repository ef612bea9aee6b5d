namespace BrinoTra.Controls
{
    /// <summary>
    /// Shape of a roof plane in the layout editor. Both start as the workspace rectangle;
    /// a rectangular polygon is the outline the user then edits corner by corner.
    /// </summary>
    public enum RoofPlaneShape
    {
        Rectangle = 0,
        RectangularPolygon
    }
}
