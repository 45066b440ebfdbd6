using System.Data.Common;

namespace Common.Interfaces
{
    /// <summary>
    /// State is untyped, so callers must cast it back to the type they stored.
    /// </summary>
    public interface ICommand
    {
        /// <summary>
        /// Execute the command.
        /// </summary>
        /// <returns>true / false</returns>
        bool Execute();

        /// <summary>
        /// Gets and sets the command state.
        /// </summary>
        object State { get; set; }
    }
}
