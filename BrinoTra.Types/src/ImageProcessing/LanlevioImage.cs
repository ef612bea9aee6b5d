/*
 * Builds a sky image from a full-resolution JPEG named like Sky12FullRes.jpg and the Sky12.sky
 * file beside it. Initialize reads heading, roll and pitch floats from the .sky file and picks a
 * clip heading from the hemisphere. It then clips the JPEG through Lanlevio and applies roll and
 * pitch corrections, each on a fresh copy. The Image setter disposes whatever it replaces, so
 * every step leaves only one live bitmap. Dispose releases that bitmap.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;

namespace BrinoTra.Types.ImageProcessing
{
    public class LanlevioImage : SiteImage, IDisposable
    {
        #region Private Instance Variables
        private bool _alreadyDisposed;
        private Image _image;
        #endregion

        #region Public Properties

        public Image Image
        {
            // Callers get a clone they must dispose themselves; the held image stays owned by this
            // instance.
            get { return (Image)_image.Clone(); }
            set
            {
                // Replacing the image disposes the old one first, so assigning null is how Dispose
                // releases it.
                if (_image != null)
                {
                    _image.Dispose();
                    _image = null;
                }
                _image = value;
            }
        }
        #endregion

        #region Public Methods
        public override PointF PointF(double azimuth, double elevation)
        {
            return Lanlevio.PointF(azimuth, elevation);
        }
        #endregion

        private float Heading { get; set; }
        private float Pitch { get; set; }
        private float Roll { get; set; }

        public bool Initialize(string lanlevioImagePath, double latitude)
        {
            if (File.Exists(lanlevioImagePath))
            {
                // The source stays open only while clipping, and is disposed when Initialize
                // returns.
                using (var sourceImage = Image.FromFile(lanlevioImagePath))
                {
                    var path = Path.GetDirectoryName(lanlevioImagePath);
                    var filename = Path.GetFileName(lanlevioImagePath);

                    // Checking for valid file name and path
                    if (string.IsNullOrWhiteSpace(filename))
                        return false;
                    if (string.IsNullOrWhiteSpace(path))
                        return false;

                    // checking if the file name has form "Sky[#]FullRes.jpg", grab [#]
                    var regex = new Regex(@"Sky(\d+)FullRes\.jpg", RegexOptions.IgnoreCase);
                    var match = regex.Match(filename);
                    // The pattern is matched case-insensitively and need not cover the whole file
                    // name; the digits captured here name the companion .sky file.
                    if (match.Success)
                    {
                        var numbers = match.Groups[1].Value;
                        var skyFilename = $"Sky{numbers}.sky";
                        var skyPath = Path.Combine(path, skyFilename);
                        if (File.Exists(skyPath))
                        {
                            var bytes = File.ReadAllBytes(skyPath);

                            // Three 4-byte floats are read at fixed offsets; a file shorter than
                            // 193 bytes makes BitConverter throw.
                            Heading = BitConverter.ToSingle(bytes, 181);
                            Roll = BitConverter.ToSingle(bytes, 185);
                            Pitch = BitConverter.ToSingle(bytes, 189);
                        }
                        else
                            return false;

                        // Only headings at or above 360 are wrapped, so 400 becomes 40 while
                        // negative headings pass unchanged.
                        while (Heading >= 360)
                            Heading -= 360;

                        float northHeading;
                        // Example: heading 40 gives -140 at latitude 0 or above, 40 below it, and
                        // heading -20 south of the equator gives -380.
                        if (latitude >= 0)
                            northHeading = Heading - 180;
                        else if (Heading >= 0)
                            northHeading = Heading;
                        else
                            northHeading = Heading - 360;

                        Image = Lanlevio.ClipLanlevioFullRes(sourceImage, northHeading);
                        // Corrections smaller than 0.001 are skipped to avoid an extra resample.
                        if (Math.Abs(Roll) > .001)
                        {
                            // The getter returns a clone, so disposing it after rotating leaves
                            // the held image for the setter to dispose on assignment.
                            var source = (Bitmap)Image;
                            var rotated = Lanlevio.Roll(source, Roll);
                            source.Dispose();
                            Image = rotated;
                        }

                        if (Math.Abs(Pitch) > .001)
                        {
                            var source = (Bitmap)Image;
                            var rotated = Lanlevio.Pitch(source, Pitch);
                            source.Dispose();
                            Image = rotated;
                        }
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Applies the same existence, path and name checks as Initialize without loading the image
        /// or needing the .sky file.
        /// </summary>
        public static bool IsSkyFullRes(string lanlevioImagePath)
        {
            if (File.Exists(lanlevioImagePath))
            {
                var path = Path.GetDirectoryName(lanlevioImagePath);
                var filename = Path.GetFileName(lanlevioImagePath);

                // Checking for valid file name and path
                if (string.IsNullOrWhiteSpace(filename))
                    return false;
                if (string.IsNullOrWhiteSpace(path))
                    return false;

                // checking if the file name has form "Sky[#]FullRes.jpg", grab [#]
                var regex = new Regex(@"Sky(\d+)FullRes\.jpg", RegexOptions.IgnoreCase);
                var match = regex.Match(filename);
                if (match.Success)
                {
                    return true;
                }
            }
            return false;
        }

        #region Dispose Pattern
        ~LanlevioImage()
        {
            // The finalizer skips the managed image, because it may already have been finalized.
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool isDisposing)
        {
            // A second call does nothing, so Dispose can be called more than once.
            if (_alreadyDisposed) return;

            if (isDisposing)
            {
                Image = null;
            }

            _alreadyDisposed = true;
        }
        #endregion
    }
}
