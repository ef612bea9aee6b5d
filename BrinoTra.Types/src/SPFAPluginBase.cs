/*
 * Forwards the basic plugin calls to a wrapped IPluginBase and runs each one through
 * ProtectedExecute. Any exception is caught and logged with the plugin's name and version, and is
 * not rethrown. One overload runs void actions. The other returns the action's result, or
 * default(T) if it throws. The constructor sets the wrapped instance once, and both the forwarding
 * members and the logging helper read it.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using BrinoTra.Plugin.Interfaces;

namespace BrinoTra.Types
{
    // NOTE: changes to public methods in <see cref="IPluginBase"/> must be manually reflected below

    public class SPFAPluginBase : IPluginBase
    {
        private readonly IPluginBase _mTool;

        public SPFAPluginBase(IPluginBase tool)
        {
            _mTool = tool;
        }

        // For specific convenience - so we can access the real underlying InternalPlugin without excessive casting.

        public IPluginBase BasePlugin => _mTool;

        public delegate void ProtectedExecuteDelegate();

        [Localizable(false)]
        public void ProtectedExecute(string methodName, ProtectedExecuteDelegate action)
        {
            // Every exception type is caught, so a failing plugin cannot interrupt the caller; the
            // log entry is the only trace it leaves.
            try
            {
                action();
            }
            catch (Exception e)
            {
                // The name and version come from the raw add-in; a missing add-in or a throwing
                // name or version getter yields null here.
                DoDebugAndLogging(
                    string.Format(CultureInfo.InvariantCulture, "[SPFAPluginBase::{0}] Exception encountered for plugin: '{1}', version: '{2}'",
                        methodName, SafeToolInfo(t => t.GetPluginName), SafeToolInfo(t => t.GetPluginVersion)),
                    e);
            }
        }

        public delegate T ProtectedExecuteDelegateWithReturn<out T>();

        /// <summary>
        /// A lambda that yields a value binds here and infers T; for example, () =&gt;
        /// _mTool.GetPluginName gives T = string.
        /// </summary>
        public T ProtectedExecute<T>(string methodName, ProtectedExecuteDelegateWithReturn<T> action)
        {
            try
            {
                return action();
            }
            catch (Exception e)
            {
                DoDebugAndLogging(
                    string.Format(CultureInfo.InvariantCulture, "[SPFAPlugin::{0}] Exception encountered for plugin: {1}, version: {2}",
                        methodName, SafeToolInfo(t => t.GetPluginName), SafeToolInfo(t => t.GetPluginVersion)),
                    e);
                // This is null for reference types such as string and zero for numeric value
                // types, so callers cannot tell a failed call from a genuine default result.
                return default(T);
            }
        }

        // Members of <see cref="IPluginBase"/>

        public void InitializePlugin(IHost host)
        {
            ProtectedExecute(
                nameof(InitializePlugin),
                () => _mTool.InitializePlugin(host));
        }

        public string GetPluginName => ProtectedExecute(
            nameof(GetPluginName),
            () => _mTool.GetPluginName);

        public string GetPluginVersion => ProtectedExecute(
            nameof(GetPluginVersion),
            () => _mTool.GetPluginVersion);

        public void RestoreDefaultSettings()
        {
            ProtectedExecute(
                nameof(RestoreDefaultSettings),
                () => _mTool.RestoreDefaultSettings());
        }


        public static void DoDebugAndLogging(string msg, Exception e)
        {
            Logger.LogException(msg, e);
        }

        private string SafeToolInfo(Func<IPluginBase, string> getter)
        {
            try
            {
                // This reads the raw add-in rather than this class's GetPluginName or
                // GetPluginVersion. Calling those wrappers would rerun ProtectedExecute from
                // inside a catch block that is already logging, so a throwing getter could log
                // again. A null add-in gives null without the getter running.
                return _mTool == null ? null : getter(_mTool);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
