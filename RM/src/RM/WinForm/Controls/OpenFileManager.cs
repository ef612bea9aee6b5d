/*
 * Configures and shows a file-open dialog that is kept in a static field, so every instance shares
 * it and each constructor rewrites that same dialog's title, filter and start location. The
 * default path sets the start location: an existing file sets both the folder and the preselected
 * name, and an existing folder sets only the folder. Call ShowDialog, then read Filename.
 */
using System.IO;
using System.Windows.Forms;
using BrinoTra.Plugin.Types;


namespace RM.WinForm.Controls
{
    public class OpenFileManager
    {
        /// <summary>
        /// Created on first construction and reused after that. A FileName or InitialDirectory left
        /// from an earlier use stays in place unless the new default path replaces it.
        /// </summary>
        private static OpenFileDialog _openFileDialog;


        public OpenFileManager(string title, string defaultFullPath, string defaultExtension, string filter, int filterIndex)
        {
            if (null == _openFileDialog)
            {
                _openFileDialog = new OpenFileDialog();
            }
            _openFileDialog.AddExtension = true;
            _openFileDialog.Filter = filter;
            _openFileDialog.FilterIndex = filterIndex;
            _openFileDialog.DefaultExt = defaultExtension;
            
            string defaultDirectory = string.Empty;
            if (File.Exists(defaultFullPath))
            {
                defaultDirectory = Path.GetDirectoryName(defaultFullPath);
                _openFileDialog.FileName = Path.GetFileName(defaultFullPath);
            }
            else if (Directory.Exists(defaultFullPath))
            {
                defaultDirectory = defaultFullPath;
            }

            // If the path is neither an existing file nor an existing folder, InitialDirectory
            // keeps its previous value.
            if (!string.IsNullOrEmpty(defaultDirectory) && Directory.Exists(defaultDirectory))
            {
                _openFileDialog.InitialDirectory = defaultDirectory;
            }

            _openFileDialog.Title = title;
        }


        /// <summary>
        /// Returns true only for OK. Filename gives the chosen path after that.
        /// </summary>
        public bool ShowDialog()
        {
            return _openFileDialog.ShowDialog() == DialogResult.OK;
        }
        public string Filename => _openFileDialog.FileName;
    }
}
