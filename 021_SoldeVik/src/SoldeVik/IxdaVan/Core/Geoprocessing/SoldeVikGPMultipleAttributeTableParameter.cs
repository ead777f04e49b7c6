/*
 * Holds a geoprocessing parameter whose value is a list of table views, and optionally raster
 * layers, and turns each entry into a map layer, a table or metadata. Every constructor chains
 * down to the four-argument one, which declares a multi-value data type and starts with an empty
 * multi-value. Per-entry accessors go through GetValue(i), which yields null while the whole value
 * is empty. Table lookup tries a map layer first, then a map table, then decodes the table view
 * into a new layer or standalone table, and calls MakeLayer when any of that throws. Metadata
 * getters go through GetDEFeatureClass or GetDETable and return a default when the entry has no
 * such metadata.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Carto;
using SoldeVik.IxdaVan.Core.Utilities;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;
using static SoldeVik.IxdaVan.Core.Utilities.XtGpUtilities;

namespace SoldeVik.IxdaVan.Core.Geoprocessing
{
    /// <summary>
    /// Geoprocessing parameter that accepts several table views, with raster layers accepted as
    /// well once IncludeRasters is set to true.
    /// </summary>
    public sealed class SoldeVikGPMultipleAttributeTableParameter : SoldeVikGPParameterBase
    {
        /// <summary>
        /// Gives an empty name and display name, a required parameter type and an input direction
        /// through the chained constructors.
        /// </summary>
        public SoldeVikGPMultipleAttributeTableParameter()
            : this(string.Empty, string.Empty) { }

        public SoldeVikGPMultipleAttributeTableParameter(string name, string displayName)
            : this(name, displayName, esriGPParameterType.esriGPParameterTypeRequired) { }

        public SoldeVikGPMultipleAttributeTableParameter(
            string name, string displayName,
            esriGPParameterType type)
            : this(name, displayName, type, esriGPParameterDirection.esriGPParameterDirectionInput) { }

        /// <summary>
        /// One table-view type instance is the member type of both the declared data type and the
        /// starting value, so the value's member type starts out matching the declaration.
        /// </summary>
        public SoldeVikGPMultipleAttributeTableParameter(
            string name, string displayName,
            esriGPParameterType type,
            esriGPParameterDirection direction)
            : base(name, displayName)
        {
            GPTableViewTypeClass tableType = new GPTableViewTypeClass();
            DataType = new GPMultiValueTypeClass
            {
                MemberDataType = tableType
            };
            GpValue = new GPMultiValueClass() { MemberDataType = tableType };
            ParameterType = type;
            Direction = direction;
            Enabled = true;
        }

        /// <summary>
        /// True only when the member type of the multi-value is a composite type and one of its
        /// types is a raster layer type; a plain table-view member type gives false.
        /// </summary>
        public bool IncludeRasters
        {
            get
            {
                GPMultiValueTypeClass dataType = DataType as GPMultiValueTypeClass;
                if (dataType != null && dataType.MemberDataType is IGPCompositeDataType dataTypes)
                {
                    // Repeat makes Count copies of the composite reference so that Select's index
                    // runs over 0..Count-1; for table view plus raster layer, index 0 yields the
                    // table view and index 1 the raster type, so Any returns true.
                    return Enumerable.Repeat(dataTypes, dataTypes.Count).Select((x, i) => x.get_DataType(i)).OfType<IGPRasterLayerType>().Any();
                }

                return false;
            }
            // Only the declared DataType is replaced here; the member type of the current GpValue
            // is left as it was.
            internal set
            {
                XtGPTableViewTypeClass tableType = new XtGPTableViewTypeClass();
                // True builds a composite of a table-view type and a raster layer type and wraps
                // it in a new multi-value type.
                if (value == true)
                {
                    GPCompositeDataTypeClass multiType = new GPCompositeDataTypeClass();
                    multiType.AddDataType(tableType);
                    multiType.AddDataType(new GPRasterLayerTypeClass());
                    DataType = new GPMultiValueTypeClass
                    {
                        MemberDataType = multiType
                    };
                }
                else if (DataType is IGPTableViewType == false)
                {
                    DataType = new GPMultiValueTypeClass
                    {
                        MemberDataType = tableType
                    };
                }
            }
        }

        /// <summary>
        /// Returns element i of the multi-value, with valid indexes running from 0 to TablesCount -
        /// 1; a null or empty value gives null before any cast, and a non-multi-value GpValue makes
        /// the cast throw InvalidCastException.
        /// </summary>
        public IGPValue GetValue(int i)
        {
            IGPValue value = GpValue;
            if (value == null || value.IsEmpty())
            {
                return null;
            }
            return ((IGPMultiValue)value).get_Value(i);
        }

        /// <summary>
        /// Gets the individual table or layers of this parameter.
        /// </summary>    
        public IEnumerable<IAttributeTable> Tables
        {
            // Resolves every usable entry into an IAttributeTable, using the same steps as
            // GetTable plus an existence check on each entry.
            get
            {
                IGPValue value = GpValue;
                if (value == null || value.IsEmpty())
                {
                    // With no value this returns an empty array; the other path returns a deferred
                    // query over a list that is already built.
                    return Enumerable.Empty<IAttributeTable>().ToArray();
                }

                IGPMultiValue multiValue = (IGPMultiValue)value;
                List<IAttributeTable> tables = new List<IAttributeTable>();
                // Entries that are null, empty, or that GpUtilities.Exists rejects are skipped, so
                // they never reach the lookup.
                foreach (var gpValue2 in Enumerable.Range(0, multiValue.Count).Select(b => multiValue.get_Value(b)).Where(x => x != null && !x.IsEmpty() && GpUtilities.Exists(x)))
                {
                    try
                    {
                        string tv = gpValue2.GetAsText();
                        // Lookup by text checks map layers before map tables, so a name that
                        // matches both resolves to the layer.
                        IAttributeTable table = GpUtilities.FindMapLayer(tv) as IAttributeTable ?? GpUtilities.FindMapTable(tv) as IAttributeTable;
                        if (table != null)
                        {
                            tables.Add(table);
                            continue;
                        }
                        IQueryFilter filter;
                        ITable table2;
                        GpUtilities.DecodeTableView(gpValue2, out table2, out filter);
                        if (table2 != null)
                        {
                            string tableName = null;
                            // The alias name is preferred; an object class that throws
                            // NotImplementedException for it leaves tableName null, so the dataset
                            // name is used.
                            if (table2 is IObjectClass objectClass)
                            {
                                try
                                {
                                    tableName = objectClass.AliasName;
                                }
                                catch (NotImplementedException) { }
                            }
                            if (string.IsNullOrWhiteSpace(tableName))
                            {
                                tableName = ((IDataset)table2).Name;
                            }
                            if (table2 is IFeatureClass featureClass)
                            {
                                // A feature class is wrapped in a new visible feature layer; any
                                // other table is wrapped in a new standalone table. Both take the
                                // chosen name.
                                tables.Add(new FeatureLayerClass { FeatureClass = featureClass, Name = tableName, Visible = true });
                            }
                            else
                            {
                                tables.Add(new StandaloneTableClass { Table = table2, Name = tableName });
                            }
                        }
                        // An entry whose decode yields no table is dropped here, without reaching
                        // the MakeLayer fallback.
                        continue;
                    }
                    catch
                    {
                        // Any exception during lookup or decoding leads to MakeLayer; a result
                        // that is not an IAttributeTable becomes null, and a second failure is
                        // ignored.
                        try
                        {
                            tables.Add(GpUtilities.MakeLayer(gpValue2, null, null) as IAttributeTable);
                        }
                        catch { }
                    }
                }
                // Nulls from the fallback are removed, and Distinct uses the default equality, so
                // an entry that resolves to the same object twice, such as one map layer listed
                // twice, appears once.
                return tables.Where(table => table != null).Distinct();
            }
        }

        /// <summary>
        /// Does nothing when GpValue is not a multi-value; the two RemoveValue overloads below
        /// follow the same rule.
        /// </summary>
        public void AddValue(IGPValue value)
        {
            IGPMultiValue multiValue = GpValue as IGPMultiValue;
            if (multiValue == null)
            {
                return;
            }
            multiValue.AddValue(value);
        }

        public void RemoveValue(IGPValue value)
        {
            IGPMultiValue multiValue = GpValue as IGPMultiValue;
            if (multiValue == null)
            {
                return;
            }
            multiValue.RemoveValue(value);
        }

        public void RemoveValue(int i)
        {
            IGPMultiValue multiValue = GpValue as IGPMultiValue;
            if (multiValue == null)
            {
                return;
            }
            multiValue.Remove(i);
        }

        /// <summary>
        /// Counts every entry of the multi-value, including those that Tables would skip, so this
        /// can be larger than the number of tables Tables yields.
        /// </summary>
        public int TablesCount
        {
            get
            {
                IGPValue value = GpValue;
                if (value == null || value.IsEmpty())
                {
                    return 0;
                }
                if (value is IGPMultiValue)
                {
                    IGPMultiValue multiValue = (IGPMultiValue)value;
                    return multiValue.Count;
                }
                return 0;
            }
        }

        /// <summary>
        /// Resolves one entry in the same order as Tables, with no existence check; it returns null
        /// for an empty entry, for a failed decode, or when the MakeLayer fallback also fails.
        /// </summary>
        public IAttributeTable GetTable(int i)
        {
            IGPValue value = GetValue(i);
            if (value == null || value.IsEmpty())
            {
                return null;
            }
            try
            {
                string tv = value.GetAsText();
                IAttributeTable table = GpUtilities.FindMapLayer(tv) as IAttributeTable ?? GpUtilities.FindMapTable(tv) as IAttributeTable;
                if (table != null)
                {
                    return table;
                }
                IQueryFilter filter;
                ITable table2;
                GpUtilities.DecodeTableView(value, out table2, out filter);
                if (table2 != null)
                {
                    string tableName = null;
                    if (table2 is IObjectClass objectClass)
                    {
                        try
                        {
                            tableName = objectClass.AliasName;
                        }
                        catch (NotImplementedException) { }
                    }
                    if (string.IsNullOrWhiteSpace(tableName))
                    {
                        tableName = ((IDataset)table2).Name;
                    }
                    if (table2 is IFeatureClass featureClass)
                    {
                        return new FeatureLayerClass { FeatureClass = featureClass, Name = tableName, Visible = true };
                    }
                    else
                    {
                        return new StandaloneTableClass { Table = table2, Name = tableName };
                    }
                }
            }
            catch
            {
                try
                {
                    return GpUtilities.MakeLayer(value, null, null) as IAttributeTable;
                }
                catch { }
            }
            return null;
        }

        /// <summary>
        /// Null when the entry is missing or empty; otherwise the fields come straight from
        /// GpUtilities.GetFields.
        /// </summary>
        internal IFields GetFields(int i)
        {
            IGPValue value = GetValue(i);
            if (value != null && !value.IsEmpty())
                return GpUtilities.GetFields(value);
            return null;
        }

        /// <summary>
        /// Tries the value itself as a table view, then a map layer found by its text, then a map
        /// table; any exception makes it return null.
        /// </summary>
        internal IGPFieldInfo GetFieldInfo(int i)
        {
            IGPValue value = GetValue(i);
            try
            {
                if (value != null && !value.IsEmpty())
                {
                    if (value is IGPTableView parameter)
                    {
                        return parameter.FieldInfo;
                    }
                    string expression = value.GetAsText();
                    parameter = GpUtilities.FindMapLayer2(expression, out var _) as IGPTableView;
                    if (parameter != null)
                        return parameter.FieldInfo;
                    var iTable = GpUtilities.FindMapTable2(expression, out var _);
                    if (iTable != null)
                        return iTable.FieldInfo;
                }
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Name order: a map layer's name, a standalone table's name, a dataset's name, and last
        /// the dataset name object built from the location, with an empty string when that is not a
        /// dataset name.
        /// </summary>
        public string GetTableName(int i)
        {
            string tableLocation = GetValue(i).GetAsText();
            ILayer layer = GpUtilities.FindMapLayer(tableLocation);
            if (layer != null)
                return layer.Name;
            ITable table1 = GpUtilities.FindMapTable(tableLocation);
            if (table1 is IStandaloneTable ts)
                return ts.Name;
            if (table1 is IDataset ds)
                return ds.Name;
            var names = GpUtilities.GetNameObjectFromLocation(tableLocation) as IDatasetName;
            return names == null ? string.Empty : names.Name;
        }

        /// <summary>
        /// Builds a table name object from the entry's text and opens its workspace name; null when
        /// the entry is empty or the name object is not an IDatasetName.
        /// </summary>
        public IWorkspace GetWorkspace(int i)
        {
            IGPValue value = GetValue(i);
            if (value == null || value.IsEmpty())
                return null;
            var name = GpUtilities.CreateTableName(value.GetAsText()) as IDatasetName;
            if (name == null)
                return null;
            return (IWorkspace)((IName)name.WorkspaceName).Open();
        }

        /// <summary>
        /// This and the next two feature-class flags are false when the entry has no feature-class
        /// metadata; GetHasOID reads table metadata instead.
        /// </summary>
        public bool GetHasM(int i)
        {
            var featureclass = GetDEFeatureClass(i);
            return featureclass != null && featureclass.HasM;
        }

        public bool GetHasZ(int i)
        {
            var featureclass = GetDEFeatureClass(i);
            return featureclass != null && featureclass.HasZ;
        }

        public bool GetHasOID(int i)
        {
            var featureclass = GetDETable(i);
            return featureclass != null && featureclass.HasOID;
        }

        public bool GetHasSpatialIndex(int i)
        {
            var featureclass = GetDEFeatureClass(i);
            return featureclass != null && featureclass.HasSpatialIndex;
        }

        /// <summary>
        /// An entry without feature-class metadata reports esriGeometryNull instead of throwing.
        /// </summary>
        public esriGeometryType GetShapeType(int i)
        {
            var featureclass = GetDEFeatureClass(i);
            if (featureclass == null) return esriGeometryType.esriGeometryNull;
            return featureclass.ShapeType;
        }

        /// <summary>
        /// An entry without feature-class metadata defaults to esriFTSimple.
        /// </summary>
        public esriFeatureType GetFeatureType(int i)
        {
            var featureclass = GetDEFeatureClass(i);
            if (featureclass == null) return esriFeatureType.esriFTSimple;
            return featureclass.FeatureType;
        }

        public string GetOIDFieldName(int i)
        {
            var table = GetDETable(i);
            if (table == null) return null;
            return table.OIDFieldName;
        }

        public string GetShapeFieldName(int i)
        {
            var featureclass = GetDEFeatureClass(i);
            if (featureclass == null) return null;
            return featureclass.ShapeFieldName;
        }

        /// <summary>
        /// Area and length field names exist only on geodatabase feature-class metadata; any other
        /// entry gives null.
        /// </summary>
        public string GetAreaFieldName(int i)
        {
            if (!(GetDEFeatureClass(i) is IDEGdbFeatureClass featureclass)) return null;
            return featureclass.AreaFieldName;
        }

        public string GetLengthFieldName(int i)
        {
            if (!(GetDEFeatureClass(i) is IDEGdbFeatureClass featureclass)) return null;
            return featureclass.LengthFieldName;
        }

        /// <summary>
        /// Null means the entry's metadata is not a geodatabase table, which is different from a
        /// real subtype code.
        /// </summary>
        public int? GetDefaultSybtypeCode(int i)
        {
            if (!(GetDETable(i) is IDEGdbTable featureclass)) return null;
            return featureclass.DefaultSubtypeCode;
        }

        /// <summary>
        /// Gives the subtype field the same qualification as the OID field: OID
        /// "owner.parcels.OBJECTID" with subtype field "TYPE" has last part "OBJECTID" and becomes
        /// "owner.parcels.TYPE"; an unqualified "OBJECTID" simply becomes "TYPE". Replace changes
        /// every occurrence of the last part within the OID name.
        /// </summary>
        public string GetSubtypeFieldName(int i)
        {
            if (!(GetDETable(i) is IDEGdbTable featureclass)) return null;
            string filename = featureclass.SubtypeFieldName;
            if (string.IsNullOrEmpty(filename)) return null;
            if (featureclass.HasOID)
            {
                var OIDfield = featureclass.OIDFieldName;
                var lastbit = OIDfield.Split('.').Last();
                filename = OIDfield.Replace(lastbit, filename);
            }
            return filename;
        }

        /// <summary>
        /// False unless the geodatabase table metadata has a subtype array with at least one
        /// element.
        /// </summary>
        public bool GetHasSubtypes(int i)
        {
            if (!(GetDETable(i) is IDEGdbTable featureclass)) return false;
            IArray subtypes = featureclass != null ? featureclass.Subtypes : null;
            if (subtypes == null) return false;
            return subtypes.Count > 0;
        }

        /// <summary>
        /// This is an iterator, so GetDETable runs only when enumeration starts; each array element
        /// is cast to IGPSubtype.
        /// </summary>
        public IEnumerable<IGPSubtype> GetSubtypes(int i)
        {
            if (!(GetDETable(i) is IDEGdbTable featureclass)) yield break;
            IArray subtypes = featureclass != null ? featureclass.Subtypes : null;
            if (subtypes == null) yield break;
            for (int i2 = 0; i2 < subtypes.Count; i2++)
            {
                yield return (IGPSubtype)subtypes.get_Element(i2);
            }
        }

        /// <summary>
        /// The extent kind reported by GetExtent is discarded; only the envelope is returned.
        /// </summary>
        public IEnvelope GetExtent(int i)
        {
            IGPValue value = GetValue(i);
            if (value == null || value.IsEmpty())
                return null;
            esriGPExtentEnum extentEnum;
            return GpUtilities.GetExtent(value, out extentEnum);
        }

        /// <summary>
        /// Uses the value's own geodataset metadata when it has it, and otherwise the metadata of a
        /// map layer found by its text; exceptions give null.
        /// </summary>
        public ISpatialReference GetSpatialReference(int i)
        {
            IGPValue value = GetValue(i);
            if (value == null || value.IsEmpty())
                return null;
            try
            {
                if (value.IsEmpty() == false)
                {
                    if (value is IDEGeoDataset meta)
                    {
                        return meta.SpatialReference;
                    }

                    meta = GpUtilities.FindMapLayer2(value.GetAsText(), out var _) as IDEGeoDataset;
                    if (meta != null)
                        return meta.SpatialReference;
                }
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Null when the entry has no table metadata or that metadata is not an IDEDataset.
        /// </summary>
        public esriDatasetType? GetDatasetType(int i)
        {
            if (!(GetDETable(i) is IDEDataset meta)) return null;
            return meta.DatasetType;
        }

        /// <summary>
        /// Gets the meta for a feature class.
        /// </summary>
        private IDEFeatureClass GetDEFeatureClass(int i)
        {
            // Shared by the feature-class getters above; an empty entry returns null before
            // GpUtils is called.
            IGPValue value = GetValue(i);
            if (value == null || value.IsEmpty())
                return null;
            return GpUtils.GetDEFeatureClass(value);
        }

        /// <summary>
        /// Gets the meta for a table.
        /// </summary>
        private IDETable GetDETable(int i)
        {
            // Shared by the table-level getters above; like GetDEFeatureClass, it stops at an
            // empty entry.
            IGPValue value = GetValue(i);
            if (value == null || value.IsEmpty())
                return null;
            return GpUtils.GetDETable(value);
        }
    }
}
