/*
 * Two small holder classes for the extraction code. LayerContext groups a layer with a name and a
 * workspace, and ProgressState groups a cancel tracker with a total and a current position. Both
 * expose only get/set properties with no checks or links between values.
 */
namespace IxdaVan
{
    using System.Collections.Concurrent;
    using System.Windows.Forms;
    using ESRI.ArcGIS.ADF.CATIDs;
    using ESRI.ArcGIS.ArcMapUI;
    using ESRI.ArcGIS.Carto;
    using ESRI.ArcGIS.CatalogUI;
    using ESRI.ArcGIS.Display;
    using ESRI.ArcGIS.Framework;
    using ESRI.ArcGIS.Geodatabase;
    using ESRI.ArcGIS.Geometry;
    using ESRI.ArcGIS.Output;
    using ESRI.ArcGIS.esriSystem;
    using SoldeVik.Utils;
    using SoldeVik.Utils.Configurator;
    using System.Windows;

    /// <summary>
    /// Name is stored on its own and is not kept in step with Layer.Name.
    /// </summary>
    internal sealed class LayerContext
    {
        private string name;
        private ILayer layer;
        private IWorkspace workspace;

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }
        public ILayer Layer
        {
            get
            {
                return this.layer;
            }
            set
            {
                this.layer = value;
            }
        }
        public IWorkspace Workspace
        {
            get
            {
                return this.workspace;
            }
            set
            {
                this.workspace = value;
            }
        }
    }



    /// <summary>
    /// Nothing keeps Position between zero and Total; the setters accept any int.
    /// </summary>
    internal sealed class ProgressState
    {
        private ITrackCancel trackCancel;
        private int total;
        private int position;

        public ITrackCancel TrackCancel
        {
            get
            {
                return this.trackCancel;
            }
            set
            {
                this.trackCancel = value;
            }
        }
        public int Total
        {
            get
            {
                return this.total;
            }
            set
            {
                this.total = value;
            }
        }
        public int Position
        {
            get
            {
                return this.position;
            }
            set
            {
                this.position = value;
            }
        }
    }
}
