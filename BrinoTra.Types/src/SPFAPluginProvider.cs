using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using BrinoTra.Plugin.Attributes;
using BrinoTra.Plugin.Interfaces;

namespace BrinoTra.Types
{
    /// <summary>
    /// Finds the plug-ins once: every public class marked <see cref="SPFAToolPlugInAttribute"/> in the
    /// assemblies of the plug-in folder, one instance each, wrapped so that a failing plug-in cannot
    /// reach the host.
    /// </summary>
    public static class SPFAPluginProvider
    {
        private static List<SPFAPluginBase> _tools;

        public static IEnumerable<SPFAPluginBase> Tools => _tools ?? (_tools = LoadTools());

        /// <summary>
        /// Calls the action for each location plug-in in load order until it returns false.
        /// </summary>
        public static void ForEachLocationPlugin(Func<SPFALocationPlugin, bool> action)
        {
            foreach (SPFAPluginBase tool in Tools)
            {
                if (tool is SPFALocationPlugin locationPlugin && !action(locationPlugin))
                    return;
            }
        }

        private static List<SPFAPluginBase> LoadTools()
        {
            var tools = new List<SPFAPluginBase>();
            string directory = GeneralHelpers.GetPluginDirectory();
            if (string.IsNullOrEmpty(directory) || !Directory.Exists(directory))
                return tools;

            foreach (string dllFile in Directory.GetFiles(directory, "*.dll", SearchOption.TopDirectoryOnly))
            {
                try
                {
                    foreach (Type type in Assembly.LoadFile(dllFile).GetExportedTypes())
                    {
                        if (type.IsAbstract || type.GetCustomAttribute<SPFAToolPlugInAttribute>() == null)
                            continue;
                        object instance = Activator.CreateInstance(type);
                        if (instance is ILocationPlugin locationPlugin)
                            tools.Add(new SPFALocationPlugin(locationPlugin));
                        else if (instance is IPlugin plugin)
                            tools.Add(new SPFAPlugin(plugin));
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogException("[SPFAPluginProvider::LoadTools] " + dllFile, ex);
                }
            }
            return tools;
        }
    }
}
