/*
 * Holds the parsed parts of one device address as text (app, array, register, data type and bit)
 * plus a flag for whether the address carries a bit. The helper's split, normalize and format
 * methods fill, rewrite and read these parts.
 */
using System;

namespace VELRELIN.Core
{
    public class ABBFormatValues
    {
        private string app;
        private string array;
        private string register;
        private string dataType;
        private string bit;
        private bool isBit;

        /// <summary>
        /// 
        /// </summary>
        public string App
        {
            get { return app; }
            set { app = value; }
        }

        /// <summary>
        /// 
        /// </summary>
        public string Array
        {
            get { return array; }
            set { array = value; }
        }

        /// <summary>
        /// 
        /// </summary>
        public string Register
        {
            get { return register; }
            set { register = value; }
        }

        /// <summary>
        /// 
        /// </summary>
        public string DataType
        {
            get { return dataType; }
            set { dataType = value; }
        }

        /// <summary>
        /// 
        /// </summary>
        public string Bit
        {
            get { return bit; }
            set { bit = value; }
        }

        /// <summary>
        /// 
        /// </summary>
        public bool IsBit
        {
            get { return isBit; }
            set { isBit = value; }
        }

        /// <summary>
        /// The parameter only sets IsBit. Every text part starts as an empty string rather than
        /// null, so a later Trim or ToUpperInvariant on a part that was never set does not throw.
        /// </summary>
        public ABBFormatValues(bool dummy = false)
        {
            app = string.Empty;
            array = string.Empty;
            register = string.Empty;
            dataType = string.Empty;
            bit = string.Empty;
            isBit = dummy;
        }
    }
}
