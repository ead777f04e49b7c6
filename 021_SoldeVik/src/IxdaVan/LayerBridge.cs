/*
 * Wraps one ArcObjects layer behind the IXtLayerBridge interface. It exposes the layer's name,
 * visibility, scale range, type, selection, extent, spatial reference, workspace, table, raster
 * bands and definition query as Xt values. Most members type-test the wrapped layer against an
 * ArcObjects interface and return null, zero, false or an empty string when the layer lacks that
 * interface. Sub-layers, envelopes, tables, workspaces and raster bands are wrapped in new bridge
 * objects on each read. The only cached state is the data source path. The two
 * definition-expression queries set the expression on a copy made with ObjectCopyClass rather than
 * on the wrapped layer.
 */
namespace IxdaVan
{
    #region Using Directives
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using SoldeVik.IxdaVan.Core;
    using SoldeVik.IxdaVan.Core.Utilities;
    using SoldeVik.Utils;
    using SoldeVik.Utils.AL;

    using ESRI.ArcGIS.Carto;
    using ESRI.ArcGIS.esriSystem;
    using ESRI.ArcGIS.Geodatabase;
    using ESRI.ArcGIS.Geometry;
    using ESRI.ArcGIS.DataSourcesRaster;
    #endregion

    internal partial class LayerBridge:IXtLayerBridge
    {

        /// <summary>
        /// The wrapped ArcObjects layer, assigned in the constructor, which rejects null.
        /// </summary>
        protected ILayer layer;
        /// <summary>
        /// Cache for DataSourcePath; null means the path has not been computed yet, or the last
        /// lookup returned null.
        /// </summary>
        private string dataSourcePath;

        /// <summary>
        /// Rejecting null here lets the members below dereference the layer without checking it
        /// first.
        /// </summary>
        public LayerBridge(ILayer originalLayer)
        {
            if(originalLayer == null)
            {
                throw new ArgumentNullException("originalLayer");
            }

            this.layer = originalLayer;
        }

        public string Name
        {
            get
            {
                return this.layer.Name;
            }
            set
            {
                this.layer.Name = value;
            }
        }


        /// <summary>
        /// The first matching test wins, so the order decides the result when a layer implements
        /// more than one of these interfaces. For example, a layer that is both IAnnotationLayer
        /// and IFeatureLayer yields AnnotationLayer. Mosaic layers map to GeoLayer, and anything
        /// unmatched maps to Unknown.
        /// </summary>
        public XtLayerType LayerType
        {
            get
            {
                if (this.layer is IAnnotationLayer) return XtLayerType.AnnotationLayer;
                if (this.layer is IFeatureLayer) return XtLayerType.FeatureLayer;
                if (this.layer is IRasterCatalogLayer) return XtLayerType.RasterCatalogLayer;
                if (this.layer is IRasterLayer) return XtLayerType.RasterLayer;
                if (this.layer is IMosaicLayer) return XtLayerType.GeoLayer;
                if (this.layer is IGroupLayer) return XtLayerType.GroupLayer;
                if (this.layer is IGraphicsLayer) return XtLayerType.GraphicsLayer;
                return XtLayerType.Unknown;
            }
        }

        public bool Valid
        {
            get
            {
                // The null test short-circuits before LayerChecker is called with its flag set to
                // true.
                return this.layer != null && LayerChecker.IsLayerValid(this.layer, true);
            }
        }

        public bool Visible
        {
            get
            {
                return this.layer.Visible;
            }

            set
            {
                this.layer.Visible = value;
            }
        }

        public bool HasSubLayers
        {
            get
            {
                // True for any composite layer, even one with zero children, so SubLayers may
                // still yield nothing.
                return this.layer is ICompositeLayer;
            }
        }

        /// <summary>
        /// A lazy iterator: each enumeration walks the composite's current children by index and
        /// asks the factory for a fresh bridge for each child. A non-composite layer yields an
        /// empty sequence, not null.
        /// </summary>
        public IEnumerable<IXtLayerBridge> SubLayers
        {
            get
            {
                var cLayer = layer as ICompositeLayer;
                if(cLayer == null)
                {
                    yield break;
                }
                for (int i = 0; i < cLayer.Count; i++ )
                {
                    yield return XtAoFactory.Instance.CreateLayerBridge(cLayer.get_Layer(i));
                }
            } 
        }

        /// <summary>
        /// Hands out the wrapped layer object itself, so changes made through it act on the layer
        /// this bridge reads.
        /// </summary>
        public object OriginalObject
        {
            get
            {
                return this.layer;
            }
        }

        /// <summary>
        /// Maps the shape type that LayerUtils reports for a feature layer to the Xt geometry enum;
        /// a layer that is not a feature layer reports Unknown.
        /// </summary>
        public XtGeometryType GeometryType
        {
            get
            {
                IFeatureLayer fl = this.layer as IFeatureLayer;
                if (fl == null) return XtGeometryType.Unknown;

                return LayerUtils.GetShapeType((IFeatureLayer)fl).ToXtGeometryType();
            }
        }

        /// <summary>
        /// A layer that is not a feature layer reports false rather than throwing.
        /// </summary>
        public bool Selectable
        {
            get
            {
                IFeatureLayer fLayer = this.layer as IFeatureLayer;
                if (fLayer == null)
                {
                    return false;
                }
                return fLayer.Selectable;
            }
        }

        /// <summary>
        /// Checks three sources in a fixed order: the display table's selection, then the feature
        /// selection, then selected graphic elements. A layer that is an IDisplayTable is answered
        /// from that source alone, even if it also supports IFeatureSelection.
        /// </summary>
        public bool HasSelection
        {
            get
            {
                var dTable = this.layer as IDisplayTable;
                if (dTable != null)
                {
                    if (dTable.DisplaySelectionSet == null)
                    {
                        return false;
                    }
                    return dTable.DisplaySelectionSet.Count > 0;
                }
                IFeatureSelection fs = this.layer as IFeatureSelection;
                if (fs != null)
                {
                    if (fs.SelectionSet == null)
                    {
                        return false;
                    }
                    return fs.SelectionSet.Count > 0;
                }
                IGraphicsContainerSelect gcs = this.layer as IGraphicsContainerSelect;
                if (gcs == null) return false;
                return gcs.ElementSelectionCount > 0;
            }
        }

        public int FeatureCount
        {
            get
            {
                // Any exception from the casts or the row count is swallowed, so 0 means either an
                // empty table or a count that failed.
                try
                {
                    // Uses the layer itself as a table when it is one, and otherwise falls back to
                    // its display table.
                    ITable table = layer as ITable;
                    IDisplayTable dTable = layer as IDisplayTable;
                    if (table == null)
                    {
                        table = (dTable != null) ? dTable.DisplayTable : null;
                    }

                    if (table != null)
                    {
                        // An empty QueryFilterClass sets no where clause, so the count is not
                        // narrowed by an extra condition.
                        return table.RowCount(new QueryFilterClass());
                    }
                }
                catch (Exception)
                {
                }
                return 0;
            }
        }

        public int SelectedFeatureCount
        {
            get
            {
                // Uses the same precedence as the first two steps of HasSelection but ignores
                // graphic element selections, so a graphics layer can report HasSelection true
                // with a count of 0 here.
                ISelectionSet  selSet = null;
                var dTable = layer as IDisplayTable;
                if(dTable != null)
                {
                    selSet = dTable.DisplaySelectionSet;
                }
                else
                {
                    var fs = layer as IFeatureSelection;
                    if (fs != null)
                    {
                        selSet = fs.SelectionSet;
                    }
                }
                if (selSet == null) return 0;
                return selSet.Count;
            }
        }

        /// <summary>
        /// Prefers the envelope of the definition selection set, so a layer limited to a selection
        /// reports that selection's extent. When that envelope is null or empty it falls back to
        /// the dataset extent. It returns null when both are empty or when the layer is not an
        /// IGeoDataset.
        /// </summary>
        public XtEnvelope Extent
        {
            get
            {
                IGeoDataset gd = this.layer as IGeoDataset;
                if(gd == null) return null;
                IEnvelope ext = null;
                if (this.layer is IFeatureLayerDefinition)
                {
                    IFeatureLayerDefinition lDef = (IFeatureLayerDefinition)this.layer;
                    ext = GetSelectionEnvelope(lDef.DefinitionSelectionSet);
                }
                if (ext.IsNullOrEmpty())
                {
                    ext = gd.Extent;
                }
                if (ext.IsNullOrEmpty()) return null;
                return new XtEnvelope(new EsriGeometryBridge(ext));
            }
        }

        /// <summary>
        /// Unlike Extent, this uses the live feature selection. It projects the envelope into the
        /// spatial reference of the dataset extent when there is one; without a spatial reference,
        /// the envelope is returned unprojected.
        /// </summary>
        public XtEnvelope SelectedFeaturesExtent
        {
            get
            {
                IEnvelope ext = null;
                IFeatureSelection fs = this.layer as IFeatureSelection;
                if (fs == null) return null;
                ext = GetSelectionEnvelope(fs.SelectionSet);
                if (ext.IsNullOrEmpty()) return null;
                IGeoDataset gd = this.layer as IGeoDataset;
                // The Extent null check guards the read of SpatialReference from it.
                ISpatialReference sr = (gd != null && gd.Extent != null) ? gd.Extent.SpatialReference : null;
                if (sr != null)
                {
                    ext = ext.CloneAndProject(sr);
                }
                return new XtEnvelope(new EsriGeometryBridge(ext));
            }
        }

        /// <summary>
        /// Binds an EnumFeatureGeometry to the selection set and builds a single geometry from the
        /// shapes it enumerates, then returns that geometry's envelope. A null or empty set, or an
        /// empty combined geometry, gives null, which callers treat as no extent.
        /// </summary>
        private IEnvelope GetSelectionEnvelope(ISelectionSet ss)
        {
            if (ss == null || ss.Count == 0) return null;

            IEnumGeometry eg = new EnumFeatureGeometry();
            (eg as IEnumGeometryBind).BindGeometrySource(null, ss);
            IGeometry geoFromEG = ((IGeometryFactory)GeometryUtils.GetGeometryEnvironment()).CreateGeometryFromEnumerator(eg);
            if (geoFromEG.IsNullOrEmpty()) return null;
            return geoFromEG.Envelope;
        }

        public double MaximumScale
        {
            get
            {
                return this.layer.MaximumScale;
            }
            set
            {
                this.layer.MaximumScale = value;
            }
        }

        public double MinimumScale
        {
            get
            {
                return this.layer.MinimumScale;
            }
            set
            {
                this.layer.MinimumScale = value;
            }
        }

        /// <summary>
        /// Builds a new SpatialReferenceBridge on each read; a layer that is not a geodataset gives
        /// null.
        /// </summary>
        public IXtSpatialReferenceBridge SpatialReference
        {
            get
            {
                if (!(this.layer is IGeoDataset))
                {
                    return null;
                }
                return new SpatialReferenceBridge(((IGeoDataset)this.layer).SpatialReference);
            }
        }

        public bool HasWorkspace
        {
            get
            {
                // The short-circuit keeps the cast from running on layers that are not datasets.
                return layer is IDataset && ((IDataset)this.layer).Workspace != null;
            }
        }

        /// <summary>
        /// Returns a bridge for any dataset layer, passing its Workspace through as it is;
        /// HasWorkspace is the member that also tests that workspace for null.
        /// </summary>
        public IXtWorkspaceBridge Workspace
        {
            get
            {
                if (!(this.layer is IDataset))
                {
                    return null;
                }
                return new EsriWorkspaceBridge(((IDataset)this.layer).Workspace);
            }
        }

        public IXtTable AsTable
        {
            get
            {
                if (!(this.layer is ITable))
                {
                    return null;
                }
                return new XtTableWrapper(new EsriTableBridge((ITable)this.layer));
            }
        }

        /// <summary>
        /// On first read the path comes from XtGpUtilities, given the layer as IDataLayer or null
        /// if it is not one, and is stored in dataSourcePath. A null result leaves the cache empty,
        /// so the lookup runs again on the next read.
        /// </summary>
        public string DataSourcePath
        {
            get
            {
                return this.dataSourcePath ??
                    (dataSourcePath = XtGpUtilities.GetDataSourceFullPath(layer as IDataLayer));
            }
        }

        /// <summary>
        /// Only layers that LayerType classifies as RasterLayer qualify, so a raster catalog layer
        /// returns null here because of the earlier test. The raster's bands are wrapped in index
        /// order into a new list on each read; a raster that is not an IRasterBandCollection gives
        /// null, not an empty list.
        /// </summary>
        public ICollection<IXtRasterBand> RasterBands
        {
            get
            {
                if (this.LayerType != XtLayerType.RasterLayer)
                {
                    return null;
                }
                var rlRasterBandCol = (((IRasterLayer)(this.layer)).Raster as IRasterBandCollection);
                if (rlRasterBandCol == null)
                {
                    return null;
                }
                var bands = new List<IXtRasterBand>();
                for (int i = 0; i < rlRasterBandCol.Count;i++)
                {
                    IXtRasterBand xtRasterBand = new XtRasterBand(new EsriRasterBandBridge(rlRasterBandCol.Item(i)));
                    bands.Add(xtRasterBand);
                }
                return bands;
            }
        }

        /// <summary>
        /// Uses the same LayerType gate as RasterBands, so only layers classified as RasterLayer
        /// report a file path.
        /// </summary>
        public string RasterFilePath
        {
            get
            {
                if (this.LayerType != XtLayerType.RasterLayer)
                {
                     return null;
                }
                return ((IRasterLayer)this.layer).FilePath;
            }
        }

        /// <summary>
        /// A layer without IFeatureLayerDefinition reads as an empty string and ignores writes.
        /// </summary>
        public string DefinitionExpression
        {
            get
            {
                IFeatureLayerDefinition fld = this.layer as IFeatureLayerDefinition;
                if (fld != null)
                {
                    return fld.DefinitionExpression;
                }
                return string.Empty;
            }
            set
            {
                IFeatureLayerDefinition fld = this.layer as IFeatureLayerDefinition;
                if (fld != null)
                {
                    fld.DefinitionExpression = value;
                }
            }
        }

        /// <summary>
        /// Returns null when the copy is not a feature layer with a layer definition. Otherwise it
        /// walks the features of the filtered copy, skips null or empty shapes, and unions each
        /// envelope into the first one found. For example, envelopes (0,0)-(1,1) and (2,2)-(3,3)
        /// give (0,0)-(3,3). With no usable shape, retEnv stays null and is passed to the factory
        /// as null.
        /// </summary>
        public XtEnvelope GetExtentByDefinitionExpression(string definitionExpression)
        {
            var l = new ObjectCopyClass().Copy(this.layer) as IFeatureLayer;
        
            if (l == null) return null;
            var ld = l as IFeatureLayerDefinition;
            if(ld == null) return null;
            ld.DefinitionExpression = definitionExpression;
            IEnvelope retEnv = null;
            foreach (var feat in LayerUtils.GetFeatures(l, new QueryFilterClass(), false, true))
            {
                var g = feat.Shape; if (g.IsNullOrEmpty()) continue;
                var env = g.Envelope;
                if (retEnv == null)
                {
                    retEnv = env;
                }
                else
                {
                    retEnv.Union(env);
                }
            }
            return XtAoFactory.Instance.ConstructXtExtent(retEnv);
        }

        /// <summary>
        /// Filters a copy in the same way as GetExtentByDefinitionExpression, but throws
        /// InvalidOperationException instead of returning a value when the copy is not a feature
        /// layer with a layer definition.
        /// </summary>
        public int GetFeatureCountByDefinitionExpression(string definitionExpression)
        {
            var l = new ObjectCopyClass().Copy(this.layer) as IFeatureLayer;

            if (l == null) throw new InvalidOperationException(Strings.ArcGISLayer_UnableToGetFeatureCount);
            var ld = l as IFeatureLayerDefinition;
            if (!(l is IFeatureLayerDefinition)) throw new InvalidOperationException(Strings.ArcGISLayer_LayerMustImplementIFeatureLayerDefinition);
            ld.DefinitionExpression = definitionExpression;

            var t = l as ITable;
            bool isTable = (t != null);

            // A copy that is a table is counted with RowCount; otherwise each feature from
            // LayerUtils is enumerated and counted, which reads every matching row.
            if (isTable)
            {
                return t.RowCount(new QueryFilterClass());
            }

            return LayerUtils.GetFeatures(l, new QueryFilterClass(), false, true).Count();
        }

        /// <summary>
        /// Decided by the type of the data source name object, not by LayerType; a layer that is
        /// not a data layer gives false.
        /// </summary>
        public bool IsBasedOnRasterCatalog
        {
            get
            {
                var dataLayer = this.layer as IDataLayer;
                if (dataLayer == null) return false;
                return dataLayer.DataSourceName is IRasterCatalogName;
            }
        }
        public bool IsBasedOnSelection
        {
            get
            {
                IFeatureLayerDefinition fld = this.layer as IFeatureLayerDefinition;
                if (fld == null)
                {
                    return false;
                }
                // The null-conditional keeps a missing selection set from throwing, and comparing
                // a null int? with > yields false, so no set and an empty set both give false.
                int? selCount = fld.DefinitionSelectionSet?.Count;
                return selCount > 0;
            }
        }

        /// <summary>
        /// A layer that is not a feature layer gives null, whereas DefinitionExpression gives an
        /// empty string in the same case.
        /// </summary>
        public string DisplayFieldName 
        {
            get
            {
                ESRI.ArcGIS.Carto.IFeatureLayer fl = this.layer as ESRI.ArcGIS.Carto.IFeatureLayer;
                if (fl == null)
                {
                    return null;
                }
                return fl.DisplayField;
            }
        }

        /// <summary>
        /// Answered only when the layer object itself implements IClass; otherwise false.
        /// </summary>
        public bool HasOID
        {
            get
            {
                ESRI.ArcGIS.Geodatabase.IClass cls = this.layer as ESRI.ArcGIS.Geodatabase.IClass;
                if (cls == null)
                {
                    return false;
                }
                return cls.HasOID;
            }
        }
    }
}
