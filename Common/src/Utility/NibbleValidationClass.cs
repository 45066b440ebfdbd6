/*
 * Steps a 32-bit value up or down like an odometer whose digits are nibbles, each limited to the
 * values enabled in its 16-bit rule mask, while linked groups of adjacent nibbles count as one
 * number between a Min and a Max. Inc and Dec walk from nibble 0 upward, using the group step
 * where a group starts and the single-nibble step elsewhere; a returned 1 carries or borrows into
 * the next position and 0 ends the walk. ValidateAddress accepts a value only if one step up and
 * one step down return it unchanged.
 */
using System;
using System.Runtime.InteropServices;


namespace Common.Utility
{
    public struct NIBBLE
    {
        public byte m_Data;
    }

    /// <summary>
    /// Describes one linked group: the lowest nibble position, how many adjacent nibbles it spans,
    /// and Min/Max in group-local units after the group is shifted down to bit 0. A start of -1
    /// marks the slot as free.
    /// </summary>
    public class NIBBLELINK_DATA
    {
        public int m_iStartNibble;
        public int m_iCountOfNibbles;

        public uint m_Min;
        public uint m_Max;

        public NIBBLELINK_DATA()
        {
            m_iStartNibble = -1;
            m_iCountOfNibbles = -1;
            m_Min = uint.MaxValue;
            m_Max = uint.MaxValue;
        }
    }

    public class CNibbleValidation<DATATYPE>
    {
        /// <summary>
        /// Bit v of a position's mask allows that nibble to hold v; 0x03FF, for instance, allows
        /// only the decimal digits 0 to 9.
        /// </summary>
        private ushort[] m_pNibbleRule;
        private int m_iMaxNibbleCount;

        private NIBBLELINK_DATA[] m_pNLDArray;
        private int m_iMaxNLDCount;

        public Type type { get { return typeof(DATATYPE); } }

        public CNibbleValidation()
        {
            // Two nibbles per byte: for uint the marshalled size is 4, giving 8 positions and,
            // below, 4 link slots.
            m_iMaxNibbleCount = 2 * Marshal.SizeOf(typeof(DATATYPE));
            m_pNibbleRule = new ushort[m_iMaxNibbleCount];
            for (int i = 0; i < m_iMaxNibbleCount; i++)
            {
                m_pNibbleRule[i] &= 0x0000;
                m_pNibbleRule[i] |= 0xFFFF;
            }

            m_iMaxNLDCount = Marshal.SizeOf(typeof(DATATYPE));
            m_pNLDArray = new NIBBLELINK_DATA[m_iMaxNLDCount];
            for (int i = 0; i < m_iMaxNLDCount; i++)
            {
                m_pNLDArray[i] = new NIBBLELINK_DATA();
            }
        }

        ~CNibbleValidation()
        {
            m_pNibbleRule = null;
            m_pNLDArray = null;
        }

        public void SetNibbleRuleAt(int a_iNibbleIndex, ushort a_wNibbleRule)
        {
            if (a_iNibbleIndex >= m_iMaxNibbleCount)
            {
                return;
            }

            m_pNibbleRule[a_iNibbleIndex] = a_wNibbleRule;
        }

        public ushort GetNibbleRuleAt(int a_iNibbleIndex)
        {
            if (a_iNibbleIndex >= m_iMaxNibbleCount)
            {
                return 0;
            }
            return m_pNibbleRule[a_iNibbleIndex];
        }

        public ushort this[int index]
        {
            get { return GetNibbleRuleAt(index); }
            set { m_pNibbleRule[index] = value; }
        }


        /// <summary>
        /// Adds one step; the result is 0 when some position absorbed the step and 1 when the top
        /// position also wrapped, meaning the whole value rolled over.
        /// </summary>
        private int Inc(ref uint a_Data)
        {
            int iRet = 1;
            for (int si = 0; iRet != 0 && si < m_iMaxNibbleCount; si++)
            {
                // -1 means no group starts at si, so the nibble is stepped alone; a group step
                // instead moves si to the group's last nibble so that si++ resumes after it.
                if (-1 == (iRet = IncNibbleLinkData(ref si, ref a_Data)))
                {
                    iRet = IncNibble(si, ref a_Data);
                }

            }

            return iRet;
        }

        /// <summary>
        /// Repeats single steps |a_iIncrementFactor| times, downward for a negative factor, and
        /// stops at the first step that rolls the whole value over, returning 1 with a_Data left
        /// wrapped. A factor of 0 runs no step and returns 1.
        /// </summary>
        public int Inc(ref uint a_Data, int a_iIncrementFactor)
        {
            int iRet = 1;
            int iLoadedVal = a_iIncrementFactor > 0 ? a_iIncrementFactor : -1 * a_iIncrementFactor;

            for (int i = 0; i < iLoadedVal; i++)
            {
                iRet = a_iIncrementFactor > 0 ? this.Inc(ref a_Data) : this.Dec(ref a_Data);
                if (0 != iRet) break;
            }

            return iRet;
        }



        /// <summary>
        /// Returns -1 when no group starts at a_iIndex. Otherwise a group value below m_Min jumps
        /// to m_Min with no carry, one at or above m_Max wraps to m_Min and carries 1, and anything
        /// else is stepped under the per-nibble rules with carries kept inside the group.
        /// </summary>
        public int IncNibbleLinkData(ref int a_iIndex, ref uint a_Data)
        {
            int iRet = -1, nldIndex = 0;

            if (-1 != (nldIndex = GetNibbleLinkDataIndex(a_iIndex)))
            {
                iRet = 0;
                uint NibblesData = GetNibbles(m_pNLDArray[nldIndex].m_iStartNibble,
                    m_pNLDArray[nldIndex].m_iCountOfNibbles, a_Data);
                if (NibblesData < m_pNLDArray[nldIndex].m_Min)
                {
                    NibblesData = m_pNLDArray[nldIndex].m_Min;
                }
                else if (NibblesData >= m_pNLDArray[nldIndex].m_Max)
                {
                    NibblesData = m_pNLDArray[nldIndex].m_Min;
                    iRet = 1;
                }
                else
                {
                    // Shifted back because IncNibble uses absolute positions for both the bit
                    // offset and the rule. Example: nibbles 0-1 with mask 0x03FF, Min 0x01, Max
                    // 0x12, value 0x09: nibble 0 wraps to 0 and carries, nibble 1 becomes 1,
                    // giving 0x10.
                    NibblesData <<= m_pNLDArray[nldIndex].m_iStartNibble * 4;
                    iRet = 1;
                    for (int si = m_pNLDArray[nldIndex].m_iStartNibble;
                        iRet != 0 && si < m_pNLDArray[nldIndex].m_iStartNibble + m_pNLDArray[nldIndex].m_iCountOfNibbles;
                        si++)
                    {
                        iRet = IncNibble(si, ref NibblesData);
                    }
                    NibblesData >>= m_pNLDArray[nldIndex].m_iStartNibble * 4;
                }

                SetNibbles(m_pNLDArray[nldIndex].m_iStartNibble, m_pNLDArray[nldIndex].m_iCountOfNibbles,
                   NibblesData, ref a_Data);
                a_iIndex += (m_pNLDArray[nldIndex].m_iCountOfNibbles - 1);
            }

            return iRet;
        }

        public uint GetNibbles(int a_iNibbleStartIndex, int a_iNibbleCount, uint a_Data)
        {
            // Start 2, count 2 on 0x12345678 shifts to 0x00123456 and masks with uint.MaxValue >>
            // 24 = 0xFF, giving 0x56; the mask assumes a count from 1 to 8.
            return ((a_Data >> (a_iNibbleStartIndex * 4)) & (uint.MaxValue >> (8 - a_iNibbleCount) * 4));
        }

        public int IncNibble(int a_iIndex, ref uint a_Data)
        {
            NIBBLE CurrNibble = GetNibble(a_iIndex, a_Data);

            int iRet = GetNextNibbleValue(a_iIndex, ref CurrNibble);

            SetNibble(a_iIndex, CurrNibble, ref a_Data);

            return iRet;
        }

        public void SetNibble(int a_iNibbleIndex, NIBBLE a_Nibble, ref uint a_Data)
        {
            a_Data &= ~((uint)0x0F << (a_iNibbleIndex * 4));
            a_Data |= ((uint)a_Nibble.m_Data << (a_iNibbleIndex * 4));
        }

        public NIBBLE GetNibble(int a_iNibbleIndex, uint a_Data)
        {
            NIBBLE CurrNibble;
            CurrNibble.m_Data = (byte)((byte)(a_Data >> (a_iNibbleIndex * 4)) & 0x0F);

            return CurrNibble;
        }

        /// <summary>
        /// Searches upward from the current value + 1 to 15 for an allowed value and returns 0;
        /// failing that it wraps to the lowest allowed value from 0 up to the current one and
        /// returns 1. With mask 0x03FF, 3 becomes 4 and 9 becomes 0 with a carry.
        /// </summary>
        public int GetNextNibbleValue(int a_iNibbleIndex, ref NIBBLE a_Nibble)
        {
            int iRet = 1;

            bool bNeedInit = true; 
            for (int i = a_Nibble.m_Data + 1; i <= 15; i++)
            {
                if (GetBit(i, m_pNibbleRule[a_iNibbleIndex]))  
                {
                    a_Nibble.m_Data = (byte)(i);
                    iRet = 0;
                    bNeedInit = false;
                    break;
                }
            }

            if (bNeedInit)
            {
                for (int i = 0; i <= a_Nibble.m_Data; i++) 
                {
                    if (GetBit(i, m_pNibbleRule[a_iNibbleIndex]))
                    {
                        a_Nibble.m_Data = (byte)(i);
                        break;
                    }
                }
            }

            return iRet;
        }


        public int Dec(ref uint a_Data)
        {
            int iRet = 1;
            for (int si = 0; iRet != 0 && si < m_iMaxNibbleCount; si++)
            {
                if (-1 == (iRet = DecNibbleLinkData(ref si, ref a_Data)))
                {
                    iRet = DecNibble(si, ref a_Data);
                }
            }

            return iRet;
        }

        public int Dec(ref uint a_Data, int a_iDecrementFactor)
        {
            return this.Inc(ref a_Data, a_iDecrementFactor * -1);
        }

        /// <summary>
        /// Mirror of IncNibbleLinkData: above m_Max falls to m_Max with no borrow, at or below
        /// m_Min wraps to m_Max and borrows 1, otherwise the group is stepped down under the
        /// per-nibble rules.
        /// </summary>
        public int DecNibbleLinkData(ref int a_iIndex, ref uint a_Data)
        {
            int iRet = -1, nldIndex = 0;

            if (-1 != (nldIndex = GetNibbleLinkDataIndex(a_iIndex)))
            {
                iRet = 0;
                uint NibblesData = GetNibbles(m_pNLDArray[nldIndex].m_iStartNibble,
                    m_pNLDArray[nldIndex].m_iCountOfNibbles, a_Data);
                if (NibblesData > m_pNLDArray[nldIndex].m_Max)
                {
                    NibblesData = m_pNLDArray[nldIndex].m_Max;
                }
                else if (NibblesData <= m_pNLDArray[nldIndex].m_Min)
                {
                    NibblesData = m_pNLDArray[nldIndex].m_Max;
                    iRet = 1;
                }
                else
                {
                    NibblesData <<= m_pNLDArray[nldIndex].m_iStartNibble * 4;
                    iRet = 1;
                    for (int si = m_pNLDArray[nldIndex].m_iStartNibble;
                        iRet != 0 && si < m_pNLDArray[nldIndex].m_iStartNibble + m_pNLDArray[nldIndex].m_iCountOfNibbles;
                        si++)
                    {
                        iRet = DecNibble(si, ref NibblesData);
                    }
                    NibblesData >>= m_pNLDArray[nldIndex].m_iStartNibble * 4;
                }

                SetNibbles(m_pNLDArray[nldIndex].m_iStartNibble, m_pNLDArray[nldIndex].m_iCountOfNibbles,
                   NibblesData, ref a_Data);
                a_iIndex += (m_pNLDArray[nldIndex].m_iCountOfNibbles - 1);
            }

            return iRet;
        }

        public int DecNibble(int a_iIndex, ref uint a_Data)
        {
            NIBBLE CurrNibble = GetNibble(a_iIndex, a_Data);
            int iRet = GetPrevNibbleValue(a_iIndex, ref CurrNibble);

            SetNibble(a_iIndex, CurrNibble, ref a_Data);

            return iRet;
        }

        /// <summary>
        /// Mirror of GetNextNibbleValue, searching downward from the current value - 1 and wrapping
        /// to the highest allowed value from 15 down; with mask 0x03FF, 0 becomes 9 and returns 1.
        /// </summary>
        public int GetPrevNibbleValue(int a_iNibbleIndex, ref NIBBLE a_Nibble)
        {
            int iRet = 1;
            int i = 0;

            bool bNeedInit = true;

            for (i = a_Nibble.m_Data - 1; i >= 0; i--)
            {
                if (GetBit(i, m_pNibbleRule[a_iNibbleIndex]))
                {
                    a_Nibble.m_Data = (byte)i;
                    bNeedInit = false;
                    iRet = 0;
                    break;
                }
            }

            if (bNeedInit)
            {
                i = 15;
                for (; i >= a_Nibble.m_Data; i--)
                {
                    if (GetBit(i, m_pNibbleRule[a_iNibbleIndex]))
                    {
                        a_Nibble.m_Data = (byte)i;
                        break;
                    }
                }
            }
            return iRet;
        }

        public bool GetBit(int a_iIndex, ushort a_wData)
        {
            bool bBit;
            byte bytBit;

            bytBit = (byte)((a_wData >> a_iIndex) & 0x0001);
            bBit = (1 == bytBit);

            return bBit;
        }

        /// <summary>
        /// Keeps the caller's object itself, not a copy, in the first free slot and returns 1;
        /// returns 0 if an already linked group starts inside the new range or no slot is free.
        /// Slots fill in order and are never freed, so used slots precede free ones.
        /// </summary>
        public int LinkNibbles(ref NIBBLELINK_DATA a_LinkNibbleData)
        {
            int iRet = 0;
            for (int i = 0; i < m_iMaxNLDCount; i++)
            {
                if ((m_pNLDArray[i].m_iStartNibble >= a_LinkNibbleData.m_iStartNibble) &&
                    (m_pNLDArray[i].m_iStartNibble < (a_LinkNibbleData.m_iStartNibble + a_LinkNibbleData.m_iCountOfNibbles)))
                {
                    break;
                }
                if (m_pNLDArray[i].m_iStartNibble == -1)
                {
                    m_pNLDArray[i] = a_LinkNibbleData;
                    iRet = 1;
                    break;
                }
            }

            return iRet;
        }

        /// <summary>
        /// Returns the slot whose group starts exactly at a_iIndex, or -1 at the first free slot or
        /// after all slots; a position inside a group but not at its start finds nothing.
        /// </summary>
        public int GetNibbleLinkDataIndex(int a_iIndex)
        {
            int i = 0;
            for (i = 0; i < m_iMaxNLDCount; i++)
            {
                if (-1 == (m_pNLDArray[i].m_iStartNibble))
                {
                    i = -1;
                    break;
                }
                if (a_iIndex == (m_pNLDArray[i].m_iStartNibble))
                {
                    break;
                }

            }

            if (i != m_iMaxNLDCount)
                return i;
            else
                return -1;
        }


        public void SetNibbles(int a_iNibbleStartIndex, int a_iNibbleCount, uint a_NibblesData, ref uint a_Data)
        {
            a_Data &= ~((uint.MaxValue >> (8 - a_iNibbleCount) * 4) << (a_iNibbleStartIndex * 4));
            a_Data |= (a_NibblesData << (a_iNibbleStartIndex * 4));
        }

        /// <summary>
        /// With mask 0x03FF on nibbles 0 and 1, 0x05 goes to 0x06 and back, so it is valid, while
        /// 0x0B goes up to 0x10 and down to 0x09, so it is not.
        /// </summary>
        public bool ValidateAddress(uint a_Data)
        {
            bool bRet = false;
            uint nTmp = a_Data;
            Inc(ref nTmp);
            Dec(ref nTmp);

            if (nTmp == a_Data)
            {
                bRet = true;
            }
            return bRet;
        }
    }

}
