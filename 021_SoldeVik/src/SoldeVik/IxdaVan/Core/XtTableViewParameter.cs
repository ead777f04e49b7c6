/*
 * Wraps a geoprocessing table-view parameter: it reports the schema of the bound value, lets
 * callers set that value from a map layer, a standalone table, a table or a text path, and decides
 * which table of contents items and data sources fit it. Every setter writes a new value into
 * base.GpParameter.GpValue, while most getters read back base.GpParameter.Table and wrap the
 * ArcObjects result through XtAoFactory.Instance. The wrapped layer and table are kept in two
 * cache fields. The getters fill them lazily, the DataSourcePath setter rebuilds them, and Reset
 * clears them. Setters raise property-change notifications so bound views refresh ValueAsText,
 * DisplayValue and Fields together.
 */
namespace SoldeVik.IxdaVan.Core
{
    using ESRI.ArcGIS.Carto;
    using ESRI.ArcGIS.Geodatabase;
    using ESRI.ArcGIS.Geoprocessing;
    using ESRI.ArcGIS.Geometry;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;
    using SoldeVik.IxdaVan.Core.Enums;
    using SoldeVik.IxdaVan.Core.Geoprocessing;
    using SoldeVik.IxdaVan.Core.Properties;
    using SoldeVik.IxdaVan.Core.Utilities;
    using static SoldeVik.IxdaVan.Core.Utilities.XtGpUtilities;
    using SoldeVik.IxdaVan.Logging;
    using SoldeVik.IxdaVan.Utilities;
    using IxdaVan;

    public partial class XtTableViewParameter : XtBaseParameter<SoldeVikGPAttributeTableParameter>, IXtAttributeTableParameter, IXtTOCDisplayable, IXtDataSourceParameter, IXtLayerParameter, IXtParameter, IXtTableParameter
    {
        /// <summary>
        /// Wrapper built from GpParameter.Table. The Layer getter builds it on first use and the
        /// DataSourcePath setter replaces it. It stays until Reset clears it, so the getter does
        /// not re-read it after each value change.
        /// </summary>
        private IXtLayer cachedLayer;
        /// <summary>
        /// Wrapper of the bound value's attribute table, cached and cleared under the same rules as
        /// cachedLayer.
        /// </summary>
        private IXtTable cachedTable;
        /// <summary>
        /// Fixed at construction. It decides whether raster dataset and raster band descriptors
        /// count as fitting in IsDataSourceAppropriate.
        /// </summary>
        private readonly bool includeRasters;
        /// <summary>
        /// Stored only here and handed back unchanged by FieldsFilter; this class never applies it
        /// to Fields itself.
        /// </summary>
        private Predicate<IXtField> fieldsFilter;
        /// <summary>
        /// Starts as true from the constructor. It is only a stored flag; whether selected objects
        /// may actually be used is decided separately by CanUseSelectedObjects.
        /// </summary>
        private bool useSelectedObjects;

        /// <summary>
        /// The chained assignment stores includeRasters both in the local field and on the wrapped
        /// GP parameter, so both places agree from the start.
        /// </summary>
        public XtTableViewParameter(string toolName, string paramName, XtParameterType paramType = XtParameterType.Required, XtParameterDirection paramDirection = XtParameterDirection.Input, bool includeRasters = false) : base(toolName, paramName, paramType, paramDirection)
        {
            this.UseSelectedObjects = true;
            base.GpParameter.IncludeRasters = this.includeRasters = includeRasters;
        }

        /// <summary>
        /// Runs the base reset first, then drops both cached wrappers so the next Layer or Table
        /// read rebuilds them from the current GP value.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            this.cachedTable = null;
            this.cachedLayer = null;
        }

        /// <summary>
        /// Returns null when the underlying GP parameter does not implement IGPParameterEdit3,
        /// because of the as cast.
        /// </summary>
        public IGPParameterEdit3 GpParameterEdit
        {
            get
            {
                return (base.GpParameter.GpParameter as IGPParameterEdit3);
            }
        }

        /// <summary>
        /// Returns null when the underlying GP parameter does not implement IGPParameter3.
        /// DataSourceType on an output parameter and DataSourceExists both dereference it.
        /// </summary>
        public IGPParameter3 GpParameter3
        {
            get
            {
                return (base.GpParameter.GpParameter as IGPParameter3);
            }
        }

        public bool HasM
        {
            get
            {
                return base.GpParameter.HasM;
            }
        }

        public bool HasZ
        {
            get
            {
                return base.GpParameter.HasZ;
            }
        }

        public bool HasOID
        {
            get
            {
                return base.GpParameter.HasOID;
            }
        }

        public bool HasSpatialIndex
        {
            get
            {
                return base.GpParameter.HasSpatialIndex;
            }
        }

        public XtGeometryType ShapeType
        {
            get
            {
                return XtGeometryUtils.ToXtGeometryType(base.GpParameter.ShapeType);
            }
        }

        public XtFeatureType FeatureType
        {
            get
            {
                return XtGeometryUtils.ToXtFeatureType(base.GpParameter.FeatureType);
            }
        }

        public string OIDFieldName
        {
            get
            {
                return base.GpParameter.OIDFieldName;
            }
        }

        public string ShapeFieldName
        {
            get
            {
                return base.GpParameter.ShapeFieldName;
            }
        }

        public string AreaFieldName
        {
            get
            {
                return base.GpParameter.AreaFieldName;
            }
        }

        public string LengthFieldName
        {
            get
            {
                return base.GpParameter.LengthFieldName;
            }
        }

        public XtEnvelope Extent
        {
            get
            {
                IEnvelope extent = base.GpParameter.Extent;
                // An absent envelope yields null instead of an empty wrapper.
                return ((extent == null) ? null : XtAoFactory.Instance.ConstructXtExtent(extent));
            }
        }

        public IXtSpatialReference SpatialReference
        {
            get
            {
                ISpatialReference spatialReference = base.GpParameter.SpatialReference;
                return ((spatialReference == null) ? null : XtAoFactory.Instance.ConstructXtSpatialReference(spatialReference));
            }
        }

        /// <summary>
        /// Passes through an unknown dataset type as null; only a present value is converted to
        /// XtDatasetType.
        /// </summary>
        public XtDatasetType? DatasetType
        {
            get
            {
                esriDatasetType? datasetType = base.GpParameter.DatasetType;
                if (!datasetType.HasValue)
                {
                    return null;
                }
                return new XtDatasetType?(XtGeometryUtils.ToXtDatasetType(datasetType.Value));
            }
        }

        public int? DefaultSybtypeCode
        {
            get
            {
                return base.GpParameter.DefaultSybtypeCode;
            }
        }

        public string SubtypeFieldName
        {
            get
            {
                return base.GpParameter.SubtypeFieldName;
            }
        }

        public bool HasSubtypes
        {
            get
            {
                return base.GpParameter.HasSubtypes;
            }
        }

        public IEnumerable<IGPSubtype> Subtypes
        {
            get
            {
                return base.GpParameter.Subtypes;
            }
        }

        /// <summary>
        /// A group item counts as displayable when at least one descendant is, checked recursively
        /// through this same method. A group whose children all fail returns false without testing
        /// the group item itself. A leaf item, or a null item, falls through to CanBeSelected.
        /// </summary>
        public bool CanBeDisplayed(IXtTocItem item)
        {
            if (item != null)
            {
                if (item.HasSubItems)
                {
                    return item.SubItems.Any<IXtTocItem>(new Func<IXtTocItem, bool>(this.CanBeDisplayed));
                }
            }
            return this.CanBeSelected(item);
        }

        /// <summary>
        /// A table view is made of a table, a standalone table or a feature layer.
        /// </summary>
        private bool IsAppropriateObject(object obj)
        {
            return obj is ITable || obj is IStandaloneTable || obj is IFeatureLayer;
        }

        /// <summary>
        /// A valid standalone table is checked first, then a valid layer that is not based on a
        /// raster catalog. A null item, an invalid item, or any other item type returns false. For
        /// example, a valid feature layer passes because its OriginalObject is an IFeatureLayer.
        /// </summary>
        public bool CanBeSelected(IXtTocItem item)
        {
            IXtStandaloneTable table = item as IXtStandaloneTable;
            if ((table != null) && table.Valid)
            {
                return this.IsAppropriateObject(table.OriginalObject);
            }
            IXtLayer layer = item as IXtLayer;
            if ((layer != null) && (layer.Valid && !layer.IsBasedOnRasterCatalog))
            {
                return this.IsAppropriateObject(layer.OriginalObject);
            }
            return false;
        }

        /// <summary>
        /// The getter wraps GpParameter.Table only when that table is also an ILayer. Otherwise the
        /// getter returns null and leaves the cache empty, so it tries again on the next read.
        /// </summary>
        public IXtLayer Layer
        {
            get
            {
                if (this.cachedLayer == null)
                {
                    ILayer originalObject = base.GpParameter.Table as ILayer;
                    if (originalObject != null)
                    {
                        this.cachedLayer = XtAoFactory.Instance.ConstructLayer(originalObject);
                    }
                }
                return this.cachedLayer;
            }
            set
            {
                // A null or invalid layer clears the parameter to an empty value of the same data
                // type and direction instead of leaving the old value in place.
                if ((value != null) && value.Valid)
                {
                    IGPValue value2 = XtGpUtilities.GpUtilities.MakeGPValueFromObject(value.OriginalObject);
                    // Any internal layer registered under the value's text is removed before the
                    // value is corrected and assigned.
                    XtGpUtilities.GpUtilities.RemoveInternalLayer(value2.GetAsText());
                    XtGpUtilities.CorrectMapLayerGpValue(value2, value.OriginalObject as ILayer);
                    base.GpParameter.GpValue = value2;
                }
                else
                {
                    base.GpParameter.GpValue = XtGpUtilities.GpUtilities.CreateParameterValue(string.Empty, base.GpParameter.DataType, base.GpParameter.Direction);
                }
                // Altered is set and the four notifications are raised on both branches, so
                // clearing the value refreshes bindings just as setting it does.
                base.GpParameter.Altered = true;
                base.OnPropertyChanged(ParameterPropertyNames.LayerName.Layer);
                base.OnPropertyChanged(ParameterPropertyNames.Parameter.ValueAsText);
                base.OnPropertyChanged(ParameterPropertyNames.Parameter.DisplayValue);
                base.OnPropertyChanged(ParameterPropertyNames.AttributeTable.Fields);
            }
        }

        /// <summary>
        /// The getter returns null when the GP parameter has no fields or none. Otherwise it
        /// prefers the layer's own field collection, then the table's field collection, and falls
        /// back to the plain GP field list when neither is non-empty or the table is missing.
        /// </summary>
        public IXtFields Fields
        {
            get
            {
                IFields baseFields = base.GpParameter.Fields;
                if ((baseFields != null) && (baseFields.FieldCount > 0))
                {
                    try
                    {
                        IAttributeTable table2 = base.GpParameter.Table;
                        if (((table2 != null) ? table2.AttributeTable : null) != null)
                        {
                            // Subtype information is requested only when the parameter carries
                            // table field info.
                            bool retrieveSubtypes = base.GpParameter.TableFieldInfo != null;
                            ILayerFields layerFields = table2 as ILayerFields;
                            if ((layerFields != null) && (layerFields.FieldCount > 0))
                            {
                                return XtAoFactory.Instance.GetFields(layerFields, retrieveSubtypes);
                            }
                            ITableFields tableFields = table2 as ITableFields;
                            if ((tableFields != null) && (tableFields.FieldCount > 0))
                            {
                                return XtAoFactory.Instance.GetFields(tableFields, retrieveSubtypes);
                            }
                        }
                    }
                    catch (COMException exception)
                    {
                        if (exception.ErrorCode != -2147467259)
                        {
                            throw;
                        }
                    }
                    return XtAoFactory.Instance.ConstructXtFields(baseFields);
                }
                return null;
            }
        }

        public Predicate<IXtField> FieldsFilter
        {
            get
            {
                return this.fieldsFilter;
            }
            set
            {
                this.fieldsFilter = value;
            }
        }

        /// <summary>
        /// Built fresh on each read, unlike Layer and Table, and null whenever the bound table is
        /// not a standalone table.
        /// </summary>
        public IXtStandaloneTable StandaloneTable
        {
            get
            {
                IStandaloneTable originalObject = base.GpParameter.Table as IStandaloneTable;
                return ((originalObject == null) ? null : XtAoFactory.Instance.ConstructStandaloneTable(originalObject));
            }
            set
            {
                if ((value != null) && value.Valid)
                {
                    IGPValue value2 = XtGpUtilities.GpUtilities.MakeGPValueFromObject(value.OriginalObject);
                    // Any internal table registered under the value's text is removed, which
                    // mirrors the layer handling in the Layer setter.
                    XtGpUtilities.GpUtilities.RemoveInternalTable(value2.GetAsText());
                    XtGpUtilities.CorrectStandaloneTableGpValue(value2, value.OriginalObject as IStandaloneTable);
                    base.GpParameter.GpValue = value2;
                }
                else
                {
                    base.GpParameter.GpValue = XtGpUtilities.GpUtilities.CreateParameterValue(string.Empty, base.GpParameter.DataType, base.GpParameter.Direction);
                }
                base.GpParameter.Altered = true;
                base.OnPropertyChanged(ParameterPropertyNames.Tab.StandaloneTable);
                base.OnPropertyChanged(ParameterPropertyNames.Parameter.ValueAsText);
                base.OnPropertyChanged(ParameterPropertyNames.Parameter.DisplayValue);
                base.OnPropertyChanged(ParameterPropertyNames.AttributeTable.Fields);
            }
        }

        /// <summary>
        /// The getter uses the attribute table behind GpParameter.Table, so a feature layer value
        /// yields its underlying table.
        /// </summary>
        public IXtTable Table
        {
            get
            {
                if (this.cachedTable == null)
                {
                    IAttributeTable table = base.GpParameter.Table;
                    ITable originalObject = (table == null) ? null : table.AttributeTable;
                    this.cachedTable = (originalObject == null) ? null : XtAoFactory.Instance.ConstructXtTable(originalObject);
                }
                return this.cachedTable;
            }
            // Unlike the Layer and StandaloneTable setters, this one skips the Valid check. It
            // corrects the value as a map layer, and the as cast hands the correction null when
            // OriginalObject is not an ILayer.
            set
            {
                if (value != null)
                {
                    IGPValue value2 = XtGpUtilities.GpUtilities.MakeGPValueFromObject(value.OriginalObject);
                    XtGpUtilities.GpUtilities.RemoveInternalLayer(value2.GetAsText());
                    XtGpUtilities.CorrectMapLayerGpValue(value2, value.OriginalObject as ILayer);
                    base.GpParameter.GpValue = value2;
                }
                else
                {
                    base.GpParameter.GpValue = XtGpUtilities.GpUtilities.CreateParameterValue(string.Empty, base.GpParameter.DataType, base.GpParameter.Direction);
                }
                base.GpParameter.Altered = true;
                base.OnPropertyChanged(ParameterPropertyNames.Tab.Table);
                base.OnPropertyChanged(ParameterPropertyNames.Parameter.ValueAsText);
                base.OnPropertyChanged(ParameterPropertyNames.Parameter.DisplayValue);
                base.OnPropertyChanged(ParameterPropertyNames.AttributeTable.Fields);
            }
        }

        /// <summary>
        /// The getter reads back the text last stored in the base ValueAsText.
        /// </summary>
        public string DataSourcePath
        {
            get
            {
                return base.ValueAsText;
            }
            // The setter tries three lookups in order: a map layer matching the text, then a map
            // table, then a parameter value built directly from the text. Null or whitespace text
            // skips all three and yields an empty value. For example, a text that names a loaded
            // layer stops at the first lookup, and its out parameter supplies the layer for the
            // cache.
            set
            {
                IGPValue gpValue = null;
                ILayer layer = null;
                ITable table = null;
                if (!string.IsNullOrWhiteSpace(value))
                {
                    gpValue = XtGpUtilities.GpUtilities.FindMapLayer2(value, out layer);
                    if (gpValue == null)
                    {
                        gpValue = XtGpUtilities.GpUtilities.FindMapTable2(value, out table);
                    }
                    if (gpValue == null)
                    {
                        gpValue = XtGpUtilities.GpUtilities.CreateParameterValue(value, base.GpParameter.DataType, base.GpParameter.Direction);
                    }
                }
                if (gpValue == null)
                {
                    gpValue = XtGpUtilities.GpUtilities.CreateParameterValue(string.Empty, base.GpParameter.DataType, base.GpParameter.Direction);
                }
                // The value must be assigned before GpParameter.Table is read below, because that
                // read reflects the newly assigned value.
                base.GpParameter.GpValue = gpValue;
                IAttributeTable originalObject = base.GpParameter.Table;
                if (layer == null)
                {
                    layer = originalObject as ILayer;
                }
                // When a lookup found no layer, the layer behind the new table is used. The
                // wrapper is cast to XtFeatureLayer, so a layer wrapper of another kind leaves the
                // cache null.
                this.cachedLayer = (layer == null) ? null : (XtAoFactory.Instance.ConstructLayer(layer) as XtFeatureLayer);
                if ((table == null) && (originalObject != null))
                {
                    table = originalObject.AttributeTable;
                }
                // Both caches are rebuilt here directly, so Layer and Table reflect the new path
                // without a Reset.
                this.cachedTable = (table == null) ? null : XtAoFactory.Instance.ConstructXtTable(table);
                // The raw text is stored after the GP value, so DataSourcePath reads back exactly
                // what was set even when the lookup resolved it to a layer.
                base.ValueAsText = value;
                base.OnPropertyChanged(ParameterPropertyNames.DataSource.DataSourcePath);
            }
        }

        public bool HasSelectedObjects
        {
            get
            {
                return (this.SelectedObjectsCount > 0);
            }
        }

        public bool UseSelectedObjects
        {
            get
            {
                return this.useSelectedObjects;
            }
            set
            {
                this.useSelectedObjects = value;
            }
        }

        /// <summary>
        /// The getter returns 0 when there is no GP parameter, when the table is not a display
        /// table, or when it has no display selection set; otherwise it returns the selection set's
        /// count.
        /// </summary>
        public int SelectedObjectsCount
        {
            get
            {
                if (base.GpParameter == null)
                {
                    return 0;
                }
                IDisplayTable originalObject = base.GpParameter.Table as IDisplayTable;
                ISelectionSet displaySelectionSet = (originalObject == null) ? null : originalObject.DisplaySelectionSet;
                return ((displaySelectionSet == null) ? 0 : displaySelectionSet.Count);
            }
        }

        /// <summary>
        /// A bound value that is itself an ITable is counted directly; otherwise its attribute
        /// table is used. The empty query filter counts every row. Any exception, including a
        /// missing GP parameter, is swallowed and reported as 0.
        /// </summary>
        public int TotalObjectsCount
        {
            get
            {
                try
                {
                    IAttributeTable table = base.GpParameter.Table;
                    ITable originalObject = (table is ITable) ? ((ITable) table) : ((table == null) ? null : table.AttributeTable);
                    ITable table3 = originalObject;
                    if (table3 != null)
                    {
                        IQueryFilter queryFilter = new QueryFilterClass();
                        return table3.RowCount(queryFilter);
                    }
                }
                catch
                {
                }
                return 0;
            }
        }

        /// <summary>
        /// A new dictionary is built on every read, empty when there is no bound table. The cast to
        /// IDataset is unconditional, and a repeated key from the helper would make Dictionary.Add
        /// throw.
        /// </summary>
        public IDictionary<string, string> DatasetInfo
        {
            get
            {
                Dictionary<string, string> dictionary = new Dictionary<string, string>();
                IAttributeTable originalObject = base.GpParameter.Table;
                if (originalObject != null)
                {
                    foreach (Tuple<string, string> tuple in new DatasetInfoHelper((IDataset) originalObject).Info)
                    {
                        dictionary.Add(tuple.Item1, tuple.Item2);
                    }
                }
                return dictionary;
            }
        }

        /// <summary>
        /// The getter returns an empty string instead of null when the bound table is not a
        /// dataset.
        /// </summary>
        public string DatasetName
        {
            get
            {
                IDataset originalObject = base.GpParameter.Table as IDataset;
                if (originalObject != null)
                {
                    return originalObject.Name;
                }
                return string.Empty;
            }
        }

        public IEnumerable Filters
        {
            get
            {
                return global::IxdaVan.ParameterFilterExtensions.GetGxObjectFilters((IXtParameter) this, base.Direction);
            }
        }

        /// <summary>
        /// Only an input parameter exposes its ArcObjects table; an output parameter, or an input
        /// with no table, gives null.
        /// </summary>
        public object AoRef
        {
            get
            {
                if (base.Direction == XtParameterDirection.Input)
                {
                    return this.Table?.OriginalObject;
                }
                return null;
            }
        }

        /// <summary>
        /// An input parameter is described from its actual table, and feature and geometry subtypes
        /// are added only for a feature class. An output parameter is described from its schema: a
        /// table schema maps to Table, a feature schema to FeatureClass with its two subtypes, a
        /// raster schema to RasterDataset. Any other schema returns the descriptor with its Type
        /// left at its default. The getter returns null only when there is no GP parameter.
        /// </summary>
        public XtDataSourceDescriptor DataSourceType
        {
            get
            {
                if (base.GpParameter != null)
                {
                    XtDataSourceDescriptor descriptor = new XtDataSourceDescriptor();
                    if (base.Direction == XtParameterDirection.Input)
                    {
                        IAttributeTable table = base.GpParameter.Table;
                        descriptor.Type = DatasetInfoHelper.GetDatasetType(table);
                        IFeatureClass featureClass = table as IFeatureClass;
                        if (featureClass != null)
                        {
                            descriptor.Subtypes.Add(DataSourceSubtype.FeatureType, (int) featureClass.FeatureType);
                            descriptor.Subtypes.Add(DataSourceSubtype.GeometryType, (int) featureClass.ShapeType);
                        }
                    }
                    else
                    {
                        IGPSchema schema = this.GpParameter3.Schema;
                        if (schema is IGPTableSchema)
                        {
                            descriptor.Type = XtDatasetType.Table;
                        }
                        else
                        {
                            IGPFeatureSchema featureSchema = schema as IGPFeatureSchema;
                            if (featureSchema == null)
                            {
                                if (!(schema is IGPRasterSchema))
                                {
                                    return descriptor;
                                }
                                descriptor.Type = XtDatasetType.RasterDataset;
                            }
                            else
                            {
                                descriptor.Type = XtDatasetType.FeatureClass;
                                descriptor.Subtypes.Add(DataSourceSubtype.FeatureType, (int) featureSchema.FeatureType);
                                descriptor.Subtypes.Add(DataSourceSubtype.GeometryType, (int) featureSchema.GeometryType);
                            }
                        }
                    }
                    return descriptor;
                }
                return null;
            }
        }

        /// <summary>
        /// The checks run in a fixed order. A missing GP parameter rejects, a derived parameter
        /// accepts, and a descriptor of type Any accepts. After those, the descriptor's type must
        /// match an allowed type, and last its subtypes must pass the parameter's domain.
        /// </summary>
        public bool IsDataSourceAppropriate(XtDataSourceDescriptor dataSourceDescriptor)
        {
            if (base.GpParameter == null)
            {
                return false;
            }
            if (base.ParamType == XtParameterType.Derived)
            {
                return true;
            }
            if (dataSourceDescriptor.Type == XtDatasetType.Any)
            {
                return true;
            }
            // Feature classes and tables are always allowed; raster datasets and bands are added
            // only when the parameter was built with includeRasters.
            XtDatasetType[] typeArray = new XtDatasetType[] { XtDatasetType.FeatureClass, XtDatasetType.Table };
            if (this.includeRasters)
            {
                typeArray = typeArray.Concat<XtDatasetType>(new XtDatasetType[] { XtDatasetType.RasterDataset, XtDatasetType.RasterBand }).ToArray<XtDatasetType>();
            }
            // The match is a bitwise test, so a descriptor passes when its Type shares at least
            // one flag bit with any allowed type.
            if (!typeArray.Any<XtDatasetType>(type=>(type & dataSourceDescriptor.Type) != 0))
            {
                return false;
            }
            return XtGpUtilities.IsDataSourceInDomain(base.GpParameter.GpParameter, dataSourceDescriptor.Subtypes);
        }

        /// <summary>
        /// The method looks up the skip status of the selected-objects environment for this
        /// parameter's name and returns true only when that environment is not skipped for it.
        /// </summary>
        public bool CanUseSelectedObjects(XtGpEnvManager gpEnvManager)
        {
            return !XtGpUtilities.GetEnvironmentSkipStatus(gpEnvManager, Resources.SelectedObjectsEnvironmentName, this.Name);
        }

        /// <summary>
        /// The check asks the GP utilities whether the current value exists, through GpParameter3,
        /// so it needs the underlying parameter to implement IGPParameter3.
        /// </summary>
        public bool DataSourceExists
        {
            get
            {
                return XtGpUtilities.GpUtilities.Exists(this.GpParameter3.Value);
            }
        }

        /// <summary>
        /// A missing workspace yields null instead of an empty wrapper.
        /// </summary>
        public IXtWorkspace Workspace
        {
            get
            {
                IWorkspace workspace = base.GpParameter.Workspace;
                return ((workspace == null) ? null : XtAoFactory.Instance.ConstructXtWorkspace(workspace));
            }
        }
    }
}
