/*
 * Renames a geodatabase dataset through its catalog edit object when that object allows renaming,
 * and otherwise through the dataset itself. Both constructors reject a null edit object and then
 * mark the item checked only when one of the two can rename. A rename records the current name,
 * renames, refreshes the name holder and returns a success result carrying the old name.
 */
using System;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using BriteTra.Executors;
using BriteTra.Utils;

namespace IxdaVan
{
    internal class DatasetRenamer : RenamingDataset
    {
        private IGxObjectEdit _featureDataset;

        /// <summary>
        /// Instantiates the <see cref="DatasetRenamer"/> class from an IGxObjectEdit and an IDataset.
        /// </summary>
        internal DatasetRenamer(IGxObjectEdit gxObjectEdit, IDataset dataset) : base(dataset)
        {
            if(gxObjectEdit == null)
            {
                throw new ArgumentNullException("gxObjectEdit");
            }
            GxObjectEdit = gxObjectEdit;
            
            // Must run after GxObjectEdit is assigned, because InitSelected reads it.
            InitSelected();
        }

        /// <summary>
        /// Instantiates the <see cref="DatasetRenamer"/> class from an IGxObjectEdit, an IDataset and an IDataLayer.
        /// </summary>
        internal DatasetRenamer(IGxObjectEdit gxObjectEdit, IDataset dataset, IDataLayer sourceLayer) : base(dataset, sourceLayer, true)
        {
            if (gxObjectEdit == null)
            {
                throw new ArgumentNullException("gxObjectEdit");
            }
            GxObjectEdit = gxObjectEdit;
            InitSelected();
        }

        internal IGxObjectEdit GxObjectEdit
        {
            get
            {
                return _featureDataset;
            }
            private set
            {
                _featureDataset = value;
            }
        }

        public override bool CanRename
        {
            get
            {
                // Either route suffices; RenameDataset tries them in the same order.
                return GxObjectEdit.CanRename() || Dataset.CanRename();
            }
        }
        protected override RenamingResultInfo RenameDataset()
        {
            // Captured before renaming, since the success result needs the name as it was.
            string oldName = Name.CurrentName;
            if(GxObjectEdit.CanRename())
            {
                GxObjectEdit.Rename(Name.NewName);
            }
            else
            {
                Dataset.Rename(Name.NewName);
            }
            // Runs after either branch, so the name holder sees the renamed dataset.
            Name.RefreshDataset(Dataset);

            return RenamingResultInfo.CreateSuccessfulResultInfo(this, oldName);
        }

        private void InitSelected()
        {
            IsChecked = GxObjectEdit.CanRename() || Dataset.CanRename();
        }
    }
}
