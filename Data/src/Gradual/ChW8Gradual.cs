using VELRELIN.ICore.Interfaces;

namespace Data.Gradual
{
    /// <summary>
    /// the ChW8Gradual class for generting data of gradual "hW8": hexadecimal word addresses; the pattern is Grad's own
    /// </summary>
    public class ChW8Gradual : Grad
    {
        /// <summary>
        /// Constructor to ChW8Gradual
        /// </summary>
        /// <param name="devprop">getting the device data in the form of device propery</param>
        public ChW8Gradual(IDeviceProperty devprop) : base(devprop) { }
    }
}
