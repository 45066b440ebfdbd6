using Common.Defines;
using VELRELIN.ICore.Interfaces;

namespace Data.Gradual
{
    /// <summary>
    /// The C8Gradual class for generting data with 8 bit address, start from 0, and the high limit (255)
    /// </summary>
    public class C8Gradual : Grad
    {
        /// <summary>
        /// Constructor to C8Gradual
        /// </summary>
        /// <param name="devprop"></param>
        public C8Gradual(IDeviceProperty devprop) : base(devprop) { }

        /// <summary>
        /// To Create Pattern for the data for 8bit
        /// </summary>
        public override void CreatePattern()
        {
            // Clears all eight positions, then gives the first m_uiDigits the 0xFF mask.
            int MAX_DIG = 8;
            uint l = 0;
            for (l = 0; l < MAX_DIG; l++) m_NibbleValidation[(int)l] = 0x0;
            for (l = 0; l < m_uiDigits; l++) m_NibbleValidation[(int)l] = 0xFF;
        }
    }
}
