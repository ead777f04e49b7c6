using System.Collections.Generic;
using System.Linq;
using SoldeVik.IxdaVan.Core.Utilities;
using IxdaVan;

namespace SoldeVik.IxdaVan.Core
{
    public abstract class XtBaseLayer : IXtTocItem, IXtLayer
    {
        #region Fields
        // holds the concrete layer
        protected IXtLayerBridge _layerBridge;
        protected bool _isMapLayer = true;
        #endregion

        #region Ctor
        protected XtBaseLayer(IXtLayerBridge layerBridge)
        {
            _layerBridge = layerBridge;
        }
        #endregion

        #region Methods
        public static IXtLayer CreateXtLayer(IXtLayerBridge layerBridge)
        {
            switch (layerBridge.LayerType)
            {
                case XtLayerType.FeatureLayer:
                    return new XtFeatureLayer(layerBridge);
                case XtLayerType.GroupLayer:
                    return new XtGroupLayer(layerBridge);
                case XtLayerType.RasterLayer:
                    return new XtRasterLayer(layerBridge);
                case XtLayerType.GraphicsLayer:
                    return new XtGraphicsLayer(layerBridge);
                case XtLayerType.AnnotationLayer:
                    return new XtAnnotationLayer(layerBridge);
                case XtLayerType.GeoLayer:
                    return new XtGeoLayer(layerBridge);
                default:
                    return new XtUnknownLayer(layerBridge);
            }
        }

        public override string ToString()
        {
            return Name ?? string.Empty;
        }
        #endregion

        #region Properties
        /// <summary>
        /// layer's name
        /// </summary>
        public string Name { get { return _layerBridge.Name; } set { _layerBridge.Name = value; } }

        /// <summary>
        /// layer is formally connected to its underlying datasource
        /// </summary>
        public bool Valid { get { return _layerBridge.Valid; } }

        /// <summary>
        /// layer is currently visible
        /// </summary>
        public bool Visible { get { return _layerBridge.Visible; } set { _layerBridge.Visible = value; } }

        /// <summary>
        /// layer has Sublayers
        /// </summary>
        public bool HasSubLayers { get { return _layerBridge.HasSubLayers && !(_layerBridge.LayerType == XtLayerType.AnnotationLayer); } }

        /// <summary>
        /// layer's Sub-layers
        /// </summary>
        public virtual IEnumerable<IXtLayer> SubLayers { get { return Enumerable.Empty<IXtLayer>(); } }

        /// <summary>
        /// what type of a layer is this?
        /// </summary>
        public XtLayerType LayerType { get { return _layerBridge.LayerType; } }

        /// <summary>
        /// the maximum scale at which this layer is visible
        /// </summary>
        public double MaximumScale { get { return _layerBridge.MaximumScale; } set { _layerBridge.MaximumScale = value; } }

        /// <summary>
        /// the minimum scale at which this layer is visible
        /// </summary>
        public double MinimumScale { get { return _layerBridge.MinimumScale; } set { _layerBridge.MinimumScale = value; } }

        /// <summary>
        /// has selection
        /// </summary>
        public virtual bool HasSelection { get { return false; } }

        /// <summary>
        /// original underlying ArcObjects layer
        /// </summary>
        public object OriginalObject { get { return _layerBridge.OriginalObject; } }

        /// <summary>
        /// layer is a map layer (doesn't appear directly in the toc)
        /// </summary>
        public bool IsMapLayer { get { return XtGpUtilities.IsMapLayer(this); } }

        /// <summary>
        /// layer's extent
        /// </summary>
        public XtEnvelope Extent { get { return _layerBridge.Extent; } }

        /// <summary>
        /// layer's spatial reference
        /// </summary>
        public IXtSpatialReference SpatialReference { get { return XtSpatialReference.Create(_layerBridge.SpatialReference); } }

        /// <summary>
        /// layer's workspace (might be a raster catalog or raster dataset)
        /// </summary>
        public bool HasWorkspace { get { return _layerBridge.HasWorkspace; } }

        /// <summary>
        /// returns the underlying workspace if applicable (raster catalogs and datasets are not considered as workspaces)
        /// </summary>
        public IXtWorkspace Workspace => new BridgedWorkspace(this._layerBridge.Workspace);

        /// <summary>
        /// returns the underlying table if applicable (raster catalogs and datasets are implementing a table structure)
        /// </summary>
        public IXtTable AsTable { get { return _layerBridge.AsTable; } }

        bool IXtTocItem.HasSubItems
        {
            get { return HasSubLayers; }
        }

        IEnumerable<IXtTocItem> IXtTocItem.SubItems
        {
            get { return HasSubLayers ? SubLayers.OfType<IXtTocItem>() : Enumerable.Empty<IXtTocItem>(); }
        }

        /// <summary>
        /// the data path of the layer
        /// </summary>
        public string DataSourcePath
        {
            get { return _layerBridge.DataSourcePath; }
        }

        /// <summary>
        /// returns true if the underlying data has an object id field
        /// </summary>
        public bool HasOID { get { return _layerBridge.HasOID; } }

        /// <summary>
        /// get/set definition expression
        /// </summary>
        public string DefinitionExpression { get { return _layerBridge.DefinitionExpression; } set { _layerBridge.DefinitionExpression = value; } }

        /// <summary>
        /// returns extent by a supplied definition expression
        /// </summary>
        /// <param name="definitionExpression">definition expression</param>
        /// <returns>extent</returns>
        public XtEnvelope GetExtentByDefinitionExpression(string definitionExpression)
        {
            return _layerBridge.GetExtentByDefinitionExpression(definitionExpression);
        }

        /// <summary>
        /// returns a feature count by a supplied definition expression
        /// </summary>
        /// <param name="definitionExpression">definition expression</param>
        /// <returns>feature count</returns>
        public int GetFeatureCountByDefinitionExpression(string definitionExpression)
        {
            return _layerBridge.GetFeatureCountByDefinitionExpression(definitionExpression);
        }

        /// <summary>
        /// returns true if layer is based on a raster catalog
        /// </summary>
        public bool IsBasedOnRasterCatalog
        {
            get { return _layerBridge.IsBasedOnRasterCatalog; }
        }

        /// <summary>
        /// returns true if layer is based on a selection
        /// </summary>
        public bool IsBasedOnSelection
        {
            get { return _layerBridge.IsBasedOnSelection; }
        }

        /// <summary>
        /// gets the display field name
        /// </summary>
        public string DisplayFieldName
        {
            get { return _layerBridge.DisplayFieldName; }
        }
        #endregion
    }
}
