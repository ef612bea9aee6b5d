namespace BrinoTra.Controls
{
    /// <summary>
    /// How selected modules are lined up: by their left, centre or right edges across, or by
    /// their top, middle or bottom edges down.
    /// </summary>
    public enum AlignmentOptions
    {
        Left = 0,
        Center,
        Right,
        Top,
        Middle,
        Bottom
    }
}
