/*
 * Holds a list of feature or annotation layers for a geoprocessing tool by wrapping a multi-value
 * GP parameter held in GpParameter. Layers and data source paths are turned into IGPValue entries.
 * AddLayer, AddDataSource and ReplaceDataSource insert them through AddInternal, which marks the
 * parameter as altered and not validated and raises change notifications. The per-index getters
 * pass the index straight to GpParameter and convert the ESRI results into Xt types.
 * CanBeDisplayed and CanBeSelected decide which table-of-contents items may be picked, based on
 * the geometry filters set through SupportedGeometryTypes.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Logging;
using IxdaVan;

namespace SoldeVik.IxdaVan.Core
{
    public sealed class XtFeatureLayersParameter : XtBaseParameter<SoldeVikGPMultipleFeatureLayerParameter>, IXtMultipleDataSourceParameter, IXtTOCDisplayable, IXtLayersParameter
    {
        #region data members

        /// <summary>
        /// When false, AddLayer refuses a layer whose data source path already appears in the list.
        /// AddDataSource does not check this flag.
        /// </summary>
        bool allowSameDataSources;
        private bool supportLayers = true;
        private bool useSelectedObjects = true;

        #endregion

        #region constructor

        public XtFeatureLayersParameter(string toolName, string paramName, XtParameterType paramType = XtParameterType.Required, XtParameterDirection paramDirection = XtParameterDirection.Input) :
            base(toolName, paramName, paramType, paramDirection)
        {
        }

        #endregion
        
        #region IXtMultipleDataSourceParameter implamentation

        public bool AllowSameDataSources
        {
            get { return allowSameDataSources; }
            set { allowSameDataSources = value; }
        }

        #region support layers

        /// <summary>
        /// Write-only setter. Each flag present in value, except Unknown, is passed to AddFilter on
        /// its own. For example, Point | Polygon results in two AddFilter calls.
        /// </summary>
        public XtGeometryType SupportedGeometryTypes
        {
            set
            {
                foreach (XtGeometryType geometryType in Enum.GetValues(typeof(XtGeometryType)))
                {
                    if (geometryType == XtGeometryType.Unknown) continue;
                    if (!value.HasFlag(geometryType)) continue;

                    GpParameter.AddFilter(geometryType.ToEsriGeometryType());
                }
            }
        }

        /// <summary>
        /// Maps the Xt type to the ESRI geometry type and asks the wrapped parameter whether its
        /// filters accept it.
        /// </summary>
        public bool IsGeometryTypeSupported(XtGeometryType geometryType)
        {
            esriGeometryType esriGeomType = geometryType.ToEsriGeometryType();
            return GpParameter.IsSupported(esriGeomType);
        }

        #endregion

        #region Data source Properties

        /// <summary>
        /// Both casts return null when the underlying parameter does not implement the requested
        /// interface.
        /// </summary>
        public IGPParameterEdit3 GpParameterEdit
        {
            get { return GpParameter.GpParameter as IGPParameterEdit3; }
        }
        public IGPParameter3 GpParameter3
        {
            get { return GpParameter.GpParameter as IGPParameter3; }
        }

        /// <summary>
        /// The index-based getters use the same entry numbering as this[i] and DataSourcesCount. No
        /// bounds check is done here.
        /// </summary>
        public bool GetHasM(int i)
        {
            return GpParameter.GetHasM(i);
        }

        public bool GetHasZ(int i)
        {
            return GpParameter.GetHasZ(i);
        }

        public bool GetHasOID(int i)
        {
            return GpParameter.GetHasOID(i);
        }

        public bool GetHasSpatialIndex(int i)
        {
            return GpParameter.GetHasSpatialIndex(i);
        }

        public XtGeometryType GetShapeType(int i)
        {
            return GpParameter.GetShapeType(i).ToXtGeometryType();
        }

        public XtFeatureType GetFeatureType(int i)
        {
            return GpParameter.GetFeatureType(i).ToXtFeatureType();
        }

        public string GetOIDFieldName(int i)
        {
            return GpParameter.GetOIDFieldName(i);
        }

        public string GetShapeFieldName(int i)
        {
            return GpParameter.GetShapeFieldName(i);
        }

        public string GetAreaFieldName(int i)
        {
            return GpParameter.GetAreaFieldName(i);
        }

        public string GetLengthFieldName(int i)
        {
            return GpParameter.GetLengthFieldName(i);
        }

        /// <summary>
        /// A null extent is returned as null rather than wrapped. Otherwise the envelope is bridged
        /// and converted, and the "as" cast yields null if the created geometry is not an
        /// XtEnvelope.
        /// </summary>
        public XtEnvelope GetExtent(int i)
        {
            IEnvelope envelope = GpParameter.GetExtent(i);
            if (envelope == null)
                return null;
            return XtGeometry.CreateXtGeometry(new EsriGeometryBridge(envelope)) as XtEnvelope;
        }

        /// <summary>
        /// A null spatial reference passes through as null. Only a non-null reference is bridged.
        /// </summary>
        public IXtSpatialReference GetSpatialReference(int i)
        {
            ISpatialReference spatialReference = GpParameter.GetSpatialReference(i);
            if (spatialReference == null)
                return null;
            return XtSpatialReference.Create(new SpatialReferenceBridge(spatialReference));
        }

        #endregion

        #region support layers

        /// <summary>
        /// A group item is displayable when any descendant is, found by recursing through SubItems.
        /// A group with no sub-items gives false because Any on an empty sequence is false. Leaf
        /// items fall back to CanBeSelected.
        /// </summary>
        public bool CanBeDisplayed(IXtTocItem item)
        {
            if (item == null) return false;
            if (item.HasSubItems)
                return item.SubItems.Any(CanBeDisplayed);

            return CanBeSelected(item);
        }

        /// <summary>
        /// Accepts a valid feature layer whose geometry type passes the filters and whose feature
        /// class is not a raster catalog or mosaic dataset. It also accepts a valid annotation
        /// layer when Polygon is supported. Every other item, and any exception thrown during the
        /// checks, gives false.
        /// </summary>
        public bool CanBeSelected(IXtTocItem item)
        {
            try
            {
                XtFeatureLayer featureLayer = item as XtFeatureLayer;
                if (featureLayer != null && featureLayer.Valid)
                {
                    IFeatureLayer layer = featureLayer.OriginalObject as IFeatureLayer;
                    if (layer == null)
                        return false;

                    //check geometry type
                    if (IsGeometryTypeSupported(featureLayer.GeometryType) == false)
                        return false;

                    //check feature class
                    IFeatureClass featureClass = layer.FeatureClass;
                    // A layer with a null feature class is not rejected here.
                    if (featureClass != null && (featureClass is IRasterCatalog || featureClass is IMosaicDataset))
                        return false;

                    return true;
                }

                // Annotation layers are checked against the Polygon filter instead of their own
                // geometry type.
                XtAnnotationLayer retLayer = item as XtAnnotationLayer;
                if (retLayer != null && retLayer.Valid)
                    if (!(retLayer.OriginalObject is IAnnotationLayer)) return false;
                    else { }
                else return false;

                if (IsGeometryTypeSupported(XtGeometryType.Polygon)) { }
                else return false;

                return true;
            }
            catch
            {
                return false;
            }
        }

        #endregion

        #region IXtLayerParameter impementation

        /// <summary>
        /// The getter is a lazy LINQ query. Each enumeration creates new layer bridges and wrappers
        /// for GpParameter.FeatureLayers.
        /// </summary>
        public System.Collections.Generic.IEnumerable<IXtLayer> Layers
        {
            get
            {
                return from layer in GpParameter.FeatureLayers
                       select XtBaseLayer.CreateXtLayer(XtAoFactory.Instance.CreateLayerBridge(layer));
            }
            // A null list, or a list with any null or invalid layer, leaves the value unchanged
            // without signalling. Otherwise a new multi-value replaces the whole value. Unlike
            // AddInternal, this does not set Altered or clear HasBeenValidated.
            set
            {
                if (value == null) return;
                if (value.Any(l => l == null || !l.Valid))
                    return;

                IGPValue gpValue = null;

                var esriLayers = new GPMultiValueClass { MemberDataType = new GPFeatureLayerTypeClass() };

                foreach (IXtLayer layer in value)
                {
                    gpValue = XtGpUtilities.GpUtilities.MakeGPValueFromObject(layer.OriginalObject);
                    esriLayers.AddValue(gpValue);
                    // The text form of each converted layer is passed to RemoveInternalLayer after
                    // the value is added to the new list.
                    XtGpUtilities.GpUtilities.RemoveInternalLayer(gpValue.GetAsText());
                }

                GpParameter.GpValue = esriLayers;

                OnPropertyChanged(ParameterPropertyNames.Lyrs.Layers);
                OnPropertyChanged(ParameterPropertyNames.Parameter.ValueAsText);
                OnPropertyChanged(ParameterPropertyNames.Parameter.DisplayValue);
            }
        }

        /// <summary>
        /// Returns false when the current value is not a multi-value, when a duplicate is found, or
        /// when the layer is null or invalid. The duplicate test runs before the null test, which
        /// is why it reads layer?.DataSourcePath.
        /// </summary>
        public bool AddLayer(IXtLayer layer, int index = -1)
        {
            var multiValue = GpParameter.GpParameter.Value as IGPMultiValue;
            if (multiValue == null)
                return false;

            // Paths are compared ignoring case, so "C:\Data\Roads.shp" and "c:\data\roads.shp"
            // count as the same source.
            if (AllowSameDataSources == false &&
                Enumerable.Range(0, DataSourcesCount).Select(i => this[i]).
                    Any(source => string.Equals(((XtDataSourceBase)source)?.DataSourceFullPath, layer?.DataSourcePath, StringComparison.OrdinalIgnoreCase)))
                return false;

            if (layer == null || layer.Valid == false)
                return false;

            IGPValue gpValue = XtGpUtilities.GpUtilities.MakeGPValueFromObject(layer.OriginalObject);
            XtGpUtilities.GpUtilities.RemoveInternalLayer(gpValue.GetAsText());
            // The map layer passed here is null when OriginalObject is not an ILayer.
            XtGpUtilities.CorrectMapLayerGpValue(gpValue, layer.OriginalObject as ILayer);

            // The default index of -1 appends to the end. Any other value inserts at that
            // position.
            AddInternal(gpValue, index);

            return true;
        }

        /// <summary>
        /// The index must be a valid position in the multi-value; it is not range-checked here. The
        /// internal layer named by the entry's text is removed before the entry itself. Altered is
        /// not set, but HasBeenValidated is cleared so validation runs again.
        /// </summary>
        public void RemoveLayer(int i)
        {
            var multiValue = GpParameter.GpParameter.Value as IGPMultiValue;
            if (multiValue is null)
                return;
            IGPValue val = multiValue.get_Value(i);
            if (val != null)
                XtGpUtilities.GpUtilities.RemoveInternalLayer(val.GetAsText());

            multiValue.Remove(i);
            GpParameter.HasBeenValidated = false;
            OnPropertyChanged(ParameterPropertyNames.Parameter.ValueAsText);
            OnPropertyChanged(ParameterPropertyNames.Parameter.DisplayValue);
            OnPropertyChanged(ParameterPropertyNames.Lyrs.Layers);
        }

        #endregion

        #region IXtMultipleDataSourceParameter

        /// <summary>
        /// Gives 0 when there is no wrapped parameter, so loops over the indexer never run in that
        /// case.
        /// </summary>
        public Int32 DataSourcesCount
        {
            get { return GpParameter == null ? 0 : GpParameter.LayersCount; }
        }

        /// <summary>
        /// Each access builds a new XtFeatureLayerSource, so results are not cached between calls.
        /// </summary>
        public IXtSingleDataSource this[int i]
        {
            get
            {
                return GpParameter == null ? null : new XtFeatureLayerSource(GpParameter.GetValue(i));
            }
        }

        /// <summary>
        /// Unlike AddLayer, this does no duplicate-path check.
        /// </summary>
        public bool AddDataSource(String path, Int32 index = -1)
        {
            IGPValue gpValue = PrepareGPValueForDatasource(path);

            if (gpValue == null)
                return false;

            AddInternal(gpValue, index);

            return true;
        }

        /// <summary>
        /// With index &gt;= 0, the entry at index is removed and the new value is inserted at the
        /// same place, keeping its position. For example, with 4 entries and index 2, the third
        /// entry is replaced and the count stays 4. A negative index only appends and removes
        /// nothing.
        /// </summary>
        public bool ReplaceDataSource(String path, Int32 index = -1)
        {
            IGPValue gpValue = PrepareGPValueForDatasource(path);

            if (gpValue == null)
                return false;

            if (index >= 0)
                RemoveLayer(index);

            AddInternal(gpValue, index);

            return true;
        }

        /// <summary>
        /// Two null sources, or two sources whose paths are both null, compare as equal because
        /// string.Equals(null, null) is true.
        /// </summary>
        public bool IsDataSourcesEquals(IXtSingleDataSource dataSource1, IXtSingleDataSource dataSource2)
        {
            return string.Equals(((XtDataSourceBase)dataSource1)?.DataSourceFullPath,
                ((XtDataSourceBase)dataSource2)?.DataSourceFullPath, StringComparison.OrdinalIgnoreCase);
        }

        public bool SupportLayers
        {
            get { return supportLayers; }
            set { supportLayers = value; }
        }

        public bool SupportGroupLayers
        {
            get { return false; }
        }

        /// <summary>
        /// Gives false for an empty list. Otherwise it is true as soon as any entry reports
        /// selected objects.
        /// </summary>
        public bool HasSelectedObjects
        {
            get { return Enumerable.Range(0, DataSourcesCount).Any(HasSelectedObjectsAt); }
        }

        public bool UseSelectedObjects
        {
            get { return useSelectedObjects; }
            set { useSelectedObjects = value; }
        }

        /// <summary>
        /// Selected objects may be used unless the environment manager marks the "Selected
        /// Features" setting as skipped for this parameter's name.
        /// </summary>
        public bool CanUseSelectedObjects(XtGpEnvManager gpEnvManager)
        {
            return (XtGpUtilities.GetEnvironmentSkipStatus(gpEnvManager, "Selected Features", Name) == false);
        }

        public IEnumerable Filters
        {
            get
            {
                return ParameterFilterExtensions.GetGxObjectFilters((IXtParameter)this, Direction);
            }
        }

        /// <summary>
        /// Output parameters and descriptors of type Any are accepted without further checks.
        /// Otherwise the descriptor's Type must include the FeatureClass flag, and its subtypes
        /// must lie in the parameter's domain. For example, FeatureClass | Table passes the flag
        /// test because the bitwise AND is non-zero.
        /// </summary>
        public bool IsDataSourceAppropriate(XtDataSourceDescriptor dataSourceDescriptor)
        {
            if (GpParameter == null)
                return false;

            if (Direction == XtParameterDirection.Output || dataSourceDescriptor.Type == XtDatasetType.Any)
                return true;

            if ((dataSourceDescriptor.Type & XtDatasetType.FeatureClass) == 0)
                return false;

            return XtGpUtilities.IsDataSourceInDomain(GpParameter.GpParameter, dataSourceDescriptor.Subtypes);
        }

        #endregion

        #endregion

        #region private members

        /// <summary>
        /// Does nothing when the current value is not a multi-value. After inserting, it marks the
        /// parameter as altered and not validated, then notifies Layers, ValueAsText and
        /// DisplayValue.
        /// </summary>
        private void AddInternal(IGPValue gpValue, int index = -1)
        {
            var multiValue = GpParameter.GpParameter.Value as IGPMultiValue;

            if (multiValue == null)
                return;

            int idx = index;

            if (idx < 0)
                multiValue.AddValue(gpValue);
            else
                multiValue.Insert(index, gpValue);

            GpParameter.Altered = true;
            GpParameter.HasBeenValidated = false;
            OnPropertyChanged(ParameterPropertyNames.Lyrs.Layers);
            OnPropertyChanged(ParameterPropertyNames.Parameter.ValueAsText);
            OnPropertyChanged(ParameterPropertyNames.Parameter.DisplayValue);
        }

        /// <summary>
        /// First looks for a map layer matching the path. If none is found, it creates a value from
        /// the path using the list's member data type. If that is still null, for example because
        /// the path is blank, it creates an empty value. Any exception is swallowed and whatever
        /// value exists so far, possibly null, is returned; callers then return false.
        /// </summary>
        private IGPValue PrepareGPValueForDatasource(String path)
        {
            IGPValue gpValue = null;
            try
            {
                var dataType = ((IGPMultiValueType)GpParameter.DataType).MemberDataType;

                if (!String.IsNullOrWhiteSpace(path))
                {
                    ILayer lr;
                    gpValue = (IGPValue)XtGpUtilities.GpUtilities.FindMapLayer2(path, out lr);
                    if (gpValue == null)
                        gpValue = (IGPValue)XtGpUtilities.GpUtilities.CreateParameterValue(path, dataType, GpParameter.Direction);
                }
                if (gpValue == null)
                    gpValue = XtGpUtilities.GpUtilities.CreateParameterValue(string.Empty, dataType, GpParameter.Direction);
            }
            catch {}

            return gpValue;
        }

        /// <summary>
        /// this[i] is only null when GpParameter is null, and then DataSourcesCount is 0, so
        /// HasSelectedObjects never calls this method in that case.
        /// </summary>
        private bool HasSelectedObjectsAt(Int32 i)
        {
            var dataSourceSource = this[i];
            return dataSourceSource.HasSelectedObjects;
        }

        #endregion
    }
}
