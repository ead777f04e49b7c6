/*
 * Disposable reader of stored metadata records. Workspaces, feature datasets, datasets and
 * documents each have a full list, a by-id lookup and a by-name lookup. Links are instead found by
 * id or by a document and dataset id pair, or listed per document or per dataset.
 */
using System;
using System.Collections.Generic;

namespace IxdaVan
{
    internal interface IMetadataReader : IDisposable
    {
        IEnumerable<Document2> GetWorkspaces();

        Document2 GetWorkspaceById(long id);

        Document2 GetWorkspaceByName(string name);

        IEnumerable<Workspace2> GetFeatureDatasets();

        Workspace2 GetFeatureDatasetById(long id);

        Workspace2 GetFeatureDatasetByName(string name);

        IEnumerable<FeatureDataset> GetDatasets();

        FeatureDataset GetDatasetById(long id);

        FeatureDataset GetDatasetByName(string name);

        IEnumerable<DocumentDatasetLink> GetLinks();

        DocumentDatasetLink GetLinkById(long id);

        DocumentDatasetLink GetLink(long documentId, long datasetId);

        IEnumerable<DocumentDatasetLink> GetLinksByDocumentId(long documentId);

        IEnumerable<DocumentDatasetLink> GetLinksByDatasetId(long datasetId);

        IEnumerable<Dataset2> GetDocuments();

        Dataset2 GetDocumentById(long id);

        Dataset2 GetDocumentByName(string name);
    }
}
