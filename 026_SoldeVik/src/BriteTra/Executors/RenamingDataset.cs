/*
 * Wraps one ArcGIS dataset as an entry in a batch rename, holding its current and proposed names.
 * It checks the proposed name against its batch (DatasetGroup), flags clashes with other entries
 * and performs the rename. RefreshState sets the validation state and the duplicate flag; when
 * fixing is allowed it also refreshes every other entry in the same batch. ApplyRename refreshes
 * first, then checks the entry can be renamed and its state, and only then calls RenameDataset,
 * which renames the dataset, reconnects any data layer and reloads the current name. A nested
 * DatasetName subclass, picked from the workspace kind, decides how names are compared and how the
 * current name is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Logging;
using IxdaVan;
using BriteTra.Resources;

namespace BriteTra.Executors
{
    /// <summary>
    /// Helper class for renaming datasets.
    /// </summary>
    public class RenamingDataset : IEquatable<RenamingDataset>
    {
        private NameValidationState _nameValidationState;
        private bool _isDuplicate;

        /// <summary>
        /// Raised after every assignment to NameValidationState or IsDuplicate, even when the new
        /// value equals the old one.
        /// </summary>
        internal EventHandler ValidationStateChanged;

        public RenamingDataset(IDataset dataset)
        {
            // A workspace returns before anything is set, so Dataset, Name and Category stay null
            // and IsChecked stays false.
            if (dataset is IWorkspace)
            {
                return;
            }

            Dataset = dataset;
            // Built even for a null dataset, giving a shapefile-style name with an empty current
            // name.
            Name = DatasetName.Create(dataset);

            if (dataset != null)
            {
                Category = dataset.Category;
                IsChecked = Dataset.CanRename();
            }

            // No Batch is set yet, so this yields state Empty and IsDuplicate false, and with
            // fixing off no other entries are touched.
            RefreshState(false);
        }

        public RenamingDataset(IDataset dataset, object dataLayer, bool canRename = true)
            : this(dataset)
        {
            LayerInfo = dataLayer;

            // Only ever clears the check; passing true keeps what the base constructor chose.
            if (!canRename)
            {
                IsChecked = false;
            }
        }

        /// <summary>
        /// Gets or sets a dataset.
        /// </summary>
        /// <value>
        /// A dataset.
        /// </value>
        public IDataset Dataset { get; private set; }

        /// <summary>
        /// Gets or sets layer info for dataset.
        /// </summary>
        /// <value>
        /// Layer info for dataset.
        /// </value>
        internal object LayerInfo { get; private set; }

        protected internal string Category { get; protected set; }

        /// <summary>
        /// Gets or sets list index.
        /// </summary>
        /// <value>
        /// List index.
        /// </value>
        internal int Position { get; set; }

        internal DatasetGroup Batch { get; set; }

        /// <summary>
        /// Used for hashing. A raster band is keyed by its raster dataset's complete name plus its
        /// name; others by workspace key, dataset type and name, e.g. workspace key "W", name
        /// "Roads" gives "W\&lt;type&gt;\Roads". The key includes CurrentName, so it changes after
        /// a rename.
        /// </summary>
        internal string UniqueKey
        {
            get
            {
                string workspaceKey = Batch != null ? Batch.WorkspaceKey : string.Empty;

                var rasterBand = Dataset as IRasterBand;
                if (rasterBand != null)
                {
                    return rasterBand.RasterDataset.CompleteName + @"\" + Name.CurrentName;
                }

                return workspaceKey + @"\" + Dataset.Type + @"\" + Name.CurrentName;
            }
        }

        public bool HasLayerInfo
        {
            get { return LayerInfo != null; }
        }

        public DatasetName Name { get; private set; }

        /// <summary>
        /// True only when the dataset reports it can be renamed and the entry is checked.
        /// </summary>
        public virtual bool CanRename
        {
            get
            {
                if (Dataset == null)
                {
                    return false;
                }

                return Dataset.CanRename() && IsChecked;
            }
        }

        public NameValidationState NameValidationState
        {
            get { return _nameValidationState; }
            set
            {
                _nameValidationState = value;
                OnValidationStateChanged(EventArgs.Empty);
            }
        }

        public bool IsDuplicate
        {
            get { return _isDuplicate; }
            set
            {
                _isDuplicate = value;
                OnValidationStateChanged(EventArgs.Empty);
            }
        }

        internal bool IsChecked { get; set; }

        protected void OnValidationStateChanged(EventArgs e)
        {
            var handler = ValidationStateChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Computes this entry's state first, because that step may replace NewName with a fixed
        /// name the other entries must then see. The other entries are refreshed with fixing off,
        /// so the cascade goes one level deep, and cancellation is checked before each of them.
        /// </summary>
        internal void RefreshState(bool allowFixing = true, TrackCancelHelper trackCancel = null)
        {
            NameValidationState = UpdateNameValidationState(allowFixing);
            if (allowFixing && Batch != null)
            {
                // The filter keeps every batch entry that is not equal to this one.
                IEnumerable<RenamingDataset> affectedDatasets = Batch.Datasets
                    .Where(IsNameValidationStateChanged);

                foreach (var dataset in affectedDatasets)
                {
                    if (trackCancel != null)
                    {
                        trackCancel.VerifyCancellation<OperationCanceledException>();
                    }

                    dataset.RefreshState(false, trackCancel);
                }
            }

            IsDuplicate = IsDuplicateName();
        }

        /// <summary>
        /// Both overloads ignore the other dataset argument and compare only the two strings under
        /// this entry's name rules.
        /// </summary>
        internal bool NameMatches(IDataset otherDataset, string expr1, string expr2)
        {
            return Name.NamesMatch(expr1, expr2);
        }

        internal bool NameMatches(IDatasetName otherDatasetName, string expr1, string expr2)
        {
            return Name.NamesMatch(expr1, expr2);
        }

        /// <summary>
        /// Returns Empty without a batch or a new name. For a file geodatabase, "Parcel" to
        /// "ParceL" matches case-insensitively but differs case-sensitively, so it yields TheSame.
        /// A new name identical to the current one passes both tests and ends as Valid.
        /// </summary>
        private NameValidationState UpdateNameValidationState(bool allowFixing)
        {
            if (Batch == null || string.IsNullOrEmpty(Name.NewName))
            {
                return NameValidationState.Empty;
            }

            // The same name with case-changes only? Like Parcel => ParceL.
            if (Name.NamesMatch(Name.NewName, Name.CurrentName))
            {
                if (!string.Equals(Name.NewName, Name.CurrentName, StringComparison.InvariantCulture))
                {
                    return NameValidationState.TheSame;
                }
            }

            // If it's valid dataset name, no matter it exists or not.
            string fixedName;
            // When the batch rejects the name, NewName becomes the batch's fixed name and
            // RefreshState runs again, re-entering this method with that name. The nested call's
            // state is then overwritten by this method's own return value.
            if (!Batch.IsValid(Name.NewName, out fixedName))
            {
                Name.NewName = fixedName;
                RefreshState(allowFixing);

                if (Name.NamesMatch(Name.NewName, Name.CurrentName) &&
                    !string.Equals(Name.NewName, Name.CurrentName, StringComparison.InvariantCulture))
                {
                    return NameValidationState.TheSame;
                }
            }

            return NameValidationState.Valid;
        }

        private bool IsDuplicateName()
        {
            IRasterBand currentRasterBand, renamingRasterBand;

            if (Batch == null)
            {
                return false;
            }

            // A name that differs under this entry's rules counts as a duplicate as soon as the
            // batch's CanRename check on this entry returns true, before any other entry is looked
            // at.
            if (!Name.NamesMatch(Name.CurrentName, Name.NewName) && Batch.CanRename(this))
            {
                return true;
            }

            foreach (RenamingDataset renamingDataset in Batch.Datasets)
            {
                // Only entries of the same dataset type can clash.
                if (Equals(renamingDataset) || Dataset.Type != renamingDataset.Dataset.Type)
                {
                    continue;
                }

                currentRasterBand = Dataset as IRasterBand;
                renamingRasterBand = renamingDataset.Dataset as IRasterBand;

                // Bands clash only with bands of the same raster dataset.
                if (currentRasterBand != null && renamingRasterBand != null &&
                    !string.Equals(currentRasterBand.RasterDataset.CompleteName,
                             renamingRasterBand.RasterDataset.CompleteName))
                {
                    continue;
                }

                // A checked entry may take its new name, so that is what is compared. An unchecked
                // one keeps its current name. For example, an unchecked "Roads" and another entry
                // renaming to "roads" in a case-insensitive workspace makes that entry a
                // duplicate.
                if (renamingDataset.IsChecked)
                {
                    // If the new name is in the conflict.
                    if (NameMatches(Dataset, renamingDataset.Name.NewName, Name.NewName))
                    {
                        return true;
                    }
                }
                else
                {
                    // If the current name is in the conflict.
                    if (NameMatches(Dataset, renamingDataset.Name.CurrentName, Name.NewName))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Reports progress and checks cancellation before refreshing with fixing on, so a fixed
        /// name is in place before the checks that follow. Cancellation is rethrown to the caller;
        /// any other exception is logged and turned into a failed result.
        /// </summary>
        internal RenamingResultInfo ApplyRename(TrackCancelHelper trackCancel)
        {
            try
            {
                if (trackCancel != null)
                {
                    trackCancel.Message = string.Format(Resource.MultiRenaming_ProgressMessage, Name.CurrentName,
                        Name.NewName);
                    trackCancel.VerifyCancellation<OperationCanceledException>();

                    trackCancel.Step();
                }
                RefreshState(true, trackCancel);

                if (!CanRename)
                {
                    return RenamingResultInfo.CreateFailedResultInfo(this, Resource.MultiRenamingForm_CannotRenameToolTip);
                }

                // Any state not listed here, such as Valid, goes on to the rename.
                switch (NameValidationState)
                {
                    case NameValidationState.Invalid:
                    case NameValidationState.Empty:
                        return RenamingResultInfo.CreateFailedResultInfo(this, Resource.MultiRenamingForm_IncorrectNameToolTip);
                    case NameValidationState.TheSame:
                        return RenamingResultInfo.CreateFailedResultInfo(this, Resource.MultiRenamingForm_TheSameNameToolTip);
                }

                return RenameDataset();
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception exc)
            {
                Logger.Error(exc, Resource.MultiRenamingForm_ExecuteRenameFailed, Name.CurrentName);
                return RenamingResultInfo.CreateFailedResultInfo(this, exc.Message);
            }
        }

        /// <summary>
        /// Compares case-sensitively, so a case-only change is still sent to Rename, while an
        /// identical name skips it and still reports success. The old name is passed to the success
        /// result. A null dataset gives a failed result with no message.
        /// </summary>
        protected virtual RenamingResultInfo RenameDataset()
        {
            if (Dataset != null)
            {
                string currentName = Name.CurrentName;
                if (!string.Equals(currentName, Name.NewName, StringComparison.InvariantCulture))
                {
                    Dataset.Rename(Name.NewName);

                    // A data layer is pointed at the dataset's new full name and reconnected, so
                    // it keeps working after the rename.
                    if (HasLayerInfo && LayerInfo is IDataLayer)
                    {
                        ((IDataLayer)LayerInfo).DataSourceName = Dataset.FullName;
                        ((IDataLayer)LayerInfo).Connect(Dataset.FullName);
                    }

                    // Reloaded from the renamed dataset so that CurrentName, and the name rules
                    // built from it, follow the new name.
                    Name.LoadCurrentName(Dataset);
                }

                return RenamingResultInfo.CreateSuccessfulResultInfo(this, currentName);
            }

            return RenamingResultInfo.CreateFailedResultInfo(this, null);
        }

        public bool Equals(RenamingDataset other)
        {
            if (other == null)
            {
                return false;
            }

            // Equality is decided by DatasetUtils on the datasets, while hashing uses UniqueKey.
            return DatasetUtils.Equals(Dataset, other.Dataset);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as RenamingDataset);
        }

        public override int GetHashCode()
        {
            return UniqueKey.GetHashCode();
        }

        private bool IsNameValidationStateChanged(RenamingDataset dataset)
        {
            return !dataset.Equals(this);
        }

        /// <summary>
        /// Holds the current and proposed name for one entry. NewName starts empty, and subclasses
        /// set the matching rules and how the current name is read.
        /// </summary>
        public abstract class DatasetName
        {
            private string _currentName;
            private string _newName;

            protected DatasetName()
            {
                NewName = string.Empty;
            }

            public abstract string NameForCheckingExisting { get; }

            public string CurrentName
            {
                get { return _currentName; }
                protected set { _currentName = value; }
            }

            public string NewName
            {
                get { return _newName; }
                set
                {
                    _newName = value;
                }
            }

            /// <summary>
            /// The shapefile workspace check comes before the raster check, so a raster in a
            /// shapefile workspace gets shapefile rules. SDE comes next, and any other workspace
            /// gets local database rules.
            /// </summary>
            public static DatasetName Create(IDataset dataset)
            {
                DatasetName newDatasetName;

                if (dataset == null)
                {
                    newDatasetName = new ShapefileDatasetName();
                }
                else if (dataset.Workspace.IsShapefileWorkspace())
                {
                    newDatasetName = new ShapefileDatasetName();
                }
                else if (dataset is IRasterDataset)
                {
                    newDatasetName = new RasterDatasetName();
                }
                else if (dataset.Workspace.IsSdeWorkspace())
                {
                    newDatasetName = new SdeDatasetName();
                }
                else
                {
                    newDatasetName = new LocalDbDatasetName();
                }

                newDatasetName.LoadCurrentName(dataset);
                return newDatasetName;
            }

            internal abstract bool NamesMatch(string expr1, string expr2);

            internal abstract void LoadCurrentName(IDataset dataset);
        }

        /// <summary>
        /// Shapefile names match case-sensitively, so a case-only change is never reported as
        /// TheSame.
        /// </summary>
        protected internal class ShapefileDatasetName : DatasetName
        {
            public override string NameForCheckingExisting { get { return NewName; } }

            internal override bool NamesMatch(string expr1, string expr2)
            {
                return String.Equals(expr1, expr2, StringComparison.InvariantCulture);
            }

            internal override void LoadCurrentName(IDataset dataset)
            {
                CurrentName = dataset != null ? dataset.Name : string.Empty;
            }
        }

        protected internal class LocalDbDatasetName : DatasetName
        {
            public override string NameForCheckingExisting { get { return NewName; } }

            internal override bool NamesMatch(string expr1, string expr2)
            {
                return String.Equals(expr1, expr2, StringComparison.InvariantCultureIgnoreCase);
            }

            internal override void LoadCurrentName(IDataset dataset)
            {
                CurrentName = dataset != null ? dataset.Name : string.Empty;
            }
        }

        /// <summary>
        /// Keeps the qualified name with the unqualified part replaced by a "{0}" slot, so
        /// NameForCheckingExisting can drop NewName into it. For example, qualified "OWNER.Roads"
        /// with current "Roads" becomes "OWNER.{0}", and new "Streets" gives "OWNER.Streets".
        /// </summary>
        protected internal class SdeDatasetName : DatasetName
        {
            private string _nameForCheckingExisting;

            public override string NameForCheckingExisting
            {
                get { return string.Format(_nameForCheckingExisting, NewName); }
            }

            internal override bool NamesMatch(string expr1, string expr2)
            {
                return String.Equals(expr1, expr2, StringComparison.InvariantCultureIgnoreCase);
            }

            internal override void LoadCurrentName(IDataset dataset)
            {
                if (dataset != null)
                {
                    IWorkspace workspace = dataset.Workspace;
                    CurrentName = DatasetUtils.GetUnqualifiedDatasetName(workspace, dataset.Name);
                    _nameForCheckingExisting = ReplaceCurrentName(DatasetUtils.GetQualifiedDatasetName(workspace, dataset.Name), CurrentName, "{0}");
                }
                else
                {
                    CurrentName = string.Empty;
                    _nameForCheckingExisting = "{0}";
                }
            }

            private static string ReplaceCurrentName(string expr, string currentName, string newExpr)
            {
                // Replaces the last case-insensitive match, so "ROADS.Roads" becomes "ROADS.{0}".
                // The qualified name must contain the current name; an index of -1 makes Remove
                // throw.
                var index = expr.LastIndexOf(currentName, StringComparison.InvariantCultureIgnoreCase);
                return expr.Remove(index, currentName.Length).Insert(index, newExpr);
            }
        }

        /// <summary>
        /// The file extension is kept apart, so names are compared without it and it is added back
        /// only for the existence check. For example, "dem.tif" gives CurrentName "dem", and
        /// NewName "elev" is checked as "elev.tif".
        /// </summary>
        protected internal class RasterDatasetName : DatasetName
        {
            private string _extension;

            public override string NameForCheckingExisting { get { return NewName + _extension; } }

            internal override bool NamesMatch(string expr1, string expr2)
            {
                return String.Equals(expr1, expr2, StringComparison.InvariantCultureIgnoreCase);
            }

            internal override void LoadCurrentName(IDataset dataset)
            {
                if (dataset != null)
                {
                    _extension = System.IO.Path.GetExtension(dataset.Name);
                    CurrentName = System.IO.Path.GetFileNameWithoutExtension(dataset.Name);
                }
                else
                {
                    CurrentName = string.Empty;
                    _extension = string.Empty;
                }
            }
        }
    }
}
