using System;
using System.IO;

using SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM;

using ESRI.ArcGIS.Carto;

namespace IxdaVan
{
    sealed class MapDocumentLoader
    {
        #region Public properties
        private string m_mapPath;
        public string SourcePath
        {
            get { return m_mapPath; }
            private set { m_mapPath = value; }
        }

        private IMap m_map;
        public IMap Map
        {
            get { return m_map; }
            private set { m_map = value; }
        }

        #endregion
        #region Public methods

        /// <summary>
        /// Sets the map document path, then gets the IMap representation
        /// of that map document.
        /// </summary>
        /// <param name="path"></param>
        public void Load(string path)
        {
            this.SourcePath = path;
            this.Map = GetMapFromMapDocument(path);
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Given a path to a map document, deserialize the document
        /// and create an IMap representation of it. 
        /// </summary>
        /// <param name="mapDocumentPath">Path to a map document.</param>
        /// <returns>An IMap representation of the map document.</returns>
        private IMap GetMapFromMapDocument(string mapDocumentPath)
        {
            try
            {
                CIMMapDocument document = JsonFileLoader.DeserializeFile<CIMMapDocument>(mapDocumentPath, true);

                if (document == null || document.Map == null || document.Map.MapType != MapType.Map) return null;

                string workspace = SoldeVik.IxdaVan.Core.Utilities.XtGpUtilities.GpUtilities.Workspace;
                try
                {
                    SoldeVik.IxdaVan.Core.Utilities.XtGpUtilities.GpUtilities.Workspace = System.IO.Path.GetDirectoryName(mapDocumentPath);
                    return MapConverter.ConvertMap(document.Map, (IBinaryReferenceProvider)document);
                }
                catch
                {
                    return null;
                }
                finally
                {
                    SoldeVik.IxdaVan.Core.Utilities.XtGpUtilities.GpUtilities.Workspace = workspace;
                }
            }
            catch (Exception)
            {}

            return null;
        }
        #endregion


    }
}
