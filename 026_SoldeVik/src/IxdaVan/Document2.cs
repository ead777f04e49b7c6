/*
 * Holds one document entry tagged Documents, with ID and PATH members, plus the list of its
 * DocumentDatasetLink entries, which carries no member name.
 */
using System.Collections.Generic;

namespace IxdaVan
{
    /// <summary>
    /// Represents a document (i.e. a project, map, etc).
    /// </summary>
    [ClassName("Documents")]
    internal sealed class Document2 : IRevisioned
    {
        private long _id;
        private string _path;
        private List<DocumentDatasetLink> _links;

        public Document2()
        {
            DocumentId = -1;
            // The list is created here and its setter is private, so Links is never null and
            // callers add to this one list.
            Links = new List<DocumentDatasetLink>();
        }

        [MemberName("ID")]
        public long DocumentId
        {
            get { return _id; }
            set { _id = value; }
        }

        [MemberName("PATH")]
        public string DocumentPath
        {
            get { return _path; }
            set { _path = value; }
        }

        public List<DocumentDatasetLink> Links
        {
            get { return _links; }
            private set { _links = value; }
        }
    }
}
