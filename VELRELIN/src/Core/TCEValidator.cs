using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Common.Multilang;
using VELRELIN.ICore.Interfaces;

namespace VELRELIN.Core
{
    /// <summary>
    /// Checks a tag (symbolic name) typed or imported for a device: at most MaxTagLength
    /// characters, no digit or space first, none of the delimiters of the import and export files
    /// (comma, semicolon, tab, double quote), and not the tag of another device. An empty tag
    /// clears the device's tag and is always accepted.
    /// </summary>
    public class TCEValidator
    {
        public const int MaxTagLength = 40;

        private static readonly Regex TagPattern = new Regex("^[^0-9\\s,;\"][^,;\"\\t]*$");

        /// <summary>
        /// The devices searched for duplicates; the active document's devices when not set.
        /// </summary>
        public object State { get; set; }

        /// <summary>
        /// True for an accepted tag; a refused tag throws an exception whose message says why.
        /// </summary>
        public bool ValidateTag(string tag, string allocNo)
        {
            string error = GetError(tag, allocNo);
            if (error != string.Empty)
                throw new ArgumentException(string.Format(error, tag));
            return true;
        }

        /// <summary>
        /// "" for an accepted tag, else a message whose {0} is the line number of the import.
        /// </summary>
        public string ValidateTagForImport(string tag, string key)
        {
            string error = GetError(tag, key);
            if (error == string.Empty)
                return string.Empty;
            return ResourceManager.Instance.GetString("IMPORT_LINE_0") + string.Format(error, tag.Replace("{", "{{").Replace("}", "}}"));
        }

        private string GetError(string tag, string allocNo)
        {
            if (string.IsNullOrEmpty(tag))
                return string.Empty;
            if (tag.Length > MaxTagLength || !TagPattern.IsMatch(tag))
                return ResourceManager.Instance.GetString("INVALID_TAG_NAME_0");
            Dictionary<string, IDevice> devices = State as Dictionary<string, IDevice> ?? TCEManager.Instance.Devices;
            string key = allocNo == null ? string.Empty : allocNo.Replace(" ", "");
            foreach (KeyValuePair<string, IDevice> device in devices)
            {
                bool sameDevice = device.Key.Replace(" ", "") == key || (device.Value.AllocationNo ?? string.Empty).Replace(" ", "") == key;
                if (!sameDevice && string.Equals(device.Value.Tag, tag, StringComparison.OrdinalIgnoreCase))
                    return ResourceManager.Instance.GetString("TAG_NAME_ALREADY_EXISTS_0");
            }
            return string.Empty;
        }
    }
}
