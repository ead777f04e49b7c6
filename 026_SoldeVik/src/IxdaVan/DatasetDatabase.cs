/*
 * Keeps a per-user SQLite file of documents, workspaces, feature datasets, datasets and
 * document–dataset links, and creates the file and its five tables when the file is missing.
 * Callers get either a writer scope or a reader scope. The writer opens one connection on first
 * use and runs every write inside a single transaction. The reader opens its own connection lazily
 * and returns query results as lazily enumerated rows. Both scopes hold the owning DatasetDatabase
 * and call its private query and insert helpers, which build SQL from the Scripts constants and
 * run through two generic reader methods and one generic INSERT OR REPLACE method. The helpers
 * assume the tables exist, and only EnsureDatabase creates them.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Text;
using SoldeVik.IxdaVan.Logging;

namespace IxdaVan
{
    /// <summary>
    /// Utility methods for interacting with the application's SQLite database.
    /// </summary>
    internal sealed class DatasetDatabase
    {
        #region Constants

        /// <summary>
        /// File name only; FullPath adds the folder in front of it.
        /// </summary>
        private const string _DatabaseName = "Datasets.db3";

        #endregion

        #region Fields

        /// <summary>
        /// Cached result of FullPath; it stays empty until FullPath is first read.
        /// </summary>
        private string _fullPath;

        #endregion

        #region Properties

        internal string DatabaseName
        {
            get { return _DatabaseName; }
        }

        internal string FullPath
        {
            get
            {
                // The path is built once and reused: the per-user application data folder, then
                // two fixed subfolder names, then the file name.
                if (string.IsNullOrEmpty(_fullPath))
                {
                    string appDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                    char slash = System.IO.Path.DirectorySeparatorChar;
                    string separator = slash.ToString();
                    // The two subfolders are joined with the platform separator inside one string,
                    // so Path.Combine only joins the data folder to that string; the result
                    // matches combining each part separately.
                    _fullPath = System.IO.Path.Combine(appDataFolder, "Lanrivia Systems Inc" + separator + "IxdaVan" + separator + DatabaseName);
                }
                return _fullPath;
            }
        }

        /// <summary>
        /// Checks only that the file exists, not that its tables do.
        /// </summary>
        internal bool FileExists
        {
            get { return System.IO.File.Exists(FullPath); }
        }

        /// <summary>
        /// Creates the folder, an empty database file and all five tables, but only when the file
        /// is missing. The check looks at the file alone, so an existing file is left as it is even
        /// if it holds no tables. That includes a file left behind when a table step threw partway
        /// through.
        /// </summary>
        internal void EnsureDatabase()
        {
            if (!FileExists)
            {
                string folderPath = System.IO.Path.GetDirectoryName(FullPath);

                bool folderExists = System.IO.Directory.Exists(folderPath);
                if (!folderExists)
                {
                    // CreateDirectory also creates any missing parent folders, so one call covers
                    // both subfolders.
                    System.IO.Directory.CreateDirectory(folderPath);
                }

                // Writes an empty SQLite file; the schema is added afterwards over a separate
                // connection.
                SQLiteConnection.CreateFile(FullPath);

                using (var connection = OpenConnection())
                {
                    CreateDocumentTable(connection);
                    CreateWorkspaceTable(connection);
                    CreateFeatureDatasetTable(connection);
                    CreateDatasetTable(connection);
                    CreateLinkTable(connection);
                }
            }
        }

        #endregion

        #region SQLite connections

        /// <summary>
        /// Returns an open connection that the caller owns and must dispose; in this class
        /// EnsureDatabase and ConnectionScopeBase are its callers.
        /// </summary>
        private SQLiteConnection OpenConnection()
        {
            SQLiteConnection result = GetConnection();
            result.Open();
            return result;
        }

        /// <summary>
        /// Creates an unopened connection through the SQLite provider factory and sets only the
        /// data source, which points at FullPath.
        /// </summary>
        private SQLiteConnection GetConnection()
        {
            SQLiteConnection result = (SQLiteConnection)SQLiteFactory.Instance.CreateConnection();
            result.ConnectionString = string.Format("Data Source={0}", FullPath);
            return result;
        }

        #endregion

        #region Readers and writers

        /// <summary>
        /// Returns a writer whose first write opens the connection and begins a transaction. Call
        /// Commit2 to keep the writes, then dispose the scope to release the transaction and the
        /// connection.
        /// </summary>
        internal IMetadataWriter CreateTransactionScope()
        {
            return new TransactionScope(this);
        }

        /// <summary>
        /// Returns a reader that opens its connection on its first query. Collection results are
        /// enumerated lazily, so read them fully before disposing the reader.
        /// </summary>
        internal IMetadataReader CreateReader()
        {
            return new DatasetReader(this);
        }

        /// <summary>
        /// Writer scope: every Write method reads the overridden Connection, so all writes share
        /// one connection and one transaction until Commit2 or Rollback.
        /// </summary>
        private class TransactionScope : ConnectionScopeBase, IDisposable, IMetadataWriter
        {
            /// <summary>
            /// Null until Connection is first read, which begins the transaction; Dispose sets it
            /// back to null.
            /// </summary>
            private SQLiteTransaction _Transaction;

            internal TransactionScope(DatasetDatabase owner) : base(owner)
            {
            }

            /// <summary>
            /// Does nothing before the first write, because the transaction only exists after the
            /// first Connection access.
            /// </summary>
            public void Rollback()
            {
                if (_Transaction != null)
                {
                    _Transaction.Rollback();
                }
            }

            /// <summary>
            /// Commits every write made through this scope. Like Rollback, it does nothing if no
            /// write has happened.
            /// </summary>
            public void Commit2()
            {
                if (_Transaction != null)
                {
                    _Transaction.Commit();
                }
            }

            internal override SQLiteConnection Connection
            {
                get
                {
                    // The base class opens the connection lazily, and the transaction begins on
                    // that same first access. Later reads return the same connection without
                    // starting a second transaction. After disposal the base returns null, so no
                    // transaction is begun.
                    var cnn = base.Connection;
                    if (_Transaction == null && cnn != null)
                    {
                        _Transaction = cnn.BeginTransaction();
                    }
                    return cnn;
                }
            }

            /// <summary>
            /// Stores Document2 items in the Document table; the unique PATH index decides whether
            /// a row is inserted or replaced.
            /// </summary>
            public void WriteWorkspaces(IEnumerable<Document2> items)
            {
                // Database becomes null on dispose, so a write after dispose does nothing instead
                // of throwing.
                if (Database != null)
                {
                    Database.InsertOrUpdateDocuments(Connection, items);
                }
            }

            /// <summary>
            /// Stores Workspace2 items in the Workspace table; the unique HASH index decides insert
            /// or replace.
            /// </summary>
            public void WriteFeatureDatasets(IEnumerable<Workspace2> items)
            {
                if (Database != null)
                {
                    Database.InsertOrUpdateWorkspaces(Connection, items);
                }
            }

            /// <summary>
            /// Stores FeatureDataset items; by the table definition, WORKSPACEID refers to a
            /// Workspace OBJECTID.
            /// </summary>
            public void WriteDatasets(IEnumerable<FeatureDataset> items)
            {
                if (Database != null)
                {
                    Database.InsertOrUpdateFeatureDatasets(Connection, items);
                }
            }

            /// <summary>
            /// Stores Dataset2 items in the Dataset table. FeatureDatasetId may be null, but
            /// WORKSPACEID is NOT NULL.
            /// </summary>
            public void WriteDocuments(IEnumerable<Dataset2> items)
            {
                if (Database != null)
                {
                    Database.InsertOrUpdateDatasets(Connection, items);
                }
            }

            /// <summary>
            /// Stores links; because of the unique index on the DATASETID and DOCUMENTID pair,
            /// writing a pair that already exists replaces that row.
            /// </summary>
            public void WriteLinks(IEnumerable<DocumentDatasetLink> items)
            {
                if (Database != null)
                {
                    Database.InsertOrUpdateLinks(Connection, items);
                }
            }

            /// <summary>
            /// The transaction belongs to the connection, so it is released first and base.Dispose
            /// then closes the connection.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                // Dispose of any managed resources referenced by the class
                if (disposing == true)
                {
                    if (_Transaction != null)
                    {
                        _Transaction.Dispose();
                        _Transaction = null;
                    }
                }

                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Reader scope: each method passes the lazily opened connection to a query helper.
        /// Collection results are lazy iterators, so the scope must stay undisposed until they have
        /// been fully enumerated.
        /// </summary>
        private class DatasetReader : ConnectionScopeBase, IDisposable, IMetadataReader
        {
            internal DatasetReader(DatasetDatabase owner) : base(owner)
            {
            }

            #region Document

            public IEnumerable<Document2> GetDocuments()
            {
                return Database.QueryDocuments(Connection);
            }

            /// <summary>
            /// Looks up a Document2 by OBJECTID; returns null when no row matches.
            /// </summary>
            public Document2 GetWorkspaceById(long objectID)
            {
                return Database.QueryDocument(Connection, objectID);
            }

            /// <summary>
            /// Matches the PATH column exactly; a null argument throws ArgumentNullException from
            /// the helper.
            /// </summary>
            public Document2 GetWorkspaceByName(string path)
            {
                return Database.QueryDocument(Connection, path);
            }

            #endregion

            #region Workspace

            public IEnumerable<Workspace2> GetFeatureDatasets()
            {
                return Database.QueryWorkspaces(Connection);
            }

            public Workspace2 FindWorkspace(long objectID)
            {
                return Database.QueryWorkspace(Connection, objectID);
            }

            /// <summary>
            /// Matches the workspace HASH column; the unique index allows at most one row.
            /// </summary>
            public Workspace2 GetFeatureDatasetByName(string hash)
            {
                return Database.QueryWorkspace(Connection, hash);
            }

            #endregion

            #region FeatureDataset

            public IEnumerable<FeatureDataset> GetDatasets()
            {
                return Database.QueryFeatureDatasets(Connection);
            }

            public FeatureDataset GetDatasetById(long objectID)
            {
                return Database.QueryFeatureDataset(Connection, objectID);
            }

            public FeatureDataset FindFeatureDataset(string hash)
            {
                return Database.QueryFeatureDataset(Connection, hash);
            }

            #endregion

            #region DocumentDatasetLink

            public IEnumerable<DocumentDatasetLink> GetLinks()
            {
                return Database.QueryLinks(Connection);
            }

            public DocumentDatasetLink GetLinkById(long objectID)
            {
                return Database.QueryLink(Connection, objectID);
            }

            /// <summary>
            /// Returns the single link for this document and dataset pair, or null when the pair is
            /// not stored.
            /// </summary>
            public DocumentDatasetLink GetLink(long documentID, long datasetID)
            {
                return Database.QueryLink(Connection, documentID, datasetID);
            }

            /// <summary>
            /// Passes the id to QueryDatasetLinks, which filters on the DATASETID column.
            /// </summary>
            public IEnumerable<DocumentDatasetLink> GetLinksByDocumentId(long id)
            {
                return Database.QueryDatasetLinks(Connection, id);
            }

            /// <summary>
            /// Passes the id to QueryDocumentLinks, which filters on the DOCUMENTID column.
            /// </summary>
            public IEnumerable<DocumentDatasetLink> GetLinksByDatasetId(long id)
            {
                return Database.QueryDocumentLinks(Connection, id);
            }

            #endregion

            #region Dataset

            public IEnumerable<Dataset2> GetAllDatasets()
            {
                return Database.QueryDatasets(Connection);
            }

            /// <summary>
            /// Returns the Dataset2 row with this OBJECTID, or null when there is none.
            /// </summary>
            public Dataset2 GetDocumentById(long objectID)
            {
                return Database.QueryDataset(Connection, objectID);
            }

            /// <summary>
            /// Matches the Dataset HASH column; null is refused by the helper.
            /// </summary>
            public Dataset2 GetDocumentByName(string hash)
            {
                return Database.QueryDataset(Connection, hash);
            }

            #endregion
        }

        /// <summary>
        /// Shared lifetime for both scopes: holds the owner and one lazily opened connection, and
        /// releases both on dispose.
        /// </summary>
        private abstract class ConnectionScopeBase : IDisposable
        {
            /// <summary>
            /// Opened on the first read of Connection and owned by this scope until Dispose.
            /// </summary>
            private SQLiteConnection _Connection;

            protected ConnectionScopeBase(DatasetDatabase owner)
            {
                this.Database = owner;
            }

            #region Properties

            /// <summary>
            /// Virtual so the writer can start its transaction on the same first access. Returns
            /// null once the scope is disposed, because Database is null by then.
            /// </summary>
            internal virtual SQLiteConnection Connection
            {
                get
                {
                    if (_Connection == null && Database != null)
                    {
                        _Connection = Database.OpenConnection();
                    }
                    return _Connection;
                }
            }

            /// <summary>
            /// Set to null on dispose; the null checks in Connection and the writer methods rely on
            /// that.
            /// </summary>
            protected DatasetDatabase Database { private set; get; }

            #endregion

            /// <summary>
            /// Standard dispose pattern: the finalizer is suppressed because the managed resources
            /// have already been released here.
            /// </summary>
            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// Only the managed path (disposing true) releases the connection. When called from the
            /// finalizer, nothing is touched, since other managed objects may already have been
            /// finalized.
            /// </summary>
            protected virtual void Dispose(bool disposing)
            {
                if (disposing == true)
                {
                    if (_Connection != null)
                    {
                        _Connection.Dispose();
                        _Connection = null;
                    }
                    Database = null;
                }
            }

            /// <summary>
            /// Runs only if Dispose was never called; it releases nothing itself.
            /// </summary>
            ~ConnectionScopeBase()
            {
                Dispose(false);
            }
        }
        #endregion

        #region Document

        private IEnumerable<Document2> QueryDocuments(SQLiteConnection connection)
        {
            // Returns every Document row lazily; the command only runs when enumeration starts.
            return ExecuteReader<Document2>(connection, Scripts.TableDocument, ReadDocument);
        }

        private Document2 QueryDocument(SQLiteConnection connection, long objectID)
        {
            // FirstOrDefault stops the iterator after the first row, which runs its finally block
            // and disposes the command.
            return ExecuteReader<Document2>(connection, Scripts.TableDocument, Scripts.FieldObjectID, objectID, ReadDocument).FirstOrDefault();
        }

        private Document2 QueryDocument(SQLiteConnection connection, string path)
        {
            // Null is refused because the helper would turn it into an IS NULL query, and that can
            // never match the NOT NULL PATH column.
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }
            return ExecuteReader<Document2>(connection, Scripts.TableDocument, Scripts.FieldPath, path, ReadDocument).FirstOrDefault();
        }

        /// <summary>
        /// Upserts through the unique PATH index. If the path already exists, SQLite deletes the
        /// old row and inserts a new one with a new OBJECTID, and that id is copied into the item's
        /// Revision.
        /// </summary>
        private void InsertOrUpdateDocuments(SQLiteConnection connection, IEnumerable<Document2> documents)
        {
            if (connection == null) { throw new ArgumentNullException("connection"); }
            if (documents == null) { throw new ArgumentNullException("documents"); }

            ExecuteNonQuery(connection, Scripts.TableDocument,
                            new string[] { Scripts.FieldPath },
                            documents,
                            (document, values) =>
                            {
                                values[0] = document.DocumentPath;
                            });
        }

        private static Document2 ReadDocument(SQLiteDataReader row)
        {
            // OBJECTID is read as a 64-bit integer; PATH is read through an as cast, so a
            // non-string value would become null.
            return new Document2() { DocumentId = Convert.ToInt64(row[Scripts.FieldObjectID]), DocumentPath = row[Scripts.FieldPath] as string };
        }
        #endregion

        #region Workspace

        private IEnumerable<Workspace2> QueryWorkspaces(SQLiteConnection connection)
        {
            return ExecuteReader<Workspace2>(connection, Scripts.TableWorkspace, ReadWorkspace);
        }

        private Workspace2 QueryWorkspace(SQLiteConnection connection, long objectID)
        {
            return ExecuteReader<Workspace2>(connection, Scripts.TableWorkspace, Scripts.FieldObjectID, objectID, ReadWorkspace).FirstOrDefault();
        }

        private Workspace2 QueryWorkspace(SQLiteConnection connection, string hash)
        {
            if (hash == null)
            {
                // Same reason as the path lookup: a null would become an IS NULL query against the
                // NOT NULL HASH column.
                throw new ArgumentNullException("hash");
            }
            return ExecuteReader<Workspace2>(connection, Scripts.TableWorkspace, Scripts.FieldHash, hash, ReadWorkspace).FirstOrDefault();
        }

        /// <summary>
        /// The column order must match the value slots filled below: slot 0 is HASH, 1
        /// FACTORYCLSID, 2 PATH, 3 CONNECTIONPROPERTIES.
        /// </summary>
        private void InsertOrUpdateWorkspaces(SQLiteConnection connection, IEnumerable<Workspace2> workspaces)
        {
            if (connection == null) { throw new ArgumentNullException("connection"); }
            if (workspaces == null) { throw new ArgumentNullException("workspaces"); }

            ExecuteNonQuery(connection, Scripts.TableWorkspace,
                            new string[] { Scripts.FieldHash, Scripts.FieldFactoryClsid, Scripts.FieldPath, Scripts.FieldConnectionProperties },
                            workspaces,
                            (workspace, values) =>
                            {
                                values[0] = workspace.Hash;
                                values[1] = workspace.FactoryClsid;
                                values[2] = workspace.Path;
                                values[3] = workspace.ConnectionProperties;
                            });
        }

        private static Workspace2 ReadWorkspace(SQLiteDataReader row)
        {
            // The three optional text columns come back as null when they hold a database NULL,
            // through the as casts.
            return new Workspace2() { WorkspaceId = Convert.ToInt64(row[Scripts.FieldObjectID]), Hash = row[Scripts.FieldHash] as string, FactoryClsid = row[Scripts.FieldFactoryClsid] as string, Path = row[Scripts.FieldPath] as string, ConnectionProperties = row[Scripts.FieldConnectionProperties] as string };
        }
        #endregion

        #region FeatureDataset

        private IEnumerable<FeatureDataset> QueryFeatureDatasets(SQLiteConnection connection)
        {
            return ExecuteReader<FeatureDataset>(connection, Scripts.TableFeatureDataset, ReadFeatureDataset);
        }

        private FeatureDataset QueryFeatureDataset(SQLiteConnection connection, long objectID)
        {
            return ExecuteReader<FeatureDataset>(connection, Scripts.TableFeatureDataset, Scripts.FieldObjectID, objectID, ReadFeatureDataset).FirstOrDefault();
        }

        private FeatureDataset QueryFeatureDataset(SQLiteConnection connection, string hash)
        {
            if (hash == null)
            {
                throw new ArgumentNullException("hash");
            }
            return ExecuteReader<FeatureDataset>(connection, Scripts.TableFeatureDataset, Scripts.FieldHash, hash, ReadFeatureDataset).FirstOrDefault();
        }

        /// <summary>
        /// Upserts by HASH. WorkspaceId is bound as a long and fills the NOT NULL WORKSPACEID
        /// column.
        /// </summary>
        private void InsertOrUpdateFeatureDatasets(SQLiteConnection connection, IEnumerable<FeatureDataset> featureDatasets)
        {
            if (connection == null) { throw new ArgumentNullException("connection"); }
            if (featureDatasets == null) { throw new ArgumentNullException("featureDatasets"); }

            ExecuteNonQuery(connection, Scripts.TableFeatureDataset,
                            new string[] { Scripts.FieldHash, Scripts.FieldName, Scripts.FieldWorkspaceID },
                            featureDatasets,
                            (featureDataset, values) =>
                            {
                                values[0] = featureDataset.Hash;
                                values[1] = featureDataset.Name;
                                values[2] = featureDataset.WorkspaceId;
                            });
        }

        private static FeatureDataset ReadFeatureDataset(SQLiteDataReader row)
        {
            FeatureDataset featureDataset = new FeatureDataset();
            featureDataset.Id = Convert.ToInt64(row[Scripts.FieldObjectID]);
            featureDataset.Hash = row[Scripts.FieldHash] as string;
            featureDataset.Name = row[Scripts.FieldName] as string;
            // Convert.ToInt64 throws on a database NULL; the NOT NULL rule on WORKSPACEID keeps
            // such values out.
            featureDataset.WorkspaceId = Convert.ToInt64(row[Scripts.FieldWorkspaceID]);
            return featureDataset;
        }
        #endregion

        #region Dataset

        private IEnumerable<Dataset2> QueryDatasets(SQLiteConnection connection)
        {
            return ExecuteReader<Dataset2>(connection, Scripts.TableDataset, ReadDataset);
        }

        private Dataset2 QueryDataset(SQLiteConnection connection, long objectID)
        {
            return ExecuteReader<Dataset2>(connection, Scripts.TableDataset, Scripts.FieldObjectID, objectID, ReadDataset).FirstOrDefault();
        }

        private Dataset2 QueryDataset(SQLiteConnection connection, string hash)
        {
            if (hash == null)
            {
                throw new ArgumentNullException("hash");
            }
            return ExecuteReader<Dataset2>(connection, Scripts.TableDataset, Scripts.FieldHash, hash, ReadDataset).FirstOrDefault();
        }

        /// <summary>
        /// Five columns in slot order HASH, TYPE, NAME, FEATUREDATASETID, WORKSPACEID; a null
        /// FeatureDatasetId goes into the nullable column.
        /// </summary>
        private void InsertOrUpdateDatasets(SQLiteConnection connection, IEnumerable<Dataset2> datasets)
        {
            if (connection == null) { throw new ArgumentNullException("connection"); }
            if (datasets == null) { throw new ArgumentNullException("datasets"); }

            ExecuteNonQuery(connection, Scripts.TableDataset,
                            new string[] { Scripts.FieldHash, Scripts.FieldType, Scripts.FieldName, Scripts.FieldFeatureDatasetID, Scripts.FieldWorkspaceID },
                            datasets,
                            (dataset, values) =>
                            {
                                values[0] = dataset.Hash;
                                values[1] = dataset.Type;
                                values[2] = dataset.Name;
                                values[3] = dataset.FeatureDatasetId;
                                values[4] = dataset.WorkspaceId;
                            });
        }

        private static Dataset2 ReadDataset(SQLiteDataReader row)
        {
            Dataset2 dataset = new Dataset2();
            dataset.Id = Convert.ToInt64(row[Scripts.FieldObjectID]);
            dataset.Hash = row[Scripts.FieldHash] as string;
            // TYPE is narrowed to int; Convert.ToInt32 throws OverflowException if the stored
            // value is outside the int range.
            dataset.Type = Convert.ToInt32(row[Scripts.FieldType]);
            dataset.Name = row[Scripts.FieldName] as string;
            // The as long? cast turns a database NULL into null; SQLite integers arrive boxed as
            // Int64, so a stored id passes through unchanged.
            dataset.FeatureDatasetId = row[Scripts.FieldFeatureDatasetID] as long?;
            dataset.WorkspaceId = Convert.ToInt64(row[Scripts.FieldWorkspaceID]);
            return dataset;
        }
        #endregion

        #region DocumentDatasetLink

        private IEnumerable<DocumentDatasetLink> QueryLinks(SQLiteConnection connection)
        {
            return ExecuteReader<DocumentDatasetLink>(connection, Scripts.TableLink, ReadLink);
        }

        private DocumentDatasetLink QueryLink(SQLiteConnection connection, long objectID)
        {
            return ExecuteReader<DocumentDatasetLink>(connection, Scripts.TableLink, Scripts.FieldObjectID, objectID, ReadLink).FirstOrDefault();
        }

        /// <summary>
        /// Filters on two columns at once, which the one-column ExecuteReader cannot do, so the
        /// command is built here. Only the first matching row is read; the unique pair index allows
        /// no more than one.
        /// </summary>
        private DocumentDatasetLink QueryLink(SQLiteConnection connection, long documentID, long datasetID)
        {
            System.Data.SQLite.SQLiteCommand cmd = null;
            try
            {
                cmd = connection.CreateCommand();
                var parameter1 = cmd.Parameters.AddWithValue("@" + Scripts.FieldDocumentID, documentID);
                var parameter2 = cmd.Parameters.AddWithValue("@" + Scripts.FieldDatasetID, datasetID);
                // Values go in as named parameters; only the fixed table and column names are
                // formatted into the text, giving SELECT * FROM 'WorkspaceDocumentLink' WHERE
                // [DOCUMENTID] = @DOCUMENTID AND [DATASETID] = @DATASETID.
                cmd.CommandText = string.Format("SELECT * FROM '{0}' WHERE [{1}] = {2} AND [{3}] = {4}", Scripts.TableLink, Scripts.FieldDocumentID, parameter1.ParameterName, Scripts.FieldDatasetID, parameter2.ParameterName);
                using (var reader = cmd.ExecuteReader())
                {
                    if (reader.HasRows == true && reader.Read() == true)
                    {
                        // Returning from inside the using and try blocks still disposes the reader
                        // and then the command.
                        return ReadLink(reader);
                    }
                }
            }
            finally
            {
                if (cmd != null)
                {
                    cmd.Dispose();
                    cmd = null;
                }
            }
            // Reached when no row matched.
            return null;
        }

        private IEnumerable<DocumentDatasetLink> QueryDatasetLinks(SQLiteConnection connection, long datasetID)
        {
            // Filters on the DATASETID column with the given id.
            return ExecuteReader<DocumentDatasetLink>(connection, Scripts.TableLink, Scripts.FieldDatasetID, datasetID, ReadLink);
        }

        private IEnumerable<DocumentDatasetLink> QueryDocumentLinks(SQLiteConnection connection, long documentID)
        {
            // Filters on the DOCUMENTID column with the given id.
            return ExecuteReader<DocumentDatasetLink>(connection, Scripts.TableLink, Scripts.FieldDocumentID, documentID, ReadLink);
        }

        /// <summary>
        /// Upserts on the unique DATASETID and DOCUMENTID pair; writing an existing pair replaces
        /// the row and gives it a new OBJECTID.
        /// </summary>
        private void InsertOrUpdateLinks(SQLiteConnection connection, IEnumerable<DocumentDatasetLink> links)
        {
            if (connection == null) { throw new ArgumentNullException("connection"); }
            if (links == null) { throw new ArgumentNullException("links"); }

            ExecuteNonQuery(connection, Scripts.TableLink,
                            new string[] { Scripts.FieldDocumentID, Scripts.FieldDatasetID },
                            links,
                            (link, values) =>
                            {
                                values[0] = link.DocumentId;
                                values[1] = link.DatasetId;
                            });
        }

        private static DocumentDatasetLink ReadLink(SQLiteDataReader row)
        {
            return new DocumentDatasetLink() { Id = Convert.ToInt64(row[Scripts.FieldObjectID]), DocumentId = Convert.ToInt64(row[Scripts.FieldDocumentID]), DatasetId = Convert.ToInt64(row[Scripts.FieldDatasetID]) };
        }
        #endregion

        #region SQLite utilities

        /// <summary>
        /// Iterator: nothing runs until enumeration starts, and the command and reader stay open
        /// between yields. The connection must remain open until enumeration ends. Stopping early
        /// still runs the finally block when the enumerator is disposed, as foreach and
        /// FirstOrDefault do.
        /// </summary>
        private static IEnumerable<T> ExecuteReader<T>(SQLiteConnection connection,
                                                       string command,
                                                       Func<System.Data.SQLite.SQLiteDataReader, T> selector) where T : class
        {
            System.Data.SQLite.SQLiteCommand cmd = null;

            try
            {
                cmd = connection.CreateCommand();
                // Here command is a table name, written in quotes as an identifier. Selecting
                // every column lets the Read methods look fields up by name.
                cmd.CommandText = string.Format("SELECT * FROM '{0}'", command);
                using (var reader = cmd.ExecuteReader())
                {
                    // HasRows guards the first Read. The do-while yields the current row and
                    // advances until Read returns false, so an empty table yields nothing.
                    if (reader.HasRows == true && reader.Read() == true)
                    {
                        do
                        {
                            // The selector must copy values out right away, because the reader
                            // moves to the next row on the following iteration.
                            yield return selector(reader);
                        }
                        while (reader.Read() == true);
                    }
                }
            }
            finally
            {
                if (cmd != null)
                {
                    cmd.Dispose();
                    cmd = null;
                }
            }
        }

        /// <summary>
        /// Same lazy pattern as the overload above, filtered on one column. A null value produces
        /// an IS NULL test, since an = comparison with NULL never matches in SQL; the parameter is
        /// still added but goes unused in that case.
        /// </summary>
        private static IEnumerable<T> ExecuteReader<T>(SQLiteConnection connection,
                                                       string command,
                                                       string columnName, object columnValueOrNull,
                                                       Func<System.Data.SQLite.SQLiteDataReader, T> selector) where T : class
        {
            System.Data.SQLite.SQLiteCommand cmd = null;
            System.Data.SQLite.SQLiteParameter parameter = null;
            try
            {
                cmd = connection.CreateCommand();
                parameter = cmd.Parameters.AddWithValue("@" + columnName, columnValueOrNull);
                // Example: table Workspace, column HASH and value "x" give SELECT * FROM
                // 'Workspace' WHERE [HASH] = @HASH with @HASH bound to "x"; a null value gives
                // WHERE [HASH] IS NULL instead.
                cmd.CommandText = (columnValueOrNull == null) ? string.Format(@"SELECT * FROM '{0}' WHERE [{1}] IS NULL", command, columnName) : string.Format("SELECT * FROM '{0}' WHERE [{1}] = {2}", command, columnName, parameter.ParameterName);
                using (var reader = cmd.ExecuteReader())
                {
                    if (reader.HasRows == true && reader.Read() == true)
                    {
                        do
                        {
                            yield return selector(reader);
                        }
                        while (reader.Read() == true);
                    }
                }
            }
            finally
            {
                if (cmd != null)
                {
                    cmd.Dispose();
                    cmd = null;
                }
            }
        }

        /// <summary>
        /// Prepares one INSERT OR REPLACE command and runs it once per non-null item, rebinding the
        /// same parameters each time. T must be IRevisioned so the new row id can be stored in
        /// Revision. Any exception is logged with the table name and rethrown; rows written before
        /// it stay in whatever transaction the connection holds.
        /// </summary>
        private static void ExecuteNonQuery<T>(SQLiteConnection connection,
                                               string commandHead, string[] columnNames,
                                               IEnumerable<T> items,
                                               Action<T, object[]> itemValueSelector) where T : class, IRevisioned
        {
            try
            {
                using (System.Data.SQLite.SQLiteCommand cmd = connection.CreateCommand())
                {
                    // (@VALUE1, @VALUE2, ...)
                    StringBuilder values = new StringBuilder();
                    // Adds one parameter per column in column order, so parameter index j later
                    // lines up with value slot j.
                    foreach (string columnName in columnNames)
                    {
                        if (values.Length > 0)
                        {
                            values.Append(",");
                        }

                        System.Data.SQLite.SQLiteParameter parameter = cmd.CreateParameter();
                        parameter.ParameterName = "@" + columnName;
                        cmd.Parameters.Add(parameter);
                        values.Append(parameter.ParameterName);
                    }
                    // Example for links: INSERT OR REPLACE INTO 'WorkspaceDocumentLink'
                    // (DOCUMENTID,DATASETID) VALUES (@DOCUMENTID,@DATASETID). OBJECTID is never
                    // listed, so SQLite assigns it.
                    cmd.CommandText = string.Format("INSERT OR REPLACE INTO '{0}' ({1}) VALUES ({2})", commandHead, string.Join(",", columnNames), values);

                    // One buffer is reused for every item. The selector must fill every slot, or a
                    // value left from the previous item would be bound again.
                    object[] rowValues = new object[columnNames.Length];

                    foreach (T item in items)
                    {
                        // Null items are skipped without any error.
                        if (item != null)
                        {
                            itemValueSelector(item, rowValues);
                            for (int j = 0; j < rowValues.Length; j++)
                            {
                                cmd.Parameters[j].Value = rowValues[j];
                            }

                            if (cmd.ExecuteNonQuery() > 0)
                            {
                                // Require that record was *really* inserted to obtain ID, but let false
                                // positives slip through because Execute method can't differentiate between
                                // UPDATE and INSERT[OR REPLACE].
                                if (connection.LastInsertRowId > 0)
                                {
                                    // On a replace, SQLite deletes the conflicting row and inserts
                                    // a new one, so this id is the new OBJECTID, not the old one.
                                    item.Revision = connection.LastInsertRowId;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Exception executing command ({0})", commandHead);
                // A bare throw keeps the original stack trace for the caller.
                throw;
            }
        }

        /// <summary>
        /// Runs one fixed SQL text with no parameters; in this class only the table and index
        /// creation methods call it.
        /// </summary>
        private static void ExecuteNonQuery(SQLiteConnection connection, string queryText)
        {
            using (var command = connection.CreateCommand())
            {
                command.CommandText = queryText;
                command.CommandType = System.Data.CommandType.Text;
                command.ExecuteNonQuery();
            }
        }

        #endregion

        #region SQLite commands

        /// <summary>
        /// Creates Document with an autoincrement OBJECTID and a NOT NULL PATH, then the unique
        /// PATH index that the document upsert relies on.
        /// </summary>
        private static void CreateDocumentTable(SQLiteConnection connection)
        {
            string commandTable = string.Format(Scripts.CreateTableDocument, Scripts.TableDocument, Scripts.FieldObjectID, Scripts.FieldPath);
            string commandPK = string.Format(Scripts.CreateIndexDocument, Scripts.TableDocument, Scripts.FieldPath);
            ExecuteNonQuery(connection, commandTable);
            ExecuteNonQuery(connection, commandPK);
        }

        private static void CreateWorkspaceTable(SQLiteConnection connection)
        {
            // Workspace gets the same pattern: an autoincrement OBJECTID, a NOT NULL HASH and
            // three optional text columns, with a unique index on HASH for upserts.
            string commandTable = string.Format(Scripts.CreateTableWorkspace, Scripts.TableWorkspace, Scripts.FieldObjectID, Scripts.FieldHash, Scripts.FieldFactoryClsid, Scripts.FieldPath, Scripts.FieldConnectionProperties);
            string commandPK = string.Format(Scripts.CreateIndexWorkspace, Scripts.TableWorkspace, Scripts.FieldHash);

            ExecuteNonQuery(connection, commandTable);
            ExecuteNonQuery(connection, commandPK);
        }

        private static void CreateFeatureDatasetTable(SQLiteConnection connection)
        {
            // Placeholders {5} and {6} name the Workspace table and its OBJECTID for the
            // WORKSPACEID foreign key.
            string table = string.Format(Scripts.CreateTableFeatureDataset, Scripts.TableFeatureDataset, Scripts.FieldObjectID, Scripts.FieldHash, Scripts.FieldName, Scripts.FieldWorkspaceID, Scripts.TableWorkspace, Scripts.FieldObjectID);
            string index1 = string.Format(Scripts.CreateIndexFeatureDataset, Scripts.TableFeatureDataset, Scripts.FieldHash);

            ExecuteNonQuery(connection, table);
            ExecuteNonQuery(connection, index1);
        }

        private static void CreateDatasetTable(SQLiteConnection connection)
        {
            // Eleven format arguments fill the placeholders in order: FEATUREDATASETID ({5}) is
            // nullable and refers to FeatureDataset, and WORKSPACEID ({6}) is NOT NULL and refers
            // to Workspace.
            string table = string.Format(Scripts.CreateTableDataset, Scripts.TableDataset, Scripts.FieldObjectID, Scripts.FieldHash, Scripts.FieldType, Scripts.FieldName, Scripts.FieldFeatureDatasetID, Scripts.FieldWorkspaceID, Scripts.TableFeatureDataset, Scripts.FieldObjectID, Scripts.TableWorkspace, Scripts.FieldObjectID);
            string index1 = string.Format(Scripts.CreateIndexDataset, Scripts.TableDataset, Scripts.FieldHash);

            ExecuteNonQuery(connection, table);
            ExecuteNonQuery(connection, index1);
        }

        /// <summary>
        /// Besides the two single-column lookup indexes, a unique index on the DATASETID and
        /// DOCUMENTID pair keeps each pair once and drives the link upsert.
        /// </summary>
        private static void CreateLinkTable(SQLiteConnection connection)
        {
            string table = string.Format(Scripts.CreateTableLink, Scripts.TableLink, Scripts.FieldObjectID, Scripts.FieldDocumentID, Scripts.FieldDatasetID, Scripts.TableDocument, Scripts.FieldObjectID, Scripts.TableDataset, Scripts.FieldObjectID);
            string documentIndex = string.Format(Scripts.CreateIndexLinkDocument, Scripts.TableLink, Scripts.FieldDocumentID);
            string datasetIndex = string.Format(Scripts.CreateIndexLinkDataset, Scripts.TableLink, Scripts.FieldDatasetID);
            // DATASETID is passed first, so the composite index leads with it.
            string index = string.Format(Scripts.CreateIndexLinkPrimaryKey, Scripts.TableLink, Scripts.FieldDatasetID, Scripts.FieldDocumentID);

            ExecuteNonQuery(connection, table);
            ExecuteNonQuery(connection, documentIndex);
            ExecuteNonQuery(connection, datasetIndex);
            ExecuteNonQuery(connection, index);
        }
        #endregion

        #region Table/Field Names

        /// <summary>
        /// Fixed table names, column names and CREATE statements. Each script is a format string
        /// whose numbered placeholders are filled by the Create*Table methods.
        /// </summary>
        private class Scripts
        {
            public const string TableWorkspace = "Workspace";
            public const string TableDocument = "Document";
            public const string TableLink = "WorkspaceDocumentLink";
            public const string TableFeatureDataset = "FeatureDataset";
            public const string TableDataset = "Dataset";

            //// Table column names
            public const string FieldObjectID = "OBJECTID";
            public const string FieldPath = "PATH";
            public const string FieldHash = "HASH";
            public const string FieldFactoryClsid = "FACTORYCLSID";
            public const string FieldConnectionProperties = "CONNECTIONPROPERTIES";
            public const string FieldWorkspaceID = "WORKSPACEID";
            public const string FieldDocumentID = "DOCUMENTID";
            public const string FieldDatasetID = "DATASETID";
            public const string FieldFeatureDatasetID = "FEATUREDATASETID";
            public const string FieldName = "NAME";
            public const string FieldType = "TYPE";

            //// Table and index creation
            public const string CreateTableDocument = @"CREATE TABLE IF NOT EXISTS '{0}' ({1} INTEGER PRIMARY KEY AUTOINCREMENT, {2} TEXT NOT NULL)";
            /// <summary>
            /// A unique index on PATH; INSERT OR REPLACE on the Document table therefore replaces
            /// rows by path.
            /// </summary>
            public const string CreateIndexDocument = @"CREATE UNIQUE INDEX IF NOT EXISTS 'IndexDocumentPrimaryKey' ON '{0}' ({1} ASC)";

            public const string CreateTableWorkspace = @"CREATE TABLE IF NOT EXISTS '{0}' ({1} INTEGER PRIMARY KEY AUTOINCREMENT, {2} TEXT NOT NULL, {3} TEXT, {4} TEXT, {5} TEXT)";
            public const string CreateIndexWorkspace = @"CREATE UNIQUE INDEX IF NOT EXISTS 'IndexWorkspacePrimaryKey' ON '{0}' ({1} ASC)";

            /// <summary>
            /// WORKSPACEID is NOT NULL, so every feature dataset row carries a workspace id.
            /// </summary>
            public const string CreateTableFeatureDataset = @"CREATE TABLE IF NOT EXISTS '{0}' ({1} INTEGER PRIMARY KEY AUTOINCREMENT, {2} TEXT NOT NULL, {3} TEXT, {4} INTEGER NOT NULL, FOREIGN KEY ({4}) REFERENCES '{5}' ({6}))";
            public const string CreateIndexFeatureDataset = @"CREATE UNIQUE INDEX IF NOT EXISTS 'IndexFeatureDatasetPrimaryKey' ON '{0}' ({1} ASC)";

            /// <summary>
            /// TYPE and WORKSPACEID are required; NAME and FEATUREDATASETID may be left NULL.
            /// </summary>
            public const string CreateTableDataset = @"CREATE TABLE IF NOT EXISTS '{0}' ({1} INTEGER PRIMARY KEY AUTOINCREMENT, {2} TEXT NOT NULL, {3} INTEGER NOT NULL, {4} TEXT, {5} INTEGER, {6} INTEGER NOT NULL, FOREIGN KEY ({5}) REFERENCES '{7}' ({8}), FOREIGN KEY ({6}) REFERENCES '{9}' ({10}))";
            public const string CreateIndexDataset = @"CREATE UNIQUE INDEX IF NOT EXISTS 'IndexDatasetPrimaryKey' ON '{0}' ({1} ASC)";

            public const string CreateTableLink = @"CREATE TABLE IF NOT EXISTS '{0}' ({1} INTEGER PRIMARY KEY AUTOINCREMENT, {2} INTEGER NOT NULL, {3} INTEGER NOT NULL, FOREIGN KEY ({2}) REFERENCES '{4}' ({5}), FOREIGN KEY ({3}) REFERENCES '{6}' ({7}))";
            /// <summary>
            /// The columns are indexed in the order ({1}, {2}) as passed by CreateLinkTable.
            /// </summary>
            public const string CreateIndexLinkPrimaryKey = @"CREATE UNIQUE INDEX IF NOT EXISTS 'IndexWorkspaceDocumentPrimaryKey' ON '{0}' ({1}, {2} ASC)";
            public const string CreateIndexLinkDocument = @"CREATE INDEX IF NOT EXISTS 'IndexLinkDocument' ON '{0}' ({1} ASC)";
            public const string CreateIndexLinkDataset = @"CREATE INDEX IF NOT EXISTS 'IndexLinkDataset' ON '{0}' ({1} ASC)";
        }

        #endregion
    }
}
