/*
 * Holds one named configuration section as key/value strings. count reports the number of entries,
 * and Dispose only empties the dictionary, leaving Name as it was.
 */
using System;
using System.Collections.Generic;

namespace Common.ConfigurationReader
{
    public class Section : IDisposable
    {
        string _Section = string.Empty;
        // Keys match in any case: the file's own case is kept, and lookups upper-case the key.
        Dictionary<string, string> _KeyValueItem = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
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

        /// <summary>
        /// Assigning a dictionary replaces the case-insensitive one, so lookups then use whatever
        /// comparer the assigned dictionary has.
        /// </summary>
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
