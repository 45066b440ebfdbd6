/*
 * Four check states, with -1 set aside as the invalid marker.
 */
namespace VELRELIN.Enums
{
    public enum eCheckState
    {
        E_INVALID_CHECK = -1,
        E_UNCHECKED = 0,
        E_CHECKED = 1,
        E_DIMMED_CHECKED = 2
    };
}
