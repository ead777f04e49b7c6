/*
 * Static helpers that place a list of renaming datasets into a new RenamingGroupCollection and run
 * one step on it: applying a mask, renaming the sources, or renaming with a list of results. Each
 * call builds a fresh collection from the list passed in, so no grouping state carries over
 * between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeVik.Common.Converters;

namespace IxdaVan
{
    /// <summary>
    /// Provides utilities to simplify working with renaming operation.
    /// </summary>
    internal class RenamingHelper
    {

        /// <summary>
        /// Applies a specified mask to passed renaming datasets.
        /// </summary>
        /// <param name="renamingData">A collection of renaming datasets to which the mask should be applied.</param>
        /// <param name="renamingSettings">The mask to apply.</param>
        public static void ApplyMask(List<global::BriteTra.Executors.RenamingDataset> renamingData, global::BriteTra.Executors.MaskSettings renamingSettings)
        {
            var grouper = new RenamingGroupCollection();
            grouper.AddRange(renamingData);

            grouper.ApplyMask(renamingSettings, false);
        }

        /// <summary>
        /// Renames every dataset group by group. The tracker may be left null, and it is passed
        /// unchanged to each RenameSource call.
        /// </summary>
        public static void ApplyRenaming(List<global::BriteTra.Executors.RenamingDataset> renamingData, TrackCancelHelper tracker = null)
        {
            var grouper = new RenamingGroupCollection();
            grouper.AddRange(renamingData);

            foreach (var group in grouper.Groups)
                foreach (var item in group.Datasets)
                {
                    // The false argument is the same one ApplyMask and RenamingResultInfo.Undo
                    // pass for their own steps.
                    item.RenameSource(false, tracker);
                    global::BriteTra.Executors.RenamingDataset source;
                    // The validation state, duplicate flag and new name are copied onto the first
                    // input entry that Equals the grouped item, so the caller's list shows the
                    // outcome. Input entries with no match are left unchanged. The search is
                    // linear, so the loop as a whole grows with the square of the list size.
                    source = renamingData.FirstOrDefault(ds => ds.Equals(item));
                    if (source != null)
                    {
                        source.NameValidationState = item.NameValidationState;
                        source.IsDuplicate = item.IsDuplicate;
                        source.Name.NewName = item.Name.NewName;
                    }
                }
        }

        /// <summary>
        /// Unlike ApplyRenaming, the collection does the renaming itself and returns its own
        /// per-dataset results, which are passed straight back.
        /// </summary>
        public static List<global::BriteTra.Executors.RenamingResultInfo> ApplyRenamesWithResults(List<global::BriteTra.Executors.RenamingDataset> renamingData, TrackCancelHelper tracker)
        {
            var grouper = new RenamingGroupCollection();
            grouper.AddRange(renamingData);
            return grouper.ApplyRenaming(tracker);
        }
    }

}
