using VELRELIN.ICore.Interfaces;
namespace Data.Gradual
{
    /// <summary>
    /// the C2Gradual class for generting data with 2 bit address, start from 0, and the high limit (4that means 0,1,2,3)
    /// </summary>
    public class C2Gradual : Grad
    {
        /// <summary>
        /// Constructor to C2Gradual
        /// </summary>
        /// <param name="devprop"></param>
        public C2Gradual(IDeviceProperty devprop) : base(devprop) { }

        /// <summary>
        /// To Create Pattern
        /// </summary>
        public override void CreatePattern()
        {
            // Clears all eight positions, then gives the first m_uiDigits the 0x3 mask, the
            // narrowest single-digit mask used in these schemes.
            int MAX_DIG = 8;

            uint l = 0;

            for (l = 0; l < MAX_DIG; l++) m_NibbleValidation[(int)l] = 0x0;

            for (l = 0; l < m_uiDigits; l++) m_NibbleValidation[(int)l] = 0x3; 
        }    
    }
}
