using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Threading;

namespace BrinoTra.Types
{
    /// <summary>
    /// Queues diagnostic lines and hands them to the web logger on background threads.
    /// </summary>
    [Localizable(false)]
    public static class WebLog
    {
        private static readonly WebLogger.LoggerLogicMain _loggerLogicMain = new WebLogger.LoggerLogicMain();
        private static readonly List<string> messages = new List<string>();

        /// <summary>
        /// Each call starts a new thread. Whichever thread takes the lock first drains everything
        /// queued, so later threads may find the list empty.
        /// </summary>
        public static void Write(string message)
        {
            lock (messages)
            {
                // Stamped when the message is queued, not when it is sent.
                string date = DateTime.UtcNow.ToString(CultureInfo.InvariantCulture);
                string messageString = String.Format("PV Studio: {0} UTC {1}", date, message);
                messages.Add(messageString);

                Plugin.Types.ThreadFactory.CreateThread(new ThreadStart(WriteMessagesThread)).Start();
            }
        }

        private static void WriteMessagesThread()
        {
            // The lock is held while sending, so callers of Write block until the current drain
            // finishes.
            lock (messages)
            {
                try
                {
                    while (messages.Count > 0)
                    {
                        string message = messages[0];
                        messages.RemoveAt(0);
                        _loggerLogicMain.WriteLogEntry(message);
                    }
                }
                catch (System.Exception ex)
                {
                    Logger.LogException("[WebLog::WriteMessagesThread]", ex);
                }
            }
        }

    }
}
