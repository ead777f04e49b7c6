/*
 * Wraps a geoprocessing feature-layer parameter, reached through the base class's GpParameter, and
 * exposes its layer, fields, geometry filters, selection counts and data-source details to the
 * rest of the tool UI. The field featureLayer caches the wrapped IXtLayer. The Layer getter builds
 * it lazily from GpParameter.FeatureLayer, and Reset clears it. The Layer setter and the
 * DataSourcePath setter each write a fresh GP value, mark the parameter Altered, update the cache
 * and raise property-change notifications, so bound views re-read Layer, ValueAsText, DisplayValue
 * and Fields. Most layer-dependent members branch on XtFeatureLayer versus XtAnnotationLayer and
 * fall back to zero, empty or false for anything else.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Carto;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Logging;

namespace SoldeVik.IxdaVan.Core
{
    public class XtFeatureLayerParameter : XtBaseParameter<SoldeVikGPFeatureLayerParameter>, IXtAttributeTableParameter, IXtTOCDisplayable, IXtDataSourceParameter, IXtLayerParameter, IXtParameter
    {
        /// <summary>
        /// HRESULT E_FAIL. The unchecked cast is required because the literal exceeds int.MaxValue,
        /// so the stored value is negative, matching COMException.ErrorCode.
        /// </summary>
        private const int ComErrorFail = unchecked( (int) 0x80004005 );

        /// <summary>
        /// Cached layer wrapper. Null means it has not been built yet or was cleared, and the Layer
        /// getter then rebuilds it from the GP parameter.
        /// </summary>
        private IXtLayer featureLayer;
        private bool useSelectedObjects;

        public XtFeatureLayerParameter( string toolName, string paramName, XtParameterType paramType = XtParameterType.Required, XtParameterDirection paramDirection = XtParameterDirection.Input )
            : base( toolName, paramName, paramType, paramDirection )
        {
            // The field starts false, so this assignment passes the setter's equality guard: it
            // clears HasBeenValidated and raises a change notification during construction.
            this.UseSelectedObjects = true;
        }

        #region Overriden base class members

        public override void Reset()
        {
            base.Reset();

            // Clearing the cache makes the next Layer read rebuild it from whatever feature layer
            // the GP parameter then holds.
            this.featureLayer = null;
        }

        #endregion

        #region IXtAttributeTableParameter members

        /// <summary>
        /// Returns null when the GP parameter has no fields. Otherwise it prefers the layer's
        /// ILayerFields, then ITableFields, and passes whether a FieldInfo is set. If neither
        /// interface yields fields, or an E_FAIL COM error occurs, it wraps the raw GP fields
        /// instead.
        /// </summary>
        public IXtFields Fields
        {
            get
            {
                var fields = this.GpParameter.Fields;

                if ( fields == null || fields.FieldCount <= 0 )
                {
                    return null;
                }

                try
                {
                    var layer = this.FeatureLayer;

                    var isXtFieldJoined = this.GpParameter.FieldInfo != null;

                    var fieldsEdit = layer as ILayerFields;

                    if ( fieldsEdit != null && fieldsEdit.FieldCount > 0 )
                    {
                        return XtAoFactory.Instance.GetFields( fieldsEdit, isXtFieldJoined );
                    }

                    var tableFields = layer as ITableFields;

                    if ( tableFields != null && tableFields.FieldCount > 0 )
                    {
                        return XtAoFactory.Instance.GetFields( tableFields, isXtFieldJoined );
                    }
                }
                catch ( COMException ex )
                {
                    // Only the generic failure falls through to the raw-field fallback. Any other
                    // COM error code propagates to the caller.
                    if ( ex.ErrorCode != ComErrorFail )
                    {
                        throw;
                    }
                }

                return XtAoFactory.Instance.ConstructXtFields( fields );
            }
        }

        /// <summary>
        /// Sets the supported geometry type(s) for the parameter. Individual types and combinations of them can be added.
        /// </summary>
        public XtGeometryType SupportedGeometryTypes
        {
            set
            {
                // The value may combine flags, so each enum member is tested and one filter is
                // added per member present. For example, Point|Polygon adds two filters. The zero
                // member is skipped because HasFlag(0) is always true. Filters are only ever
                // added, so earlier ones remain.
                foreach ( XtGeometryType geometryType in Enum.GetValues( typeof ( XtGeometryType ) ) )
                {
                    if ( geometryType == 0 || !value.HasFlag( geometryType ) )
                    {
                        continue;
                    }

                    GpParameter.AddFilter( geometryType.ToEsriGeometryType() );
                }
            }
        }

        public bool IsGeometryTypeSupported( XtGeometryType geometryType )
        {
            // Support is decided by the GP parameter after mapping to the Esri geometry type, so
            // filters added through SupportedGeometryTypes govern the result.
            return this.GpParameter.IsSupported( geometryType.ToEsriGeometryType() );
        }

        #endregion

        /// <summary>
        /// Gets the geoprocessing parameters edit interface.
        /// </summary>
        /// <value>The gp parameter.</value>
        public IGPParameterEdit3 GpParameterEdit
        {
            // The as cast yields null when the underlying GP parameter does not implement
            // IGPParameterEdit3.
            get { return this.GpParameter.GpParameter as IGPParameterEdit3; }
        }

        /// <summary>
        /// Gets the geoprocessing parameters interface.
        /// </summary>
        /// <value>The gp parameter.</value>
        public IGPParameter3 GpParameter3
        {
            // The as cast yields null when IGPParameter3 is not implemented. DataSourceType and
            // DataSourceExists dereference this without a check.
            get { return this.GpParameter.GpParameter as IGPParameter3; }
        }

        public bool HasM
        {
            get { return this.GpParameter.HasM; }
        }

        public bool HasZ
        {
            get { return this.GpParameter.HasZ; }
        }

        public bool HasOID
        {
            get { return this.GpParameter.HasOID; }
        }

        public bool HasSpatialIndex
        {
            get { return this.GpParameter.HasSpatialIndex; }
        }

        public XtGeometryType ShapeType
        {
            get { return this.GpParameter.ShapeType.ToXtGeometryType(); }
        }

        public XtFeatureType FeatureType
        {
            get { return this.GpParameter.FeatureType.ToXtFeatureType(); }
        }

        public string OIDFieldName
        {
            get { return this.GpParameter.OIDFieldName; }
        }

        public string ShapeFieldName
        {
            get { return this.GpParameter.ShapeFieldName; }
        }

        public string AreaFieldName
        {
            get { return this.GpParameter.AreaFieldName; }
        }

        public string LengthFieldName
        {
            get { return this.GpParameter.LengthFieldName; }
        }

        public XtEnvelope Extent
        {
            get
            {
                var envelope = this.GpParameter.Extent;

                // Returns null rather than an empty extent when the GP parameter reports none.
                return envelope != null ? XtAoFactory.Instance.ConstructXtExtent( envelope ) : null;
            }
        }

        public IXtSpatialReference SpatialReference
        {
            get
            {
                var spatialReference = this.GpParameter.SpatialReference;

                // Returns null when the GP parameter has no spatial reference.
                return spatialReference != null ? XtAoFactory.Instance.ConstructXtSpatialReference( spatialReference ) : null;
            }
        }

        #region IXtDataSourceParameter members

        public string DataSourcePath
        {
            // Reading returns the parameter's text value, so it reflects whatever the Layer setter
            // or this setter last stored.
            get { return this.ValueAsText; }

            set
            {
                /*
                    * 1. Check value against the map's layers. 
                    * If it matches, make the Gp value from complete layer object
                    *
                    * Not found:
                    * 
                    * 2. Make a gp value from path
                    * 
                    * Reset:
                    * 
                    * 3. Make null/empty gp value
                    */

                IGPValue gpValue = null;

                if ( !string.IsNullOrWhiteSpace( value ) )
                {
                    ILayer lyr;
                    // Tries to resolve the text as a map layer first, so a layer name yields a
                    // value carrying the full layer object.
                    gpValue = (IGPValue) XtGpUtilities.GpUtilities.FindMapLayer2( value, out lyr );

                    if ( gpValue == null )
                    {
                        // No matching map layer was found, so the text is treated as a path and
                        // converted using the parameter's data type and direction.
                        gpValue = XtGpUtilities.GpUtilities.CreateParameterValue( value, GpParameter.DataType, GpParameter.Direction );
                    }
                }

                // Reached for blank input, or when neither lookup produced a value. An empty value
                // of the right data type then clears the parameter.
                if ( gpValue == null )
                {
                    gpValue = XtGpUtilities.GpUtilities.CreateParameterValue( string.Empty, GpParameter.DataType, GpParameter.Direction );
                }

                GpParameter.GpValue = gpValue;

                // Marks the value as changed so geoprocessing treats it as user-set.
                GpParameter.Altered = true;

                var featureLayer = GpParameter.FeatureLayer;

                // The cache is refreshed from the layer the GP parameter now resolves. The as
                // XtFeatureLayer cast leaves it null for other layer kinds, such as annotation,
                // and the Layer getter then rebuilds it lazily without that cast.
                this.featureLayer = featureLayer != null ? XtAoFactory.Instance.ConstructLayer( featureLayer ) as XtFeatureLayer : null;

                // Notifies every property derived from the value, including Fields, because a
                // different source changes the field list.
                this.OnPropertyChanged( ParameterPropertyNames.LayerName.Layer );
                this.OnPropertyChanged( ParameterPropertyNames.Parameter.ValueAsText );
                this.OnPropertyChanged( ParameterPropertyNames.Parameter.DisplayValue );
                this.OnPropertyChanged( ParameterPropertyNames.DataSource.DataSourcePath );
                this.OnPropertyChanged( ParameterPropertyNames.AttributeTable.Fields );
            }
        }

        #endregion

        /// <summary>
        /// Gets a value indicating whether this instance has any object selected.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance has selection; otherwise, <c>false</c>.
        /// </value>
        public bool HasSelectedObjects
        {
            get
            {
                var lyr = this.Layer;

                // False when there is no layer or the layer is no longer valid, so a stale layer
                // is never queried for its selection.
                return lyr != null && lyr.Valid ? lyr.HasSelection : false;
            }
        }

        /// <summary>
        /// If true, parameter will apply to selected features, provided there are any.
        /// </summary>
        public bool UseSelectedObjects
        {
            get { return this.useSelectedObjects; }
            set
            {
                // Skipping unchanged values avoids needlessly invalidating validation and raising
                // notifications.
                if ( value == this.useSelectedObjects )
                {
                    return;
                }

                this.useSelectedObjects = value;
                // Switching between selected and all objects changes what the tool processes, so
                // the parameter must be validated again.
                this.GpParameter.HasBeenValidated = false;

                this.OnPropertyChanged( () => this.UseSelectedObjects );
            }
        }

        public bool CanUseSelectedObjects( XtGpEnvManager gpEnvManager )
        {
            // Selection can be used unless the "SoldeVikEnableSelection" environment is marked as
            // skipped for this parameter's name.
            var environmentSkipped = Utilities.XtGpUtilities.GetEnvironmentSkipStatus( gpEnvManager, "SoldeVikEnableSelection", Name );

            return !environmentSkipped;
        }

        public int SelectedObjectsCount
        {
            get
            {
                // Feature and annotation layers report selections separately, and any other layer
                // kind counts as zero selected.
                var xtFeatureLayer = this.Layer as XtFeatureLayer;

                if ( xtFeatureLayer != null )
                {
                    return xtFeatureLayer.SelectedFeatureCount;
                }

                var xtAnnotationLayer = this.Layer as XtAnnotationLayer;

                if ( xtAnnotationLayer != null )
                {
                    return xtAnnotationLayer.SelectedFeatureCount;
                }

                return 0;
            }
        }

        public int TotalObjectsCount
        {
            get
            {
                var xtFeatureLayer = this.Layer as XtFeatureLayer;

                if ( xtFeatureLayer != null )
                {
                    return xtFeatureLayer.FeatureCount;
                }

                var xtAnnotationLayer = this.Layer as XtAnnotationLayer;

                if ( xtAnnotationLayer != null )
                {
                    // Annotation layers have no feature count here, so all rows are counted on the
                    // layer's table, with no query filter passed.
                    return xtAnnotationLayer.AsTable.RowCount( null );
                }

                return 0;
            }
        }

        public IDictionary<string, string> DatasetInfo
        {
            get
            {
                // Dictionary.Add throws ArgumentException if the helper yields the same key twice.
                var list = new Dictionary<string, string>();

                var xtFeatureLayer = this.Layer as XtFeatureLayer;

                if ( xtFeatureLayer != null )
                {
                    foreach ( var info in new DatasetInfoHelper( xtFeatureLayer.OriginalObject ).Info )
                    {
                        list.Add( info.Item1, info.Item2 );
                    }

                    return list;
                }

                var xtAnnotationLayer = this.Layer as XtAnnotationLayer;

                if ( xtAnnotationLayer != null )
                {
                    foreach ( var info in new DatasetInfoHelper( xtAnnotationLayer.OriginalObject ).Info )
                    {
                        list.Add( info.Item1, info.Item2 );
                    }
                }

                return list;
            }
        }

        public string DatasetName
        {
            // The is test is false for a null feature class as well as for one that is not an
            // IDataset, and both give an empty string.
            get { return this.GpParameter.FeatureClass is IDataset ? ((IDataset) this.GpParameter.FeatureClass).Name : string.Empty; }
        }

        public IEnumerable Filters
        {
            get
            {
                // Builds browse filters from this parameter's settings for its direction, so input
                // and output dialogs can differ.
                return global::IxdaVan.ParameterFilterExtensions.GetGxObjectFilters( this, this.Direction );
            }
        }

        public object AoRef
        {
            get
            {
                // Only input parameters expose the underlying ArcObjects layer. Output parameters
                // always return null.
                var layer = this.Direction == XtParameterDirection.Input ? this.Layer : null;

                return layer != null ? layer.OriginalObject : null;
            }
        }

        public XtDataSourceDescriptor DataSourceType
        {
            get
            {
                var gpParameter = this.GpParameter;

                if ( gpParameter == null )
                {
                    // Without a GP parameter, no descriptor is produced at all.
                    return null;
                }

                var dataset = new XtDataSourceDescriptor { Type = XtDatasetType.FeatureClass };

                // Inputs describe the existing feature class. Every other direction falls through
                // to the output schema below.
                if ( this.Direction == XtParameterDirection.Input )
                {
                    var featureClass = this.GpParameter.FeatureClass;

                    if ( featureClass != null )
                    {
                        // Enum values are stored as ints, so matching against descriptors compares
                        // raw Esri codes.
                        dataset.Subtypes.Add( DataSourceSubtype.FeatureType, (int) featureClass.FeatureType );
                        dataset.Subtypes.Add( DataSourceSubtype.GeometryType, (int) featureClass.ShapeType );
                    }

                    return dataset;
                }

                var schema = this.GpParameter3.Schema as IGPFeatureSchema;

                if ( schema != null )
                {
                    dataset.Subtypes.Add( DataSourceSubtype.FeatureType, (int) schema.FeatureType );
                    dataset.Subtypes.Add( DataSourceSubtype.GeometryType, (int) schema.GeometryType );
                }

                return dataset;
            }
        }

        public bool IsDataSourceAppropriate( XtDataSourceDescriptor dataSourceDescriptor )
        {
            var gpParameter = this.GpParameter;

            if ( gpParameter == null )
            {
                return false;
            }

            // Outputs accept any source, as do descriptors of type Any.
            if ( this.Direction == XtParameterDirection.Output || dataSourceDescriptor.Type == XtDatasetType.Any )
            {
                return true;
            }

            // Bitwise test, so a combined type such as FeatureClass|Table still passes and moves
            // on to the domain check.
            if ( (dataSourceDescriptor.Type & XtDatasetType.FeatureClass) == 0 )
            {
                return false;
            }

            // The final decision compares the descriptor's feature and geometry subtypes against
            // the GP parameter's domain.
            return Utilities.XtGpUtilities.IsDataSourceInDomain( this.GpParameter.GpParameter, dataSourceDescriptor.Subtypes );
        }

        public bool DataSourceExists
        {
            // Checks whether the current value's data exists, using the value object rather than
            // the cached layer.
            get { return XtGpUtilities.GpUtilities.Exists( this.GpParameter3.Value ); }
        }

        #region IXtTOCDisplayable members

        public bool CanBeDisplayed( IXtTocItem item )
        {
            // Group items are displayable if any descendant is, checked recursively. Leaf items
            // must be selectable. A null item reaches CanBeSelected, where both casts fail and the
            // result is false.
            return item != null && item.HasSubItems ? item.SubItems.Any( CanBeDisplayed ) : this.CanBeSelected( item );
        }

        public bool CanBeSelected( IXtTocItem item )
        {
            // return false on any exception generated
            try
            {
                // A feature layer qualifies only if it is valid, wraps an IFeatureLayer with a
                // feature class, has a supported geometry type and is not a raster catalog.
                var xtFeatureLayer = item as XtFeatureLayer;

                if ( xtFeatureLayer != null )
                {
                    if ( !xtFeatureLayer.Valid )
                    {
                        return false;
                    }

                    var aoFeatureLayer = xtFeatureLayer.OriginalObject as IFeatureLayer;

                    return
                        aoFeatureLayer != null &&
                        this.IsGeometryTypeSupported( xtFeatureLayer.GeometryType ) &&
                        aoFeatureLayer.FeatureClass != null &&
                        aoFeatureLayer.FeatureClass as IRasterCatalog == null;
                }

                var xtAnnoLyr = item as XtAnnotationLayer;

                if ( xtAnnoLyr != null )
                {
                    // Annotation is treated as polygon geometry, so it is offered only when
                    // Polygon is among the supported types.
                    return xtAnnoLyr.Valid && xtAnnoLyr.OriginalObject as IAnnotationLayer != null && this.IsGeometryTypeSupported( XtGeometryType.Polygon );
                }
            }
            catch 
            {
            }

            return false;
        }

        #endregion

        public IFeatureLayer FeatureLayer
        {
            // If the cached wrapper holds something that is not an IFeatureLayer, such as an
            // annotation layer, this returns null rather than falling back to the GP parameter.
            get { return this.featureLayer == null ? this.GpParameter.FeatureLayer : this.featureLayer.OriginalObject as IFeatureLayer; }
        }

        public IXtLayer Layer
        {
            get
            {
                if ( this.featureLayer != null )
                {
                    return this.featureLayer;
                }

                var fLayer = this.GpParameter.FeatureLayer;

                if ( fLayer != null )
                {
                    // Caches the wrapper so later reads reuse the same instance until Reset or a
                    // setter replaces it.
                    this.featureLayer = XtAoFactory.Instance.ConstructLayer( fLayer );
                }

                return this.featureLayer;
            }
            set
            {
                // The cache is stored before the GP value is built, so it keeps the given object
                // even when that object is invalid.
                this.featureLayer = value;

                IGPValue gpValue;

                if ( value != null && value.Valid )
                {
                    gpValue = XtGpUtilities.GpUtilities.MakeGPValueFromObject( value.OriginalObject );

                    // The value's text is passed to RemoveInternalLayer before
                    // CorrectMapLayerGpValue adjusts the value against the actual map layer.
                    XtGpUtilities.GpUtilities.RemoveInternalLayer( gpValue.GetAsText() );

                    XtGpUtilities.CorrectMapLayerGpValue( gpValue, value.OriginalObject as ILayer );
                }
                else
                {
                    // A null or invalid layer produces an empty value of the parameter's data
                    // type, which clears the parameter.
                    gpValue = XtGpUtilities.GpUtilities.CreateParameterValue( string.Empty, this.GpParameter.DataType, this.GpParameter.Direction );
                }

                this.GpParameter.GpValue = gpValue;

                // Marks the value as user-changed, just as the DataSourcePath setter does.
                this.GpParameter.Altered = true;

                this.OnPropertyChanged( ParameterPropertyNames.LayerName.Layer );
                this.OnPropertyChanged( ParameterPropertyNames.Parameter.ValueAsText );
                this.OnPropertyChanged( ParameterPropertyNames.Parameter.DisplayValue );
                this.OnPropertyChanged( ParameterPropertyNames.AttributeTable.Fields );
            }
        }
    }
}
