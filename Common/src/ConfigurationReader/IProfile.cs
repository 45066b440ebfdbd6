/*
 * Defines the contract for a sectioned key-value profile that can be read, written and refreshed,
 * with paired getters and setters for string, int, long, byte, decimal and double values.
 * ProfileExtensions adds a generic getter that reads the text through the string overload and
 * converts it itself.
 */
using System.Collections.Generic;
namespace Common.ConfigurationReader
{
    public enum ConfigType { INI_PROFILE, XML_PROFILE, Ini, SIF, Local };

    public interface IProfile
    {
        string Name { set; get; }

        bool IsValidIniFile { set; get; }

        Dictionary<string, Section> Sections { get; }

        bool Read();

        bool Write();

        bool Refresh();

        bool AddSection(string Section);

        bool RemoveSection(string Section);

        void RenameSection(string OldSection, string NewSection);

        Section GetSection(string Section);

        bool RemoveEntry(string Section, string Key);

        string GetValue(string Section, string Key, string Default);

        int GetValue(string Section, string Key, int Default);

        long GetValue(string Section, string Key, long Default);

        byte GetValue(string Section, string Key, byte Default);

        decimal GetValue(string Section, string Key, decimal Default);

        double GetValue(string Section, string Key, double Default);

        void SetValue(string Section, string Key, string Value);

        void SetValue(string Section, string Key, int Value);

        void SetValue(string Section, string Key, long Value);

        void SetValue(string Section, string Key, byte Value);

        void SetValue(string Section, string Key, decimal Value);

        void SetValue(string Section, string Key, double Value);


    }

    public static class ProfileExtensions
    {
        /// <summary>
        /// Typed read through the string overload: the stored text converted to T, or Default.
        /// </summary>
        public static T GetValue<T>(this IProfile profile, string Section, string Key, T Default)
        {
            // Inside an extension method the instance string overload wins overload resolution, so
            // this call does not recurse; because string.Empty is passed as its default, any empty
            // or null result falls back to Default.
            string value = profile.GetValue(Section, Key, string.Empty);
            if (string.IsNullOrEmpty(value))
                return Default;
            // Conversion uses the invariant culture and only FormatException is caught, so for T =
            // byte the text "abc" gives Default while "300" throws OverflowException to the
            // caller.
            try { return (T)System.Convert.ChangeType(value, typeof(T), System.Globalization.CultureInfo.InvariantCulture); }
            catch (System.FormatException) { return Default; }
        }
    }
}
