/*
 * Appends text lines to two UTF-8 files: a log file and a progress file whose path comes from the
 * log path. Init must run first; it sets both paths and deletes any existing files so each run
 * starts empty.
 */
using System.IO;
using System.Text;

namespace UASXYZConverter
{
    ///----------------------------------------------------------------------------
    /// <summary>
    /// Tool to write logging to file
    /// </summary>
    ///----------------------------------------------------------------------------
    public class Logger
    {
        public string _logFile = string.Empty;
        private string _fileName = string.Empty;
        private string _spifileName = string.Empty;

        public void Init (string filename)
        {
            _fileName = filename;

            // Delete exisitng file if exists
            if (File.Exists(_fileName))
            {
                File.Delete(_fileName);
            }

            // Every ".log" is replaced, e.g. "run.log" becomes "run._spi_"; a name without ".log"
            // is unchanged, so progress lines then go into the log file itself.
            _spifileName = filename.Replace(".log", "._spi_");

            // Delete exisitng file if exists
            if (File.Exists(_spifileName))
            {
                File.Delete(_spifileName);
            }
        }

        /// <summary>
        /// Opening and closing the file per message keeps no handle between calls; append mode
        /// creates the file if missing. Any exception, including an empty path before Init, drops
        /// the message silently.
        /// </summary>
        public void Log (string message)
        {
            try
            {
                using (TextWriter tw = new StreamWriter(_fileName, true, Encoding.UTF8))
                {
                    tw.WriteLine (message);
                }
            }
            catch
            {
            }
        }

        public void LogProgress(string message)
        {
            try
            {
                using (TextWriter tw = new StreamWriter(_spifileName, true, Encoding.UTF8))
                {
                    tw.WriteLine(message);
                }
            }
            catch
            {
            }
        }
    }
}
