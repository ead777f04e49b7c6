/*
 * Loads an ArcGIS Pro JSON layer file into an ArcObjects layer. Open records the path and stores
 * whatever the virtual OpenFile returns, so subclasses can replace how a path becomes a layer. The
 * default OpenFile deserializes the CIM layer document and converts each layer definition while
 * the geoprocessing workspace points at the file's folder. It returns a single layer directly, or
 * wraps several in a group layer. Every failure ends in a null Layer.
 */
namespace SoldeVik.IxdaVan.ArcGISProInterop
{
    using System;
    using System.Linq;

    using ESRI.ArcGIS.Carto;

    using SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM;
    using static SoldeVik.IxdaVan.Core.Utilities.XtGpUtilities;

    using IBinaryReferenceProvider = SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM.IBinaryReferenceProvider;

    /// <summary>
    ///     Represents an ArcGIS Layer file
    /// </summary>
    public class LayerFile
    {
        /// <summary>
        ///     Filename of the layer file
        /// </summary>
        private string filename;

        /// <summary>
        ///     Layer Object
        /// </summary>
        private ILayer layer;

        /// <summary>
        ///     Open a file
        /// </summary>
        /// <param name="path">Path to open</param>
        public void Open(string path)
        {
            // Filename is set before opening, so it holds the path even when OpenFile returns
            // null.
            this.Filename = path;
            this.Layer = this.OpenFile(path);
        }

        /// <summary>
        ///     Gets Filename of the layer file
        /// </summary>
        public string Filename
        {
            get
            {
                return this.filename;
            }

            private set
            {
                this.filename = value;
            }
        }

        /// <summary>
        ///     Gets Layer Object
        /// </summary>
        public ILayer Layer
        {
            get
            {
                return this.layer;
            }

            private set
            {
                this.layer = value;
            }
        }

        /// <summary>
        ///     Open the file
        /// </summary>
        /// <param name="path">Path to open</param>
        /// <returns>Layer Created from the file</returns>
        protected virtual ILayer OpenFile(string path)
        {
            try
            {
                var cimLayerDocument = global::IxdaVan.JsonFileLoader.DeserializeFile<CIMLayerDocument>(path, true);
                if (cimLayerDocument == null)
                {
                    return null;
                }

                var layerDefs = cimLayerDocument.LayerDefinitions;
                if (layerDefs == null || layerDefs.Length == 0)
                {
                    return null;
                }

                ILayer[] layers;
                // The shared geoprocessing workspace is saved here so it can be restored after
                // conversion.
                var oldworkSpace = GpUtilities.Workspace;
                try
                {
                    GpUtilities.Workspace = System.IO.Path.GetDirectoryName(path);
                    // ToArray forces every conversion to run inside this try, while the workspace
                    // points at the layer file's folder. A deferred query would convert only after
                    // the finally block had restored the old workspace. Definitions that convert
                    // to null are dropped.
                    layers =
                        layerDefs.Select(a => global::IxdaVan.CimLayerConverter.CreateLayer(a, (IBinaryReferenceProvider)cimLayerDocument, null))
                            .Where(def => def != null)
                            .ToArray();
                }
                catch
                {
                    // Conversion errors return null without logging, including a document that is
                    // not an IBinaryReferenceProvider; the finally block still restores the
                    // workspace.
                    return null;
                }
                finally
                {
                    GpUtilities.Workspace = oldworkSpace;
                }

                if (layers.Length == 0)
                {
                    return null;
                }

                if (layers.Length == 1)
                {
                    return layers[0];
                }

                // Two or more layers are grouped under the file's name without extension; for
                // example, C:\data\roads.lyrx gives a group named roads.
                var group = new GroupLayerClass();
                group.Name = System.IO.Path.GetFileNameWithoutExtension(path);
                foreach (var l in layers)
                {
                    group.Add(l);
                }

                return group;
            }
            catch (Exception ex)
            {
                // Failures outside conversion, such as reading or parsing the file, are logged
                // with the path and reported as null.
                SoldeVik.IxdaVan.Logging.Logger.Error(ex, "Unable to open Layer File " + path);
                return null;
            }
        }
    }
}
