using Common.Defines;
using VELRELIN.ICore.Interfaces;
using NibbleLinkData = Common.Utility.NIBBLELINK_DATA;
namespace Data.Gradual
{
    /// <summary>
    /// the C32Gradual class for generting data with 32 bit address, start from 0 and last range (0,320,096,767)
    /// </summary>
    public class C32Gradual : Grad
    {
        /// <summary>
        /// Constructor to C32Gradual
        /// </summary>
        /// <param name="devprop"></param>
        public C32Gradual(IDeviceProperty devprop) : base(devprop) { }

        /// <summary>
        /// To Create Pattern for the data for 32bit
        /// </summary>
        public override void CreatePattern()
        {
            int MAX_DIG = 8;
            uint l = 0;
            NibbleLinkData NibbleLink_DataStruct;

            for (l = 0; l < MAX_DIG; l++)
                m_NibbleValidation[(int)l] = 0x0;

            // Even positions get 0x3FF and odd positions get 0xF, so digits go in pairs.
            m_NibbleValidation[0] = 0x3FF;
            m_NibbleValidation[1] = 0xF;
            m_NibbleValidation[2] = 0x3FF;
            m_NibbleValidation[3] = 0xF;
            m_NibbleValidation[4] = 0x3FF;
            m_NibbleValidation[5] = 0xF;
            m_NibbleValidation[6] = 0x3FF;
            m_NibbleValidation[7] = 0xF;

            // Links each pair starting at an even position, so each two-digit pair stays within
            // 0..49.
            for (l = 0; l < MAX_DIG; l = l + 2) //l = l+2 is the logic
            {
                NibbleLink_DataStruct = new NibbleLinkData();
                NibbleLink_DataStruct.m_iCountOfNibbles = 2;
                NibbleLink_DataStruct.m_Min = 0x0;
                NibbleLink_DataStruct.m_Max = 49;
                NibbleLink_DataStruct.m_iStartNibble = (int)l;
                m_NibbleValidation.LinkNibbles(ref NibbleLink_DataStruct);
            }
        }
    }
}
