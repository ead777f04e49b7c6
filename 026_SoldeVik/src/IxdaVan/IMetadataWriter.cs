/*
 * Disposable writer that takes batches of workspace, feature dataset, dataset, document and link
 * records, and ends the batch with Commit2 or Rollback.
 */
using System;
using System.Collections.Generic;

namespace IxdaVan
{
    internal interface IMetadataWriter : IDisposable
    {
        void WriteWorkspaces(IEnumerable<Document2> workspaces);

        void WriteFeatureDatasets(IEnumerable<Workspace2> featureDatasets);

        void WriteDatasets(IEnumerable<FeatureDataset> datasets);

        void WriteDocuments(IEnumerable<Dataset2> documents);

        void WriteLinks(IEnumerable<DocumentDatasetLink> links);

        void Commit2();

        void Rollback();
    }
}
