using System;
using Common;

namespace TALVINIA.TCE.ExceptionManager.ErrorLogHandler
{
    /// <summary>
    /// An error caught by the editor: its message and the stack trace where it was raised.
    /// </summary>
    public class ErrorLog
    {
        public ErrorLog(string message, string stackTrace)
        {
            Message = message;
            StackTrace = stackTrace;
        }

        public string Message { get; private set; }

        public string StackTrace { get; private set; }
    }

    /// <summary>
    /// Hands caught errors on to the program's logger (Common.Logger), as configured from TCE.ini.
    /// </summary>
    public class ErrorLogHandler
    {
        private static readonly ErrorLogHandler instance = new ErrorLogHandler();

        public static ErrorLogHandler Instance
        {
            get { return instance; }
        }

        public void AddErrorLog(ErrorLog errorLog, Exception ex = null)
        {
            try
            {
                Logger.Default.Log(WCFLogLevel.ERROR, errorLog.Message + Environment.NewLine + errorLog.StackTrace);
            }
            catch (NullReferenceException)
            {
                // No logger is configured yet (Logger.LoggerInfo not set).
            }
        }
    }
}
