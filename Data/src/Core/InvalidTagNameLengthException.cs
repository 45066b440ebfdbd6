using System;

namespace Data.Core
{
    /// <summary>
    /// This class specifies the Invalid device name length exception
    /// </summary>
    public class InvalidTagNameLengthException : Exception
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public InvalidTagNameLengthException() { }
    }
}
