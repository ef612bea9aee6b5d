/*
 * Gives file-system locations under common and per-user application data. It also provides a
 * counted pair of calls that switches the current thread to en-US formatting and later puts the
 * earlier cultures back. The count lets the calls nest: only the outermost SetUSCulture saves and
 * switches the cultures, and only the matching last RestoreDefaultCulture restores them.
 */
using System;
using System.Threading;

namespace PVTool
{
    public static class GeneralHelpers
    {
        private static System.Globalization.CultureInfo savedCurrentCulture;
        private static System.Globalization.CultureInfo savedCurrentUICulture;
        /// <summary>
        /// Nesting depth of SetUSCulture calls not yet matched by a RestoreDefaultCulture call.
        /// </summary>
        private static int savedCount = 0;

        private const string DataDirectory = "\\BrinoTra\\5.0\\";


        /// <summary>
        /// Gets the application data directory for all users.
        /// </summary>
        /// <returns> Full path to machine-wide directory </returns>
        public static string GetMachineWideAppDataDirectory()
        {
            // DataDirectory starts with a backslash, so it is appended directly to the folder path
            // without a path join.
            string appDataDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)
                                + DataDirectory;

            if (!System.IO.Directory.Exists(appDataDir))
            {
                System.IO.Directory.CreateDirectory(appDataDir);
            }

            return appDataDir;
        }

        /// <summary>
        /// Gets the application data directory for the current user.
        /// </summary>
        /// <returns> Full path to directory for application data files </returns>
        public static string GetApplicationDataDirectory()
        {
            string appDataDir = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)
                                + DataDirectory;

            if (!System.IO.Directory.Exists(appDataDir))
            {
                System.IO.Directory.CreateDirectory(appDataDir);
            }

            return appDataDir;
        }

        public static void SetUSCulture()
        {
            if (savedCount == 0)
            {
                savedCurrentCulture = Thread.CurrentThread.CurrentCulture;
                savedCurrentUICulture = Thread.CurrentThread.CurrentUICulture;

                Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
                Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture;
            }
            savedCount++;
        }

        /// <summary>
        /// Tracing Set, Set, Restore, Restore: the count goes to 1, then 2, then back to 1 with no
        /// change, then to 0 with the saved cultures put back. A Restore with no Set left
        /// decrements the count to -1 and throws.
        /// </summary>
        public static void RestoreDefaultCulture()
        {
            if (savedCount == 1)
            {
                Thread.CurrentThread.CurrentCulture = savedCurrentCulture;
                Thread.CurrentThread.CurrentUICulture = savedCurrentUICulture;
                savedCurrentCulture = null;
                savedCurrentUICulture = null;
            }

            if ((--savedCount) < 0)
                throw new Exception("Unmatched SetUSCulture()/RestoreDefaultCulture() calls");
        }
    }
}
