using System;
using System.Text.RegularExpressions;

namespace Common.Utility
{
    /// <summary>
    /// Tag-name and data-type checks shared by the AB and ABB editors.
    /// </summary>
    public static class CommonHelper
    {
        /// <summary>
        /// Set by the ABB editor handler: the ABB data type of a device string.
        /// </summary>
        public static Func<string, string> GetAbbDataType;

        /// <summary>
        /// True when the name ends with a dot and a number, as a bit reference does ("Tag.3").
        /// </summary>
        public static bool IsEndWithDotAndNumber(string tagName)
        {
            return Regex.IsMatch(tagName, "\\.[0-9]+$");
        }

        /// <summary>
        /// True for the contents of an array bracket: numbers separated by commas ("2" or "1,0,3").
        /// </summary>
        public static bool IsArrayNumberString(string text)
        {
            return Regex.IsMatch(text, "^[0-9]+(,[0-9]+)*$");
        }

        /// <summary>
        /// Highest bit number of an ABB data type (Byte 7, Word 15, DWord 31), any case; -1 for a
        /// type without bits.
        /// </summary>
        public static int GetMaxValueForEachABBDataType(string dataType)
        {
            switch (dataType.Trim().ToUpperInvariant())
            {
                case "BYTE":
                    return 7;
                case "WORD":
                    return 15;
                case "DWORD":
                    return 31;
                default:
                    return -1;
            }
        }
    }
}
