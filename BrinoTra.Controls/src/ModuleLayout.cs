namespace BrinoTra.Controls
{
    /// <summary>
    /// What an automatic module layout aims for: as many modules as fit, a module count that
    /// gives at most a kWp figure, or a given module count.
    /// </summary>
    public enum ModuleLayout
    {
        Optimized = 0,
        MaxkWp,
        MaxModuleCount
    }
}
