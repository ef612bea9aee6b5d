/*
 * Base for license validators that keep their license in a small binary file under the
 * machine-wide application data folder. The file holds a length-prefixed header string from
 * GetLicenseHeader, then a 32-bit blob length, then the blob. WriteLicenseFileBlob writes that
 * layout, and GetInfoFromLicenseFile reads it back after size, header and length checks. A file
 * that fails those checks is deleted, which resets the cached valid flag and the validator choice
 * in ValidInstall. Subclasses supply the header, the install check and the challenge.
 */
using System;
using System.Globalization;
using System.IO;

namespace BrinoTra.Types.Validation
{
    /// <summary>
    /// Parent class for both WS and non-WS license managers
    /// </summary>
    public abstract class ValidInstallBase
    {
        public abstract bool IsValidInstall();

        public abstract ChallengeResult IssueChallenge(string serialNumber);

        /// <summary>
        /// Fixed file name that GetLicenseFullPath joins to the license directory.
        /// </summary>
        private const string LicenseFileName = "spfl.dat";
        /// <summary>
        /// Static, so every validator instance shares one cached result; DeleteLicenseFile resets
        /// it to false.
        /// </summary>
        private static bool _cachedValidInstall;

        protected abstract string GetLicenseHeader();

        /// <summary>
        /// Returns the license file directory name
        /// </summary>
        /// <returns></returns>
        public static string GetLicenseDirectory()
        {
            // CommonApplicationData is machine-wide rather than per user, so every account reads
            // the same license file.
            var common = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            var path = Path.Combine(common, GeneralHelpers.LicenseDirectory);

            // Every path lookup, even a read-only existence check, can create the directory.
            // CreateDirectory throws if the process lacks the rights to do so.
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
                Logger.LogMessage("Creating the common application data directory for brinotra");
            }

            return path;
        }

        /// <summary>
        /// Returns the full path of the license file
        /// </summary>
        /// <returns></returns>
        public static string GetLicenseFullPath()
        {
            var path = GetLicenseDirectory();
            var fileName = Path.Combine(path, LicenseFileName);
            return fileName;
        }

        public static string ReadHeader()
        {
            var licensePath = GetLicenseFullPath();

            // A missing file yields null, which ValidInstall takes to mean the web-service
            // validator.
            if (!File.Exists(licensePath))
            {
                Logger.LogMessage("[ValidInstallBase::ReadHeader] License file not found");
                return null;
            }

            using (var licenseStream = File.OpenRead(licensePath))
            {
                var licenseReader = new BinaryReader(licenseStream);
                try
                {
                    licenseStream.Position = 0;
                    var streamLength = licenseStream.Length;
                    // A file over 1024 bytes is rejected and deleted before any content is read.
                    if (streamLength > 1024)
                    {
                        Logger.LogError("[ValidInstallBase::ReadHeader] Invalid File Size: " + streamLength);
                        DeleteLicenseFile();
                        return null;
                    }
                    Logger.LogMessage("[ValidInstallBase::ReadHeader] FileStream length: " + licenseStream.Length.ToString(CultureInfo.InvariantCulture));

                    // ReadString reads a 7-bit encoded length prefix and then UTF-8 text, matching
                    // BinaryWriter.Write(string) in WriteLicenseFileBlob. A truncated file throws
                    // and lands in the catch below.
                    return licenseReader.ReadString();
                }
                catch (Exception ex)
                {
                    // Any read failure is logged and the file is deleted, returning null just as
                    // for a missing file.
                    Logger.LogException("[ValidInstallBase::ReadHeader] Exception: ", ex);
                    DeleteLicenseFile();
                    return null;
                }
            }
        }

        /// <summary>
        /// Reads the license file and returns the spfgen validation keys
        /// </summary>
        /// <returns>signature obtained from file</returns>
        protected byte[] GetInfoFromLicenseFile()
        {
            // Returns the blob only after three checks pass: the file is at most 1024 bytes, the
            // header equals this subclass's GetLicenseHeader, and the declared length is at most
            // 400. For example, a file written by the other validator type fails the header check
            // and is deleted.
            var licensePath = GetLicenseFullPath();
            Logger.LogMessage("[ValidInstall::GetInfoFromLicenseFile] License path to use: " + licensePath);

            if (!File.Exists(licensePath))
            {
                Logger.LogMessage("[ValidInstall::GetInfoFromLicenseFile] License file not found");
                return null;
            }

            using (var licenseStream = File.OpenRead(licensePath))
            {
                var licenseReader = new BinaryReader(licenseStream);
                try
                {
                    licenseStream.Position = 0;
                    var streamLength = licenseStream.Length;
                    if (streamLength > 1024)
                    {
                        Logger.LogError("[ValidInstall::GetInfoFromLicenseFile] License file is too big: " + streamLength);
                        DeleteLicenseFile();
                        return null;
                    }
                    Logger.LogMessage("[ValidInstall::GetInfoFromLicenseFile] FileStream length: " + licenseStream.Length.ToString(CultureInfo.InvariantCulture));

                    var header = licenseReader.ReadString();
                    if (header != GetLicenseHeader())
                    {
                        Logger.LogError("[ValidInstall::GetInfoFromLicenseFile] Invalid license file header: '" + header + "'");
                        // Rewinds to the start so the whole file is logged as text before it is
                        // deleted.
                        licenseStream.Position = 0;
                        var streamReader = new StreamReader(licenseStream);
                        Logger.LogError("ValidInstall::GetInfoFromLicenseFile] Blob Contents: " + streamReader.ReadToEnd());
                        DeleteLicenseFile();
                        return null;
                    }

                    var length = licenseReader.ReadInt32();
                    // A negative length passes this check, and ReadBytes then throws into the
                    // catch. If the file ends early, ReadBytes returns fewer bytes than the length
                    // instead of throwing.
                    if (length > 400)
                    {
                        Logger.LogError("[ValidInstall::GetInfoFromLicenseFile] Binary length of license stream too large");
                        DeleteLicenseFile();
                        return null;
                    }
                    var blob = licenseReader.ReadBytes(length);
                    return blob;
                }
                catch (Exception ex)
                {
                    // Unlike the checks above, an exception here leaves the file in place.
                    Logger.LogException("[ValidInstall::GetInfoFromLicenseFile] Failed to read license file data", ex);
                    return null;
                }
            }
        }

        /// <summary>
        /// Delete the license file WHICH MAKES ANY COMMERCIAL INSTALLED COPIES REVERT TO A STANDARD COPY
        /// </summary>
        public static void DeleteLicenseFile()
        {
            // GetLicenseFullPath may create the directory. File.Delete on a missing file does
            // nothing.
            var licensePath = GetLicenseFullPath();
            try
            {
                //Reset cache after deleting file.
                _cachedValidInstall = false;
                // The cache flag is reset before the delete, so it stays false even if File.Delete
                // throws. In that case ClearActiveValidator is skipped and the old validator
                // choice remains.
                File.Delete(licensePath);
                // Makes ValidInstall choose its validator again on next use, because the header
                // that choice was based on is gone.
                ValidInstall.ClearActiveValidator();
            }
            catch (Exception ex)
            {
                Logger.LogException("[ValidInstall::DeleteLicenseFile] Failed to delete license file", ex);
            }
        }

        protected void WriteLicenseFileBlob(byte[] signature)
        {
            // File.Create truncates any existing license, so each write replaces the whole file.
            using (var licenseStream = File.Create(GetLicenseFullPath()))
            {
                var licenseWriter = new BinaryWriter(licenseStream);
                // This layout must match the readers: a length-prefixed header string, an Int32
                // blob length, then the bytes. A signature over 400 bytes is written here but
                // later rejected by GetInfoFromLicenseFile, as is any file over 1024 bytes.
                licenseWriter.Write(GetLicenseHeader());
                licenseWriter.Write(signature.Length);
                licenseWriter.Write(signature, 0, signature.Length);
                licenseWriter.Flush();
                licenseStream.Flush();
                licenseStream.Close();
            }
        }

        /// <summary>
        /// Lets subclasses keep one process-wide install result, which DeleteLicenseFile resets to
        /// false.
        /// </summary>
        protected static bool CachedValidInstall
        {
            set
            {
                _cachedValidInstall = value;
            }

            get
            {
                return _cachedValidInstall;
            }
        }
    }
}
