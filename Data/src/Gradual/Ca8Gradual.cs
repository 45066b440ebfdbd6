using VELRELIN.ICore.Interfaces;
namespace Data.Gradual
{
    /// <summary>
    /// the Ca8Gradual class for generting data with 8 bit address,where 7 bit for counter and 1 bit for control
    /// </summary>
    public class Ca8Gradual : Grad
    {
        /// <summary>
        /// Constructor to Ca8Gradual
        /// </summary>
        /// <param name="devprop">getting the device data in the form of device propery</param>
        public Ca8Gradual(IDeviceProperty devprop) : base(devprop) { }

        /// <summary>
        /// to create pattern for 8 bit
        /// </summary>
        public override void CreatePattern()
        {
            int MAX_DIG = 8;
            uint l = 0;
            for (l = 0; l < MAX_DIG; l++) m_NibbleValidation[ (int)l] = 0x0;

            // Fixed per-position masks with no links. Position 0 gets 0xFF, position 1 gets 0x3,
            // and the rest get 0xFF. This ignores Digit, so all eight positions are always set.
            m_NibbleValidation[0] = 0xFF;
            m_NibbleValidation[1] = 0x3;
            m_NibbleValidation[2] = 0xFF;
            m_NibbleValidation[3] = 0xFF;
            m_NibbleValidation[4] = 0xFF;
            m_NibbleValidation[5] = 0xFF;
            m_NibbleValidation[6] = 0xFF;
            m_NibbleValidation[7] = 0xFF;
        }    
    }
}
