/*
 * Names a tag file and records an integer type for it. A copy constructor duplicates both values.
 */
using System;
using System.Xml.Serialization;

namespace VELRELIN.ICore.Data
{
    public class TagFile
    {    
        private string name;
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        int type;
        public int Type
        {
            get { return type; }
            set { type = value; }
        }

        public TagFile()
        { }

        /// <summary>
        /// A null argument throws NullReferenceException on the first property read.
        /// </summary>
        public TagFile(TagFile tgFile)
        {
            this.Name = tgFile.Name;
            this.Type = tgFile.Type;
        }
    }

}
