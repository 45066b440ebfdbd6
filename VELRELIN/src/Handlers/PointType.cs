/*
 * A flat record with the same fields as Parameter except for the child list.
 */
namespace VELRELIN.Handlers
{
    public struct PointType
    {
        public string tag;
        public string dataType;
        public string isUserDefined;
        public int used;
        public string dim;
    }
}
