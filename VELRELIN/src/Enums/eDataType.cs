/*
 * Data type codes fixed explicitly as a contiguous run from 0 to 17, plus -1 as the invalid
 * marker, so reordering the names would not change the numbers.
 */
namespace VELRELIN.Enums
{
    public enum eDataType
    {
        E_INVALID_DATATYPE=-1,
        E_DT_AC1 = 0,
        E_DT_AC3 = 1,
        E_DT_AC7 = 2,
        E_DT_AC10 = 3,
        E_DT_AC12 = 4,
        E_DT_AC20 = 5,
        E_DT_AC30 = 6,
        E_DT_AC40 = 7,
        E_DT_BIN = 8,
        E_DT_FL = 9,
        E_DT_INT8 = 10,
        E_DT_INT16 = 11,
        E_DT_INT32 = 12,
        E_DT_TIME = 13,
        E_DT_TLP = 14,
        E_DT_UINT8 = 15,
        E_DT_UINT16 = 16,
        E_DT_UINT32 = 17
    };
}
