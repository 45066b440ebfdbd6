using System.Collections.Generic;

namespace Common.ConfigurationReader
{
    /// <summary>
    /// Profiles registered by key (the file name); every profile type in use is an INI file.
    /// Callers set the profile's Name to its full path and call Read.
    /// </summary>
    public class Configuration
    {
        private static readonly Configuration _Default = new Configuration();
        private readonly Dictionary<string, IProfile> _Profiles = new Dictionary<string, IProfile>();

        public static Configuration Default
        {
            get { return _Default; }
        }

        public Dictionary<string, IProfile> Profiles
        {
            get { return _Profiles; }
        }

        public bool SetProfileInfo(ConfigType type, string key)
        {
            if (!_Profiles.ContainsKey(key))
                _Profiles.Add(key, new IniFile());
            return true;
        }
    }
}
