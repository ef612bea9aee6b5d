using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using BrinoTra.Forms.Resources;
using BrinoTra.Types;

namespace RM.NonPresenterForms
{
    /// <summary>
    /// Asks the user for the photo a new survey is traced on. This is the licensed path; the
    /// presenter runs sky-image processing on the file afterwards when its name asks for it.
    /// </summary>
    public class ImageProvider
    {
        private const string ImageFileFilter =
            "Image Files (*.jpg;*.jpeg;*.png;*.bmp;*.gif;*.tif;*.tiff)|*.jpg;*.jpeg;*.png;*.bmp;*.gif;*.tif;*.tiff|All Files (*.*)|*.*";

        /// <summary>
        /// The image read from the chosen file; null until SelectImage returns true.
        /// </summary>
        public Image ChosenImage { get; private set; }

        /// <summary>
        /// The full path of the chosen file.
        /// </summary>
        public string ImageName { get; private set; }

        /// <summary>
        /// Shows the open dialog, starting at oldImageIdentity when it names an existing file or
        /// folder, else at the folder last used. False when the user cancels or the file is not
        /// an image.
        /// </summary>
        public bool SelectImage(string oldImageIdentity)
        {
            var config = UserConfiguration.GetSingleton();
            string fileName;
            using (var dialog = new OpenFileDialog())
            {
                dialog.Filter = ImageFileFilter;
                dialog.CheckFileExists = true;
                if (!string.IsNullOrEmpty(oldImageIdentity) && File.Exists(oldImageIdentity))
                {
                    dialog.InitialDirectory = Path.GetDirectoryName(oldImageIdentity);
                    dialog.FileName = Path.GetFileName(oldImageIdentity);
                }
                else if (!string.IsNullOrEmpty(oldImageIdentity) && Directory.Exists(oldImageIdentity))
                    dialog.InitialDirectory = oldImageIdentity;
                else
                    dialog.InitialDirectory = config.CreateTraceImageFolder;

                if (dialog.ShowDialog() != DialogResult.OK)
                    return false;
                fileName = dialog.FileName;
            }

            var image = LoadImage(fileName);
            if (image == null)
            {
                XtraMessageBox.Show(TextMessages.ImageNotSupported, TextMessages.InvalidImage,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            config.CreateTraceImageFolder = Path.GetDirectoryName(fileName);
            config.Save();
            ChosenImage = image;
            ImageName = fileName;
            return true;
        }

        /// <summary>
        /// Reads the file into a bitmap of its own, so the file is not held open; null when it
        /// cannot be read as an image.
        /// </summary>
        private static Image LoadImage(string fileName)
        {
            try
            {
                using (var stream = new MemoryStream(File.ReadAllBytes(fileName)))
                using (var image = Image.FromStream(stream))
                {
                    return new Bitmap(image);
                }
            }
            catch (Exception e)
            {
                if (!(e is ArgumentException || e is OutOfMemoryException || e is IOException || e is UnauthorizedAccessException))
                    throw;
                Logger.LogException("ImageProvider::LoadImage", e);
                return null;
            }
        }
    }
}
