using VELRELIN.ICore.Interfaces;

namespace Data.Gradual
{
    /// <summary>
    /// the ChB96Gradual class for generting data of gradual "hB96": hexadecimal bit addresses; the pattern is Grad's own
    /// </summary>
    public class ChB96Gradual : Grad
    {
        /// <summary>
        /// Constructor to ChB96Gradual
        /// </summary>
        /// <param name="devprop">getting the device data in the form of device propery</param>
        public ChB96Gradual(IDeviceProperty devprop) : base(devprop) { }
    }
}
