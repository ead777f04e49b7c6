using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;

namespace SoldeVik.IxdaVan.Tools.ChangeDatasources
{
    /// <summary>
    /// This class contains parameters that aid in the search of datasources on disk matching patterns.
    /// </summary>
    public class XtDataSourceSearchParameters
    {
        #region PrefixSuffixSearchParameters
        private XtDataSource           _refDataSource;          // the datasource which contains folder information that is used to guide search of potential datasource

        private XtDataSource           _origDataSource;         // the datasource that has to be changed

        private string                 _prefix;

        private string                 _suffix;

        /// <summary>
        /// Gets or sets the reference datasource. This datasource contains folder information that is used to guide search of potentiual datasources.
        /// </summary>
        /// <value>The datasource against</value>
        public XtDataSource ReferenceDataSource
        {
            get { return _refDataSource; }
            set { _refDataSource = value; }
        }

        /// <summary>
        /// Gets or sets the original datasource. This datasource contains the datasource that has to be changed.
        /// </summary>
        /// <value>The datasource that has to be changed</value>
        public XtDataSource OriginalDataSource
        {
            get { return _origDataSource; }
            set { _origDataSource = value; }
        }

        /// <summary>
        /// Gets or sets the prefix..
        /// </summary>
        /// <value>The prefix.</value>
        public string Prefix
        {
            get { return _prefix; }
            set { _prefix = value; }
        }

        /// <summary>
        /// Gets or sets the suffix.
        /// </summary>
        /// <value>The suffix.</value>
        public string Suffix
        {
            get { return _suffix; }
            set { _suffix = value; }
        }
        #endregion
    }

    /// <summary>
    /// This class is used to search for possible datasources that are candidates for replacing a specific datasource (that is slated for replacement).
    /// It looks around the neighborhood of the datasource slated for replacement for another possible datasource which could replace it
    /// </summary>
    public sealed class XtDataSourceSearchTask
    {
        private readonly Mutex                 _mutex = new Mutex();                                  // used to serialize additions to the found datasources
        
        private readonly global::IxdaVan.WorkspaceLocator            _converter;

        private bool                       _isActive;                      // whether the task is currently activelly (searching for possible datasources) or not

        private readonly XtDataSource          _wsDataSource;                        // the datasource slated to be replaced

        private readonly string[]              _pathPieces;

        private readonly string                _drive;                         // the drive which the workspace of the datasource slated to be replaced is on

        private readonly string                _documentFolder;                // the folder which the first document defaut workspace is in

        private readonly esriDatasetType       _datasetType;                   // the type of the datasource slated to replaced

        private readonly HashSet<string>       _searchedFolders = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);      // the folders which have already been searched

        private XtDataSourceSearchParameters   _searchParams;                  // the parameters used in searching for the possible datasources

        private readonly ICollection<XtDataSource>        _foundDataSources;              // the list of all found datasources for this search task

        /// <summary>
        /// Initializes a new instance of the <see cref="XtDataSourceSearchTask"/> class.
        /// </summary>
        /// <param name="dataSource">The datasource slated to be replaced.</param>
        /// <param name="documentPath">The first document (by sorted name) default workspace path.</param>
        /// <param name="foundDataSources">The set of all possible datasource candidate which can replace the slated datasources.</param>
        /// <exception cref="System.ArgumentNullException">Thrown when dataSource parameter is null</exception>
        /// <exception cref="ArgumentNullException">Thrown when foundDataSources parameter is null</exception>
        public XtDataSourceSearchTask(XtDataSource dataSource, string documentPath, global::IxdaVan.WorkspaceLocator pathToNameConverter, ICollection<XtDataSource> foundDataSources)
        {
            if (dataSource == null)
            {
                throw new ArgumentNullException("dataSource");
            }
            if (pathToNameConverter == null)
            {
                throw new ArgumentNullException("pathToNameConverter");
            }
            if (foundDataSources == null)
            {
                throw new ArgumentNullException("foundDataSources");
            }

            _converter = pathToNameConverter;
            _foundDataSources   = foundDataSources;
            _wsDataSource       = dataSource;
            _documentFolder     = documentPath;
            _pathPieces = _wsDataSource.FullPath.Split(global::IxdaVan.WorkspaceHelper.PathSeparators, StringSplitOptions.RemoveEmptyEntries).Where(piece => piece.Last() != Path.VolumeSeparatorChar).Reverse().ToArray();
            PathPieces[0] = global::IxdaVan.WorkspaceHelper.GetDatasetNameFromPath(_converter, _wsDataSource.FullPath);
            var volumeUnits = _wsDataSource.FullPath.Split(new[] { Path.VolumeSeparatorChar }, StringSplitOptions.RemoveEmptyEntries);
            _drive                = volumeUnits.Length <= 1 ? string.Empty : volumeUnits[0] + Path.VolumeSeparatorChar;
            _datasetType          = ((IDatasetName)_wsDataSource.Name).Type;

        }

        /// <summary>
        /// Gets <see cref="IsActive" />.
        /// </summary>
        public bool IsActive
        {
            get { return _isActive; }
            set { _isActive = value; }
        }

        /// <summary>
        /// Gets the datasource slated to be replaced.
        /// </summary>
        /// <value>The datasource slated.</value>
        public XtDataSource DataSource
        {
            get { return _wsDataSource; }
        }

        /// <summary>
        /// Gets the path pieces <see cref="PathPieces" /> of the datasource slated for replacement.
        /// </summary>
        public string[] PathPieces
        {
            get { return _pathPieces; }
        }

        /// <summary>
        /// Gets <see cref="Drive" />.
        /// </summary>
        public string Drive
        {
            get { return _drive; }
        }

        /// <summary>
        /// Gets <see cref="DocumentFolder" />.
        /// </summary>
        public string DocumentFolder
        {
            get { return _documentFolder; }
        }

        /// <summary>
        /// Gets <see cref="DatasetType" />.
        /// </summary>
        /// <value>The type of the dataset.</value>
        public esriDatasetType DatasetType
        {
            get { return _datasetType; }
        }

        /// <summary>
        /// Gets <see cref="SearchedFolders" />.
        /// </summary>
        /// <value>The searched folders set.</value>
        public HashSet<string> SearchedFolders
        {
            get { return _searchedFolders; }
        }

        /// <summary>
        /// Gets or sets the search params <see cref="SearchParams" />.
        /// </summary>
        /// <value>The search params.</value>
        public XtDataSourceSearchParameters SearchParams 
        { 
            get { return _searchParams; } 
            set { _searchParams= value; }
        }

        /// <summary>
        /// Gets <see cref="FoundDataSources" />.
        /// </summary>
        /// <value>The found data sources list.</value>
        public ICollection<XtDataSource> FoundDataSources
        {
            get { return _foundDataSources; }
        }

        /// <summary>
        /// Resets this instance.
        /// </summary>
        public void Reset()
        {
            FoundDataSources.Clear();
            SearchedFolders.Clear();
        }

        /// <summary>
        /// Adds a possible datasource to the list of found datasources in a thread-safe manner
        /// </summary>
        /// <param name="dataSources">The datasource.</param>
        public void AddFoundDataSources(IEnumerable<XtDataSource> dataSources)
        {
            try
            {
                _mutex.WaitOne();
                foreach (var dataSource in dataSources.Where(a => !String.Equals(a.FullPath, DataSource.FullPath, StringComparison.InvariantCultureIgnoreCase)))
                {
                    FoundDataSources.Add(dataSource);
                }
            }
            finally
            {
                _mutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Adds a possible datasource to the list of found datasources in a thread-safe manner
        /// </summary>
        /// <param name="datasetPath">The dataset path.</param>
        /// <param name="datasetType">Type of the dataset.</param>
        public void AddFoundDataSource(string datasetPath, esriDatasetType datasetType)
        {
            if (!IsActive)
            {
                return;
            }

            try
            {
                _mutex.WaitOne();

                // can't add a datasource which is the same as the one for which we're looking for a replacement
                if (String.Equals(datasetPath, DataSource.FullPath, StringComparison.InvariantCultureIgnoreCase))
                {
                    return;
                }

                var datasetName = _converter.FindDatasetName(datasetPath, datasetType);

                if (datasetName == null)
                {
                    return;
                }

                FoundDataSources.Add(new XtDataSource((IName)datasetName));

            }
            finally
            {
                _mutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Sets the pattern for setting the parameters of the search for possible datasources to match this datasource
        /// </summary>
        public void SetPattern()
        {
            if (PathPieces != null && PathPieces.Length > 0)
            {
                var newPath = global::IxdaVan.WorkspaceHelper.GetDatasetNameFromPath(_converter, DataSource.FullPath);
                for (int i = 0; i < PathPieces.Length; i++)
                {
                    PathPieces[i] = i == 0 ? newPath : PathPieces[i];
                }
                if (!string.IsNullOrEmpty(SearchParams.Prefix))
                {
                    PathPieces[0] = SearchParams.Prefix + PathPieces[0];
                }

                if (!string.IsNullOrEmpty(SearchParams.Suffix))
                {
                    PathPieces[0] += SearchParams.Suffix;
                }
            }
        }
    }
}
