using System;
using Common.Defines;
using VELRELIN.ICore.Interfaces;
using NibbleLinkData = Common.Utility.NIBBLELINK_DATA;
namespace Data.Gradual
{
    /// <summary>
    /// the CaDWGradual class for generting data with 10 bit address,where 9 bit for counter and 1 bit for control used in f28
    /// </summary>
    public class CaDWGradual : Grad
    {
        /// <summary>
        /// Constructor to CaDWGradual
        /// </summary>
        /// <param name="devprop">getting the device data in the form of device propery</param>
        public CaDWGradual(IDeviceProperty devprop) : base(devprop) { }

        /// <summary>
        /// To Create Pattern for the data for 10bit address
        /// </summary>
        public override void CreatePattern()
        {
            NibbleLinkData NibbleLink_DataStruct;
            int MAX_DIG = 8;
            UInt32 l;

            for (l = 0; l < MAX_DIG; l++)
                m_NibbleValidation[(int)l] = (UInt16)0;

            // Position 0 stands alone with 0x3. Positions 1..3 and 4..6 are groups whose top digit
            // uses 0x7. Position 7 gets 0x1.
            m_NibbleValidation[0] = 0x3;
            m_NibbleValidation[1] = 0x3FF;
            m_NibbleValidation[2] = 0x3FF;
            m_NibbleValidation[3] = 0x7;
            m_NibbleValidation[4] = 0x3FF;
            m_NibbleValidation[5] = 0x3FF;
            m_NibbleValidation[6] = 0x7;
            m_NibbleValidation[7] = 0x1;

            // The two linked groups start at positions 1 and 4; position 0 stays outside any link.
            NibbleLink_DataStruct = new NibbleLinkData();
            NibbleLink_DataStruct.m_iStartNibble = 1;
            NibbleLink_DataStruct.m_iCountOfNibbles = 3;
            NibbleLink_DataStruct.m_Min = 0;
            NibbleLink_DataStruct.m_Max = 597; //Min=1 and Max=10 Word 1-597
            m_NibbleValidation.LinkNibbles(ref NibbleLink_DataStruct);

            NibbleLink_DataStruct = new NibbleLinkData();
            NibbleLink_DataStruct.m_iStartNibble = 4;
            NibbleLink_DataStruct.m_iCountOfNibbles = 3;
            NibbleLink_DataStruct.m_Min = 0;
            NibbleLink_DataStruct.m_Max = 597;
            m_NibbleValidation.LinkNibbles(ref NibbleLink_DataStruct);
        }      
    }
}
