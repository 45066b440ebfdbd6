/*
 * Keeps two independent name-keyed collections of ProgramFile objects, a main one and an editor
 * one, and raises events when files are added, removed, modified or cleared. Add, Update, Remove
 * and Rename change the main collection; AddEditor and ClearEditor change the editor one and raise
 * the same Added and Cleared events as their main counterparts. First/Next and
 * FirstEditor/NextEditor walk the collections as cursors, and because they share one counter, a
 * walk over one collection must not be interleaved with a walk over the other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using VELRELIN.ICore.EvtArgs;

namespace VELRELIN.ICore.Data
{
    public class ProgramFiles
    {
        /// <summary>
        /// Public, so callers can change it directly without any event being raised.
        /// </summary>
        public Dictionary<String, ProgramFile> programFiles;
        private Dictionary<String, ProgramFile> programFilesEditor;
        public event EventHandler<PrgFileEventArgs> ProgramFileAdded;
        public event EventHandler<PrgFileEventArgs> ProgramFileRemoved;
        public event EventHandler<EventArgs> ProgramFilesCleared;
        public event EventHandler<PrgFileEventArgs> ProgramFilesModified;
        /// <summary>
        /// Cursor shared by both walking pairs: the index of the element the next Next or
        /// NextEditor call returns.
        /// </summary>
        int counter = 0;
        
        public ProgramFiles()
        {
            programFiles = new Dictionary<string, ProgramFile>();
            programFilesEditor = new Dictionary<string, ProgramFile>();
        }

        /// <summary>
        /// A name already present keeps its stored instance; the passed object is not stored, yet
        /// ProgramFileAdded is still raised with it. Exceptions, such as from a null programFile or
        /// a null Name, reach the caller.
        /// </summary>
        public void Add(ProgramFile programFile)
        {
            try
            {
                if (!programFiles.ContainsKey(programFile.Name))
                {
                    programFiles.Add(programFile.Name, programFile);
                    if (ProgramFileAdded != null)
                    {
                        ProgramFileAdded(this, new PrgFileEventArgs(programFile));
                    }
                }
                else if (programFiles.ContainsKey(programFile.Name) && ProgramFileAdded != null)
                {
                    ProgramFileAdded(this, new PrgFileEventArgs(programFile));
                }
            }
            catch
            {
                throw;
            }
        }

        public void AddEditor(ProgramFile programFile)
        {
            try
            {
                if (!programFilesEditor.ContainsKey(programFile.Name))
                {
                    programFilesEditor.Add(programFile.Name, programFile);
                    if (ProgramFileAdded != null)
                    {
                        ProgramFileAdded(this, new PrgFileEventArgs(programFile));
                    }
                }
                else if (programFilesEditor.ContainsKey(programFile.Name) && ProgramFileAdded != null)
                {
                    ProgramFileAdded(this, new PrgFileEventArgs(programFile));
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Looks up the stored instance by programFile.OldFileName, which is Name unless an old
        /// name was set, and copies five fields onto it; the dictionary key and the stored Name
        /// stay unchanged. An unknown name does nothing and raises no event.
        /// </summary>
        public void Update(ProgramFile programFile)
        {
            try
            {
                string oldFileName = programFile.OldFileName;
                if (programFiles.ContainsKey(oldFileName))
                {
                    programFiles[oldFileName].HostPLCName = programFile.HostPLCName;
                    programFiles[oldFileName].Section = programFile.Section;
                    programFiles[oldFileName].TagFileName = programFile.TagFileName;
                    programFiles[oldFileName].XRefFileName = programFile.XRefFileName;
                    programFiles[oldFileName].CSVFileName = programFile.CSVFileName;

                    if (ProgramFilesModified != null)
                    {
                        ProgramFilesModified(this, new PrgFileEventArgs(programFiles[oldFileName]));
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Raises ProgramFileRemoved even when no file had that name, since Dictionary.Remove just
        /// returns false then. Exceptions, including one thrown by an event handler, are swallowed.
        /// </summary>
        public void Remove(String fileName)
        {
            try
            {
                programFiles.Remove(fileName);
                if (ProgramFileRemoved != null)
                {
                    ProgramFileRemoved(this, new PrgFileEventArgs(fileName));
                }
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Renames in place and then re-keys: for "Main" to "Pump", a tag file name "Main.tag"
        /// becomes "Pump.tag", keeping its extension. The instance is removed under the old key and
        /// added under the new one, raising Removed then Added; if the new name is already a key,
        /// Add keeps the existing entry and the renamed file drops out. An unknown old name does
        /// nothing, and exceptions are swallowed.
        /// </summary>
        public void Rename(String oldfileName, String newFileName)
        {
            try
            {
                ProgramFile pf = null;
                if (programFiles.TryGetValue(oldfileName, out pf))
                {
                    pf.Name = newFileName;
                    pf.TagFileName = newFileName + System.IO.Path.GetExtension(pf.TagFileName);
                    pf.XRefFileName = newFileName + System.IO.Path.GetExtension(pf.XRefFileName);
                    // Enumerates the original list while changing the copy, since changing a
                    // List<T> inside its own foreach throws InvalidOperationException. Replace
                    // changes every occurrence, so "Main_Main" becomes "Pump_Pump".
                    List<TagFile> newtflist = new List<TagFile>(pf.AssociatedTagFiles);
                    foreach (TagFile tf in pf.AssociatedTagFiles)
                    {
                        newtflist.Remove(tf);
                        tf.Name = tf.Name.Replace(oldfileName, newFileName);
                        newtflist.Add(tf);
                    }

                    pf.AssociatedTagFiles = newtflist;
                    this.Remove(oldfileName);
                    this.Add(pf);
                }
            }
            catch (Exception exc)
            {
            }
        }

        public bool AssociateTagFile(String prgFileName, TagFile tagFile)
        {
            ProgramFile pf = this.Contains(prgFileName) ? this.ProgramFile(prgFileName) : null;
            if (pf == null)
            {
                return false;
            }
            return pf.AssociateTagFile(tagFile);
        }

        /// <summary>
        /// Clear and ClearEditor raise the same ProgramFilesCleared event, so handlers cannot tell
        /// from it which collection was emptied.
        /// </summary>
        public void Clear()
        {
            programFiles.Clear();
            if (ProgramFilesCleared != null)
            {
                ProgramFilesCleared(this, new EventArgs());
            }
        }

        public void ClearEditor()
        {
            programFilesEditor.Clear();
            if (ProgramFilesCleared != null)
            {
                ProgramFilesCleared(this, new EventArgs());
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException for an unknown name; check Contains first, as
        /// AssociateTagFile does.
        /// </summary>
        public ProgramFile ProgramFile(string fileName)
        {
            return programFiles[fileName];
        }

        public bool Contains(string fileName)
        {
            return programFiles.ContainsKey(fileName);
        }

        /// <summary>
        /// Returns the first file in the dictionary's enumeration order and sets the cursor to 1;
        /// an empty collection returns null without touching the cursor.
        /// </summary>
        public ProgramFile First
        {
            get
            {
                foreach (KeyValuePair<string, ProgramFile> k in programFiles)
                {
                    counter = 1;
                    return k.Value;
                }
                return null;
            }
        }

        /// <summary>
        /// Re-enumerates from the start on each call, returns the element at the cursor index, then
        /// advances the cursor. With three files: First gives file 0 (cursor 1), Next gives file 1
        /// (cursor 2), then file 2 (cursor 3), then null because the cursor equals Count. On a new
        /// instance the cursor is 0, so Next returns file 0.
        /// </summary>
        public ProgramFile Next
        {
            get
            {
                ProgramFile ret = null;
                if (counter == programFiles.Count)
                {
                    return null;
                }
                int i = 0;
                foreach (KeyValuePair<string, ProgramFile> k in programFiles)
                {
                    if (i > counter)
                    {
                        break;
                    }
                    ret = k.Value;
                    i++;
                }
                if (counter <= programFiles.Count)
                {
                    counter++;
                }
                return ret;
            }
        }

        public ProgramFile FirstEditor
        {
            get
            {
                foreach (KeyValuePair<string, ProgramFile> k in programFilesEditor)
                {
                    counter = 1;
                    return k.Value;
                }
                return null;
            }
        }

        /// <summary>
        /// Same walk as Next over the editor collection, using the shared cursor.
        /// </summary>
        public ProgramFile NextEditor
        {
            get
            {
                ProgramFile ret = null;
                if (counter == programFilesEditor.Count)
                {
                    return null;
                }
                int i = 0;
                foreach (KeyValuePair<string, ProgramFile> k in programFilesEditor)
                {
                    if (i > counter)
                    {
                        break;
                    }
                    ret = k.Value;
                    i++;
                }
                if (counter <= programFilesEditor.Count)
                {
                    counter++;
                }
                return ret;
            }
        }
    }
}
