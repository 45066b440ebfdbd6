/*
 * Builds tag device rows for devices that have no allocation number, using a Grad subclass that
 * needs no device property. PopulateData adds one row per such device, then one more row carrying
 * the next number after the largest numeric key seen. Rows are filled by column index, so
 * DeviceTable needs at least ten columns.
 */
using System.Collections.Generic;
using System.Data;

using Common.Multilang;
using VELRELIN.ICore.Interfaces;


namespace Data.Gradual
{
    /// <summary>
    /// This class is created as a Dummy Gradual to populate Unallocated 
    /// and Invalid Operand in TAG DEVICE Window (single entry - not 8).
    /// </summary>
    public class DummyGradual : Grad
    {
        public DummyGradual()
        {
        }

        /// <summary>
        /// The device property is ignored, and, as in the other overload, the base's parameterless
        /// constructor runs.
        /// </summary>
        public DummyGradual(IDeviceProperty devprop) 
        {
        }

        public override bool PopulateData(System.Data.DataSet DsDevice, System.Data.DataTable DeviceTable, Dictionary<string, IDevice> Devices)
        {
            string deviceValue = string.Empty;

            DataRow row;
            int tempValue = 0;
            foreach (KeyValuePair<string, IDevice> dev in Devices)
            {
                //ForReservedDevices Allocation.
                if (string.IsNullOrEmpty(dev.Value.AllocationNo))
                {
                    // Column 8 is never set, and columns 0 and 6 always get 0.
                    row = DeviceTable.NewRow();
                    row[1] = ResourceManager.Instance.GetString("UNALLOCATED_TAG_NAME");
                    row[2] = string.Empty;
                    row[7] = dev.Key;

                    if (!string.IsNullOrEmpty(dev.Key))
                    {
                        // Keys are parsed as int, so a non-numeric key throws, while empty keys
                        // are skipped. Keys "3" and "7" leave tempValue at 7.
                        if (tempValue < int.Parse(dev.Key))
                        {
                            tempValue = int.Parse(dev.Key);
                        }
                    }

                    row[6] = 0;
                    row[5] = dev.Value.CrossRefList.Count;
                    row[0] = 0;
                    row[3] = dev.Value.Tag;
                    row[4] = dev.Value.Comment;
                    row[9] = string.Empty;
                    DeviceTable.Rows.Add(row);
                }
            }

            //set up device count based on Unallocated tags count.
            row = DeviceTable.NewRow();
            row[1] = ResourceManager.Instance.GetString("UNALLOCATED_TAG_NAME");
            row[2] = string.Empty;
            // The trailing row's key is the largest key plus one: 8 in that example, or 1 when no
            // key was parsed.
            row[7] = tempValue + 1;
            row[6] = 0;
            row[5] = 0;
            row[9] = string.Empty;
            row[0] = 0;
            DeviceTable.Rows.Add(row);

            // Returns true whenever no exception was thrown.
            return true;
        }
    }
}
