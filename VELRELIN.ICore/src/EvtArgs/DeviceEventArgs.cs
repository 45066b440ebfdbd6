/*
 * Event data for device changes. The one-device constructor sets old and changed to the same
 * device, and the two-device constructor keeps them apart. Both copy the changed device's
 * AllocationNo and put it in ChangedDevices. The string constructor carries only an allocation
 * number and leaves both devices null and the list empty.
 */
using VELRELIN.ICore.Interfaces;

namespace VELRELIN.ICore.EvtArgs
{
    using System;
    using System.Collections.Generic;

    public class DeviceEventArgs: EventArgs
    {
        /// <summary>
        /// The getter hands out this list itself, so handlers can add devices to it.
        /// </summary>
        private List<IDevice> devList = new List<IDevice>();
        private IDevice dev;
        private IDevice olddev;

        private string allocNo = string.Empty;

        public IDevice ChangedDevice
        {
            get
            {
                return  this.dev;
            }

            private set
            {
                this.dev = value;
            }
        }

        public IDevice OldDevice
        {
            get
            {
                return this.olddev;
            }

            private set
            {
                this.olddev = value;
            }
        }

        public List<IDevice> ChangedDevices { get { return devList; } }

        public string AllocationNo
        {
            get
            {
                return allocNo;
            }

            set
            {
                allocNo = value;
            }
        }

        public DeviceEventArgs(string AllocationNumber)
        {
            AllocationNo = AllocationNumber;
        }

        public DeviceEventArgs(IDevice dev)
        {
            this.OldDevice = dev;
            this.ChangedDevice = dev;
            // Reading AllocationNo from a null dev throws NullReferenceException, after OldDevice
            // and ChangedDevice are already set.
            this.AllocationNo = dev.AllocationNo;
            ChangedDevices.Add(dev);
        }

        public DeviceEventArgs(IDevice dev,IDevice oldDev)
        {
            this.OldDevice = oldDev;
            this.ChangedDevice = dev;
            this.AllocationNo = dev.AllocationNo;
            ChangedDevices.Add(dev);

        }

    }
}
