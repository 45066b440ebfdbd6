/*
 * Gives the program one shared logging entry point. Setting LoggerInfo hands the settings to
 * LoggerFactory, builds the concrete ILogger and keeps both in static fields; Default then
 * forwards every call to that logger. LoggerInfo turns the configured type and level strings into
 * the LOGGERS value and the level bitmask that the loggers filter on.
 */
using System;


namespace Common
{
     #region Logger
     public class Logger
    {
         private static Logger _default = new Logger();
         /// <summary>
         /// Stays null until LoggerInfo is assigned, so Log must not be called before that.
         /// </summary>
         private static ILogger logger;

         private static LoggerInfo loggerInfo;
          // prevent client to create instance
        private Logger()
        {
        }
        public static Logger Default
        {
            get
            {
                return _default;
            }
        }

        public static LoggerInfo LoggerInfo
        {
            set
            {
                // The data must be stored before GetLogger runs, because the factory builds the
                // logger from the stored settings.
                LoggerFactory.SetLoggerData(value);
                logger = LoggerFactory.GetLogger();
                loggerInfo = value;
            }
        }

        /// <summary>
        /// Does not check IsLoggingEnabled and leaves filtering to the logger, unlike
        /// Log(Exception) below.
        /// </summary>
        public void Log(WCFLogLevel level, string Msg)
        {
            logger.Log(level, Msg);
        }

        #region ILogger Members


        public void Log(Exception ex)
        {
            if (loggerInfo.IsLoggingEnabled)
            {
                logger.Log(ex);
            }
        }

        #endregion

    }
     #endregion Logger


    public class LoggerInfo
    {
        #region Public Members

        public LOGGERS type;

        public int Level;
        public string LogMachineName;
        public string LogApplicationName;
        public string LogFileName;

        #endregion Public Members

        #region Private Members

        private bool isLoggingEnabled;
        private string loggerType;
        private string logLevel;

        #endregion Private Members

        #region Properties
        public bool IsLoggingEnabled
        {
            set
            {
                isLoggingEnabled = value;
            }
            get
            {
                return isLoggingEnabled;
            }
        }
        public string LoggerType
        {
            set
            {
                loggerType = value;
                type = GetType(value);
            }
            get
            {
                return loggerType;
            }
        }
        public string LogLevel
        {
            set
            {
                logLevel = value;
                Level = GetLevel(value);
            }
        }
        #endregion Properties

        #region Private Methods

        /// <summary>
        /// Matching is exact and case-sensitive: "EVENT" gives the event logger, and every other
        /// value, including "event", gives the text-file logger.
        /// </summary>
        private LOGGERS GetType(string value)
        {
            LOGGERS loggerType;
            switch (value)
            {

                #region TEXTFILELOGGER
                case LoggerFactory.TEXT:
                    loggerType = LOGGERS.TEXTFILELOGGER;
                    break;
                #endregion TEXTFILELOGGER

                #region EVENTLOGGER
                case LoggerFactory.EVENT:
                    loggerType = LOGGERS.EVENTLOGGER;
                    break;
                #endregion EVENTLOGGER

                #region Default
                default:
                    loggerType = LOGGERS.TEXTFILELOGGER;
                    break;
                #endregion Default
            }
            return loggerType;
        }
        /// <summary>
        /// Adds a bit for each level name found anywhere in the string, case-sensitively, so
        /// "WARNING,ERROR" gives 4 + 8 = 12. "ALL" overrides the sum to 32. A string with no known
        /// name, or only FATAL, also gives 32, which the loggers treat as no filter. A null value
        /// throws.
        /// </summary>
        private int GetLevel(string value)
        {
            int level = 0;
            if (value.Contains(LoggerFactory.INFO))
            {
                level = 1;
            }
            if (value.Contains(LoggerFactory.DEBUG))
            {
                level += 2;
            }
            if (value.Contains(LoggerFactory.WARNING))
            {
                level += 4;
            }
            if (value.Contains(LoggerFactory.ERROR))
            {
                level += 8;
            }
            if (value.Contains(LoggerFactory.ALL))
            {
                level = 32;
            }
            if (level == 0)
            {
                level = 32;
            }

            return level;
        }
        #endregion Private Methods

    }
}
