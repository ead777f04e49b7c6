using System;
using SoldeVik.Common.Converters;

namespace BriteTra.Executors
{
    public sealed class RenamingResultInfo
    {

        private RenamingResultInfo() { }

        /// <summary>
        /// Gets a renaming dataset.
        /// </summary>
        public RenamingDataset RenamingDataset
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a result of renaming operation.
        /// </summary>
        public RenamingResult RenamingResult
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a previous dataset name.
        /// </summary>
        public string PreviousName
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a new dataset name.
        /// </summary>
        public string NewName
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets an error message or <c>null</c> if renaming operation was successful.
        /// </summary>
        public string ErrorMessage
        {
            get;
            private set;
        }

        /// <summary>
        /// Generates a RenamingResultInfo indicating successful dataset renaming.
        /// </summary>
        /// <param name="renamingDataset">A dataset that has been renamed.</param>
        /// <param name="previousName">Previous name of the dataset before renaming.</param>
        /// <returns>An instance of <see cref="RenamingResultInfo"/> structure.</returns>
        public static RenamingResultInfo CreateSuccessfulResultInfo(RenamingDataset renamingDataset, string previousName)
        {
            if (renamingDataset == null)
                throw new ArgumentNullException("renamingDataset");
            if (previousName == null)
                throw new ArgumentNullException("previousName");
            if (string.IsNullOrEmpty(previousName))
                throw new ArgumentException("previousName parameter should contain a valid dataset name.", "previousName");

            return new RenamingResultInfo
            {
                RenamingDataset = renamingDataset,
                RenamingResult = RenamingResult.Success,
                PreviousName = previousName,
                NewName = renamingDataset.Name.NewName
            };
        }

        /// <summary>
        /// Generates a RenamingResultInfo indicating unsuccessful dataset renaming.
        /// </summary>
        /// <remarks>
        /// <para>Unsuccessful renaming could be when the specified dataset for example doesn't exist in a workspace.</para>
        /// </remarks>
        /// <param name="renamingDataset">A dataset which name has not been found in a workspace.</param>
        /// <param name="errorMessage">An error message that tells about reason of failure of renaming a specified dataset.</param>
        /// <returns>An instance of <see cref="RenamingResultInfo"/> structure.</returns>
        public static RenamingResultInfo CreateFailedResultInfo(RenamingDataset renamingDataset, string errorMessage)
        {
            if (renamingDataset == null)
                throw new ArgumentNullException("renamingDataset");
            return new RenamingResultInfo
            {
                RenamingDataset = renamingDataset,
                RenamingResult = RenamingResult.Error,
                PreviousName = renamingDataset.Name.CurrentName,
                NewName = renamingDataset.Name.NewName,
                ErrorMessage = errorMessage,
            };
        }


        public RenamingResultInfo Undo(TrackCancelHelper tracker)
        {
            if (this.RenamingResult != RenamingResult.Success)
                throw new InvalidOperationException("Cannot undo failed operation");

            this.RenamingDataset.Name.NewName = this.PreviousName;
            this.RenamingDataset.RenameSource(false, tracker);
            return RenamingDataset.ApplyRenaming(tracker);
        }
    }
}
