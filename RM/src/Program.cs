using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using BrinoTra.Types;
using RM.WinForm;

namespace RM
{
    internal static class Program
    {
        private const string ReportExtension = ".sprd";

        /// <summary>
        /// Starts the main window. A .sprd file named on the command line is opened at start
        /// (DesignPresenter.InitializeReport reads it as the view's ReportToOpen).
        /// </summary>
        [STAThread]
        private static int Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.ThreadException += OnThreadException;

            using (var mainForm = new MainForm(ReportFromCommandLine(args)))
            {
                // Without the PV plug-in the presenter has told the user and is unusable.
                if (mainForm.PluginsNotFound)
                {
                    return 1;
                }
                Application.Run(mainForm);
            }
            return 0;
        }

        /// <summary>
        /// The first argument with the report extension, as a full path; null when there is none.
        /// </summary>
        private static string ReportFromCommandLine(string[] args)
        {
            string report = args?.FirstOrDefault(arg =>
                !string.IsNullOrWhiteSpace(arg) &&
                string.Equals(Path.GetExtension(arg.Trim('"')), ReportExtension, StringComparison.OrdinalIgnoreCase));
            if (report == null)
            {
                return null;
            }
            report = report.Trim('"');
            try
            {
                return Path.GetFullPath(report);
            }
            catch (Exception)
            {
                return report;
            }
        }

        private static void OnThreadException(object sender, ThreadExceptionEventArgs e)
        {
            Logger.LogException("[Program] Unhandled exception", e.Exception);
            MessageBox.Show(e.Exception.Message, "Unexpected Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
