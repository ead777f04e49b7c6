/*
 * Finds which project documents under a set of folders reference a given list of archived
 * datasets, and reports each match through RegisterDocument. The constructor flattens the dataset
 * names, including the children of feature datasets, into a case-insensitive lookup keyed by
 * GetKey. Run then either resolves documents through the metadata reader or calls Context.Prepare,
 * and in both cases walks every configured folder tree. RegisterDocument filters hits to known
 * datasets and raises OnDatasetFound once per dataset and document path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;

using SoldeVik.IxdaVan.Logging;
using BriteTra.DatasetAssociations;

namespace IxdaVan
{
    internal sealed class WorkspaceDocumentCollector : AssociationActionBase
    {
        /// <summary>
        /// Sorted copy of the folder list with the OrdinalIgnoreCase comparer, which
        /// IsInDocumentFolders needs for its binary search.
        /// </summary>
        private readonly string[] prjFileFolderPaths;
        /// <summary>
        /// Maps GetKey of each dataset name to its entry, ignoring case; a repeated key keeps only
        /// the last name loaded.
        /// </summary>
        private readonly Dictionary<string, DatasetEntry> relFGDBs;

        internal WorkspaceDocumentCollector(LicenseChecker licenseChecker, IList<IName> archivedDatasetNames, IList<string> prjFileFolderPaths)
            : base(licenseChecker)
        {
            if (archivedDatasetNames == null)
                throw new ArgumentNullException("archivedDatasetNames");
            if (prjFileFolderPaths == null)
                throw new ArgumentNullException("prjFileFolderPaths");
            relFGDBs = new Dictionary<string, DatasetEntry>(StringComparer.OrdinalIgnoreCase);
            // The copy is assigned to the field and sorted in one step, so the caller's list is
            // left in its order.
            Array.Sort(this.prjFileFolderPaths = prjFileFolderPaths.ToArray(), StringComparer.OrdinalIgnoreCase);
            LoadFGDBs(archivedDatasetNames);
        }
        private void LoadFGDBs(IList<IName> e)
        {
            foreach (IName n in e)
            {
                // Every loop in this class returns early as soon as Checker.IsLicensed is true,
                // leaving the work partly done.
                if (Checker.IsLicensed) return;
                if (n == null) continue;
                relFGDBs[GetKey(n)] = new DatasetEntry(n);
                // Only feature datasets are expanded; their children are added under their own
                // keys beside the parent.
                IFeatureDatasetName fds = n as IFeatureDatasetName;
                if (fds != null)
                    LoadFGDBs(fds);
            }
        }
        private void LoadFGDBs(IFeatureDatasetName fds)
        {
            if (fds == null) return;
            IFeatureDatasetName2 fds2;
            LoadFGDBs(fds.FeatureClassNames);
            LoadFGDBs(fds.GeometricNetworkNames);
            LoadFGDBs(fds.RelationshipClassNames);
            LoadFGDBs(fds.TableNames);
            // Topologies are only enumerated when the name also implements IFeatureDatasetName2.
            if ((fds2 = fds as IFeatureDatasetName2) != null)
                LoadFGDBs(fds2.TopologyNames);
        }
        private void LoadFGDBs(IEnumDatasetName e)
        {
            if (e == null) return;
            // The enumerator is reset before reading, so it is read from its start even if it was
            // used before.
            e.Reset();
            IDatasetName n;
            while ((n = e.Next()) != null)
            {
                if (Checker.IsLicensed) return;
                // Names that do not implement IName are skipped without logging.
                IName fds = n as IName;
                if (fds != null)
                    relFGDBs[GetKey(fds)] = new DatasetEntry(fds);
            }
        }
        protected override void Run()
        {
            // With no datasets loaded there is nothing to match, so neither metadata nor folders
            // are read.
            if (relFGDBs.Count == 0) return;
            if (Checker.IsLicensed) return;

            if (Context.UseMetadata) CollectFromMetadata();
            else Context.Prepare();

            // Both the metadata branch and the Prepare branch still scan all folder trees.
            foreach (string path in prjFileFolderPaths)
            {
                if (Checker.IsLicensed) return;
                ScanDirectory(path);
            }
        }
        private void CollectFromMetadata()
        {
            using (IMetadataReader reader = Context.OpenReader())
            {
                foreach (string key in relFGDBs.Keys)
                {
                    if (Checker.IsLicensed) return;
                    Dataset2 dataset = reader.GetDocumentByName(key);
                    if (dataset == null) continue;
                    // The links are copied into a list before the loop that reads further records
                    // from the same reader.
                    foreach (DocumentDatasetLink link in reader.GetLinksByDocumentId(dataset.Id).ToList())
                    {
                        if (Checker.IsLicensed) return;
                        Document2 doc = reader.GetWorkspaceById(link.DocumentId);
                        if (doc == null) continue;
                        // Documents outside the configured folder trees are ignored even when the
                        // metadata links them.
                        if (!IsInDocumentFolders(Path.GetDirectoryName(doc.DocumentPath))) continue;
                        foreach (ResourceWriter writer in Writers)
                        {
                            if (Checker.IsLicensed) return;
                            // Writers are tried in order: one that can read the path but fails to
                            // open it is logged and the next is tried, while the first one that
                            // opens ends the search through the break below.
                            if (!writer.CanRead(doc.DocumentPath)) continue;
                            try
                            {
                                writer.Open(doc.DocumentPath);
                            }
                            catch (Exception e)
                            {
                                Logger.Error(e, "Could not open the document [{0}].", doc.DocumentPath);
                                continue;
                            }
                            try
                            {
                                foreach (PropertyMapping m in writer.Mappings)
                                {
                                    if (Checker.IsLicensed) return;
                                    // A failure on one mapping is logged and the remaining
                                    // mappings of the same document are still read.
                                    try
                                    {
                                        RegisterDocument(m.Dataset, writer.Document, m.IsBroken);
                                    }
                                    catch (Exception e)
                                    {
                                        Logger.Error(e, "Could not read the dataset [{0}] of the document [{1}].", m.Name, doc.DocumentPath);
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                Logger.Error(e, "Could not read the datasets of the document [{0}].", doc.DocumentPath);
                            }
                            finally
                            {
                                // The writer is closed whether reading finished, threw or returned
                                // early.
                                writer.Close();
                            }
                            break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Checks the path and then each parent in turn against the sorted list. For example,
        /// C:\a\b\c with C:\A in the list tests C:\a\b\c, then C:\a\b, then C:\a, which matches
        /// because case is ignored.
        /// </summary>
        private bool IsInDocumentFolders(string path)
        {
            do
            {
                if (Array.BinarySearch(prjFileFolderPaths, path, StringComparer.OrdinalIgnoreCase) >= 0)
                    return true;
            }
            while ((path = Path.GetDirectoryName(path)) != null);
            return false;
        }
        private void ScanDirectory(string path)
        {
            if (Checker.IsLicensed) return;
            // A folder that is missing or was removed during the scan is skipped silently.
            if (!Directory.Exists(path)) return;

            string[] files = null;
            try
            {
                files = Directory.GetFiles(path);
            }
            catch (Exception e)
            {
                files = null;
                Logger.Error(e, "Could not get the files of the folder [{0}].", path);
            }
            // ProcessFiles is called even when listing the files failed and files is null.
            ProcessFiles(files);
            if (Checker.IsLicensed) return;

            string[] folders = null;
            try
            {
                folders = Directory.GetDirectories(path);
            }
            catch (Exception e)
            {
                folders = null;
                Logger.Error(e, "Could not get the subfolders of the folder [{0}].", path);
            }
            // If the subfolders cannot be listed, the recursion stops at this folder but the files
            // already processed stay registered.
            if (folders == null) return;
            foreach (string folder in folders)
            {
                if (Checker.IsLicensed) return;
                ScanDirectory(folder);
            }
        }
        protected override void RegisterDocument(IDataset y, DocumentInfo pdi, bool isBroken)
        {
            if (Checker.IsLicensed) return;
            // Only datasets whose key was loaded in the constructor are reported; others are
            // dropped.
            string key = GetKey(y);
            DatasetEntry h;
            if (!relFGDBs.TryGetValue(key, out h)) return;
            // HashSet.Add returns false for a path already recorded for this dataset, ignoring
            // case, so a document is reported once per dataset even if found by both metadata and
            // scanning.
            if (!h.DocumentPaths.Add(pdi.Path)) return;
            // Collector is optional; the event is raised whether or not it is set.
            if (Collector != null)
                Collector.Add(y);
            DatasetEventArgs args = new DatasetEventArgs(y.FullName, y.Type, pdi, isBroken);
            OnDatasetFound(args);
        }

        private class DatasetEntry
        {
            private HashSet<string> documentPaths;
            private IName name;

            internal DatasetEntry(IName name)
            {
                Name = name;
            }

            internal IName Name
            {
                get { return name; }
                private set { name = value; }
            }

            /// <summary>
            /// Creates the case-insensitive set on first access, so entries without matches
            /// allocate no set.
            /// </summary>
            internal HashSet<string> DocumentPaths
            {
                get
                {
                    if (documentPaths == null)
                        documentPaths = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                    return documentPaths;
                }
            }
        }
    }
}
