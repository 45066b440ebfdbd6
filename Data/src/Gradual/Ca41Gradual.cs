using System;
using Common.Defines;
using VELRELIN.ICore.Interfaces;
using NibbleLinkData = Common.Utility.NIBBLELINK_DATA;
namespace Data.Gradual
{
    /// <summary>
    /// the Ca41Gradual class for generting data with 41 bit address,where 40 bit for counter and 1 bit for control
    /// </summary>
    public class Ca41Gradual : Grad
    {
        /// <summary>
        /// Constructor to Ca41Gradual
        /// </summary>
        /// <param name="devprop">getting the device data in the form of device propery</param>
        public Ca41Gradual(IDeviceProperty devprop) : base(devprop) { }

        /// <summary>
        /// To Create Pattern for the data for 41bit address
        /// </summary>
        public override void CreatePattern()
        {
            NibbleLinkData NibbleLink_DataStruct;
            Int32 MAX_DIG = 8;
            UInt32 l;

            for (l = 0; l < MAX_DIG; l++)
                m_NibbleValidation[(Int32)l] = (UInt16)0;

            // Position 1 is limited to 0x1F and all others use 0x3FF. The links below then cap
            // each digit group as a whole.
            m_NibbleValidation[0] = 0x3FF;
            m_NibbleValidation[1] = 0x1F;
            m_NibbleValidation[2] = 0x3FF;
            m_NibbleValidation[3] = 0x3FF;
            m_NibbleValidation[4] = 0x3FF;
            m_NibbleValidation[5] = 0x3FF;
            m_NibbleValidation[6] = 0x3FF;
            m_NibbleValidation[7] = 0x3FF;

            // Positions 0..1 form one group capped at 64.
            NibbleLink_DataStruct = new NibbleLinkData();
            NibbleLink_DataStruct.m_iStartNibble = 0;
            NibbleLink_DataStruct.m_iCountOfNibbles = 2;
            NibbleLink_DataStruct.m_Min = 0;
            NibbleLink_DataStruct.m_Max = 64;
            m_NibbleValidation.LinkNibbles(ref NibbleLink_DataStruct);

            // Positions 2..4 form a group capped at 2457, and positions 5..7 form a second group
            // with the same cap.
            NibbleLink_DataStruct = new NibbleLinkData();
            NibbleLink_DataStruct.m_iStartNibble = 2;
            NibbleLink_DataStruct.m_iCountOfNibbles = 3;
            NibbleLink_DataStruct.m_Min = 0;
            NibbleLink_DataStruct.m_Max = 2457;
            m_NibbleValidation.LinkNibbles(ref NibbleLink_DataStruct);

            NibbleLink_DataStruct = new NibbleLinkData();
            NibbleLink_DataStruct.m_iStartNibble = 5;
            NibbleLink_DataStruct.m_iCountOfNibbles = 3;
            NibbleLink_DataStruct.m_Min = 0;
            NibbleLink_DataStruct.m_Max = 2457;
            m_NibbleValidation.LinkNibbles(ref NibbleLink_DataStruct);
        }      
    }
}
