namespace PVTool
{
    /// <summary>
    /// Holds the shared PV tool data for the current report.
    /// </summary>
    public static class StaticToolData
    {
        /// <summary>
        /// Shared by all designs; replaced on initialize and on report close.
        /// </summary>
        public static ToolData ToolData;
    }
}
