using VELRELIN.ICore.Interfaces;

namespace Data.Gradual
{
    /// <summary>
    /// the C16Gradual class for generting data with 16 bit address, start from 0 and last range (1023)
    /// </summary>
    public class C16Gradual : Grad
    {
        /// <summary>
        /// Constructor to C16Gradual
        /// </summary>
        /// <param name="devprop">getting the device data in the form of device propery</param>
        public C16Gradual(IDeviceProperty devprop) : base(devprop) { }

        /// <summary>
        /// To Create Pattern for the data for 16bit
        /// </summary>
        public override void CreatePattern()
        {
            // Clears all eight positions, then gives the first m_uiDigits the full 0xFFFF mask,
            // which is the same mask the "16" default uses.
            int MAX_DIG = 8;
            uint l = 0;
            for (l = 0; l < MAX_DIG; l++) m_NibbleValidation[(int)l] = 0x0;
            for (l = 0; l < m_uiDigits; l++) m_NibbleValidation[(int)l] = 0xFFFF;
        }
    }
}
