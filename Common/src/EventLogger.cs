/*
 * Writes log messages to a Windows event log through one EventLog, created in the constructor with
 * the source WindConfigure.Common. Log filters each message by ANDing its level with the stored
 * bitmask, then passes it to the entry-writing methods. Errors raised inside Log and LogException
 * are swallowed, so those two calls do not throw to the caller.
 */
using System;
using System.Diagnostics;

namespace Common
{
    public class EventLogger : ILogger
    {
        EventLog eventLog;

        /// <summary>
        /// Bitmask of allowed levels. Log treats 32 as "allow everything", whatever bits the
        /// message level has.
        /// </summary>
        private int loglevel = 32;

        /// <summary>
        /// A null or empty log name becomes WCFEventLogger, and a null or empty machine name
        /// becomes ".", the local computer.
        /// </summary>
        public EventLogger(string logname, string machineName, int level)
        {
            string sLogname;
            string sMachineName;

            if ((logname == null) || (logname == ""))
            {
                sLogname = "WCFEventLogger";
            }
            else
            {
                sLogname = logname;
            }

            if ((machineName == null) || (machineName == ""))
            {
                sMachineName = ".";
            }
            else
            {
                sMachineName = machineName;
            }
            eventLog = new EventLog(sLogname, sMachineName, "WindConfigure.Common");
            loglevel = level;
        }

        #region ILogger Members

        #region ILogger Members


        public void LogInfo(string message)
        {
            // The message is written as given, so any brace characters in it are kept literally.
            eventLog.WriteEntry(message, EventLogEntryType.Information);
        }
        public void LogWarning(string message)
        {
            eventLog.WriteEntry(message, EventLogEntryType.Warning);
        }
        public void LogError(string message)
        {
            eventLog.WriteEntry(message, EventLogEntryType.Error);
        }
        public void LogException(Exception ex)
        {
            // Only the stack trace is written, not the exception message.
            try
            {
                string msg = string.Format(ex.StackTrace);
                eventLog.WriteEntry(msg, EventLogEntryType.Error);
            }
            catch
            {
            }
        }
        #endregion


        #endregion
        #region ILogger Members


        public void Log(WCFLogLevel level, string Msg)
        {
            // A message is dropped only when it shares no bit with loglevel and loglevel is not
            // 32. For example, loglevel 12 passes level values 4 and 8 but drops 1.
            if (((loglevel & (int)level) == 0) && (loglevel != 32))
            {
                return;
            }
            try
            {
                switch (level)
                {
                    case WCFLogLevel.INFO:
                        LogInfo(Msg);
                        break;
                    case WCFLogLevel.ERROR:
                        LogError(Msg);
                        break;
                    case WCFLogLevel.WARNING:
                        LogError(Msg);
                        break;
                    case WCFLogLevel.DEBUG:
                        break;
                    case WCFLogLevel.FATAL:
                        break;
                }
            }
            catch
            {
            }
        }


        #endregion

        #region ILogger Members


        public void Log(Exception ex)
        {
            LogException(ex);
        }

        #endregion
    }
}
