using System.Collections.Generic;

namespace VELRELIN.Commands
{
    /// <summary>
    /// Cut is copy followed by delete over the same selection; the order matters, since deleting
    /// first would leave empty text on the clipboard.
    /// </summary>
    class CutCommand : Common.Interfaces.ICommand
    {
        #region Private variables

        private SortedDictionary<string, Copy> selectedCells;

        #endregion

        #region Public Methods
        /// <summary>
        /// Returns false and deletes nothing when the copy fails; otherwise true whatever the
        /// delete result is.
        /// </summary>
        public bool Execute()
        {
            ////Copy Command
            CopyCommand cCommand = new CopyCommand();
            cCommand.State = selectedCells;
            if (!cCommand.Execute())
                return false;

            //// Delete Command
            DeleteCommand delCmd = new DeleteCommand();
            delCmd.State = selectedCells;
            delCmd.Execute();

            return true;
        }

        #endregion

        public object State
        {
            get
            {
                return selectedCells;
            }
            set
            {
                selectedCells = value as SortedDictionary<string, Copy>;
            }
        }
    }
}
