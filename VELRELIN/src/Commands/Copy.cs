/*
 * Holds what is known of one selected grid cell: allocation number, tag, comment and use as
 * strings that start empty, plus a read-only flag that starts false.
 */
namespace VELRELIN.Commands
{
    public class Copy
    {
        private string allocationNumber = string.Empty;
        private string tag = string.Empty;
        public string AllocationNumber { get { return allocationNumber; } set { allocationNumber = value; } }
        private string comment = string.Empty;
        public string Tag { get { return tag; } set { tag = value; } }
        private string use = string.Empty;
        public string Comment { get { return comment; } set { comment = value; } }
        /// <summary>
        /// DeleteCommand leaves a cell's tag alone when this is true.
        /// </summary>
        private bool readOnly;
        public string Use { get { return use; } set { use = value; } }
        public Copy() { }
        public bool ReadOnly { get { return readOnly; } set { readOnly = value; } }
    }
}
