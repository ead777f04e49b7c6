/*
 * Holds one Links entry joining a Document2 to a Dataset2. Each id is read through the attached
 * object when present, and otherwise returns the raw stored value, which starts at -1.
 */
namespace IxdaVan
{
    /// <summary>
    /// Represents a link between a document and a dataset.
    /// </summary>
    [ClassName("Links")]
    internal sealed class DocumentDatasetLink : IRevisioned
    {
        private long _id;
        private long _documentID = -1;
        private long _datasetID = -1;
        private Document2 _document;
        private Dataset2 _dataset;

        public DocumentDatasetLink()
        {
            Id = -1;
        }

        [MemberName("ID")]
        public long Id
        {
            get { return _id; }
            set { _id = value; }
        }

        [MemberName("DOCUMENT_ID")]
        public long DocumentId
        {
            // Example: with Document attached and its DocumentId set to 12, this returns 12. The
            // setter only changes the fallback used while Document is null.
            get { if (Document == null) return _documentID; return Document.DocumentId; }
            set { _documentID = value; }
        }

        public Document2 Document
        {
            get { return _document; }
            set { _document = value; }
        }

        [MemberName("DATASET_ID")]
        public long DatasetId
        {
            get { if (Dataset == null) return _datasetID; return Dataset.Id; }
            set { _datasetID = value; }
        }

        public Dataset2 Dataset
        {
            get { return _dataset; }
            set { _dataset = value; }
        }
    }
}
