/*
 * Maps between text and ints where "-" and int.MinValue both mean unset, and between "x,y" text
 * and a pair of ints.
 */
namespace VELRELIN.ICore.Data
{
    using System;

    public static class CrossReferenceGlobalFunctions
    {
        public static readonly int UnsetValueInt = int.MinValue;

        /// <summary>
        /// Null, "-" and any text int.TryParse rejects, including overflowing numbers, all give
        /// UnsetValueInt, so "abc" comes back as "-" from ConvertToString.
        /// </summary>
        public static int ConvertToInt(string srcString)
        {
            if (srcString == null || srcString == "-")
            {
                return UnsetValueInt;
            }

            int result;
            if( !int.TryParse(srcString,out result))
            {
                return UnsetValueInt;
            }
            return result;


        }

        public static string ConvertToString(int srcIntager)
        {
            string result;
             
            if (srcIntager == UnsetValueInt )
            {
                result = "-";
            }
            else
            {
                result = srcIntager.ToString();
            }

            return result;
            
        }

        public static string ConvertToStringFromPoint(int srcPointX, int srcPointY)
        {
            // Unset becomes int.MaxValue here rather than "-": (int.MinValue, 5) gives
            // "2147483647,5", which ConvertToPointFromString reads back as 2147483647.
            var X = srcPointX == UnsetValueInt ? int.MaxValue : srcPointX;
            var Y = srcPointY == UnsetValueInt ? int.MaxValue : srcPointY;
            return string.Format("{0},{1}", X, Y);
        }

        public static void ConvertToPointFromString(string srcString, out int dstPointX, out int dstPointY)
        {
            // Text without a comma makes temp[1] throw, and a null srcString throws at Split.
            var temp = srcString.Split(',');
            if( !int.TryParse(temp[0],out dstPointX))
            {
                dstPointX = UnsetValueInt;
            }
            if (!int.TryParse(temp[1], out dstPointY))
            {
                dstPointY = UnsetValueInt;
            }
        }
    }
}
