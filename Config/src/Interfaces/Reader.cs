/*
 * Base IReader with do-nothing defaults: Read ignores its argument and ReadDeviceDisplayData
 * returns null, so a derived reader must override them to supply data.
 */
using System.Collections.Generic;
using VELRELIN.ICore.Interfaces;
using VELRELIN.ICore.Data;

namespace Config.Interfaces
{
    public class Reader:IReader
    {

        protected string cfgFile = string.Empty;
        protected Dictionary<string, IDeviceProperty> devices;
        /// <summary>
        /// Never assigned here, so ReadableDeviceProps returns null unless a derived class sets it.
        /// </summary>
        protected List<string> readableDeviceProps;

        public virtual void Read(Dictionary<string, IDeviceProperty> DeviceProps)
        {

        }

        #region IReader Members


        public string ConfigFile
        {
            get
            {
                return cfgFile;
            }
            set
            {
                cfgFile = value;
            }
        }

        public List<string> ReadableDeviceProps
        {
            get { return readableDeviceProps; }
        }

        #endregion

        #region IReader Members


        public virtual Dictionary<string, DeviceDisplayProperty> ReadDeviceDisplayData()
        {
            return null;
        }

        #endregion


    }
}
