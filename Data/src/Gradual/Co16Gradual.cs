using System;
using Common.Defines;
using VELRELIN.ICore.Interfaces;
using NibbleLinkData = Common.Utility.NIBBLELINK_DATA;
namespace Data.Gradual
{
    /// <summary>
    /// The Co16Gradual rule to display in 8 digit format; formula used as 3,0
    /// </summary>
    public class Co16Gradual : Grad
    {
        /// <summary>
        /// Constructor to Co16Gradual
        /// </summary>
        /// <param name="devprop"></param>
        public Co16Gradual(IDeviceProperty devprop)
            : base(devprop)
        {
        }

        /// <summary>
        /// function to Create Pattern
        /// </summary>
        public override void CreatePattern()
        {
            // Every position is cleared first, then all eight masks are set. Position 1 alone gets
            // the narrow 0x3 mask.
            NibbleLinkData NibbleLink_DataStruct;
            UInt32 l_uiDigits;
            UInt32 l_uiWorkCounter;

            l_uiDigits = 8;

            // clear all items
            for (l_uiWorkCounter = 0; l_uiWorkCounter < l_uiDigits; l_uiWorkCounter++)
                m_NibbleValidation[(Int32)l_uiWorkCounter] = (UInt16)(UInt16)0;


            m_NibbleValidation[0] = 0x3FF;
            m_NibbleValidation[1] = 0x3; ;
            m_NibbleValidation[2] = 0x3FF;
            m_NibbleValidation[3] = 0x3FF;
            m_NibbleValidation[4] = 0x3FF;
            m_NibbleValidation[5] = 0x3FF;
            m_NibbleValidation[6] = 0x3FF;
            m_NibbleValidation[7] = 0x3FF;

            // With two or more digits, positions 0 and 1 are linked so their combined value stays
            // within Digit*4-1. For example, 8 digits give a limit of 31.
            if (m_uiDigits >= 2)
            {
                NibbleLink_DataStruct = new NibbleLinkData();
                NibbleLink_DataStruct.m_iStartNibble = 0;
                NibbleLink_DataStruct.m_iCountOfNibbles = 2;
                NibbleLink_DataStruct.m_Min = 0;
                NibbleLink_DataStruct.m_Max = (UInt32)((m_uiDigits * 4) - 1);
                //call nibble funtion that valid if the 1digit fomat 0f 16 bit is not over max number 
                m_NibbleValidation.LinkNibbles(ref NibbleLink_DataStruct);
            }
        }
    }
}
