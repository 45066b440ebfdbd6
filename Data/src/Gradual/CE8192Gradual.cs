using VELRELIN.ICore.Interfaces;
using NibbleLinkData = Common.Utility.NIBBLELINK_DATA;
namespace Data.Gradual
{
    /// <summary>
    /// the CE8192Gradual class for generting data with 8192 bit address, where last 13 bit for counter and first three bit for control
    /// </summary>
    public class CE8192Gradual : Grad
    {
        /// <summary>
        /// Constructor to CE8192Gradual
        /// </summary>
        /// <param name="devprop">getting the device data in the form of device propery</param>
        public CE8192Gradual(IDeviceProperty devprop) : base(devprop) { }

        /// <summary>
        /// To Create Pattern for the data for 8192bit address
        /// </summary>
        public override void CreatePattern()
        {
            int l;
            int MAX_DIG = 8;
            NibbleLinkData NibbleLink_DataStruct;

            for (l = 0; l < MAX_DIG; l++) m_NibbleValidation[l] = 0x0;

            // Each four-digit group, positions 0..3 and 4..7, ends with a 0x1FF digit. The groups
            // are linked below with a cap of 33169, the same layout as the "E8192" default.
            m_NibbleValidation[0] = 0x3FF;
            m_NibbleValidation[1] = 0x3FF;
            m_NibbleValidation[2] = 0x3FF;
            m_NibbleValidation[3] = 0x1FF;
            m_NibbleValidation[4] = 0x3FF;
            m_NibbleValidation[5] = 0x3FF;
            m_NibbleValidation[6] = 0x3FF;
            m_NibbleValidation[7] = 0x1FF;

            for (l = 0; l < MAX_DIG; l = l + 4)
            {
                NibbleLink_DataStruct = new NibbleLinkData();
                NibbleLink_DataStruct.m_iCountOfNibbles = 4;
                NibbleLink_DataStruct.m_Min = 0;
                NibbleLink_DataStruct.m_Max = 33169;
                NibbleLink_DataStruct.m_iStartNibble = (int)l;
                m_NibbleValidation.LinkNibbles(ref NibbleLink_DataStruct);
            }
        }       
    }
}
