using System;
using System.Collections.Generic;

namespace Common.ConfigurationReader
{
    /// <summary>
    /// Named group of key/value settings; Dispose only clears the dictionary.
    /// </summary>
    public class Section : IDisposable
    {
        string _Section = string.Empty;
        Dictionary<string, string> _KeyValueItem = new Dictionary<string, string>();
        private Section() { }
        public Section(string sName)
        {
            Name = sName;
        }

        public string Name
        {
            get { return _Section; }
            set { _Section = value; }
        }

        public Dictionary<string, string> KeyValueItem
        {
            get { return _KeyValueItem; }
            set { _KeyValueItem = value; }
        }

        public int count
        {
            get { return KeyValueItem.Count; }
        }

        public void Dispose()
        {
            KeyValueItem.Clear();
        }
    }
}
