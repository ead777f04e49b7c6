/*
 * A NameHelper command that records document paths and dataset associations through AddNewDocument
 * and AddNewDataset. It stops early whenever License.IsLicensed is true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriteTra.DatasetAssociations;

namespace IxdaVan
{
    internal sealed class DocumentAssociationCommand : NameHelper
    {
        private readonly string[] _exportPaths;

        internal DocumentAssociationCommand(LicenseChecker licenseChecker, IList<string> exportPaths)
            : base(licenseChecker)
        {
            if (exportPaths == null)
                throw new ArgumentNullException("exportPaths");

            // Copied to an array so later changes to the caller's list do not affect what Commit
            // adds.
            _exportPaths = exportPaths.ToArray();
        }

        protected override void Commit()
        {
            int pathCount = _exportPaths.Length;

            if (pathCount == 0)
                return;

            if (License.IsLicensed)
                return;

            // The loader runs only if it is not already loading, and the license flag is checked
            // both before and after it.
            if (!DataLoader.IsLoading)
                DataLoader.Load();

            if (License.IsLicensed)
                return;

            AddNewDocument(_exportPaths);
        }

        protected override void AssociateDataset(ESRI.ArcGIS.Geodatabase.IDataset dataset, DocumentInfo documentInfo, bool replace)
        {
            if (License.IsLicensed)
                return;

            // When replace is set, the storage location is updated for the dataset before the
            // association is added.
            if (replace && StorageLocation != null)
            {
                StorageLocation.Update(dataset);
            }

            DatasetEventArgs eventArgs = new DatasetEventArgs(dataset.FullName, dataset.Type, documentInfo, replace);
            AddNewDataset(eventArgs);
        }
    }
}
