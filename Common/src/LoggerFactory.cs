/*
 * Builds the concrete logger and defines the text-file logger. SetLoggerData stores the settings,
 * and each GetLogger call creates a new EventLogger or TxtFileLogger from them, so SetLoggerData
 * must come first. TxtFileLogger appends timestamped lines to a file under the program folder. Its
 * level-filtered and exception entry points catch IOException, report it through the shared Logger
 * and rebuild the file.
 */
using System;
using System.IO;

namespace Common
{
    public static class LoggerFactory
    {

        /// <summary>
        /// These strings are what LoggerInfo matches against the configured logger type and level
        /// text.
        /// </summary>
        public const string TEXT = "TEXT";
        public const string EVENT = "EVENT";
        public const string INFO = "INFO";
        public const string DEBUG = "DEBUG";
        public const string WARNING = "WARNING";
        public const string ERROR = "ERROR";
        public const string FATAL = "FATAL";
        public const string ALL = "ALL";

        private static LoggerInfo loggerInfo;

        public static void SetLoggerData(LoggerInfo info)
        {
            loggerInfo = info;
        }

        #region ILoggerDataReader Members
        public static ILogger GetLogger()
        {
            ILogger logger = null;

            #region switch (logInfo.type)
            // Throws NullReferenceException if SetLoggerData has not been called, since loggerInfo
            // is still null.
            switch (loggerInfo.type)
            {

                #region EVENTLOGGER
                case LOGGERS.EVENTLOGGER:
                    // The event logger is not given IsLoggingEnabled, so it writes whatever passes
                    // its level filter.
                    logger = new EventLogger(loggerInfo.LogApplicationName, loggerInfo.LogMachineName, loggerInfo.Level);
                    break;
                #endregion EVENTLOGGER

                #region TEXTFILELOGGER
                case LOGGERS.TEXTFILELOGGER:
                    logger = new TxtFileLogger(loggerInfo.LogFileName, loggerInfo.Level, loggerInfo.IsLoggingEnabled);
                    break;
                #endregion TEXTFILELOGGER

                #region Default
                default:
                    logger = new TxtFileLogger(loggerInfo.LogFileName, loggerInfo.Level, loggerInfo.IsLoggingEnabled);
                    break;
                #endregion Default
            }
            #endregion switch (logInfo.type)


            return logger;
        }

        #endregion ILoggerDataReader Members

    }

    #region TextFileLogger
    public class TxtFileLogger : ILogger
    {
        #region vars
        private string path;
        private bool logEnabled;
        /// <summary>
        /// Start of each line, such as "[&lt;current time&gt;] [". Log completes it with the level
        /// text and " ] ".
        /// </summary>
        private string timetext
        {
            get { return "[" + System.DateTime.Now + "] ["; }
        }
        #endregion vars

        /// <summary>
        /// Bitmask of allowed levels, with the same meaning as in EventLogger: 32 lets every level
        /// through.
        /// </summary>
        private int loglevel = 32;
        #region Constructor
        /// <summary>
        /// constructor with logfilename as input
        /// </summary>
        /// <param name="fileName"></param>
        public TxtFileLogger(string fileName, int level, bool enabled)
        {
            if ((fileName == null) || (fileName == ""))
            {
                // A relative file name is joined to StartupPath (the program folder); an empty or
                // null name uses TxtFileLogger.txt.
                path = Path.Combine(System.Windows.Forms.Application.StartupPath, "TxtFileLogger.txt");
            }
            else
            {
                // Path.Combine returns fileName unchanged when it is an absolute path, so a rooted
                // name is used as given.
                path = Path.Combine(System.Windows.Forms.Application.StartupPath, fileName);

            }
            logEnabled = enabled;

            // A missing file is created only while logging is enabled, so with logging off no file
            // appears.
            if (!File.Exists(path))
                if (logEnabled)
                {
                    FileStream fs = File.Create(path);
                    fs.Close();
                }

            loglevel = level;
        }
        /// <summary>
        /// Deleting and recreating the file discards every earlier entry. Nothing happens while
        /// logging is disabled.
        /// </summary>
        private void RecreateFile()
        {
            if (logEnabled)
            {
                File.Delete(path);
                FileStream fs = File.Create(path);
                fs.Close();
            }

        }
        #endregion Constructor

        #region Multiple Logging methods
        /// <summary>
        /// Writes only to a file that already exists. Once the file is gone, the level-filtered and
        /// exception paths write nothing until it is recreated.
        /// </summary>
        private void Log(string msg)
        {
            if (File.Exists(path) && logEnabled)
            {
                TextWriter tw = File.AppendText(path);
                tw.WriteLine(msg);
                tw.Close();
            }
        }

        #region ILogger Members

        /// <summary>
        /// Unlike Log(level, msg), these direct methods skip the level filter and the file-exists
        /// check, and File.AppendText creates a missing file.
        /// </summary>
        public void LogInfo(string message)
        {
            if (logEnabled)
            {
                string msg = "[" + System.DateTime.Now + "] [INFO:] " +
                message;
                TextWriter tw = File.AppendText(path);
                tw.WriteLine(msg);
                tw.Close();
            }
        }
        public void LogDebug(string message)
        {
            if (logEnabled)
            {
                string msg = "[" + System.DateTime.Now + "] [DEBUG:] " +
                message;
                TextWriter tw = File.AppendText(path);
                tw.WriteLine(msg);
                tw.Close();
            }
        }

        public void LogWarning(string message)
        {
            if (logEnabled)
            {
                string msg = "[" + System.DateTime.Now + "] [WARNING:] " +
                message;
                TextWriter tw = File.AppendText(path);
                tw.WriteLine(msg);
                tw.Close();
            }
        }
        public void LogError(string message)
        {
            if (logEnabled)
            {
                string msg = "[" + System.DateTime.Now + "] [ERROR:] " +
                message;
                TextWriter tw = File.AppendText(path);
                tw.WriteLine(msg);
                tw.Close();
            }
        }
        public void LogFatal(string message)
        {
            if (logEnabled)
            {
                string msg = "[" + System.DateTime.Now + "] [FATAL:] " +
                message;
                TextWriter tw = File.AppendText(path);
                tw.WriteLine(msg);
                tw.Close();
            }
        }
        #endregion ILogger Members

        public void LogException(Exception ex)
        {
            // Only the stack trace is recorded; a null trace leaves just the timestamp and the
            // EXCEPTION tag.
            string msg = timetext + " [EXCEPTION:] "
                + ex.StackTrace;
            Log(msg);

        }
        #endregion Multiple Logging methods

        #region User Interfaces Members

        private string GetLevelText(WCFLogLevel level)
        {
            switch (level)
            {
                case WCFLogLevel.DEBUG:
                    return "DEBUG";
                case WCFLogLevel.INFO:
                    return "INFO";
                case WCFLogLevel.ERROR:
                    return "ERROR";

                case WCFLogLevel.WARNING:
                    return "WARNING";

                case WCFLogLevel.FATAL:
                    return "FATAL";


                // Any level outside the five named ones gives an empty tag, so the line reads
                // "[<time>] [ ] text".
                default:
                    return string.Empty;
            }

        }

        #region ILogger Members
        /// <summary>
        /// Uses the same bitmask rule as EventLogger. With loglevel 32, an INFO message becomes
        /// "[&lt;time&gt;] [INFO ] text".
        /// </summary>
        public void Log(WCFLogLevel level, string Msg)
        {
            if (((loglevel & (int)level) == 0) && (loglevel != 32))
            {
                return;
            }
            #region try
            try
            {
                string msg = timetext + GetLevelText(level) + " ] " +
                Msg;
                Log(msg);
            }
            catch (IOException ex)
            {
                // On a write failure the warning goes through the shared Logger, then the file is
                // deleted and recreated, losing earlier lines.
                Logger.Default.Log(WCFLogLevel.WARNING, ex.ToString());
                RecreateFile();
            }
            #endregion try
        }


        #endregion

        #endregion  USER INTERFACE LOGGING METHODS

        #region ILogger Members


        /// <summary>
        /// Handles IOException the same way as Log(level, msg); other exception types reach the
        /// caller.
        /// </summary>
        public void Log(Exception ex)
        {
            try
            {
                LogException(ex);

            }
            catch (IOException eX)
            {
                Logger.Default.Log(WCFLogLevel.WARNING, eX.ToString());
                RecreateFile();
            }
        }

        #endregion
    }
    #endregion TextFileLogger
}
