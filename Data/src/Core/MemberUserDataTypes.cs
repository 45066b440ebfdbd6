namespace Data.Core
{
    /// <summary>
    /// This class specifies the Member User Datatypes
    /// </summary>
    public class MemberUserDataTypes
    {
        /// <summary>
        /// Plain holder of one member's tag name and data type; both start as empty strings, never
        /// null.
        /// </summary>
        public string TagName = string.Empty;
        public string DataType = string.Empty;

        public MemberUserDataTypes() { }
    }
}
