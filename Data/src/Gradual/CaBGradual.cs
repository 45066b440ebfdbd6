using System;
using Common.Defines;
using VELRELIN.ICore.Interfaces;
using NibbleLinkData = Common.Utility.NIBBLELINK_DATA;
namespace Data.Gradual
{
    /// <summary>
    /// the CaBGradual class for generting data with 11 bit address,where 10 bit for counter and 1 bit for control
    /// </summary>
    public class CaBGradual : Grad
    {
        /// <summary>
        /// Constructor to CaBGradual
        /// </summary>
        /// <param name="devprop">getting the device data in the form of device propery</param>
        public CaBGradual(IDeviceProperty devprop) : base(devprop) { }

        /// <summary>
        /// To Create Pattern for the data for 11bit address
        /// </summary>
        public override void CreatePattern()
        {
            NibbleLinkData NibbleLink_DataStruct;
            Int32 MAX_DIG = 8;
            UInt32 l;

            for (l = 0; l < MAX_DIG; l++)
                m_NibbleValidation[(Int32)l] = (UInt16)0;


            // Position 1 is limited to 0x3, and positions 4 and 7 are limited to 0x7. These narrow
            // masks sit at the top digit of each linked group below.
            m_NibbleValidation[0] = 0x3FF;
            m_NibbleValidation[1] = 0x3;
            m_NibbleValidation[2] = 0x3FF;
            m_NibbleValidation[3] = 0x3FF;
            m_NibbleValidation[4] = 0x7;
            m_NibbleValidation[5] = 0x3FF;
            m_NibbleValidation[6] = 0x3FF;
            m_NibbleValidation[7] = 0x7;

            // Positions 0..1 form one group capped at 21.
            NibbleLink_DataStruct = new NibbleLinkData();
            NibbleLink_DataStruct.m_iStartNibble = 0;
            NibbleLink_DataStruct.m_iCountOfNibbles = 2;
            NibbleLink_DataStruct.m_Min = 0;
            NibbleLink_DataStruct.m_Max = 21; //Min=0 and Max=10 Word 0-21
            m_NibbleValidation.LinkNibbles(ref NibbleLink_DataStruct);

            // Positions 2..4 and 5..7 each form a three-digit group capped at 597.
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
