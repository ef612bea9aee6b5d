/*
 * Appends timestamped, tagged entries to one log file with a fixed name, in the per-user data
 * folder from GeneralHelpers or in a test folder set through AlternateLogFilePath. Each public log
 * method funnels into a LogIt overload, which switches the thread to en-US, formats the entry,
 * writes it under _writeLock and restores the culture only if it switched it. The first write of
 * the process trims an oversized file and appends a header of machine details. Any exception while
 * formatting or writing turns logging off for the rest of the process.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using BrinoTra.Types.Resources;

namespace BrinoTra.Types
{
    [Localizable(false)]
    public static class Logger
    {
        /// <summary>
        /// Only ever set to false here, so the first failure silences every later call.
        /// </summary>
        private static bool _enabled = true;
        private const string DateTimeFormat = @"yyyy.MM.dd hh:mm:ss";
        private static string _alternateLogFilePath;
        /// <summary>
        /// Static, so the header is written once per process, not once per file.
        /// </summary>
        private static bool _wroteHeader;

        /// <summary>
        /// One write to the file at a time: Mono's File.AppendAllText throws a sharing violation
        /// when two threads append at once, which would turn logging off.
        /// </summary>
        private static readonly object _writeLock = new object();

        public static string LogFileFullPath
        {
            get
            {
                // GetApplicationDataDirectory runs even when the alternate folder is set, so the
                // per-user folder is still created.
                string baseFileDir = GeneralHelpers.GetApplicationDataDirectory();
                if (_alternateLogFilePath != null)
                {
                    baseFileDir = _alternateLogFilePath;
                }

                return Path.Combine(baseFileDir, "spfa.log");
            }
        }

        /// <summary>
        /// This is only for testing
        /// </summary>
        public static string AlternateLogFilePath
        {
            set
            {
                string path = value;
                // Only rooted paths count and their last component is dropped: C:\tmp\test.log
                // stores C:\tmp, and so does C:\tmp\logs without a trailing separator; relative
                // paths are ignored.
                if (Path.IsPathRooted(path))
                {
                    path = Path.GetDirectoryName(path);
                    if (!String.IsNullOrEmpty(path))
                    {
                        _alternateLogFilePath = path;
                    }
                }
            }
        }

        public static void LogMessage(string message, params object[] args)
        {
            if (!_enabled)
            {
                return;
            }

            LogIt("MSG", message, args);
        }

        public static void LogError(string message, params object[] args)
        {
            if (!_enabled)
            {
                return;
            }

            LogIt("ERR", message, args);
        }

        public static void LogException(string message, Exception exception, params object[] args)
        {
            if (!_enabled)
            {
                return;
            }

            LogIt("EX", message, exception, args);
        }

        private static void LogIt(string msgClass, string message, params object[] args)
        {
            if (!_enabled)
            {
                return;
            }

            // Always log using a common culture so we don't have trouble reading logs
            bool culturedChanged = GeneralHelpers.SetUSCulture();

            try
            {
                var finalMessage = Environment.NewLine +
                                   String.Format(CultureInfo.CurrentCulture, "{0}, {1}",
                                                 DateTime.Now.ToString(DateTimeFormat, CultureInfo.InvariantCulture),
                                                 msgClass);
                // Even with no args the message goes through String.Format, so a stray brace
                // throws FormatException, lands in the catch and switches logging off.
                finalMessage += String.Format(CultureInfo.InvariantCulture, message, args);
                // Covers both the header check and the append so entries from different threads
                // cannot interleave; the lock is re-entrant, which matters when header code logs
                // its own failure.
                lock (_writeLock)
                {
                    WriteHeaderIfNecessary();
                    File.AppendAllText(LogFileFullPath, finalMessage, Encoding.ASCII);
                }
            }
            catch
            {
                _enabled = false; // (If you can't log when this goes bad, then you'll never know that something went bad).
            }
            finally
            {
                // Restores only if this call switched, so a nested call made while en-US is
                // already active leaves the restore to the outer call.
                if (culturedChanged)
                {
                    GeneralHelpers.SetDefaultCulture();
                }
            }
        }

        public static string ExceptionInfo(Exception ex)
        {
            Exception currentException = ex;
            var sb = new StringBuilder();
            // Outermost exception first, one line per level; null yields an empty string.
            while (currentException != null)
            {
                sb.AppendFormat("Exception Class {0} :'{1}'\r\n", currentException.GetType().FullName,
                                currentException.Message);
                currentException = currentException.InnerException;
            }

            return sb.ToString();
        }

        private static void LogIt(string msgClass, string message, Exception exception, params object[] args)
        {
            if (!_enabled)
            {
                return;
            }

            // Always log using a common culture so we don't have trouble reading logs
            bool culturedChanged = GeneralHelpers.SetUSCulture();

            try
            {
                string finalMessage = Environment.NewLine +
                                      String.Format(CultureInfo.CurrentCulture, "{0}, {1}",
                                                    DateTime.Now.ToString(DateTimeFormat, CultureInfo.InvariantCulture),
                                                    msgClass);

                string exceptionString = ExceptionInfo(exception);
                // CurrentCulture is en-US here because of SetUSCulture above; the exception chain
                // follows the message with no separator.
                finalMessage += String.Format(CultureInfo.CurrentCulture, message, args) + exceptionString;

                lock (_writeLock)
                {
                    WriteHeaderIfNecessary();
                    File.AppendAllText(LogFileFullPath, finalMessage, Encoding.ASCII);
                }
            }
            catch
            {
                _enabled = false; // (If you can't log when this goes bad, then you'll never know that something went bad).
            }
            finally
            {
                if (culturedChanged)
                {
                    GeneralHelpers.SetDefaultCulture();
                }
            }
        }

        private static void WriteHeaderIfNecessary()
        {
            if (!_wroteHeader)
            {
                try
                {
                    // Set first so a nested log call made while gathering header data, such as a
                    // failure logged by GetCPUId or GetMacAddress, re-enters the lock and skips
                    // the header instead of recursing; a failed header is not retried either.
                    _wroteHeader = true;
                    // Runs before the header is added, so an oversized file is cut down at the
                    // first write of each process.
                    TrimFileIfTooLarge();
                    var messages = new List<string>
                    {
                        "=====================",
                        "OS Version: " + OSVersion,
                        "Processors: " + Environment.ProcessorCount.ToString(CultureInfo.InvariantCulture),
                        "CLR Version: " + Environment.Version,
                        "Install Path: " + Environment.CommandLine
                    };

                    string version;
                    // GetEntryAssembly can be null when no managed executable started the process;
                    // the code labels that case as a test host.
                    Assembly entryAssembly = Assembly.GetEntryAssembly();
                    if (entryAssembly != null)
                    {
                        version = entryAssembly.GetName().Version.ToString();
                    }
                    else
                    {
                        version = "Test Assembly";
                    }

                    messages.Add("SPFA Version: " + version);
                    messages.Add("Installed RAM: " + InstalledRAM);
                    messages.Add("Mac Address: " + GetMacAddress());
                    messages.Add("CPU Id: " + GetCPUId());
                    messages.Add("=====================");
                    string finalMessage = "";
                    var str = new StringBuilder();
                    foreach (string message in messages)
                    {
                        str.Append(Environment.NewLine + message);
                    }
                    finalMessage = str.ToString();
                    File.AppendAllText(LogFileFullPath, finalMessage);
                }
                catch (Exception)
                {
                    // The caller still appends its own entry afterwards; only later calls return
                    // early.
                    _enabled = false;
                    return;
                }
            }
        }

        private static string InstalledRAM
        {
            get
            {
                try
                {
                    var mc = new System.Management.ManagementClass("Win32_ComputerSystem");
                    foreach (var obj in mc.GetInstances())
                    {
                        // A null value makes ToString throw, which the catch turns into
                        // TextMessages.UnknownWAB like a missing instance.
                        string physicalMemory = obj.Properties["TotalPhysicalMemory"].Value.ToString();
                        if (!String.IsNullOrEmpty(physicalMemory))
                        {
                            long ramNum = long.Parse(physicalMemory, CultureInfo.CurrentCulture);
                            // n0 adds group separators and no decimals, and the culture is en-US
                            // while the header is built, so 17179869184 shows as 17,179,869,184
                            // followed by TextMessages.Bytes.
                            return ramNum.ToString("n0", CultureInfo.CurrentCulture) + " " + TextMessages.Bytes;
                        }
                    }
                    return TextMessages.UnknownWAB;
                }
                catch (Exception)
                {
                    return TextMessages.UnknownWAB;
                }
            }
        }

        private static string OSVersion
        {
            get { return Environment.OSVersion.VersionString; }
        }

        /// <summary>
        /// Public and takes no lock itself; inside this class it only runs from
        /// WriteHeaderIfNecessary, under _writeLock.
        /// </summary>
        public static void TrimFileIfTooLarge()
        {
            // Overwrite log file if size has gone too long
            if (File.Exists(LogFileFullPath) &&
                new FileInfo(LogFileFullPath).Length > 1000000)
            {
                // http://stackoverflow.com/questions/6357115/
                string[] lines = File.ReadAllLines(LogFileFullPath);
                var maxLines = lines.LongLength;
                int charCount = 0;
                long firstLineToKeep = 0;
                // Counting backwards from the end, the line that pushes the running character
                // total above 500,000 and every line before it are dropped; line breaks aren't
                // counted, and if the total never passes 500,000 the whole file is rewritten as it
                // was.
                for (long i = maxLines - 1; i >= 0; i--)
                {
                    charCount += lines[i].Length;
                    if (charCount > 500000)
                    {
                        firstLineToKeep = i + 1;
                        break;
                    }
                }
                var newLines = new List<string>();
                for (long l = firstLineToKeep; l < maxLines; l++)
                {
                    newLines.Add(lines[l]);
                }

                File.Delete(LogFileFullPath);
                File.WriteAllLines(LogFileFullPath, newLines);
            }
        }

        private static string GetCPUId()
        {
            try
            {
                byte[] cpuBytes = GeneralHelpers.GetCPUId();
                // <NULL> both when no processor reports an id and when the lookup throws, after
                // logging the exception.
                return cpuBytes == null ? "<NULL>" : System.Text.Encoding.ASCII.GetString(cpuBytes);
            }
            catch (Exception ex)
            {
                LogException("Failed to get CPU Id", ex);
                return "<NULL>";
            }
        }

        public static string GetMacAddress()
        {
            try
            {
                byte[] mac = GeneralHelpers.GetMacAddress();
                // An exception gives EXCEPTION rather than <NULL>, so the two cases stay
                // distinguishable in the header.
                return mac == null ? "<NULL>" : System.Text.Encoding.ASCII.GetString(mac);
            }
            catch (Exception ex)
            {
                LogException("Failed to get MAC address", ex);
                return "EXCEPTION";
            }
        }
    }
}
