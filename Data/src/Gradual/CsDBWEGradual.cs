/*
 * Sets the Grad base's nibble validation pattern for one device kind. All eight entries are
 * zeroed, and then each is given its own value. One link is handed to LinkNibbles by ref: three
 * nibbles from index 3, with a range of 0 to 1299.
 */
using Common;
using VELRELIN.ICore.Interfaces;
using Common.Utility;

namespace Data.Gradual
{
    public class CsDBWEGradual : Grad
    {
        #region Construction
        public CsDBWEGradual(IDeviceProperty devprop)
            : base(devprop)
        {

        }
        #endregion

        #region Methods

        public override void CreatePattern()
        {
            uint Limit = 8;

            for (uint i = 0; i < Limit; i++)
                m_NibbleValidation[(int)i] = 0;


            m_NibbleValidation[0] = 0x3FF;
            m_NibbleValidation[1] = 0x3FF;
            m_NibbleValidation[2] = 0x3FF;
            m_NibbleValidation[3] = 0x3FF;
            m_NibbleValidation[4] = 0x0FF;
            m_NibbleValidation[5] = 0x3FF;
            m_NibbleValidation[6] = 0x03FF;
            m_NibbleValidation[7] = 0x3F;

            NIBBLELINK_DATA data = new NIBBLELINK_DATA();
            data.m_iStartNibble = 0;
            data.m_iCountOfNibbles = 5;
            data.m_Min = 0;
            data.m_Max = 415027;

            data.m_iStartNibble = 3;
            data.m_iCountOfNibbles = 3;
            data.m_Min = 0;
            data.m_Max = 1299;
            m_NibbleValidation.LinkNibbles(ref data);
        }
        #endregion
    }
}
