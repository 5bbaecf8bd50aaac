/*
 * Writes timestamped activity and error lines to a new text file created on construction under the
 * common application-data folder. Callers hand lines to LogText or LogError, which put them into a
 * concurrent dictionary keyed by a rising message id. A dedicated thread started in Initialize
 * polls that dictionary, writes and flushes each line, then removes it. The caller never waits for
 * disk I/O.
 */
using System;
using System.IO;
using System.Collections.Concurrent;
using System.Threading;
using System.Linq;

namespace Systool3.Handlers {
    class TextLogger {
        //--------------------------------Class Variables
        private string logDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Northwind Simulation\Logs\";
        /// <summary>
        /// Produces year-month-day, a double dash, then hours:minutes:seconds, a double colon and
        /// four digits of fractional seconds.
        /// </summary>
        private string timestampFormat = "yyyy-MM-dd--HH:mm:ss::ffff";
        private string currentGame = "NONE";
        /// <summary>
        /// Shared between the logging callers and the writer thread. A key stays in it until its line
        /// has been written and flushed.
        /// </summary>
        private ConcurrentDictionary<int, string> logQueue = new ConcurrentDictionary<int, string>();
        StreamWriter sw;
        Thread queueThread;
        bool runQueueThread = true;
        int messageId;


        //--------------------------------Constructors
        public TextLogger() {
            Initialize();
        }
        private void Initialize() {
            // The time part uses hyphens rather than colons because colons are not allowed in
            // Windows file names. The name has one-second resolution.
            string logFilePath = logDir + "systool3_" + DateTimeOffset.Now.ToString("yyyy-MM-dd--HH-mm-ss") + ".txt";

            // Create any directories required
            string parentFolder = Path.GetDirectoryName(logFilePath);
            // Creates every missing folder level and does nothing if the folder already exists.
            System.IO.Directory.CreateDirectory(parentFolder);

            // create the file, only if it doesn't already exist
            if (!File.Exists(logFilePath)) {
                new FileStream(logFilePath, FileMode.OpenOrCreate, FileAccess.ReadWrite).Close();
            }

            // Opened in append mode and shared, so a second logger started within the same second adds
            // to the existing file instead of truncating it.
            sw = new StreamWriter(new FileStream(logFilePath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite));

            // Start a queue thread
            runQueueThread = true;
            // The writer loop runs for as long as runQueueThread stays true.
            queueThread = new Thread(() => this.WriteFromQueue());
            queueThread.Start();

            StartNewSession("NONE");
        }


        //--------------------------------Methods


        public void StartNewSession(string currentGame) {
        }

        public void EndSession(bool shutdown) {
        }

        public void LogText(string text, bool useTimestamp = true) {
            if (useTimestamp) {
                // With the timestamp the line reads "<timestamp> -- <text>"; without it the text
                // is queued as given.
                text = DateTimeOffset.Now.ToString(timestampFormat) + " -- " + text;
            }

            AddLineToQueue(text);
        }

        /// <summary>
        /// Queues four separate lines: a header, the timestamped line with the quoted error code
        /// and the message, the stack trace, and a footer.
        /// </summary>
        public void LogError(string message, string stackTrace, string errorCode) {
            string timestamp = DateTimeOffset.Now.ToString(timestampFormat);

            // Log the error
            AddLineToQueue("===== ERROR =====");
            AddLineToQueue(timestamp + " -- Error Code: \"" + errorCode + "\" - " + message);
            AddLineToQueue(stackTrace);
            AddLineToQueue("===== END ERROR =====");
        }


        //--------------------------------Threading
        private void AddLineToQueue(string text) {
            // Each line takes its id and enters the queue on the caller's thread, in the order it is
            // logged; the writer thread writes it later, so the logging call never waits for disk I/O.
            bool messageAdded = false;
            while (messageAdded == false) {
                // TryAdd fails only when the key is already present, so the loop moves to
                // the next id until it finds an unused one.
                messageAdded = logQueue.TryAdd(Interlocked.Increment(ref messageId), text);  // if can't add, keep trying
            }
        }
        private void WriteFromQueue() {
            while (runQueueThread == true) {
                try {
                    if (logQueue != null) {
                        // Keys returns a snapshot, so lines added during this pass are picked up
                        // on the next one; it is sorted so lines are written in id order.
                        var keys = logQueue.Keys.OrderBy(key => key).ToList();
                        for(int keysCount = 0; keysCount < keys.Count; keysCount++) {
                            int foundKey = keys.ElementAt(keysCount);
                            string foundMessage = "NONE";

                            // Found a message to log
                            logQueue.TryGetValue(foundKey, out foundMessage);
                            if(foundMessage != "NONE") {
                                // Each line is flushed on its own so it is on disk before it
                                // leaves the queue.
                                sw.WriteLine(foundMessage);
                                sw.Flush();
                                // The line is removed only after it is written. Removal is retried
                                // every 5 ms until it succeeds.
                                while (!logQueue.TryRemove(foundKey, out foundMessage)) {
                                    Thread.Sleep(5); // sleep wait for message log to be removed from the queue
                                }
                            }

                        }
                    }
                    // The 10 ms pause keeps the loop from spinning when the queue is empty. A
                    // disposed writer is swallowed by the catch and the loop continues.
                    Thread.Sleep(10);
                } catch (ObjectDisposedException) { }
            }
        }


    }
}
