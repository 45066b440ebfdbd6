using VELRELIN.ICore.Interfaces;
using NibbleLinkData = Common.Utility.NIBBLELINK_DATA;
namespace Data.Gradual
{
    /// <summary>
    /// the CaSGradual class for generting data with 16 bit address,where 15 bit for counter and 1 bit for control
    /// </summary>
    public class CaSGradual : Grad
    {
        /// <summary>
        /// Constructor to CaSGradual
        /// </summary>
        /// <param name="devprop">getting the device data in the form of device propery</param>
        public CaSGradual(IDeviceProperty devprop) : base(devprop) { }
        
        /// <summary>
        /// To Create Pattern for the data for 16bit address
        /// </summary>
        public override void CreatePattern()
        {
            NibbleLinkData NibbleLink_DataStruct;
            int MAX_DIG = 8;
            uint l;

            for (l = 0; l < MAX_DIG; l++) m_NibbleValidation[(int)l] = (ushort)0;

            // Same layout as CaBGradual, except position 1 allows 0x1F and the first group's cap
            // is 64 instead of 21.
            m_NibbleValidation[0] = 0x3FF;
            m_NibbleValidation[1] = 0x1F;
            m_NibbleValidation[2] = 0x3FF;
            m_NibbleValidation[3] = 0x3FF;
            m_NibbleValidation[4] = 0x7;
            m_NibbleValidation[5] = 0x3FF;
            m_NibbleValidation[6] = 0x3FF;
            m_NibbleValidation[7] = 0x7;

            // Positions 0..1 form one group capped at 64; positions 2..4 and 5..7 are each capped
            // at 597.
            NibbleLink_DataStruct = new NibbleLinkData();
            NibbleLink_DataStruct.m_iStartNibble = 0;
            NibbleLink_DataStruct.m_iCountOfNibbles = 2;
            NibbleLink_DataStruct.m_Min = 0;
            NibbleLink_DataStruct.m_Max = 64; //Min=0 and Max=65 Word 0-64
            m_NibbleValidation.LinkNibbles(ref NibbleLink_DataStruct);

            NibbleLink_DataStruct = new NibbleLinkData();
            NibbleLink_DataStruct.m_iStartNibble = 2;
            NibbleLink_DataStruct.m_iCountOfNibbles = 3;
            NibbleLink_DataStruct.m_Min = 0;
            NibbleLink_DataStruct.m_Max = 597;
            m_NibbleValidation.LinkNibbles(ref NibbleLink_DataStruct);

            NibbleLink_DataStruct = new NibbleLinkData();
            NibbleLink_DataStruct.m_iStartNibble = 5;
            NibbleLink_DataStruct.m_iCountOfNibbles = 3;
            NibbleLink_DataStruct.m_Min = 0;
            NibbleLink_DataStruct.m_Max = 597;
            m_NibbleValidation.LinkNibbles(ref NibbleLink_DataStruct);
        }      
    }
}
