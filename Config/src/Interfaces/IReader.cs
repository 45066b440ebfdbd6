/*
 * Declares a configuration reader: a settable file path, a list of readable device properties,
 * Read to fill a device dictionary, and a display-data reader.
 */
using System.Collections.Generic;

namespace Config.Interfaces
{
    public interface IReader
    {
        string ConfigFile
        {
            get;
            set;
        }

        List<string> ReadableDeviceProps
        {
            get;
        }

        void Read(Dictionary<string, VELRELIN.ICore.Interfaces.IDeviceProperty> DeviceProps);

        Dictionary<string, VELRELIN.ICore.Data.DeviceDisplayProperty> ReadDeviceDisplayData();
    }
}
