namespace BrinoTra.Plugin.Interfaces
{
    /// <summary>
    /// All plug-ins must implement this interface.
    /// </summary>
    public interface IPluginBase
    {
        /// <summary>
        /// Allows the plugin to initialize itself,given host creation errors, the plugin should quit.
        /// If the plugin returns false, it will not be added to the list of plugins.
        /// </summary>
        /// <param name="host">Host application.</param>
        void InitializePlugin(IHost host);

        /// <summary>
        /// Gets the name of the plug in.
        /// </summary>
        string GetPluginName { get; }

        /// <summary>
        /// Gets the version of this .NET assembly.
        /// </summary>
        string GetPluginVersion { get; }

        /// <summary>
        /// Restores the default, factory settings for the plugin and saves it as the user's preferences.
        /// </summary>
        void RestoreDefaultSettings();
    }
}
