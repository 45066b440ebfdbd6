using Common.Defines;
using VELRELIN.ICore.Interfaces;
using NibbleLinkData = Common.Utility.NIBBLELINK_DATA;
namespace Data.Gradual
{
    /// <summary>
    /// the CfB16Gradual class generate the gradual with the range 0,65535 with format(4,X,WX,X)
    /// </summary>
    public class CfB16Gradual : Grad
    {
        /// <summary>
        /// Constructor to CfB16Gradual
        /// </summary>
        /// <param name="devprop"></param>
        public CfB16Gradual(IDeviceProperty devprop) : base(devprop) { }
       
        /// <summary>
        /// To Create Pattern
        /// </summary>
        public override void CreatePattern()
        {
            int MAX_DIG = 8;
            uint l;

            // Clears all eight positions. Position 0 then gets the full 0xFFFF mask and positions
            // 1..7 get 0x3FF, with no links between them.
            for (l = 0; l < MAX_DIG; l++)
                m_NibbleValidation[(int)l] = 0x0;

            // set next digit
            m_NibbleValidation[0] = 0xFFFF;
            m_NibbleValidation[1] = 0x3FF;
            m_NibbleValidation[2] = 0x3FF;
            m_NibbleValidation[3] = 0x3FF;
            m_NibbleValidation[4] = 0x3FF;
            m_NibbleValidation[5] = 0x3FF;
            m_NibbleValidation[6] = 0x3FF;
            m_NibbleValidation[7] = 0x3FF;
        }    
    }
}
