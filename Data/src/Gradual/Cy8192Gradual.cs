/*
 * Has the same shape as the Cy1024 pattern: eight nibble entries are zeroed and set. With
 * m_uiDigits of at least 5, a link over nibbles 0 to 3 ranges from 1 to 33170.
 */
using Common;
using VELRELIN.ICore.Interfaces;
using Common.Utility;


namespace Data.Gradual
{
    public class Cy8192Gradual : Grad
    {
        public Cy8192Gradual(IDeviceProperty devprop)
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
            m_NibbleValidation[3] = 0x1FF;
            m_NibbleValidation[4] = 0x0FF;
            m_NibbleValidation[5] = 0xFF;
            m_NibbleValidation[6] = 0xFF;
            m_NibbleValidation[7] = 0xFF;
            // With fewer than five digits the pattern has no link at all.
            if (m_uiDigits >= 5)
            {
                NIBBLELINK_DATA data = new NIBBLELINK_DATA();
                data.m_iStartNibble = 0;
                data.m_iCountOfNibbles = 4;
                data.m_Min = 1;
                data.m_Max = 33170;
                m_NibbleValidation.LinkNibbles(ref data);
            }
        }
    }
}
