/*
 * Loads an INI-style text file into an in-memory map of section names to Section objects, lets
 * callers read, change, add, rename and remove sections and entries, and writes the map back out.
 * Read scans the file line by line, using GetKeyValue to split entries and AddSection to register
 * headers. It then checks that every name in SectionValidateCollection was found and stores the
 * result in IsValidIniFile. Name must be set before Read or Write. Read adds to whatever Sections
 * already holds, so Refresh clears the map before reading again. The typed GetValue and SetValue
 * overloads convert to and from the string versions, which upper-case section and key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Common.ConfigurationReader;

namespace Common.ConfigurationReader
{
    public class IniFile : IDisposable, IProfile
    {
        #region Private Variables 
        /// <summary>
        /// Starts true, so an instance that was never read counts as valid; Read overwrites it
        /// after each completed scan.
        /// </summary>
        private bool _IsValidIniFile = true;
        /// <summary>
        /// Holds the section names Read requires. The constructor seeds it, and the setter lets
        /// callers swap the whole list; an empty list makes every file that is read valid.
        /// </summary>
        private System.Collections.ArrayList _SectionValidateCollection = new System.Collections.ArrayList();
        private string _Name = string.Empty;
        /// <summary>
        /// Uses the default string comparer, so keys are case-sensitive. AddSection upper-cases the
        /// name, but RenameSection stores the new key exactly as given.
        /// </summary>
        private Dictionary<string, Section> _Sections = new Dictionary<string, Section>();
        #endregion

        #region Constructor
        public IniFile()
        {
            // These are upper case because Read upper-cases each header before AddSection, and
            // ValidateIniFile looks them up with ContainsKey on these exact strings.
            SectionValidateCollection.Add("LANGUAGE");
            SectionValidateCollection.Add("LAYOUT");
            SectionValidateCollection.Add("RESOURCE");
            SectionValidateCollection.Add("HELP");
            SectionValidateCollection.Add("INI_BOM_DESCRIPTOR");
        }
        #endregion

        #region Public Properties
        public bool IsValidIniFile
        {
            get { return _IsValidIniFile; }
            set { _IsValidIniFile = value; }
        }

        public System.Collections.ArrayList SectionValidateCollection
        {
            get { return _SectionValidateCollection; }
            set { _SectionValidateCollection = value; }
        }

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        public Dictionary<string, Section> Sections
        {
            get { return _Sections; }
        }
        #endregion

        #region  Private Methods

        /// <summary>
        /// Removes every tab, including tabs inside the key or value, then splits at the first '='.
        /// At least one character is needed on each side: "a=" gives iPos 1 with length 2 and
        /// fails, and "=x" has iPos 0 and fails. "key = 5" gives key "key" and value "5". On
        /// failure the ref outputs are left untouched.
        /// </summary>
        private bool GetKeyValue(string sLine, ref string sKey, ref string sVal)
        {
            sLine = sLine.Replace("\t", "");
            int iPos = sLine.IndexOf('=');

            if (iPos > 0 && iPos < sLine.Length - 1)
            {
                sKey = sLine.Substring(0, iPos);
                sKey = sKey.Trim();
                sVal = sLine.Substring(iPos + 1, sLine.Length - iPos - 1);
                sVal = sVal.Trim();
                return true;
            }

            return false;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Returns false only when no file exists at Name. Otherwise it returns true, and
        /// IsValidIniFile tells whether the required sections were found. An exception while
        /// parsing propagates after the reader is closed.
        /// </summary>
        public bool Read()
        {
            if (!File.Exists(Name))
                return false;

            StreamReader oStreamReader = new StreamReader(Name);

            string sBuffer;
            string sSection = "";

            try
            {
                while (oStreamReader.Peek() >= 0)
                {
                    sBuffer = oStreamReader.ReadLine();
                    sBuffer = sBuffer.Trim();

                    if (sBuffer == "")
                        continue;

                    // The key=value test runs before the header test. Entries before the first
                    // header are dropped, and a bracketed line containing '=' is taken as an entry
                    // while a section is current. A key repeated within one section, in any
                    // case, makes Dictionary.Add throw, which ends the read. Lines of neither
                    // form, such as comments, are skipped.
                    string sKey, sValue;
                    sKey = sValue = "";
                    //LOAD ENTRY INTO CURRENT SECTION
                    if (GetKeyValue(sBuffer, ref sKey, ref sValue) && Sections.ContainsKey(sSection))
                    {
                        Sections[sSection].KeyValueItem.Add(sKey, sValue);
                    }

                    //NEW SECTION FOUND
                    else if (sBuffer.IndexOf('[') == 0)
                    {
                        // Drops the first and last characters whatever they are, so "[ Layout ]"
                        // becomes " Layout ", then "LAYOUT". A header seen twice keeps feeding the
                        // section made the first time, because AddSection returns false while
                        // sSection still names it.
                        sSection = sBuffer.Substring(1, sBuffer.Length - 2);
                        sSection = sSection.Trim().ToUpper();
                        AddSection(sSection);
                    }
                }

                // Runs only after the whole file is read, against every section now in Sections,
                // including any that were there before this read.
                if (ValidateIniFile())
                {
                    IsValidIniFile = true; 
                }
                else
                {
                    IsValidIniFile = false; 
                }
            }
            catch (Exception oException)
            {
                throw oException;
            }
            finally
            {
                // Close the stream
                oStreamReader.Close();
            }
            return true;

        }

        /// <summary>
        /// Stops at the first required name missing from Sections; an empty
        /// SectionValidateCollection returns true.
        /// </summary>
        private bool ValidateIniFile()
        {
            foreach (string s in SectionValidateCollection)
            {
                    if (!Sections.ContainsKey(s))
                	{
		                return false;
	                }
            }
            return true;
        }
        /// <summary>
        /// Rewrites the whole file from Sections in dictionary enumeration order: a header, one
        /// key=value line per entry, then a blank line. Lines Read skipped, such as comments, are
        /// not kept. The file must already exist, since SetAttributes on a missing path throws
        /// before the writer opens; Normal clears a read-only flag so the file can be overwritten.
        /// </summary>
        public bool Write()
        {
            File.SetAttributes(Name, FileAttributes.Normal);

            StreamWriter oStreamWriter = new StreamWriter(Name);
            Section oSection = null;
            try
            {               
                    foreach (KeyValuePair<string, Section> kvp in Sections)
                    {
                        oSection = kvp.Value;

                        oStreamWriter.WriteLine("[" + oSection.Name + "]");
                        foreach (KeyValuePair<string, string> kvpPair in oSection.KeyValueItem)
                        {
                            oStreamWriter.WriteLine(kvpPair.Key + "=" + kvpPair.Value);
                        }
                        oStreamWriter.WriteLine("");

                    }
              

            }
            catch (Exception oException)
            {
 
                throw oException;
            }
            finally
            {
                // Runs even after an exception, so the lines already written stay in the file.
                oStreamWriter.Flush();
                oStreamWriter.Close();
            }
            return true;

        }
        #endregion

        #region Section Ini Entries Handling
        /// <summary>
        /// Clearing first keeps Read from adding duplicate keys to sections already loaded; unsaved
        /// changes in memory are lost.
        /// </summary>
        public bool Refresh()
        {
            this.Sections.Clear();
            return this.Read();
        }
        /// <summary>
        /// Returns false without any change when the upper-cased name already exists, so that
        /// section and its entries stay as they are.
        /// </summary>
        public bool AddSection(string Section)
        {
            Section = Section.ToUpper();
            if (Sections.ContainsKey(Section))
                return false;

            Sections.Add(Section, new Section(Section));

            return true;
        }

        /// <summary>
        /// Unlike AddSection, this method and RenameSection, GetSection and RemoveEntry use the
        /// name as given, so a section loaded by Read is found only by its upper-case name.
        /// </summary>
        public bool RemoveSection(string Section)
        {
            if (!Sections.ContainsKey(Section))
                return false;

            return Sections.Remove(Section);
        }

        /// <summary>
        /// Does nothing, with no signal, when the old name is missing or the new name is taken;
        /// otherwise the same Section object moves to the new key.
        /// </summary>
        public void RenameSection(string OldSection, string NewSection)
        {
            if (!Sections.ContainsKey(OldSection) || Sections.ContainsKey(NewSection))
                return;

            Section oSection = Sections[OldSection];

            Sections.Remove(OldSection);

            Sections.Add(NewSection, oSection);
        }

        public Section GetSection(string Section)
        {
            Section oSection = null;
            if (!Sections.TryGetValue(Section, out oSection))
                return null;

            return oSection;
        }
        #endregion

        #region Section Key Ini Entries Handling
        /// <summary>
        /// Section and key are used exactly as passed, so entries stored by SetValue, which
        /// upper-cases the key, need the upper-case key here.
        /// </summary>
        public bool RemoveEntry(string Section, string Key)
        {
            string sValue = string.Empty;
            Section oSection = null;

            if (!Sections.TryGetValue(Section, out oSection))
                return false;

            if (!oSection.KeyValueItem.TryGetValue(Key, out sValue))
                return false;

            oSection.KeyValueItem.Remove(Key);

            return true;
        }
        /// <summary>
        /// Section and key are upper-cased before lookup; keys loaded by Read keep the case written
        /// in the file and match in any case. Default is returned when either one is missing.
        /// </summary>
        public string GetValue(string Section, string Key, string Default)        //string
        {
            Section = Section.ToUpper();
            Key = Key.ToUpper();
            string sValue = string.Empty;
            Section oSection = null;

            if (!Sections.TryGetValue(Section, out oSection))
                return Default;

            if (!oSection.KeyValueItem.TryGetValue(Key, out sValue))
                return Default;

            return sValue;

        }

        /// <summary>
        /// Each numeric overload formats Default as text, calls the string GetValue and converts
        /// the result back. With the key missing and Default 10, the text "10" comes back and
        /// becomes 10. A stored value that is not a number makes Convert throw FormatException
        /// rather than return Default, and a value out of range, such as "300" for byte, throws
        /// OverflowException.
        /// </summary>
        public int GetValue(string Section, string Key, int Default)            //int
        {
            return Convert.ToInt32(GetValue(Section, Key, Default.ToString()));
        }

        public long GetValue(string Section, string Key, long Default)          //long
        {
            return Convert.ToInt64(GetValue(Section, Key, Default.ToString()));
        }

        public byte GetValue(string Section, string Key, byte Default)          //byte
        {
            return Convert.ToByte(GetValue(Section, Key, Default.ToString()));
        }

        public decimal GetValue(string Section, string Key, decimal Default)    //decimal
        {
            return Convert.ToDecimal(GetValue(Section, Key, Default.ToString()));
        }

        public double GetValue(string Section, string Key, double Default)    //double
        {
            return Convert.ToDouble(GetValue(Section, Key, Default.ToString()));
        }
 
        /// <summary>
        /// Works only on an existing section; if the section is missing, the call returns with
        /// nothing stored. The key is stored upper-cased, so Write outputs it that way. A matching
        /// entry is removed before Add so the value is replaced instead of Add throwing.
        /// </summary>
        public void SetValue(string Section, string Key, string Value)			//string
        {
            Key = Key.ToUpper();
            Section = Section.ToUpper();
            string sValue = string.Empty;
            Section oSection = null;

            if (!Sections.TryGetValue(Section, out oSection))
                return;

            if (oSection.KeyValueItem.TryGetValue(Key, out sValue))
                oSection.KeyValueItem.Remove(Key);

            oSection.KeyValueItem.Add(Key, Value);
        }

        /// <summary>
        /// Stores the value's ToString text, which the matching GetValue overload reads back
        /// through Convert.
        /// </summary>
        public void SetValue(string Section, string Key, int Value)	        //int
        {
            SetValue(Section, Key, Value.ToString());
        }

        public void SetValue(string Section, string Key, long Value)       //long
        {
            SetValue(Section, Key, Value.ToString());
        }

        public void SetValue(string Section, string Key, byte Value)       //byte
        {
            SetValue(Section, Key, Value.ToString());
        }

        public void SetValue(string Section, string Key, decimal Value)        //decimal
        {
            SetValue(Section, Key, Value.ToString());
        }

        public void SetValue(string Section, string Key, double Value)        //double
        {
            SetValue(Section, Key, Value.ToString());
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Only empties Sections; no file handle is held between calls, because Read and Write
        /// close their streams.
        /// </summary>
        public void Dispose()
        {
            Sections.Clear();
        }

        #endregion
    }
}
