/*
 * Hands out data-source objects, search tasks and an asynchronous change run, and all of them find
 * datasets through one shared workspace locator. Comparers are cached per data-source full path in
 * a static dictionary, so the cache is shared by every instance and outlives any one service.
 */
namespace IxdaVan {
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using ESRI.ArcGIS.Catalog;
    using ESRI.ArcGIS.esriSystem;
    using ESRI.ArcGIS.Geodatabase;
    using SoldeVik.IxdaVan.Tools.ChangeDatasources;

    public sealed class SearchService {
        private readonly string ArcGISInstallDirPath;
        private readonly WorkspaceLocator locator_;
        private readonly DatasourceChangeRunner search_;
        private IGxCatalog gxCatalog_;

        public SearchService(string arcGisInstallDirPath, IGxCatalog gxCatalog) {
            ArcGISInstallDirPath = arcGisInstallDirPath;
            gxCatalog_ = gxCatalog;
            // The locator is built once and passed to the runner here and to each task from
            // CreateSearchTask, so every lookup goes through the same object.
            locator_ = new WorkspaceLocator(gxCatalog_);
            search_ = new DatasourceChangeRunner(arcGisInstallDirPath, locator_);
        }

        public System.Threading.Tasks.Task RunSearchAsync(IEnumerable<XtDataSourceSearchTask> tasks, System.Threading.CancellationToken cancellationToken, XtDataSourceSearchParameters parameters) {
            // Only reorders the arguments for the runner; how tasks run and how cancellation is
            // observed is decided by ChangeAsync.
            return search_.ChangeAsync(tasks, parameters, cancellationToken);
        }

        public static DatasourceComparer GetCachedEntry(string folderPath) {
            DatasourceComparer referencer;
            // On a miss TryGetValue leaves referencer null, so callers get null rather than an
            // exception.
            _folderToReferencer.TryGetValue(folderPath, out referencer);
            return referencer;
        }

        public DatasourceComparer GetOrCreateEntry(XtDataSource dataSource) {
            var folderPath = dataSource.FullPath;
            DatasourceComparer referencer;
            // Keys use the default case-sensitive comparer, so paths that differ only in case get
            // separate comparers. Once an entry exists, any later data source with the same
            // FullPath gets that same comparer back.
            if (!_folderToReferencer.TryGetValue(folderPath, out referencer)) {
                _folderToReferencer[folderPath] = referencer = new DatasourceComparer(dataSource, ArcGISInstallDirPath);
            }
            return referencer;
        }

        public XtDataSource CreateDataSource(string nameOrPath) {
            var name = locator_.FindDatasetUnfiltered(nameOrPath);
            // With no match, the string constructor treats nameOrPath as a feature class path. A
            // match that is not an IName becomes null, and the constructor then throws
            // ArgumentNullException.
            return name == null ? new XtDataSource(nameOrPath) : new XtDataSource(name as IName);
        }

        public XtDataSourceSearchTask CreateSearchTask(XtDataSource dataSource, ICollection<XtDataSource> replaceWithCandidates) {
            return new XtDataSourceSearchTask(dataSource, ArcGISInstallDirPath, locator_, replaceWithCandidates);
        }

        private static Dictionary<string, DatasourceComparer> _folderToReferencer = new Dictionary<string, DatasourceComparer>();
    }
}
