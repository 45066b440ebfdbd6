using VELRELIN.ICore.Interfaces;

namespace Data.Gradual
{
    /// <summary>
    /// the C10Gradual class for generting data with 1 bit address, start from 0 and last range (1023)
    /// </summary>
    public class C10Gradual : Grad
    {
        /// <summary>
        /// Constructor to C10Gradual
        /// </summary>
        /// <param name="devprop">getting the device data in the form of device propery</param>
        public C10Gradual(IDeviceProperty devprop)
            : base(devprop)
        {
        }

        /// <summary>
        /// To Create Pattern for the data for 10bit
        /// </summary>
        public override void CreatePattern()
        {
            // Clears all eight positions, then sets the 0x3FF mask only on the first m_uiDigits of
            // them. Positions past Digit stay 0.
            int MAX_DIG = 8;
            uint l = 0;
            for (l = 0; l < MAX_DIG; l++)
                m_NibbleValidation[ (int)l] = 0x0;

            for (l = 0; l < m_uiDigits; l++)
                m_NibbleValidation[ (int)l] = 0x3FF;
        }
    }
}
