using VELRELIN.ICore.Interfaces;
using NibbleLinkData = Common.Utility.NIBBLELINK_DATA;
namespace Data.Gradual
{
    /// <summary>
    ///  the CaWGradual class for generting data with 10 bit address,where 9 bit for counter and 1 bit for control
    /// </summary>
    public class CaWGradual : Grad
    {
        /// <summary>
        /// Constructor to CaWGradual
        /// </summary>
        /// <param name="devprop">getting the device data in the form of device propery</param>
        public CaWGradual(IDeviceProperty devprop) : base(devprop) { }
        
        /// <summary>
        /// To Create Pattern for the data for 16bit address
        /// </summary>
        public override void CreatePattern()
        {
            NibbleLinkData NibbleLink_DataStruct;

            int MAX_DIG = 8;
            uint l;
            for (l = 0; l < MAX_DIG; l++)
                m_NibbleValidation[(int)l] = 0x0;

            // Two three-digit groups, positions 0..2 and 3..5, each with its top digit at 0x7 and
            // a cap of 597. Positions 6 and 7 get 0x1.
            m_NibbleValidation[0] = 0x3FF;
            m_NibbleValidation[1] = 0x3FF;
            m_NibbleValidation[2] = 0x7;
            m_NibbleValidation[3] = 0x3FF;
            m_NibbleValidation[4] = 0x3FF;
            m_NibbleValidation[5] = 0x7;
            m_NibbleValidation[6] = 0x1;
            m_NibbleValidation[7] = 0x1;

            NibbleLink_DataStruct = new NibbleLinkData();
            NibbleLink_DataStruct.m_iStartNibble = 0;
            NibbleLink_DataStruct.m_iCountOfNibbles = 3;
            NibbleLink_DataStruct.m_Min = 0;
            NibbleLink_DataStruct.m_Max = 597; //Min=0 and Max=9 Word 0-9
            m_NibbleValidation.LinkNibbles(ref NibbleLink_DataStruct);


            NibbleLink_DataStruct = new NibbleLinkData();
            NibbleLink_DataStruct.m_iStartNibble = 3;
            NibbleLink_DataStruct.m_iCountOfNibbles = 3;
            NibbleLink_DataStruct.m_Min = 0;
            NibbleLink_DataStruct.m_Max = 597;
            m_NibbleValidation.LinkNibbles(ref NibbleLink_DataStruct);
        }       
    }
}
