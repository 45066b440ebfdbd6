/*
 * Declares shared logging contracts (levels, logger kinds, and an ILogger that takes either a
 * level with a message or an exception) plus delegates and enums used for devices and
 * configuration files.
 */
using System;
using Common.Interfaces;

namespace Common
{
    public enum WCFLogLevel
    {
        /// <summary>
        /// Levels are distinct powers of two, so values can be OR-ed together, although the enum
        /// carries no Flags attribute.
        /// </summary>
        INFO = 1,
        DEBUG = 2,
        WARNING = 4,
        ERROR = 8,
        FATAL = 16,
        ALL = 32
    };

    public enum LOGGERS
    {
        TEXTFILELOGGER, EVENTLOGGER
    }

    public interface ILogger
    {
        //Log types : info, warning, error
        void Log(WCFLogLevel level, string Msg);

        void Log(Exception ex);
    }
}

namespace Common.Defines
{
    public delegate void ErrorHandlerDelegate(Exception e);
    public delegate void RefreshUIDelegate();

    //Other Enums
    public enum DeviceType
    {
        HG = 1,
        PLC = 2,
        POU = PLC,
        SPECIAL = 3,
        INPUTOUTPUT = 4
    }

    public enum DeviceSetting
    {
        WITHSPACE = 0,
        WITHOUTSPACE = 1,
        WITHSPACEDOT = 2,
        WITHOUTSPACEDOT = 3,
        WITHSPACEHYPHEN = 4,
        WITHOUTSPACEHYPHEN = 5
    }

    public enum ConfigFileType
    {
        SIF,TAGRANGE,XML_CONFIG
    }
}
