/*
 * Reads the LOGGER section of an INI profile once, in the static constructor, and exposes its
 * settings as static read-only properties. The file name comes from the resource manager, and the
 * profile is registered with Configuration.Default and pointed at the Cfg folder under the startup
 * path. The profile is then cleared and read, and each setting is fetched with GetValue. The first
 * access to any member triggers this load.
 */
using System;
using System.Text;
using System.IO;
using System.Windows.Forms;
using Common.ConfigurationReader;

namespace Common
{
    public sealed class LoggerConfig
    {
        #region Private Constants

        private const string LOGGING = "LOGGER";
        private const string ENABLELOGGING = "LOGGING";
        private const string  Type = "TYPE";
        private const string LEVEL = "LEVEL";
        private const string FILENAME= "FILENAME";
        private const string LOGNAME = "LOGNAME";
        private const string MACHINENAME = "MACHINENAME";
        private const string ENABLED = "ENABLED";

        private const string DEFAULTTYPE = "TEXT";
        private const string DEFAULTFILENAME = "WCFLOG.txt";
        private const string DEFAULTLEVEL = "ALL";
        #endregion 

        #region Private Memeber Variable
        /// <summary>
        /// The defaults stay only when the profile cannot be set up, the file is missing, or an
        /// exception occurs before the assignments. Once the file is read, a missing key replaces
        /// the default with an empty string.
        /// </summary>
        private static string type = DEFAULTTYPE;
        private static string fileName = DEFAULTFILENAME ;
        private static string logName ;
        private static string machineName;
        private static string loglevel = DEFAULTLEVEL ;
        private static string enableLogging;
        #endregion 

        #region Public Properties

        public static string TYPE
        {
            get { return type; }
        }

        public static string FileName
        {
            get { return fileName; }
        }

        public static string LogName
        {
            get { return logName; }
        }

        public static string MachineName
        {
            get { return machineName; }
        }

        public static string LOGLEVEL
        {
            get { return loglevel; }
        }

        /// <summary>
        /// True only when the LOGGING value is exactly ENABLED. The == comparison is ordinal and
        /// case-sensitive, so "Enabled" or a missing key, which gives an empty string, yields
        /// false.
        /// </summary>
        public static bool IsLoggingEnabled
        {
            get { return enableLogging == ENABLED; }
        }
        
        #endregion 

        #region Constructor
        static LoggerConfig()
        {
            // Any exception, whether from the resource lookup, the profile setup or Read, is
            // swallowed. A broken configuration therefore leaves the earlier values in place and
            // does not make the type fail to initialize.
            try
            {
                string file = Multilang.ResourceManager.Instance.GetString("TCE.ini");
                if (Configuration.Default.SetProfileInfo(ConfigType.INI_PROFILE, file))
                {
                    // For example, a resource value of X.ini and a startup path of C:\App give
                    // C:\App\TCE.Config\Cfg\X.ini.
                    Configuration.Default.Profiles[file].Name = string.Format("{0}\\TCE.Config\\Cfg\\{1}", Application.StartupPath, file);
                    if (File.Exists(Configuration.Default.Profiles[file].Name))
                    {
                        // Cleared first: the profile may already hold the file's sections.
                        Configuration.Default.Profiles[file].Sections.Clear();
                        Configuration.Default.Profiles[file].Read();
                        // The settings are assigned one at a time, so an exception partway through
                        // keeps those already set; the key constants are already upper case, as
                        // GetValue expects.
                        enableLogging = Configuration.Default.Profiles[file].GetValue(LOGGING, ENABLELOGGING, string.Empty);
                        type = Configuration.Default.Profiles[file].GetValue(LOGGING, Type, string.Empty);
                        loglevel = Configuration.Default.Profiles[file].GetValue(LOGGING, LEVEL, string.Empty);
                        fileName = Configuration.Default.Profiles[file].GetValue(LOGGING, FILENAME, string.Empty);
                        logName = Configuration.Default.Profiles[file].GetValue(LOGGING, LOGNAME, string.Empty); ;
                        machineName = Configuration.Default.Profiles[file].GetValue(LOGGING, MACHINENAME, string.Empty); ;
                    } 
                }
            }
            catch{}
        }
        #endregion 
    }
}
