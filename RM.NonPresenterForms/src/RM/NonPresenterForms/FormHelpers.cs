using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using BrinoTra.Types;

namespace RM.NonPresenterForms
{
    /// <summary>
    /// Opens the help file and the PDF manual with the shell's handler (xdg-open on Linux); a
    /// missing file or a failed start is logged and otherwise ignored. Passes F1 to a form under
    /// Mono.
    /// </summary>
    public static class FormHelpers
    {
        /// <summary>
        /// Opens the help file at the topic named pageName (the topic's page without ".htm"); an
        /// empty name opens the help file at its start page, and so does any name on Linux.
        /// </summary>
        public static void OpenHelpFilePage(string pageName)
        {
            string helpFile = GeneralHelpers.HelpFile;
            if (string.IsNullOrEmpty(pageName))
            {
                Open(helpFile, helpFile, string.Empty);
            }
            else
            {
                Open(helpFile, "hh.exe", "\"" + helpFile + "::/" + pageName + ".htm\"");
            }
        }

        /// <summary>
        /// Opens the PDF manual, which lies next to the executable like the help file.
        /// </summary>
        public static void OpenManual()
        {
            string manual = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), GeneralHelpers.PDFManualFile);
            Open(manual, manual, string.Empty);
        }

        private static void Open(string file, string fileName, string arguments)
        {
            if (!File.Exists(file))
            {
                Logger.LogError("[FormHelpers::Open] File not found: {0}", file);
                return;
            }
            try
            {
                // Mono on Linux hands no document to the shell and has no hh.exe; xdg-open takes the
                // file alone.
                Process.Start(Environment.OSVersion.Platform == PlatformID.Unix
                    ? new ProcessStartInfo("xdg-open", "\"" + file + "\"") { UseShellExecute = false }
                    : new ProcessStartInfo(fileName, arguments) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                Logger.LogException("[FormHelpers::Open] Could not open {0}", ex, file);
            }
        }

        /// <summary>
        /// Windows Forms passes F1's HelpRequested from the focused control up to the form; Mono
        /// raises it on the focused control alone, so under Mono the form's F1 key raises it
        /// through raiseHelp (the form's OnHelpRequested).
        /// </summary>
        public static void PassF1ToForm(Form form, Action<HelpEventArgs> raiseHelp)
        {
            if (Type.GetType("Mono.Runtime") != null)
            {
                form.KeyPreview = true;
                form.KeyDown += (sender, e) => { if (e.KeyCode == Keys.F1) raiseHelp(new HelpEventArgs(Control.MousePosition)); };
            }
        }
    }
}
