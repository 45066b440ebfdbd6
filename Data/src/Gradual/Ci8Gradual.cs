using VELRELIN.ICore.Interfaces;

namespace Data.Gradual
{
    /// <summary>
    /// the Ci8Gradual class for generting data of gradual "i8": word and bit addresses (word digits 0-9, bit digit 0-7); the pattern is Grad's own
    /// </summary>
    public class Ci8Gradual : Grad
    {
        /// <summary>
        /// Constructor to Ci8Gradual
        /// </summary>
        /// <param name="devprop">getting the device data in the form of device propery</param>
        public Ci8Gradual(IDeviceProperty devprop) : base(devprop) { }
    }
}
