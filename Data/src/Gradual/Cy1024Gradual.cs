/*
 * Fills the Grad base's nibble validation pattern: all eight entries are zeroed and then set. Only
 * when m_uiDigits is at least 5, nibbles 0 to 3 are linked with a range of 1 to 4132. The Cy4096
 * and Cy8192 patterns have the same shape and differ only in entry 3 and the link maximum.
 */
using Common;
using VELRELIN.ICore.Interfaces;
using Common.Utility;
using Common.Interfaces;


namespace Data.Gradual
{
    public class Cy1024Gradual : Grad
    {
        public Cy1024Gradual(IDeviceProperty devprop)
            : base(devprop)
        {

        }
        public override void CreatePattern()
        {
            uint Limit = 8;

            for (uint i = 0; i < Limit; i++)
                m_NibbleValidation[(int)i] = 0;


            m_NibbleValidation[0] = 0x3FF;
            m_NibbleValidation[1] = 0x3FF;
            m_NibbleValidation[2] = 0x3FF;
            m_NibbleValidation[3] = 0x03;
            m_NibbleValidation[4] = 0x0FF;
            m_NibbleValidation[5] = 0xFF;
            m_NibbleValidation[6] = 0xFF;
            m_NibbleValidation[7] = 0xFF;

            if (m_uiDigits >= 5)
            {
                NIBBLELINK_DATA data = new NIBBLELINK_DATA();
                data.m_iStartNibble = 0;
                data.m_iCountOfNibbles = 4;
                data.m_Min = 1;
                data.m_Max = 4132;
                m_NibbleValidation.LinkNibbles(ref data);
            }
        }
    }
}
