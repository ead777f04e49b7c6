namespace BriteTra.Common
{
    /// <summary>
    /// Interface for progress dialogs to be communicated with: a long task sets the range, moves the
    /// position, describes the current step and polls for cancelling. DotNetProgressorClass carries it
    /// to the host's progress dialog.
    /// </summary>
    public interface IProgressor
    {
        void SetRange(int min, int max);

        void SetPosition(int position);

        int GetPosition();

        void SetDescription(string description);

        /// <summary>
        /// A true result means the user cancelled, so a running task should poll this and stop.
        /// </summary>
        bool IsCancelled();
    }
}
