/*
 * Describes one program file and the files linked to it: its name, tag and cross-reference file
 * names, CSV file, section, driver, host PLC name and a list of TagFile objects. Instances travel
 * as XML through Serialize and DeSerialize, are copied with Clone, and gain tag files through
 * AssociateTagFile, which refuses a second file of the same name. OldFileName carries the name an
 * instance was stored under, which ProgramFiles.Update uses to find the stored copy.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using VELRELIN.ICore.Interfaces;

namespace VELRELIN.ICore.Data
{
    public class ProgramFile : IComSerialize
    {
        /// <summary>
        /// tagFileName and displaytext start as null; the other string fields start empty.
        /// </summary>
        private string tagFileName;
        private int type;
        private string displaytext;
        private string name = string.Empty;
        private string xRefFileName = string.Empty;
        private string driverName = string.Empty;
        private string hostPLCName = string.Empty;
        private string configFile = string.Empty;
        private string csvFileName = string.Empty;
        private string section = string.Empty;
        private string oldFileName = string.Empty;
        private List<TagFile> associatedTagFiles = new List<TagFile>();


        /// <summary>
        /// A null or empty FileName leaves Name as the empty string.
        /// </summary>
        public ProgramFile(string FileName)
        {
            if (string.IsNullOrEmpty(FileName))
            {
                return;
            }
            name = FileName;
        }


        /// <summary>
        /// XmlSerializer needs this public parameterless constructor to create instances.
        /// </summary>
        public ProgramFile()
        {

        }
        #region Properties


        /// <summary>
        /// Returns Name while no old name has been set; only the empty string triggers that
        /// fallback, so an explicit null is returned as null. ProgramFiles.Update uses this value
        /// as its lookup key.
        /// </summary>
        public string OldFileName
        {
            get
            {
                return oldFileName == string.Empty ? name : oldFileName;
            }
            set
            {
                oldFileName = value;
            }
        }

        public string CSVFileName
        {
            get
            {
                return csvFileName;
            }
            set
            {
                csvFileName = value;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        public string Section
        {
            get
            {
                return section;
            }
            set
            {
                section = value;
            }
        }

        public string TagFileName
        {
            get
            {
                return this.tagFileName;
            }
            set
            {
                this.tagFileName = value;
            }
        }

        public string XRefFileName
        {
            get
            {
                return this.xRefFileName;
            }
            set
            {
                this.xRefFileName = value;
            }
        }

        public List<TagFile> AssociatedTagFiles
        {
            get
            {
                return this.associatedTagFiles;
            }
            set
            {
                this.associatedTagFiles = value;
            }
        }

        public String DriverName
        {
            get
            {
                return driverName;
            }
            set
            {
                driverName = value;
            }
        }

        public int Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
            }
        }

        public string ConfigFile
        {
            get
            {
                return configFile;
            }
            set
            {
                configFile = value;
            }
        }

        public string HostPLCName
        {
            get
            {
                return hostPLCName;
            }
            set
            {
                hostPLCName = value;
            }
        }

        public string DisplayText
        {
            get
            {
                return displaytext;
            }
            set
            {
                displaytext = value;
            }
        }
        #endregion

        #region IComSerialize Members

        /// <summary>
        /// Copies the deserialized instance's values onto this one field by field, so the object
        /// callers hold stays the same. Tag files are appended to the current list rather than
        /// replacing it, so an instance that already holds tag files keeps them.
        /// </summary>
        public void DeSerialize(string xmlString)
        {
            using (StringReader stringReader = new StringReader(xmlString))
            {
                XmlSerializer mySerializer = new XmlSerializer(typeof(ProgramFile));
                ProgramFile pf = (ProgramFile)mySerializer.Deserialize(stringReader);
                this.Name = pf.Name;
                this.hostPLCName = pf.hostPLCName;
                this.tagFileName = pf.tagFileName;
                this.XRefFileName = pf.XRefFileName;
                this.CSVFileName = pf.CSVFileName;
                this.Section = pf.Section;
                this.DisplayText = pf.DisplayText;
                this.Type = pf.Type;
                this.DriverName = pf.DriverName;

                foreach (TagFile tf in pf.AssociatedTagFiles)
                {
                    this.AssociatedTagFiles.Add(tf);
                }
            }
        }

        /// <summary>
        /// Serializes the public read/write properties, OldFileName among them; while no old name
        /// is set, its getter puts Name into that element.
        /// </summary>
        public string Serialize()
        {
            string returnValue;

            using (StringWriter textWriter = new StringWriter())
            {

                XmlSerializer mySerializer = new XmlSerializer(typeof(ProgramFile));
                mySerializer.Serialize(textWriter, this);
                returnValue = textWriter.ToString();
                textWriter.Close();
            }
            return returnValue;
        }

        /// <summary>
        /// The copy gets a new list, but the TagFile objects in it are the same ones, so renaming a
        /// tag file through one instance, as ProgramFiles.Rename does, is also seen through the
        /// other.
        /// </summary>
        public IComSerialize Clone()
        {
            ProgramFile retProgramfile = new ProgramFile();
            retProgramfile.Name = this.Name;
            retProgramfile.HostPLCName = this.HostPLCName;
            retProgramfile.ConfigFile = this.ConfigFile;
            retProgramfile.Section = this.Section;
            retProgramfile.TagFileName = this.TagFileName;
            retProgramfile.XRefFileName = this.XRefFileName;
            retProgramfile.Type = this.Type;
            retProgramfile.DriverName = this.DriverName;
            retProgramfile.DisplayText = this.DisplayText;
            foreach (TagFile tagfile in this.AssociatedTagFiles)
            {
                retProgramfile.AssociatedTagFiles.Add(tagfile);
            }
            return retProgramfile;
        }
        #endregion

        /// <summary>
        /// Compares Name exactly and case-sensitively against the whole list; returns true only
        /// when the file was added, and false, leaving the list unchanged, when one with the same
        /// name is already there.
        /// </summary>
        public bool AssociateTagFile(TagFile tagFile)
        {
            bool found = false;
            foreach (TagFile tf in this.AssociatedTagFiles)
            {
                if (tf.Name == tagFile.Name)
                {
                    found = true;
                    break;
                }
            }

            if (!found)
            {
                this.AssociatedTagFiles.Add(tagFile);
                return true;
            }

            return false;
        }
    }
}
