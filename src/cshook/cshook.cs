using System;
using System.IO;

namespace cshook
{
    /// <summary>
    /// The hook that the injector loads into the game.
    /// </summary>
    public class cshook
    {
        static readonly object logLock = new object();

        /// <summary>
        /// Appends the message as one line to cshook.log in the working directory. The hook's
        /// threads share the file, so one write at a time.
        /// </summary>
        public static void LOG(string msg)
        {
            lock (logLock)
                File.AppendAllText("cshook.log", msg + Environment.NewLine);
        }
    }
}
