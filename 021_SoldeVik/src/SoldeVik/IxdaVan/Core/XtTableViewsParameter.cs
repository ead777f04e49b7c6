/*
 * Exposes a geoprocessing parameter that holds several tables or layers as a list of data sources,
 * and keeps its underlying multi-value in step with the edits the caller makes. Each per-item
 * metadata getter passes its index to the wrapped GpParameter and converts the result into the Xt
 * types. The edit methods AddTable, AddDataSource, ReplaceDataSource and RemoveTable all change
 * the same IGPMultiValue held in GpParameter.GpParameter.Value. Each of them raises ValueAsText,
 * DisplayValue and Tables change notifications, so that bound views refresh. Path-based additions
 * first go through ValueFromFullPath, which looks for a matching map layer, then a map table, and
 * otherwise builds a value from the path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using static SoldeVik.IxdaVan.Core.Utilities.XtGpUtilities;

namespace SoldeVik.IxdaVan.Core
{
    public sealed class XtTableViewsParameter : XtBaseParameter<SoldeVikGPMultipleAttributeTableParameter>, IXtTablesParameter
    {
        /// <summary>
        /// Starts as true and is read and written only through SupportLayers.
        /// </summary>
        private bool _supportLayers = true;
        /// <summary>
        /// Starts as false and is read and written only through UseSelectedObjects.
        /// </summary>
        private bool _useSelectedObjects;

        public XtTableViewsParameter(string toolName, string paramName, XtParameterType paramType = XtParameterType.Required, XtParameterDirection paramDirection = XtParameterDirection.Input, bool includeRasters = false)
            : base(toolName, paramName, paramType, paramDirection)
        {
        }

        #region Implementation of IXtGeoprocessingParameter

        public IGPParameterEdit3 GpParameterEdit
        {
            get { return GpParameter.GpParameter as IGPParameterEdit3; }
        }

        public IGPParameter3 GpParameter3
        {
            get { return GpParameter.GpParameter as IGPParameter3; }
        }

        #region IXtGeoprocessingParameter's Implementation of IXtSingleDataSource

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

        public XtEnvelope GetExtent(int i)
        {
            var extent = GpParameter.GetExtent(i);
            // A null extent stays null; otherwise the ArcObjects envelope is wrapped in a bridge
            // and converted, and the `as` cast yields null if the created geometry is not an
            // XtEnvelope.
            return extent == null ? null : XtGeometry.CreateXtGeometry(new global::IxdaVan.EsriGeometryBridge(extent)) as XtEnvelope;
        }

        public IXtSpatialReference GetSpatialReference(int i)
        {
            var spatialReference = GpParameter.GetSpatialReference(i);
            // A null spatial reference stays null rather than producing an empty wrapper.
            return spatialReference == null ? null : XtSpatialReference.Create(new global::IxdaVan.SpatialReferenceBridge(spatialReference));
        }

        public XtDatasetType? GetDatasetType(int i)
        {
            var datasetType = GpParameter.GetDatasetType(i);
            // Keeps "unknown" distinct: a missing dataset type stays null instead of being mapped
            // to an enum value.
            return datasetType.HasValue ? datasetType.Value.ToXtDatasetType() : (XtDatasetType?)null;
        }

        public int? GetDefaultSubtypeCode(int i)
        {
            return GpParameter.GetDefaultSybtypeCode(i);
        }

        public string GetSubtypeFieldName(int i)
        {
            return GpParameter.GetSubtypeFieldName(i);
        }

        public bool GetHasSubtypes(int i)
        {
            return GpParameter.GetHasSubtypes(i);
        }

        public IEnumerable<IGPSubtype> GetSubtypes(int i)
        {
            return GpParameter.GetSubtypes(i);
        }

        public bool CanBeDisplayed(IXtTocItem item)
        {
            // Recursive test: a leaf item or a null item uses the selectability rule, while a
            // group is shown when at least one descendant can be shown. For example, a group whose
            // only child is a raster-catalog feature layer is hidden.
            return item == null || !item.HasSubItems ? CanBeSelected(item) : item.SubItems.Any(CanBeDisplayed);
        }

        public bool CanBeSelected(IXtTocItem item)
        {
            // Any exception thrown while the wrapped ArcObjects are inspected makes the item
            // unselectable.
            try
            {
                XtFeatureLayer featureLayer;
                XtAnnotationLayer xtLayer;
                global::IxdaVan.StandaloneTable xtTable;
                // A feature layer qualifies only when it has a feature class that is not a raster
                // catalog. An invalid wrapper skips this branch and is tested against the later
                // ones.
                if ((featureLayer = item as XtFeatureLayer) != null && featureLayer.Valid)
                {
                    var originalLayer = featureLayer.OriginalObject as IFeatureLayer;
                    return originalLayer != null && originalLayer.FeatureClass != null && !(originalLayer.FeatureClass is IRasterCatalog);
                }
                if ((xtLayer = item as XtAnnotationLayer) != null && xtLayer.Valid)
                    return xtLayer.OriginalObject is IAnnotationLayer;
                if ((xtTable = item as global::IxdaVan.StandaloneTable) != null && xtTable.Valid)
                    return xtTable.OriginalObject is IStandaloneTable;

                // Items that match none of the three checked wrapper types, and a null item, are
                // accepted.
                return true;
            }
            catch
            {
                return false;
            }
        }

        public IEnumerable<IXtTable> Tables
        {
            get
            {
                // Each get wraps the attribute tables again through the factory, so every
                // enumeration builds new IXtTable objects.
                return GpParameter.Tables.Select((table) => XtAoFactory.Instance.ConstructXtTable(table.AttributeTable));
            }
            set
            {
                // A null list, or a list with any null entry, is ignored as a whole, and the
                // current value stays unchanged.
                if (value == null || value.Any(t => t == null))
                    return;

                // Builds a new multi-value whose members are typed as tables, so the setter
                // replaces the whole list rather than merging into it.
                var gpValue = new GPMultiValueClass { MemberDataType = new DETableTypeClass() };
                foreach (var table in value)
                {
                    var tableValue = Utilities.XtGpUtilities.GpUtilities.MakeGPValueFromObject(table.OriginalObject);
                    gpValue.AddValue(tableValue);
                    // Each table's text form is removed from the internal table registry as the
                    // table is added.
                    GpUtilities.RemoveInternalTable(tableValue.GetAsText());
                }
                GpParameter.GpValue = gpValue;

                OnPropertyChanged(ParameterPropertyNames.Tabs.Tables);
                OnPropertyChanged(ParameterPropertyNames.Parameter.ValueAsText);
                OnPropertyChanged(ParameterPropertyNames.Parameter.DisplayValue);
            }
        }

        #endregion

        public IEnumerable<IAttributeTable> AttributeTables { get { return GpParameter.Tables; } }

        public bool AddTable(IXtTable table, int index = -1)
        {
            // Adding needs the current value to already be a multi-value; otherwise nothing is
            // added and false is returned.
            if (GpParameter.GpParameter.Value as IGPMultiValue == null)
                return false;

            IGPValue gpResult;
            if (table == null)
                gpResult = GpUtilities.CreateParameterValue(string.Empty, GpParameter.DataType, GpParameter.Direction);
            else
            {
                gpResult = Utilities.XtGpUtilities.GpUtilities.MakeGPValueFromObject(table.OriginalObject);
                GpUtilities.RemoveInternalTable(gpResult.GetAsText());
                // After conversion, the value is corrected according to where it came from, a map
                // layer or a standalone table, before it is inserted.
                if (table.OriginalObject is ILayer)
                    XtGpUtilities.CorrectMapLayerGpValue(gpResult, table.OriginalObject as ILayer);
                else if (table.OriginalObject is IStandaloneTable)
                    XtGpUtilities.CorrectStandaloneTableGpValue(gpResult, table.OriginalObject as IStandaloneTable);
            }

            AddInternal(gpResult, index);
            return true;
        }

        public void RemoveTable(int i)
        {
            var tables = GpParameter.GpParameter.Value as IGPMultiValue;
            var gpMultiValue = tables;
            if (gpMultiValue == null)
                return;

            // The value is read before Remove so that its text can still be used to clear the
            // internal table entry afterwards.
            var gpValue = gpMultiValue.get_Value(i);
            gpMultiValue.Remove(i);
            if (gpValue != null)
                GpUtilities.RemoveInternalTable(gpValue.GetAsText());

            // Clearing the validated flag forces a new validation pass after the list has shrunk.
            GpParameter.HasBeenValidated = false;

            OnPropertyChanged(ParameterPropertyNames.Parameter.DisplayValue);
            OnPropertyChanged(ParameterPropertyNames.Parameter.ValueAsText);
            OnPropertyChanged(ParameterPropertyNames.Tabs.Tables);
        }

        public IXtFields GetFields(int i)
        {
            var schemaFields = GpParameter.GetFields(i);
            // Null is returned when the schema has no fields at all, without looking at the table.
            if (schemaFields == null || schemaFields.FieldCount <= 0)
                return null;

            try
            {
                var gpTable = GpParameter.GetTable(i);
                if (gpTable != null && gpTable.AttributeTable != null)
                {
                    // Editor field information is included only when the parameter provides field
                    // info for this index.
                    var withEditorFields = GpParameter.GetFieldInfo(i) != null;
                    var layerFields = gpTable as ILayerFields;
                    // Layer-level fields are preferred over table-level fields, and each is used
                    // only when it has at least one field.
                    if (layerFields != null && layerFields.FieldCount > 0)
                        return XtAoFactory.Instance.GetFields(layerFields, withEditorFields);
                    var tableFields = gpTable as ITableFields;
                    if (tableFields != null && tableFields.FieldCount > 0)
                        return XtAoFactory.Instance.GetFields(tableFields, withEditorFields);
                }
            }
            catch (System.Runtime.InteropServices.COMException ex)
            {
                // Only this one COM error code is swallowed, and it drops through to the schema
                // fields below; any other COM error is rethrown.
                if (ex.ErrorCode != unchecked((int)0x80004005))
                    throw;
            }

            // Fallback when no live table fields are available: the fields are built from the
            // parameter's schema.
            return XtAoFactory.Instance.ConstructXtFields(schemaFields);
        }

        #region Data source support

        /// <summary>
        /// Returns the datasource count
        /// </summary>
        public int DataSourcesCount
        {
            // Returns 0 when there is no wrapped parameter.
            get { return GpParameter == null ? 0 : GpParameter.TablesCount; }
        }

        public IXtSingleDataSource this[int i]
        {
            get
            {
                var param = GpParameter;
                // A missing parameter gives a null value, which still produces a standalone-table
                // source.
                var paramValue = param == null ? null : param.GetValue(i);
                var featureLayerValue = paramValue as IGPFeatureLayer;
                // Only feature-layer and feature-class values become feature layer sources; every
                // other value, including null, is treated as a standalone table.
                return featureLayerValue == null && paramValue as IDEFeatureClass == null
                    ? new XtStandaloneTableSource(paramValue)
                    : new XtFeatureLayerSource(paramValue);
            }
        }

        /// <summary>
        /// Adds a new output path to geoptocessing parameter 
        /// </summary>
        /// <param name="path">a full path to the output datasource</param>
        /// <param name="index">Index to insert a new path into. By default -1 means adding a new path to the end</param>
        public bool AddDataSource(string path, int index = -1)
        {
            // A path that cannot be turned into a value makes the call return false without
            // changing the list.
            var value = ValueFromFullPath(path);
            if (value == null)
                return false;

            AddInternal(value, index);
            return true;
        }

        /// <summary>
        /// Replaces an existing output path of geoptocessing parameter with a new one
        /// </summary>
        /// <param name="path">a full path to the output datasource</param>
        /// <param name="index">Index to replace. By default -1 means that replacing path is appending to the end</param>
        public bool ReplaceDataSource(string path, int index = -1)
        {
            var value = ValueFromFullPath(path);
            if (value == null)
                return false;

            // For a non-negative index, the old entry is removed first and the new value is then
            // inserted at the same position. A negative index removes nothing and appends.
            if (index >= 0)
                RemoveTable(index);

            AddInternal(value, index);

            return true;
        }

        public bool IsDataSourcesEquals(IXtSingleDataSource dataSource1, IXtSingleDataSource dataSource2)
        {
            var feature1 = dataSource1 as XtDataSourceBase;
            var featureFullPath1 = feature1 == null ? null : feature1.DataSourceFullPath;
            var feature2 = dataSource2 as XtDataSourceBase;
            var featureFullPath2 = feature2 == null ? null : feature2.DataSourceFullPath;

            // Sources are compared by full path, ignoring case. A source that is not an
            // XtDataSourceBase counts as a null path, so two such sources compare as equal.
            return string.Equals(featureFullPath1, featureFullPath2, StringComparison.OrdinalIgnoreCase);
        }

        #region Selection support

        /// <summary>
        /// Indicates that the parameter supports feature layers
        /// </summary>
        public bool SupportLayers { get { return _supportLayers; } set { _supportLayers = value; } }


        /// <summary>
        /// Indicates that the parameter supports group layers
        /// </summary>
        public bool SupportGroupLayers { get { return false; } }

        /// <summary>
        /// Indicates that one of the data sources has a feature selection
        /// The result has a meaning only if all parameter goes to geoprocessing functions
        /// </summary>
        public bool HasSelectedObjects
        {
            // Checks each index from 0 to DataSourcesCount - 1 and stops at the first source with
            // a selection; an empty list gives false.
            get { return Enumerable.Range(0, DataSourcesCount).Any(HasSelectedObjectsAt); }
        }

        /// <summary>
        /// Indicates whether the parameter can take into account a feature selection
        /// </summary>
        public bool UseSelectedObjects { get { return _useSelectedObjects; } set { _useSelectedObjects = value; } }

        /// <summary>
        /// Indicates that a specified values of a parameter can be used
        /// </summary>
        /// <param name="gpEnvManager"> Geoprocessing environments manager </param>
        public bool CanUseSelectedObjects(XtGpEnvManager gpEnvManager)
        {
            // Selections may be used unless the "EnforceCoincidentInputVectors" environment
            // reports a skip status for this parameter's name.
            return !Utilities.XtGpUtilities.GetEnvironmentSkipStatus(gpEnvManager, "EnforceCoincidentInputVectors", Name);
        }

        #endregion

        public System.Collections.IEnumerable Filters
        {
            // Builds the filters from this parameter and its direction each time the property is
            // read.
            get { return global::IxdaVan.ParameterFilterExtensions.GetGxObjectFilters(this, Direction); }
        }

        public bool IsDataSourceAppropriate(XtDataSourceDescriptor dataSourceDescriptor)
        {
            var param = GpParameter;
            if (param == null)
                return false;
            // The checks run in this order: a missing parameter is rejected, any output is
            // accepted, an "Any" type is accepted, and then the descriptor must share a bit with
            // FeatureClass or Table.
            if (Direction == XtParameterDirection.Output)
                return true;
            if (dataSourceDescriptor.Type == XtDatasetType.Any)
                return true;
            // For example, a descriptor whose Type has neither the FeatureClass bit nor the Table
            // bit set is rejected here, before the domain check runs.
            if (new[] { XtDatasetType.FeatureClass, XtDatasetType.Table }.All(t => (t & dataSourceDescriptor.Type) == 0))
                return false;
            // The final decision rests on the parameter's domain, tested against the descriptor's
            // subtypes.
            return XtGpUtilities.IsDataSourceInDomain(GpParameter.GpParameter, dataSourceDescriptor.Subtypes);
        }

        /// <summary>
        /// Adds a specific datasource to a parameter
        /// </summary>
        /// <param name="bit">Datasouce represented in a form of geoprocessing value</param>
        /// <param name="index">Index of a datasouce in parameter</param>
        private void AddInternal(IGPValue bit, int index = -1)
        {
            var tables = GpParameter.GpParameter.Value as IGPMultiValue;
            var gpMultiValue = tables;
            if (gpMultiValue == null)
                return;

            // A negative index, the default -1, appends the value to the end. Any index of 0 or
            // more inserts the value at that position.
            var n = index;
            var pathCount = 0;
            if (n < pathCount)
                (gpMultiValue).AddValue(bit);
            else
                (gpMultiValue).Insert(index, bit);

            // Marking the parameter as altered and not yet validated makes the new value go
            // through validation again.
            GpParameter.Altered = true;
            GpParameter.HasBeenValidated = false;

            OnPropertyChanged(ParameterPropertyNames.Tabs.Tables);
            OnPropertyChanged(ParameterPropertyNames.Parameter.ValueAsText);
            OnPropertyChanged(ParameterPropertyNames.Parameter.DisplayValue);
        }

        /// <summary>
        /// Generates a geoprocessing value from a full path to datasource trying to determine a proper value type.
        /// </summary>
        /// <param name="path">a full path to the datasource</param>
        /// <returns></returns>
        private IGPValue ValueFromFullPath(string path)
        {
            IGPValue originalGpValue = null;
            try
            {
                // ReSharper disable once SuspiciousTypeConversion.Global
                var dataType = ((IGPMultiValueType)GpParameter.DataType).MemberDataType;
                // Trying to restore geoprocessing value based on path
                if (!string.IsNullOrWhiteSpace(path))
                {
                    ILayer sourceMapLayer;
                    // Lookup order: a map layer whose path matches, then a map table, and only
                    // then a new value parsed from the path text.
                    originalGpValue = GpUtilities.FindMapLayer2(path, out sourceMapLayer) as IGPValue;
                    if (originalGpValue == null)
                    {
                        ITable sourceTable;
                        originalGpValue = GpUtilities.FindMapTable2(path, out sourceTable) as IGPValue;
                    }
                    if (originalGpValue == null)
                        originalGpValue = GpUtilities.CreateParameterValue(path, dataType, GpParameter.Direction);
                }

                // A blank path, or a lookup that produced nothing, falls back to an empty value of
                // the member data type.
                if (originalGpValue == null)
                    originalGpValue = GpUtilities.CreateParameterValue(string.Empty, dataType, GpParameter.Direction);

            }
            catch
            {
                // ignored
            }
            // Null is returned only when an exception was swallowed above.
            return originalGpValue;
        }

        #endregion

        private bool HasSelectedObjectsAt(int index)
        {
            // Builds a new data-source wrapper for the index on each call and asks it whether it
            // has a selection.
            return this[index].HasSelectedObjects;
        }

        #endregion
    }

}
