/*
 * Fills the Grad base's nibble validation pattern. All eight entries are zeroed, and then entries
 * 0 to 6 get values, so entry 7 stays zero; no nibbles are linked.
 */
using Common;
using VELRELIN.ICore.Interfaces;
using Common.Utility;


namespace Data.Gradual
{
    public class CsFR8Gradual : Grad
    {
        public CsFR8Gradual(IDeviceProperty devprop)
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
            m_NibbleValidation[3] = 0xFF;
            m_NibbleValidation[4] = 0xFF;
            m_NibbleValidation[5] = 0x03;
            m_NibbleValidation[6] = 0xFF;

        }
    }
}
