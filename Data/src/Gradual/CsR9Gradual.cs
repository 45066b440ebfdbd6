/*
 * Fills the Grad base's nibble validation pattern. All eight entries are zeroed and then each gets
 * its own value, with entries 3 and 4 set apart from the rest. No nibbles are linked.
 */
using Common;
using VELRELIN.ICore.Interfaces;
using Common.Utility;


namespace Data.Gradual
{
    public class CsR9Gradual : Grad
    {
        public CsR9Gradual(IDeviceProperty devprop)
            : base(devprop)
        {

        }

        public override void CreatePattern()
        {
            uint Limit = 8;
            for (uint i = 0; i < Limit; i++)
                m_NibbleValidation[(int)i] = 0;

            m_NibbleValidation[0] = 0xFF;
            m_NibbleValidation[1] = 0xFF;
            m_NibbleValidation[2] = 0xFF;
            m_NibbleValidation[3] = 0x0203;
            m_NibbleValidation[4] = 0x43FF;
            m_NibbleValidation[5] = 0xFF;
            m_NibbleValidation[6] = 0xFF;
            m_NibbleValidation[7] = 0xFF;
        }
    }
}
