using System.Threading;

namespace BrinoTra.Plugin.Types
{
    /// <summary>
    /// Build a new thread using the same current UI language and culture as its source.
    /// Language settings are piggbacked on thread execution making it difficult to set
    /// the current thread's Language and Culture information directly.
    /// This should be used to launch any thread in the application that will output an progrssBarView
    /// or processing class.
    /// </summary>
    /// <example>
    /// <code>
    /// CurrentThread = ThreadFactory.CreateThread(() => AbstractProcessing(progressBarView));
    /// CurrentThread.Start();
    /// </code>
    /// </example>
    public class ThreadFactory
    {
        // Create a new background thread with the current culture
        // and current UI culture set the same as the current thread.
        // Default priority is normal.

        public static Thread CreateThread(ThreadStart start)
        {
            // Background threads do not keep the process alive at shutdown. Both cultures are
            // copied from the thread that calls this, not from the UI thread.
            return new Thread(start)
            {
                CurrentCulture = System.Threading.Thread.CurrentThread.CurrentCulture,
                CurrentUICulture = System.Threading.Thread.CurrentThread.CurrentUICulture,
                IsBackground = true,
            };
        }
    }
}
