/*
 * Zeroes all eight nibble entries of the Grad base's pattern and fills entries 0 to 4, so entries
 * 5 to 7 stay zero. Links depend on m_uiDigits: from 2 digits, nibbles 0 and 1 are limited to 1
 * through 100; from 4, nibbles 2 and 3 are also limited to 2 through 22. Three digits therefore
 * get only the first link.
 */
using Common;
using VELRELIN.ICore.Interfaces;
using Common.Utility;


namespace Data.Gradual
{
    public class CyB64Gradual : Grad
    {
        public CyB64Gradual(IDeviceProperty devprop)
            : base(devprop)
        {
        }

        public override void CreatePattern()
        {
            uint Limit = 8;
            for (uint i = 0; i < Limit; i++)
                m_NibbleValidation[(int)i] = 0;

            m_NibbleValidation[0] = 0x3FF;
            m_NibbleValidation[1] = 0x7FF;
            m_NibbleValidation[2] = 0x3FF;
            m_NibbleValidation[3] = 0x003;
            m_NibbleValidation[4] = 0x0FF;
            if (m_uiDigits >= 2)
            {
                NIBBLELINK_DATA data = new NIBBLELINK_DATA();
                data.m_iStartNibble = 0;
                data.m_iCountOfNibbles = 2;
                data.m_Min = 1;
                data.m_Max = 100;
                m_NibbleValidation.LinkNibbles(ref data);
            }

            if (m_uiDigits >= 4)
            {
                NIBBLELINK_DATA data = new NIBBLELINK_DATA();
                data.m_iStartNibble = 2;
                data.m_iCountOfNibbles = 2;
                data.m_Min = 2;
                data.m_Max = 22;
                m_NibbleValidation.LinkNibbles(ref data);
            }
        }

    }
}
