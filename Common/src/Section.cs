using System;

namespace Common
{
    public class Section
    {
        /// <summary>
        /// Min and Max hold the bounds given at construction; devicesGenerated starts as false.
        /// </summary>
        public int sectionID;//In the tagfile, each entry will not have names instead they have section-Ids. This Id will refer the full name of the entry
        public UInt64 Min;
        public UInt64 Max;
        public Boolean devicesGenerated;

        public Section(int id, UInt64 min, UInt64 max)
        {
            sectionID = id;
            Min = min;
            Max = max;
            devicesGenerated = false;
        }
    }
}
