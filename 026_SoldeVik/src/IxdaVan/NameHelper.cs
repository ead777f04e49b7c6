/*
 * Turns GIS documents into dataset records. It opens map, globe and scene documents, lists the
 * datasets each one uses, gives every dataset, feature dataset and workspace a stable key, and
 * caches those records before writing them to a dataset database. NameHelper builds three
 * DocumentHandler instances. A path goes to a handler whose CanOpen accepts it, and that handler's
 * DatasetItems yields each dataset with a validity flag. NameKeyBuilder turns an ArcObjects name
 * into an MD5-based key. DatasetCache uses those keys to de-duplicate workspace, feature dataset,
 * dataset and link records per document, then saves them all in one transaction. Derived classes
 * must implement Initialize, which Begin runs after the license check, and AssociateDataset.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using Type = System.Type;
using ESRI.ArcGIS.ArcGlobe;
using ESRI.ArcGIS.ArcScene;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;
using BriteTra.DatasetAssociations;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Logging;
using Marshal = System.Runtime.InteropServices.Marshal;

namespace IxdaVan
{
    /// <summary>
    /// Abstract base that owns the document handlers and the dataset database. Derived classes
    /// supply Initialize and AssociateDataset and raise Changed through OnChanged.
    /// </summary>
    internal abstract class NameHelper : IDisposable
    {
        #region Private Fields

        /// <summary>
        /// Built from the handlers' extension constants and compared without regard to case, so
        /// ".MXD" and ".mxd" both match. Entries include the leading dot, so "mxd" alone does not
        /// match.
        /// </summary>
        private static readonly HashSet<string> supportedExtensions =
            new HashSet<string>(StringComparer.OrdinalIgnoreCase)
            {
                MapDocumentHandler.MapDocumentExtension,
                MapDocumentHandler.MapTemplateExtension,
                MapDocumentHandler.LayerExtension,
                MapDocumentHandler.PublishedMapExtension,
                GlobeDocumentHandler.GlobeDocumentExtension,
                SceneDocumentHandler.SceneDocumentExtension,
                SceneDocumentHandler.SceneTemplateExtension
            };

        private LicenseChecker host;
        /// <summary>
        /// Created in the constructor. DatasetCache instances read from and write to this database.
        /// </summary>
        private DatasetDatabase registry;
        /// <summary>
        /// Holds one map, one globe and one scene handler, in that order. Dispose releases them and
        /// sets the array to null.
        /// </summary>
        private DocumentHandler[] handlers;
        private DatasetCache datasets;

        #endregion

        #region Events

        /// <summary>
        /// Raised only through OnChanged, which derived classes call with the dataset details.
        /// </summary>
        internal event EventHandler<DatasetEventArgs> Changed;

        #endregion

        #region Constructors

        /// <summary>
        /// Stores the license checker and creates the registry and the three handlers. No license
        /// check runs here; Begin runs it.
        /// </summary>
        protected NameHelper(LicenseChecker checker)
        {
            this.Host = checker;
            this.Registry = new DatasetDatabase();
            this.Handlers = new DocumentHandler[]
            {
                new MapDocumentHandler(),
                new GlobeDocumentHandler(),
                new SceneDocumentHandler()
            };
        }

        #endregion

        #region Destructor

        /// <summary>
        /// The finalizer also calls Dispose(false), and this class's Dispose disposes the handlers
        /// whatever the flag is. Handlers not disposed explicitly are therefore released during
        /// finalization.
        /// </summary>
        ~NameHelper()
        {
            this.Dispose(false);
        }

        #endregion

        #region Protected Properties

        protected LicenseChecker Host
        {
            get { return this.host; }
            private set { this.host = value; }
        }

        protected DatasetDatabase Registry
        {
            get { return this.registry; }
            private set { this.registry = value; }
        }

        protected DocumentHandler[] Handlers
        {
            get { return this.handlers; }
            private set { this.handlers = value; }
        }

        protected DatasetCache Datasets
        {
            get { return this.datasets; }
            private set { this.datasets = value; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The order matters: the host's license check runs before the derived Initialize, so
        /// initialization never starts unless RunLicenseCheck returns normally.
        /// </summary>
        internal void Begin()
        {
            this.Host.RunLicenseCheck();
            this.Initialize();
        }

        /// <summary>
        /// A null extension returns false, so callers can pass the result of Path.GetExtension
        /// without checking it first.
        /// </summary>
        internal static bool IsSupportedExtension(string extension)
        {
            if (extension == null)
                return false;

            return supportedExtensions.Contains(extension);
        }

        /// <summary>
        /// Throws on null; otherwise it hands the name to NameKeyBuilder.KeyOfName, which may
        /// return an empty string for name types it does not handle.
        /// </summary>
        internal static string GetNameKey(IName name)
        {
            if (name == null)
                throw new ArgumentNullException(StringLookup.Decrypt("", 58096));

            return NameKeyBuilder.KeyOfName(name);
        }

        /// <summary>
        /// Same as GetNameKey but keys by the dataset's FullName. DatasetCache uses it for
        /// datasets, feature datasets and workspaces.
        /// </summary>
        internal static string GetDatasetKey(IDataset dataset)
        {
            if (dataset == null)
                throw new ArgumentNullException(StringLookup.Decrypt("", 60082));

            return NameKeyBuilder.KeyOfDataset(dataset);
        }

        #endregion

        #region Protected Methods

        protected abstract void AssociateDataset(IDataset dataset, DocumentInfo info, bool isValid);

        protected abstract void Initialize();

        protected virtual void OnChanged(DatasetEventArgs e)
        {
            // Copying the delegate to a local first means a handler that unsubscribes on another
            // thread between the null check and the call cannot cause a null invocation.
            EventHandler<DatasetEventArgs> handler = this.Changed;
            if (handler != null)
                handler(this, e);
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes each handler and clears its slot, then drops the array. On a second call
        /// Handlers is already null and the method returns at once, so repeated Dispose calls are
        /// harmless.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (this.Handlers == null)
                return;

            for (int i = 0; i < this.Handlers.Length; i++)
            {
                this.Handlers[i].Dispose();
                this.Handlers[i] = null;
            }

            this.Handlers = null;
        }

        #endregion

        #region Types

        /// <summary>
        /// Builds a text fingerprint from the parts of a name that identify a data source (names,
        /// types, paths, factory and connection properties), then hashes the lowercased text. Equal
        /// sources give equal keys even when their text differs only in case.
        /// </summary>
        protected class NameKeyBuilder
        {
            #region Private Fields

            private IName name;
            /// <summary>
            /// Reused by each BuildKey call on the same instance; BuildKey clears it first.
            /// </summary>
            private StringBuilder builder = new StringBuilder();

            #endregion

            #region Constructors

            /// <summary>
            /// Used only by the static Key methods, which set Name through an object initializer
            /// and skip the null check of the public constructor.
            /// </summary>
            private NameKeyBuilder()
            { }

            internal NameKeyBuilder(IName name)
            {
                if (name == null)
                    throw new ArgumentNullException(StringLookup.Decrypt("", 58096));

                this.Name = name;
            }

            #endregion

            #region Public Properties

            internal IName Name
            {
                get { return this.name; }
                private set { this.name = value; }
            }

            #endregion

            #region Public Methods

            internal static string KeyOfDataset(IDataset dataset)
            {
                if (dataset == null)
                    throw new ArgumentNullException(StringLookup.Decrypt("", 60082));

                // Keys by FullName, the dataset's name object, so two open instances of the same
                // dataset produce the same key.
                return new NameKeyBuilder { Name = dataset.FullName }.BuildKey();
            }

            internal static string KeyOfLocatorDataset(ILocatorDataset locatorDataset)
            {
                if (locatorDataset == null)
                    throw new ArgumentNullException(StringLookup.Decrypt("", 62792));

                // The locator's FullName is cast to IName so it can go through the same BuildKey
                // dispatch as other names.
                return new NameKeyBuilder { Name = (IName)locatorDataset.FullName }.BuildKey();
            }

            internal static string KeyOfName(IName name)
            {
                if (name == null)
                    throw new ArgumentNullException(StringLookup.Decrypt("", 58096));

                return new NameKeyBuilder { Name = name }.BuildKey();
            }

            /// <summary>
            /// Picks one append routine by name type, in this order: dataset name, workspace name,
            /// locator name, locator workspace name. A name that is none of these adds no text.
            /// </summary>
            internal string BuildKey()
            {
                // Clears earlier text so that calling BuildKey twice on one instance gives the
                // same key instead of a concatenation.
                this.builder.Length = 0;

                IDatasetName datasetName = this.Name as IDatasetName;
                if (datasetName != null)
                {
                    this.AppendDatasetName(datasetName);
                }
                else
                {
                    IWorkspaceName workspaceName = this.Name as IWorkspaceName;
                    if (workspaceName != null)
                        this.AppendWorkspaceName(workspaceName);
                    else if (this.Name is ILocatorName)
                        this.AppendLocatorName(this.Name as ILocatorName);
                    else if (this.Name is ILocatorWorkspaceName)
                        this.AppendLocatorWorkspaceName(this.Name as ILocatorWorkspaceName);
                }

                // An unrecognised name type yields string.Empty, not a hash of empty text, so
                // callers can tell "no key" apart from a real key.
                if (this.builder.Length == 0)
                    return string.Empty;

                // For example, a feature class text of name, type and workspace parts becomes a
                // single MD5 string, so keys have a fixed length however long the paths are.
                return HashOfText(this.builder.ToString());
            }

            internal static string HashOfText(string text)
            {
                if (text == null)
                    throw new ArgumentNullException(StringLookup.Decrypt("", 57596));

                // The text is lowercased before encoding as UTF-16 (Encoding.Unicode). "C:\Data"
                // and "c:\data" therefore hash the same.
                return HashOfBytes(Encoding.Unicode.GetBytes(text.ToLower()));
            }

            internal static string HashOfBytes(byte[] data)
            {
                if (data == null)
                    throw new ArgumentNullException(StringLookup.Decrypt("", 61918));

                // MD5 gives 16 bytes. Each byte is formatted with the format string from
                // StringLookup.Decrypt and the pieces are joined in order. The provider is
                // disposed when the using block ends.
                using (MD5 md5 = new MD5CryptoServiceProvider())
                {
                    byte[] hash = md5.ComputeHash(data);
                    StringBuilder hex = new StringBuilder();
                    Array.ForEach(hash, b => hex.AppendFormat(StringLookup.Decrypt("", 63691), b));
                    return hex.ToString();
                }
            }

            #endregion

            #region Private Methods

            /// <summary>
            /// Starts with the factory ProgID so workspaces of different kinds never collide. It
            /// adds the path for file-system workspaces, and for local databases with no connection
            /// properties, then the sorted connection properties.
            /// </summary>
            private void AppendWorkspaceName(IWorkspaceName workspaceName)
            {
                this.builder.Append(workspaceName.WorkspaceFactoryProgID);

                // May return null. In that case only the ProgID, plus the path when the workspace
                // type qualifies, makes up the key.
                IPropertySet properties = WorkspaceConnectionProperty.GetConnectionProperties(workspaceName);
                bool pathAppended = false;

                // File-system workspaces always use their path. A local database uses its path
                // only when it has no connection properties to describe it.
                if (workspaceName.Type == esriWorkspaceType.esriFileSystemWorkspace ||
                    (properties == null && workspaceName.Type == esriWorkspaceType.esriLocalDatabaseWorkspace))
                {
                    pathAppended = true;
                    this.builder.Append(StringLookup.Decrypt("", 59443));

                    string path = workspaceName.PathName;
                    // Trailing backslashes are trimmed so "C:\data\" and "C:\data" give the same
                    // key. A null path appends nothing.
                    if (path != null)
                        path = path.TrimEnd(new char[] { '\\' });

                    this.builder.Append(path);
                }

                // When properties is null there is nothing more to add. The text so far stays as
                // the key.
                if (properties == null)
                    return;

                try
                {
                    object names, values;
                    properties.GetAllProperties(out names, out values);

                    string[] keys = (string[])names;
                    object[] items = (object[])values;
                    // Sorting names and values together, ignoring case, makes the key independent
                    // of the order in which the property set returns its entries.
                    Array.Sort(keys, items, StringComparer.OrdinalIgnoreCase);

                    for (int i = 0; i < keys.Length; i++)
                    {
                        // The string compared here is the same one appended before the path above.
                        // When the path is already in the key, a property with that name is
                        // skipped so it does not go in twice.
                        if (pathAppended &&
                            string.Equals(keys[i], StringLookup.Decrypt("", 59443), StringComparison.OrdinalIgnoreCase))
                        {
                            continue;
                        }

                        // Two more property names, taken from StringLookup.Decrypt, are always
                        // left out of the key.
                        if (string.Equals(keys[i], StringLookup.Decrypt("", 61048), StringComparison.OrdinalIgnoreCase) ||
                            string.Equals(keys[i], StringLookup.Decrypt("", 62193), StringComparison.OrdinalIgnoreCase))
                        {
                            continue;
                        }

                        this.builder.Append(keys[i]);
                        this.builder.Append(items[i]);
                    }
                }
                catch (Exception e)
                {
                    // Any failure reading the properties is logged and swallowed. The key is then
                    // built from whatever text was appended before the exception.
                    Logger.Error(e, StringLookup.Decrypt("", 63352));
                }
            }

            /// <summary>
            /// A dataset key is its name, then its type formatted with a StringLookup format
            /// string, then the full workspace key. Same-named datasets of different types or in
            /// different workspaces therefore differ.
            /// </summary>
            private void AppendDatasetName(IDatasetName datasetName)
            {
                this.builder.Append(datasetName.Name);
                this.builder.Append(datasetName.Type.ToString(StringLookup.Decrypt("", 63342)));
                this.AppendWorkspaceName(datasetName.WorkspaceName);
            }

            private void AppendLocatorName(ILocatorName locatorName)
            {
                this.builder.Append(locatorName.Name);
                // Style is appended as its integer value, so the key does not depend on the enum's
                // text.
                this.builder.Append(Convert.ToInt32(locatorName.Style));
                this.AppendLocatorWorkspaceName(locatorName.LocatorWorkspaceName);
            }

            /// <summary>
            /// Adds the locator workspace path and type, then goes on to the underlying workspace
            /// name, so locator keys also carry the workspace details.
            /// </summary>
            private void AppendLocatorWorkspaceName(ILocatorWorkspaceName locatorWorkspaceName)
            {
                this.builder.Append(locatorWorkspaceName.Path);
                this.builder.Append(locatorWorkspaceName.Type.ToString(StringLookup.Decrypt("", 63342)));
                this.AppendWorkspaceName(locatorWorkspaceName.WorkspaceName);
            }

            #endregion
        }

        /// <summary>
        /// Holds one document's dataset records in memory, keyed by hash. Each record is looked up
        /// first in the local dictionaries, then through the reader, and is created only if both
        /// miss. SaveChanges writes the whole set in one transaction.
        /// </summary>
        protected class DatasetCache : IDisposable
        {
            #region Private Fields

            private readonly DatasetDatabase database;
            private IMetadataReader reader;
            private string cachePath;
            private Document2 root;

            /// <summary>
            /// Each dictionary ignores case on the key, in line with keys built from lowercased
            /// text.
            /// </summary>
            private Dictionary<string, Workspace2> workspaces =
                new Dictionary<string, Workspace2>(StringComparer.OrdinalIgnoreCase);
            private Dictionary<string, FeatureDataset> featureDatasets =
                new Dictionary<string, FeatureDataset>(StringComparer.OrdinalIgnoreCase);
            private Dictionary<string, Dataset2> datasets =
                new Dictionary<string, Dataset2>(StringComparer.OrdinalIgnoreCase);
            private Dictionary<string, DocumentDatasetLink> links =
                new Dictionary<string, DocumentDatasetLink>(StringComparer.OrdinalIgnoreCase);

            #endregion

            #region Constructors

            /// <summary>
            /// The reader is created once here and kept until Dispose. The cache must be disposed
            /// to release it.
            /// </summary>
            internal DatasetCache(string path, DatasetDatabase database)
            {
                this.CachePath = path;
                this.database = database;
                this.reader = this.database.CreateReader();

                // Asks the reader for an existing record for this document path. If there is none,
                // a new Document2 holding only the path becomes the root.
                Document2 document = this.reader.GetWorkspaceByName(path);
                if (document == null)
                {
                    document = new Document2();
                    document.DocumentPath = path;
                }

                // Root is the document every link from AddLink points to.
                this.Root = document;
            }

            #endregion

            #region Public Properties

            internal string CachePath
            {
                get { return this.cachePath; }
                private set { this.cachePath = value; }
            }

            internal Document2 Root
            {
                get { return this.root; }
                private set { this.root = value; }
            }

            #endregion

            #region Public Methods

            /// <summary>
            /// Resolves or creates records in dependency order: workspace, feature dataset (linked
            /// to that workspace), dataset (linked to both), then the document-to-dataset link.
            /// Adding the same dataset again reuses every cached record.
            /// </summary>
            internal void AddDataset(IDataset dataset)
            {
                Workspace2 workspace = this.GetOrAddWorkspace(dataset);
                // Null for datasets that do not sit inside a feature dataset. The dataset's
                // FeatureDataset is then set to null too.
                FeatureDataset featureDataset = this.GetOrAddFeatureDataset(dataset);
                if (featureDataset != null)
                    featureDataset.Workspace = workspace;

                Dataset2 item = this.GetOrAddDataset(dataset);
                if (item != null)
                {
                    item.FeatureDataset = featureDataset;
                    item.Workspace = workspace;
                }

                // AddLink ignores a null item and returns the cached link when one exists, so
                // repeat calls do not create duplicate links.
                this.AddLink(item);
            }

            /// <summary>
            /// Writes the root document and all cached collections inside one transaction scope.
            /// </summary>
            internal void SaveChanges()
            {
                IMetadataWriter writer = null;
                try
                {
                    writer = this.database.CreateTransactionScope();
                    // The root is wrapped in a one-item sequence because the writer takes
                    // collections.
                    writer.WriteWorkspaces(Enumerable.Repeat(this.Root, 1));
                    writer.WriteFeatureDatasets(this.workspaces.Values);
                    writer.WriteDatasets(this.featureDatasets.Values);
                    writer.WriteDocuments(this.datasets.Values);
                    writer.WriteLinks(this.links.Values);
                    // Commit is reached only if every write succeeded.
                    writer.Commit2();
                }
                catch (Exception e)
                {
                    // Any failed write rolls back the whole set, so the database never holds part
                    // of a save. The error is logged and not rethrown, so callers get no signal
                    // that the save failed.
                    if (writer != null)
                        writer.Rollback();

                    Logger.Error(e, StringLookup.Decrypt("", 61716), this.database.DatabaseName);
                }
                finally
                {
                    // The writer is disposed whether the commit succeeded or not.
                    if (writer != null)
                        writer.Dispose();
                }
            }

            /// <summary>
            /// Combines a record hash with a path and hashes the result again. A null hash becomes
            /// empty text and a null path adds nothing, so the method never throws on null input.
            /// </summary>
            internal static string MakeCacheKey(string hash, string path)
            {
                string prefix = hash ?? string.Empty;
                // Example: hash "ab12" with path "C:\Maps\A.mxd" hashes "ab12c:\maps\a.mxd". The
                // same dataset in two documents therefore gets two link keys.
                return NameKeyBuilder.HashOfText(prefix + (path != null ? path.ToLowerInvariant() : string.Empty));
            }

            /// <summary>
            /// Serializes the property set to XML text with the ArcObjects XML serializer. A null
            /// set gives string.Empty rather than an empty XML document.
            /// </summary>
            internal static string SerializePropertySet(IPropertySet properties)
            {
                if (properties == null)
                    return string.Empty;

                IXMLStream stream = new XMLStreamClass();
                IXMLWriter writer = new XMLWriterClass();
                writer.WriteTo(stream as IStream);

                IXMLSerializer serializer = new XMLSerializerClass();
                serializer.WriteObject(writer, null, null, string.Empty, string.Empty, properties);

                // The writer was pointed at this stream above, so the stream now holds the
                // serialized XML.
                return stream.SaveToString();
            }

            /// <summary>
            /// The reverse of SerializePropertySet. The result is null when the XML holds something
            /// other than a property set, because of the as cast.
            /// </summary>
            internal static IPropertySet DeserializePropertySet(string xml)
            {
                IXMLStream stream = new XMLStreamClass();
                stream.LoadFromString(xml);

                IXMLReader xmlReader = new XMLReaderClass();
                xmlReader.ReadFrom(stream as IStream);

                IXMLSerializer serializer = new XMLSerializerClass();
                return serializer.ReadObject(xmlReader, null, null) as IPropertySet;
            }

            #endregion

            #region Private Methods

            /// <summary>
            /// Returns the one link for this dataset in the current document. A null dataset
            /// returns null.
            /// </summary>
            private DocumentDatasetLink AddLink(Dataset2 dataset)
            {
                if (dataset == null)
                    return null;

                string key = this.GetLinkKey(dataset);
                DocumentDatasetLink link;
                // A link already cached for this dataset and document is returned as is.
                if (this.links.TryGetValue(key, out link))
                    return link;

                // The reader is queried only when both ids are non-negative. Otherwise a new link
                // object is created.
                if (this.Root.DocumentId >= 0L && dataset.Id >= 0L)
                    link = this.reader.GetLink(this.Root.DocumentId, dataset.Id);

                if (link == null)
                    link = new DocumentDatasetLink();

                // The dataset and document references are set even on a link loaded from the
                // reader, so it points at the cached objects that SaveChanges writes.
                link.Dataset = dataset;
                link.Document = this.Root;
                this.links[key] = link;

                return link;
            }

            /// <summary>
            /// GetDatasetKey throws on a null dataset, so AddDataset cannot take null.
            /// </summary>
            private Dataset2 GetOrAddDataset(IDataset dataset)
            {
                string key = NameHelper.GetDatasetKey(dataset);
                Dataset2 item;
                if (this.datasets.TryGetValue(key, out item))
                    return item;

                // A stored record is preferred. A new record takes its name, integer type and hash
                // from the live dataset.
                item = this.reader.GetDocumentByName(key);
                if (item == null)
                    item = new Dataset2 { Name = dataset.Name, Type = (int)dataset.Type, Hash = key };

                this.datasets[key] = item;
                return item;
            }

            /// <summary>
            /// Finds the feature dataset that holds this dataset by testing its interfaces in a
            /// fixed order, then caches a record for it.
            /// </summary>
            private FeatureDataset GetOrAddFeatureDataset(IDataset dataset)
            {
                // A dataset that is itself a feature dataset is used directly.
                IFeatureDataset featureDataset = dataset as IFeatureDataset;
                if (featureDataset == null)
                {
                    // Feature classes, feature layers (through their feature class), graphs,
                    // relationship classes, terrains and topologies each expose their containing
                    // feature dataset. Any other type gets none.
                    IFeatureClass featureClass = dataset as IFeatureClass;
                    if (featureClass != null)
                    {
                        featureDataset = featureClass.FeatureDataset;
                    }
                    else if (dataset is IFeatureLayer)
                    {
                        IFeatureClass layerClass = ((IFeatureLayer)dataset).FeatureClass;
                        if (layerClass != null)
                            featureDataset = layerClass.FeatureDataset;
                    }
                    else if (dataset is IGraph)
                    {
                        featureDataset = ((IGraph)dataset).FeatureDataset;
                    }
                    else if (dataset is IRelationshipClass)
                    {
                        featureDataset = ((IRelationshipClass)dataset).FeatureDataset;
                    }
                    else if (dataset is ESRI.ArcGIS.GeoDatabaseExtensions.ITerrain)
                    {
                        featureDataset = ((ESRI.ArcGIS.GeoDatabaseExtensions.ITerrain)dataset).FeatureDataset;
                    }
                    else if (dataset is ITopology)
                    {
                        featureDataset = ((ITopology)dataset).FeatureDataset;
                    }
                }

                // No containing feature dataset, so there is nothing to record and null is
                // returned.
                if (featureDataset == null)
                    return null;

                // The feature dataset is keyed like any other dataset, so its key includes its
                // workspace.
                string key = NameHelper.GetDatasetKey((IDataset)featureDataset);
                FeatureDataset item;
                if (this.featureDatasets.TryGetValue(key, out item))
                    return item;

                item = this.reader.GetDatasetByName(key);
                if (item == null)
                    item = new FeatureDataset { Name = featureDataset.Name, Hash = key };

                this.featureDatasets[key] = item;
                return item;
            }

            /// <summary>
            /// Uses the dataset itself when it is a workspace, otherwise its Workspace.
            /// </summary>
            private Workspace2 GetOrAddWorkspace(IDataset dataset)
            {
                IWorkspace workspace = dataset as IWorkspace;
                if (workspace == null)
                    workspace = dataset.Workspace;

                // The workspace is cast to IDataset so it can be keyed by its FullName like every
                // other record.
                string key = NameHelper.GetDatasetKey((IDataset)workspace);
                Workspace2 item;
                if (this.workspaces.TryGetValue(key, out item))
                    return item;

                // Asks the reader for a stored record under the same key before building a new
                // one.
                item = this.reader.GetFeatureDatasetByName(key);
                if (item == null)
                {
                    // A new record stores the path, the factory's class id as invariant-culture
                    // text, the key, and the connection properties serialized to XML.
                    item = new Workspace2
                    {
                        Path = workspace.PathName,
                        FactoryClsid = Convert.ToString(workspace.WorkspaceFactory.GetClassID().Value,
                                                        CultureInfo.InvariantCulture),
                        Hash = key,
                        ConnectionProperties = SerializePropertySet(workspace.ConnectionProperties)
                    };
                }

                this.workspaces[key] = item;
                return item;
            }

            /// <summary>
            /// Link keys combine the dataset's hash with this cache's path, so links stay separate
            /// per document.
            /// </summary>
            private string GetLinkKey(Dataset2 dataset)
            {
                return MakeCacheKey(dataset.Hash, this.CachePath);
            }

            #endregion

            #region IDisposable Members

            /// <summary>
            /// Releases the reader once and clears it, so later calls return early.
            /// </summary>
            public void Dispose()
            {
                if (this.reader == null)
                    return;

                this.reader.Dispose();
                this.reader = null;
            }

            #endregion
        }

        /// <summary>
        /// Pairs a dataset found in a document with whether its checker reported it valid.
        /// </summary>
        protected struct DatasetItem
        {
            #region Public Properties

            internal readonly IDataset dataset;
            internal readonly bool isValid;

            #endregion

            #region Constructors

            internal DatasetItem(IDataset dataset, bool valid)
            {
                this.dataset = dataset;
                this.isValid = valid;
            }

            #endregion

            #region Public Properties

            /// <summary>
            /// A dataset whose Name throws a COMException or NotImplementedException gives null
            /// instead of an error.
            /// </summary>
            internal string Name
            {
                get
                {
                    try
                    {
                        if (dataset != null)
                            return dataset.Name;
                    }
                    catch (COMException) { }
                    catch (NotImplementedException) { }

                    return null;
                }
            }

            /// <summary>
            /// Same protection as Name. Failures give esriDatasetType's zero value.
            /// </summary>
            internal esriDatasetType Type
            {
                get
                {
                    try
                    {
                        if (dataset != null)
                            return dataset.Type;
                    }
                    catch (COMException) { }
                    catch (NotImplementedException) { }

                    return 0;
                }
            }

            #endregion
        }

        /// <summary>
        /// Base for handlers that open one kind of document and list its datasets. Open and Close
        /// manage the current document; CurrentDocumentInfo and DatasetItems describe it.
        /// </summary>
        protected abstract class DocumentHandler : IDisposable
        {
            #region Public Properties

            /// <summary>
            /// Created on first read through CreateDocumentInfo and cached. Setting it to null
            /// makes the next read build it again.
            /// </summary>
            protected internal DocumentInfo CurrentDocumentInfo
            {
                get
                {
                    if (this.info == null)
                        this.info = this.CreateDocumentInfo();

                    return this.info;
                }

                protected set { this.info = value; }
            }

            #endregion

            private DocumentInfo info;

            #region Constructors

            protected DocumentHandler()
            { }

            #endregion

            #region Destructor

            /// <summary>
            /// The finalizer calls Dispose(false), so overrides must handle being called without
            /// disposing set.
            /// </summary>
            ~DocumentHandler()
            {
                this.Dispose(false);
            }

            #endregion

            #region Public Properties

            /// <summary>
            /// The default yields nothing. Subclasses override it to list the open document's
            /// datasets.
            /// </summary>
            internal virtual IEnumerable<DatasetItem> DatasetItems
            {
                get { return Enumerable.Empty<DatasetItem>(); }
            }

            internal abstract string DocumentPath { get; }

            #endregion

            #region Public Methods

            internal abstract bool CanOpen(string path);

            internal abstract void Open(string path);

            internal abstract void Close();

            /// <summary>
            /// Called lazily by CurrentDocumentInfo, not when the document opens.
            /// </summary>
            protected abstract DocumentInfo CreateDocumentInfo();

            protected abstract DocumentType GetDocumentType();

            #endregion

            #region IDisposable Members

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            protected virtual void Dispose(bool disposing)
            { }

            #endregion
        }

        /// <summary>
        /// Handles .mxd, .mxt, .lyr and .pmf files through a map document object, or through a map
        /// reader for published maps. Exactly one of the two is in use while a document is open.
        /// </summary>
        protected sealed class MapDocumentHandler : DocumentHandler
        {
            #region Constants

            internal const string MapDocumentExtension = ".mxd";
            internal const string MapTemplateExtension = ".mxt";
            internal const string LayerExtension = ".lyr";
            internal const string PublishedMapExtension = ".pmf";

            #endregion

            #region Private Fields

            /// <summary>
            /// Filter passed to GetLayers so that only layers implementing IDataLayer are returned.
            /// </summary>
            private readonly UID mapLayerClassId;

            private IMapDocument mapDocument;
            private IMapReader publishedMap;
            private bool isDocumentOpen;
            private bool isPublishedMapOpen;
            private string documentPath;

            #endregion

            #region Constructors

            /// <summary>
            /// Both COM objects are created at once and reused for every document this handler
            /// opens.
            /// </summary>
            public MapDocumentHandler()
            {
                this.mapDocument = new MapDocumentClass();
                this.publishedMap = new MapReaderClass();

                UID uid = new UIDClass();
                Guid guid = typeof (IDataLayer).GUID;
                // Format "B" writes the GUID in braces, the string form the UID expects.
                uid.Value = guid.ToString("B");
                this.mapLayerClassId = uid;
            }

            #endregion

            #region Public Properties

            /// <summary>
            /// An iterator: nothing runs, not even the open check, until the caller starts
            /// enumerating. Each map is activated, its layers and standalone tables are yielded,
            /// then the map is deactivated and released.
            /// </summary>
            internal override IEnumerable<DatasetItem> DatasetItems
            {
                get
                {
                    // Enumerating while no document is open yields nothing.
                    if (!this.isDocumentOpen)
                        yield break;

                    // The page layout is activated before any map is read and released only after
                    // every map has been processed.
                    IPageLayout pageLayout = GetPageLayout();
                    int mapCount = 0;
                    // Reads the count from whichever object holds the document. If reading fails,
                    // the count stays 0 and only the page layout cleanup runs.
                    try
                    { mapCount = this.isPublishedMapOpen ? this.publishedMap.MapCount : this.mapDocument.MapCount; }
                    catch (Exception e)
                    { Logger.Error(e, "Failed to get map count for map document {0}", this.DocumentPath); }

                    // A map that cannot be fetched or activated is skipped, and the loop moves on
                    // to the next index.
                    for (int i = 0; i < mapCount; i++)
                    {
                        IMap map = GetMap(i);
                        if (map == null)
                            continue;

                        foreach (ILayer layer in MapExtensionMethods.GetLayers(map, this.mapLayerClassId, true, null))
                        {
                            IDataset d = layer as IDataset;
                            if (d == null)
                                continue;

                            // Layers that are not datasets are skipped. Validity comes from
                            // LayerChecker for each layer.
                            yield return new DatasetItem(d, LayerChecker.IsLayerValid(layer, true));
                        }

                        foreach (IStandaloneTable table in MapExtensionMethods.GetStandaloneTables(map, null))
                        {
                            IDataset d = table as IDataset;
                            if (d == null)
                                continue;

                            yield return new DatasetItem(d, TableChecker.IsTableValid(table, true));
                        }

                        // Runs only after the consumer has moved past the map's last table. An
                        // enumeration stopped earlier leaves this map activated and unreleased.
                        try
                        {
                            try
                            { ((IActiveView) map).Deactivate(); }
                            catch (Exception e)
                            { Logger.Error(e, StringLookup.Decrypt("", 60764), i, this.DocumentPath); }
                        }
                        finally
                        {
                            // Only real COM objects are released, because ReleaseComObject throws
                            // for other objects.
                            if (Marshal.IsComObject(map))
                                Marshal.ReleaseComObject(map);
                        }
                    }

                    // The page layout is cleaned up in the same way as each map, after the last
                    // map.
                    if (pageLayout != null)
                    {
                        try
                        {
                            try
                            { ((IActiveView)pageLayout).Deactivate(); }
                            catch (Exception e)
                            { Logger.Error(e, StringLookup.Decrypt("", 58256), this.DocumentPath); }
                        }
                        finally
                        {
                            if (Marshal.IsComObject(pageLayout))
                                Marshal.ReleaseComObject(pageLayout);
                        }
                    }
                }
            }

            internal override string DocumentPath
            {
                get { return this.documentPath; }
            }

            #endregion

            #region Public Methods

            /// <summary>
            /// Accepts a path only if the map document object reports it as a map document that is
            /// neither password protected nor restricted.
            /// </summary>
            internal override bool CanOpen(string path)
            {
                bool isMapDocument = this.mapDocument.get_IsMapDocument(path);
                if (isMapDocument && !this.mapDocument.get_IsPasswordProtected(path) &&
                    !this.mapDocument.get_IsRestricted(path))
                {
                    return true;
                }

                return false;
            }

            /// <summary>
            /// HandleProcessCorruptedStateExceptions lets the catch blocks below also catch
            /// corrupted-state exceptions such as access violations from the COM layer.
            /// </summary>
            [HandleProcessCorruptedStateExceptions]
            internal override void Open(string path)
            {
                // Any document already open is closed first, so the handler holds at most one
                // document at a time.
                this.Close();

                try
                {
                    bool mapDocument = true;
                    // For .pmf files the published map reader is tried first. If it throws, the
                    // exception is ignored and the file is opened as an ordinary map document.
                    if (String.Equals(System.IO.Path.GetExtension(path),
                                      PublishedMapExtension,
                                      StringComparison.InvariantCultureIgnoreCase))
                    {
                        try
                        {
                            this.publishedMap.Open(path);
                            this.isPublishedMapOpen = true;
                            mapDocument = false;
                        }
                        catch (Exception) // failed to open package as a published map
                        {
                        }
                    }

                    // Used for every other extension, and for .pmf files the reader could not
                    // open.
                    if (mapDocument)
                        this.mapDocument.Open(path, string.Empty);

                    // The path and open flag are set only after an open succeeds. On failure the
                    // handler stays closed and DatasetItems yields nothing.
                    this.documentPath = path;
                    this.isDocumentOpen = true;
                }
                catch (Exception e)
                {
                    Logger.Error(e, "Failed to open map document {0}", path);
                }
            }

            /// <summary>
            /// Closes whichever object holds the document and resets the path and cached info.
            /// Closing when nothing is open does nothing.
            /// </summary>
            internal override void Close()
            {
                if (!this.isDocumentOpen)
                    return;

                if (this.isPublishedMapOpen)
                {
                    this.publishedMap.Close();
                    this.isPublishedMapOpen = false;
                }
                else
                    this.mapDocument.Close();

                this.documentPath = null;
                // Clearing the info means the next document gets new metadata instead of the
                // previous one's.
                this.CurrentDocumentInfo = null;

                this.isDocumentOpen = false;
            }

            /// <summary>
            /// Uses the document's own properties for .mxd documents and falls back to an info
            /// object with only the path. The document type is set in both cases.
            /// </summary>
            protected override DocumentInfo CreateDocumentInfo()
            {
                DocumentInfo info = null;
                // Published maps always use the path-only info.
                if (!this.isPublishedMapOpen)
                {
                    IDocumentInfo2 docInfo = this.mapDocument as IDocumentInfo2;
                    if (docInfo != null &&
                        this.mapDocument.DocumentType == esriMapDocumentType.esriMapDocumentTypeMxd)
                    {
                        info = DocumentInfo.FromEsriDocumentInfo2(this.DocumentPath, docInfo);
                    }
                }
                if (info == null)
                    info = new DocumentInfo(this.DocumentPath);

                info.DocumentType = this.GetDocumentType();
                return info;
            }

            /// <summary>
            /// Checks the published map state first, then the map document's type, and falls back
            /// to the file extension. Example: "Site.MXT" with a document type other than Pmf or
            /// Lyr gives ArcMapTemplate, because the comparison ignores case.
            /// </summary>
            protected override DocumentType GetDocumentType()
            {
                if (this.isDocumentOpen)
                {
                    if (this.isPublishedMapOpen && this.publishedMap != null)
                        return DocumentType.PublishedMap;

                    if (this.mapDocument != null)
                    {
                        esriMapDocumentType mapDocType = this.mapDocument.DocumentType;
                        // Pmf and Lyr types decide the result directly. Every other type falls to
                        // the extension check.
                        switch (mapDocType)
                        {
                            case esriMapDocumentType.esriMapDocumentTypePmf:
                                return DocumentType.PublishedMap;
                            case esriMapDocumentType.esriMapDocumentTypeLyr:
                                return DocumentType.Layer;

                            default:
                                {
                                    // An unrecognised extension leaves the switch and ends as
                                    // Unknown, as does a failed path lookup.
                                    try
                                    {
                                        // check if the file extension supplies a hint as to what the document is
                                        string extension = System.IO.Path.GetExtension(this.DocumentPath);
                                        if (String.Equals(extension, MapDocumentExtension,
                                                          StringComparison.InvariantCultureIgnoreCase))
                                        {
                                            return DocumentType.ArcMapDocument;
                                        }
                                        if (String.Equals(extension, MapTemplateExtension,
                                                          StringComparison.InvariantCultureIgnoreCase))
                                        {
                                            return DocumentType.ArcMapTemplate;
                                        }
                                        if (String.Equals(extension, LayerExtension,
                                                          StringComparison.InvariantCultureIgnoreCase))
                                        {
                                            return DocumentType.Layer;
                                        }
                                        if (String.Equals(extension, PublishedMapExtension,
                                                          StringComparison.InvariantCultureIgnoreCase))
                                        {
                                            return DocumentType.PublishedMap;
                                        }
                                    }
                                    catch (Exception e)
                                    { Logger.Error(e, "Failed to get document type from path"); }
                                }
                                break;
                        }
                    }
                }

                // Also the result whenever no document is open.
                return DocumentType.Unknown;
            }

            /// <summary>
            /// Only an explicit Dispose closes the document and drops both COM references. The
            /// finalizer path does neither.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (disposing == true)
                {
                    this.Close();
                    this.mapDocument = null;
                    this.publishedMap = null;
                }

                base.Dispose(disposing);
            }

            #endregion

            #region Private Methods

            /// <summary>
            /// Activates the layout with a zero device context. On any error it logs and returns
            /// null, so DatasetItems skips the layout cleanup.
            /// </summary>
            [HandleProcessCorruptedStateExceptions]
            private IPageLayout GetPageLayout()
            {
                try
                {
                    // Reads the layout from whichever object holds the document.
                    IPageLayout pageLayout = this.isPublishedMapOpen ? this.publishedMap.PageLayout : this.mapDocument.PageLayout;
                    if (pageLayout != null)
                        ((IActiveView)pageLayout).Activate(0);

                    return pageLayout;
                }
                catch (Exception e)
                {
                    Logger.Error(e, "Failed to get page layout for map document {0}", this.DocumentPath);
                    return null;
                }
            }

            /// <summary>
            /// Gets map number index from the open object and activates it. Errors give null so the
            /// caller can skip that map. The caller deactivates and releases the map.
            /// </summary>
            [HandleProcessCorruptedStateExceptions]
            private IMap GetMap(int index)
            {
                try
                {
                    IMap map = this.isPublishedMapOpen ? this.publishedMap.get_Map(index) : this.mapDocument.get_Map(index);
                    if (map != null)
                        ((IActiveView)map).Activate(0);

                    return map;
                }
                catch (Exception e)
                {
                    Logger.Error(e, "Failed to get map at index {0} in {1}", index, this.DocumentPath);
                    return null;
                }
            }

            #endregion
        }

        /// <summary>
        /// Base for globe and scene handlers that open documents in a hidden application process.
        /// The process is created on the first Open and reused, and shut down on Dispose.
        /// </summary>
        protected abstract class ApplicationDocumentHandler : DocumentHandler
        {
            #region Private Fields

            private IAoInitialize aoInitialize;
            /// <summary>
            /// -1 means no application process has been recorded. ShutdownApplication resets it to
            /// -1.
            /// </summary>
            private int processId = -1;
            private IApplication application;

            #endregion

            #region Constructors

            protected ApplicationDocumentHandler()
            { }

            #endregion

            #region Public Properties

            /// <summary>
            /// True when the 3D Analyst extension is available for the product that is already
            /// initialized. Statuses outside the four listed count as not licensed.
            /// </summary>
            protected bool IsLicensed
            {
                get
                {
                    // Created on first use and reused for later checks.
                    if (this.aoInitialize == null)
                        this.aoInitialize = new AoInitializeClass();

                    esriLicenseProductCode arcView = this.aoInitialize.InitializedProduct();
                    switch (this.aoInitialize.IsExtensionCodeAvailable(arcView, esriLicenseExtensionCode.esriLicenseExtensionCode3DAnalyst))
                    {
                        case esriLicenseStatus.esriLicenseAvailable:
                        case esriLicenseStatus.esriLicenseAlreadyInitialized:
                        case esriLicenseStatus.esriLicenseCheckedOut:
                        case esriLicenseStatus.esriLicenseCheckedIn:
                            return true;

                        case esriLicenseStatus.esriLicenseNotLicensed:
                        case esriLicenseStatus.esriLicenseUnavailable:
                        default:
                            return false;
                    }
                }
            }

            internal IApplication Application
            {
                get { return this.application; }
                private set { this.application = value; }
            }

            /// <summary>
            /// Lists the datasets of the application's current document. Each one is marked valid
            /// without any check. Nothing is yielded before an application exists.
            /// </summary>
            internal override IEnumerable<DatasetItem> DatasetItems
            {
                get
                {
                    if (this.application != null)
                    {
                        var docDatasets = this.application.Document as IDocumentDatasets;
                        if (docDatasets != null)
                        {
                            IEnumDataset datasets = docDatasets.Datasets;
                            if (datasets != null)
                            {
                                // Reset moves to the start so every enumeration yields the whole
                                // list.
                                datasets.Reset();

                                IDataset dataset;
                                while ((dataset = datasets.Next()) != null)
                                {
                                    yield return new DatasetItem(dataset, true);
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Reports the last entry in the application's templates list as the document path.
            /// Without an application or a templates list it is null.
            /// </summary>
            internal override string DocumentPath
            {
                get
                {
                    ITemplates templates;
                    if (this.Application != null)
                    {
                        templates = Application.Templates;
                        if (templates != null)
                            return templates[templates.Count - 1];
                    }

                    return null;
                }
            }

            #endregion

            #region Public Methods

            /// <summary>
            /// The base check is the license only. Subclasses add their extension check.
            /// </summary>
            internal override bool CanOpen(string path)
            {
                return this.IsLicensed;
            }

            /// <summary>
            /// The first Open creates a document, takes its parent application, hides it and
            /// records its process id. Later Opens load the new path into the same application.
            /// </summary>
            internal override void Open(string path)
            {
                IMultiThreadedApplication multiThreadedApplication;
                if (this.Application == null)
                {
                    this.Application = this.CreateDocument().Parent;
                    this.Application.Visible = false;

                    multiThreadedApplication = (IMultiThreadedApplication)this.Application;
                    // The id is kept so ShutdownApplication can end the process if it is still
                    // running.
                    this.processId = multiThreadedApplication.GetProcessID();
                }
                this.Application.OpenDocument(path);
            }

            /// <summary>
            /// Only clears the cached info. The document stays loaded until the next Open replaces
            /// it or the application shuts down.
            /// </summary>
            internal override void Close()
            {
                this.CurrentDocumentInfo = null;
            }

            protected abstract IDocument CreateDocument();

            protected abstract DocumentInfo CreateDocumentInfoFromPath(string path);

            /// <summary>
            /// Returns null when no application has been started. It prefers the document's own
            /// info interface and otherwise asks the subclass to build info from the path.
            /// </summary>
            protected override DocumentInfo CreateDocumentInfo()
            {
                if (this.Application == null)
                    return null;

                string path = this.DocumentPath;
                IDocumentInfo2 docInfo = this.Application.Document as IDocumentInfo2;

                return docInfo != null
                    ? DocumentInfo.FromEsriDocumentInfo2(path, docInfo)
                    : this.CreateDocumentInfoFromPath(path);
            }

            /// <summary>
            /// Shuts down and releases the application on both the explicit and the finalizer
            /// paths. Any exception is swallowed so disposal always reaches the base call.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                try
                {
                    this.ShutdownApplication();
                    if (this.Application != null)
                    {
                        Marshal.ReleaseComObject(this.Application);
                        this.Application = null;
                    }
                }
                catch
                { }

                base.Dispose(disposing);
            }

            /// <summary>
            /// Asks the application to shut down, then kills its process if it is still running.
            /// </summary>
            protected void ShutdownApplication()
            {
                if (this.Application != null)
                    this.Application.Shutdown();

                // The id is reset in finally, so the kill is attempted at most once even if it
                // fails.
                if (this.processId >= 0)
                {
                    try
                    {
                        // GetProcessById throws when no process has that id. The catch logs it and
                        // carries on.
                        Process p = Process.GetProcessById(this.processId);
                        if (p != null && !p.HasExited)
                            p.Kill();
                    }
                    catch (Exception e)
                    { Logger.Error(e, "Failed to kill a GIS process: {0}", this.processId); }
                    finally
                    { this.processId = -1; }
                }
            }

            #endregion
        }

        /// <summary>
        /// Opens .3dd files in a hidden globe application.
        /// </summary>
        protected sealed class GlobeDocumentHandler : ApplicationDocumentHandler
        {
            #region Constants

            internal const string GlobeDocumentExtension = ".3dd";

            #endregion

            #region Public Methods

            protected override IDocument CreateDocument()
            {
                return new GMxDocumentClass();
            }

            /// <summary>
            /// Requires both the license and a .3dd extension, compared without regard to case.
            /// </summary>
            internal override bool CanOpen(string path)
            {
                if (base.CanOpen(path))
                {
                    string extension = System.IO.Path.GetExtension(path);
                    if (String.Equals(GlobeDocumentExtension, extension, StringComparison.OrdinalIgnoreCase))
                        return true;
                }

                return false;
            }

            /// <summary>
            /// Builds info from the globe document's own properties. Returns null without an
            /// application or when the document lacks that interface.
            /// </summary>
            protected override DocumentInfo CreateDocumentInfoFromPath(string path)
            {
                if (this.Application != null)
                {
                    var globeDocInfo = this.Application.Document as IGMxDocumentInfo;
                    if (globeDocInfo != null)
                    {
                        return new DocumentInfo(path)
                        {
                            Author = globeDocInfo.Author,
                            Category = globeDocInfo.Category,
                            Comments = globeDocInfo.Comments,
                            DocumentTitle = globeDocInfo.DocumentTitle,
                            HyperlinkBase = globeDocInfo.HyperlinkBase,
                            Keywords = globeDocInfo.Keywords,
                            Subject = globeDocInfo.Subject,
                            DocumentType = GetDocumentType()
                        };
                    }
                }

                return null;
            }

            /// <summary>
            /// Derived only from the extension of DocumentPath. A null or empty path gives Unknown.
            /// </summary>
            protected override DocumentType GetDocumentType()
            {
                string path = this.DocumentPath;
                if (!String.IsNullOrEmpty(path))
                {
                    if (String.Equals(System.IO.Path.GetExtension(path), GlobeDocumentExtension,
                                      StringComparison.InvariantCultureIgnoreCase))
                    {
                        return DocumentType.ArcGlobeDocument;
                    }
                }

                return DocumentType.Unknown;
            }

            #endregion
        }

        /// <summary>
        /// Opens .sxd documents and .sxt templates in a hidden scene application.
        /// </summary>
        protected sealed class SceneDocumentHandler : ApplicationDocumentHandler
        {
            #region Constants

            internal const string SceneDocumentExtension = ".sxd";
            internal const string SceneTemplateExtension = ".sxt";

            #endregion

            #region Public Methods

            protected override IDocument CreateDocument()
            {
                return new SxDocumentClass();
            }

            /// <summary>
            /// Requires the license and one of the two scene extensions, ignoring case.
            /// </summary>
            internal override bool CanOpen(string path)
            {
                if (base.CanOpen(path))
                {
                    string extension = System.IO.Path.GetExtension(path);
                    if (String.Equals(SceneDocumentExtension, extension, StringComparison.InvariantCultureIgnoreCase))
                        return true;
                    if (String.Equals(SceneTemplateExtension, extension, StringComparison.InvariantCultureIgnoreCase))
                        return true;
                }

                return false;
            }

            /// <summary>
            /// Same as the globe version but reads the scene document's info interface.
            /// </summary>
            protected override DocumentInfo CreateDocumentInfoFromPath(string path)
            {
                if (this.Application != null)
                {
                    var sceneDocInfo = this.Application.Document as ISxDocumentInfo;
                    if (sceneDocInfo != null)
                    {
                        return new DocumentInfo(path)
                        {
                            Author = sceneDocInfo.Author,
                            Category = sceneDocInfo.Category,
                            Comments = sceneDocInfo.Comments,
                            DocumentTitle = sceneDocInfo.DocumentTitle,
                            HyperlinkBase = sceneDocInfo.HyperlinkBase,
                            Keywords = sceneDocInfo.Keywords,
                            Subject = sceneDocInfo.Subject,
                            DocumentType = GetDocumentType()
                        };
                    }
                }

                return null;
            }

            /// <summary>
            /// Returns ArcSceneDocument or ArcSceneTemplate by extension. A null or empty path and
            /// any other extension give Unknown.
            /// </summary>
            protected override DocumentType GetDocumentType()
            {
                string path = this.DocumentPath;
                if (!String.IsNullOrEmpty(path))
                {
                    string extension = System.IO.Path.GetExtension(path);
                    if (String.Equals(extension, SceneDocumentExtension, StringComparison.InvariantCultureIgnoreCase))
                        return DocumentType.ArcSceneDocument;
                    if (String.Equals(extension, SceneTemplateExtension, StringComparison.InvariantCultureIgnoreCase))
                        return DocumentType.ArcSceneTemplate;
                }

                return DocumentType.Unknown;
            }

            #endregion
        }
        #endregion
    }
}
