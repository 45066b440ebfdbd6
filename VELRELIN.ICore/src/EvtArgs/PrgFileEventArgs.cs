/*
 * Event data for a program file change, built either from a file name alone or from a ProgramFile
 * whose Name fills ProgramFileName. Neither constructor sets AllocationNo, so it stays null until
 * assigned.
 */
namespace VELRELIN.ICore.EvtArgs
{
    using System;
    using VELRELIN.ICore.Data;

    public class PrgFileEventArgs : EventArgs
    {
        private string prgFileName;
        private string allocNo;
        private ProgramFile prgFile;


        public string ProgramFileName
        {
            get
            {
                return this.prgFileName;
            }

            private set
            {
                this.prgFileName = value;
            }
        }

        public ProgramFile ChangedProgramFile
        {
            get
            {
                return this.prgFile;
            }

            private set
            {
                this.prgFile = value;
            }
        }

        public string AllocationNo
        {
            get
            {
                return this.allocNo;
            }

            set
            {
                this.allocNo = value;
            }
        }

        public PrgFileEventArgs(String prgFileName)
        {
            this.ProgramFileName = prgFileName;
            this.ChangedProgramFile = null;
        }

        /// <summary>
        /// A null prgFile throws at prgFile.Name, after ChangedProgramFile has already been set.
        /// </summary>
        public PrgFileEventArgs(ProgramFile prgFile)
        {
            this.ChangedProgramFile = prgFile;
            this.ProgramFileName = prgFile.Name;
        }

        /// <summary>
        /// Reads through the stored file, so on args built from a name alone, where
        /// ChangedProgramFile is null, this throws NullReferenceException.
        /// </summary>
        public Int32 Type
        {
            get
            {
                return this.prgFile.Type;
            }
        }
    }
}
