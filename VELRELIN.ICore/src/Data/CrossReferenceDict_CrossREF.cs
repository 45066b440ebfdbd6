/*
 * Holds the live device map and can park the devices that carry a tag or comment while that map is
 * rebuilt. DevicesCrossREF_KeepTagAndComment takes the snapshot and
 * DevicesCrossREF_RestoreTagAndComment puts it back. A flag makes a second Keep do nothing, and
 * likewise a Restore with no Keep before it. The snapshot holds the same device objects, not
 * copies.
 */
namespace VELRELIN.ICore.Data
{
    using System;
    using System.Collections.Generic;
    using VELRELIN.ICore.Interfaces;

    public class CrossReferenceDict_CrossREF
    {
        private Dictionary<string, IDevice_CrossREF> devices = new Dictionary<string, IDevice_CrossREF>();


        /// <summary>
        /// Not touched by DevicesCrossREF_AllClear, so kept devices outlive a full clear of the
        /// live map.
        /// </summary>
        private Dictionary<string, IDevice_CrossREF> retainedTagAndCommet = new Dictionary<string, IDevice_CrossREF>();
        private bool isUsingRetainedTagAndComment = false;

        public Dictionary<string, IDevice_CrossREF> DevicesCrossREF
        {
            get
            {
                return devices;
            }
        }


        public void DevicesCrossREF_KeepTagAndComment()
        {
            if (isUsingRetainedTagAndComment)
            {
                return;
            }

            foreach (var item in retainedTagAndCommet.Values)
            {
                item.CrossRefList.Clear();
            }

            retainedTagAndCommet.Clear();

            foreach (var item in DevicesCrossREF)
            {
                if (!string.IsNullOrEmpty(item.Value.Tag) || !string.IsNullOrEmpty(item.Value.Comment))
                {
                    retainedTagAndCommet.Add(item.Key, item.Value);
                }
            }

            isUsingRetainedTagAndComment = true;
        }

        /// <summary>
        /// For a key missing from the live map, the kept object itself goes back in; otherwise only
        /// Tag and Comment are copied across. Example: D100 is kept with Tag "Speed", the map is
        /// rebuilt with a fresh D100, and the fresh one gets Tag "Speed".
        /// </summary>
        public void DevicesCrossREF_RestoreTagAndComment()
        {
            if (!isUsingRetainedTagAndComment)
            {
                return;
            }

            try
            {
                foreach (var item in retainedTagAndCommet)
                {
                    if (!DevicesCrossREF.ContainsKey(item.Key))
                    {
                        DevicesCrossREF.Add(item.Key, item.Value);
                    }
                    else
                    {
                        DevicesCrossREF[item.Key].Tag = item.Value.Tag;
                        DevicesCrossREF[item.Key].Comment = item.Value.Comment;
                    }
                }
            }
            finally
            {

                // Runs even if restoring throws. Kept objects may sit in the live map again, so
                // their CrossRefList is emptied there as well.
                foreach (var D in retainedTagAndCommet.Values)
                {
                    D.CrossRefList.Clear();
                }
                retainedTagAndCommet.Clear();

                isUsingRetainedTagAndComment = false;
            }

        }

        /// <summary>
        /// Keeps every device with its Tag and Comment but zeroes Used and empties its list.
        /// </summary>
        public void DevicesCrossREF_ZeroRestUsedCnt()
        {
            foreach (var item in DevicesCrossREF.Values)
            {
                item.Used = 0;
                item.CrossRefList.Clear();
            }
        }

        public void DevicesCrossREF_AllClear()
        {
            foreach (var D in devices.Values)
            {
                D.CrossRefList.Clear();
            }
            devices.Clear();
            // Callers that kept the map returned by DevicesCrossREF still hold the old, now empty,
            // instance.
            devices = new Dictionary<string, IDevice_CrossREF>();

            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();


        }

    }

}
