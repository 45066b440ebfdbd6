/*
 * Sets the Grad base's nibble validation pattern. All eight entries are zeroed and then given
 * values. Two links follow: nibbles 0 to 2 are limited to 0 through 1297, and nibbles 3 to 5 to 0
 * through 597.
 */
using Common;
using VELRELIN.ICore.Interfaces;
using Common.Utility;


namespace Data.Gradual
{
    public class CsDBWGradual : Grad
    {
        public CsDBWGradual(IDeviceProperty devprop) : base(devprop)
        {

        }

        public override void CreatePattern()
        {
            uint Limit = 8;

            for (uint i = 0; i < Limit; i++)
                m_NibbleValidation[(int)i] = 0;

            m_NibbleValidation[0] = 0x3FF;
            m_NibbleValidation[1] = 0x3FF;
            m_NibbleValidation[2] = 0x3F;
            m_NibbleValidation[3] = 0x3FF;
            m_NibbleValidation[4] = 0x3FF;
            m_NibbleValidation[5] = 0x07;
            m_NibbleValidation[6] = 0x3FF;
            m_NibbleValidation[7] = 0x3FF;

            NIBBLELINK_DATA data = new NIBBLELINK_DATA();
            data.m_iStartNibble = 0;
            data.m_iCountOfNibbles = 3;
            data.m_Min = 0;
            data.m_Max = 1297;
            m_NibbleValidation.LinkNibbles(ref data);

            // A new struct is used for the second link, so no field of the first link's data
            // carries into it.
            data = new NIBBLELINK_DATA();
            data.m_iStartNibble = 3;
            data.m_iCountOfNibbles = 3;
            data.m_Min = 0;
            data.m_Max = 597;
            m_NibbleValidation.LinkNibbles(ref data);
        }
    }
}
