/*
 * Fills entries 0 to 6 of the Grad base's nibble validation pattern with no zeroing step, so entry
 * 7 is left untouched. No nibbles are linked.
 */
using Common;
using VELRELIN.ICore.Interfaces;


namespace Data.Gradual
{
    public class Cw2Gradual : Grad
    {
        public Cw2Gradual(IDeviceProperty devprop)
            : base(devprop)
        {

        }
        public override void CreatePattern()
        {
            m_NibbleValidation[0] = 0x03; //0 to 3
            m_NibbleValidation[1] = 0x3FF;
            m_NibbleValidation[2] = 0x3FF;
            m_NibbleValidation[3] = 0x3FF;
            m_NibbleValidation[4] = 0x3FF;
            m_NibbleValidation[5] = 0x3FF;
            m_NibbleValidation[6] = 0x3FF;
        }
    }
}
