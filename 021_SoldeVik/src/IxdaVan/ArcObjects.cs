/*
 * Exposes a geodatabase table and its class identifiers to the rest of the program through two
 * layers of adapters. EsriTableBridge wraps an ArcObjects ITable and turns every result into a
 * bridge object. XtTableWrapper wraps any IXtTableBridge and turns those bridge results into IXt*
 * wrapper objects; arguments go back down by reading their Bridge or OriginalObject properties. A
 * call therefore runs wrapper, then bridge, then COM table, and the result climbs back wrapped
 * once at each level. EsriUidBridge and UidWrapper do the same for UIDs.
 */
using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Carto;
using System.Xml.XPath;
using System.Linq;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.DataSourcesRaster;
using SoldeVik.IxdaVan.Core;

namespace IxdaVan
{
    #region Database bridges

    /// <summary>
    /// Adapter from a COM ITable to IXtTableBridge. Most property getters catch one specific COM
    /// error code and return null or false for it, so a table that cannot answer a query looks like
    /// an absent value. Any other COM error is rethrown. The methods below catch nothing, so COM
    /// errors from them reach the caller unchanged.
    /// </summary>
    internal sealed class EsriTableBridge : IXtTableBridge
    {
        /// <summary>
        /// The wrapped COM table; the constructor guarantees it is never null.
        /// </summary>
        private readonly ITable _table;

        public EsriTableBridge(ITable table)
        {
            // Rejecting null here lets every member use _table without its own null check.
            if (table == null)
            {
                throw new ArgumentNullException(StringLookup.GetMessage("KA_General_Argument_Value_NotNull", 62960));
            }

            _table = table;
        }

        public object OriginalObject
        {
            get
            {
                return _table;
            }
        }
    
        public IXtUIDBridge CLSID
        {
            get
            {
                // Stays null if the read fails with the tolerated error code, so the getter
                // returns null rather than a bridge around nothing.
                UID clsid = null;
                try
                {
                    clsid = _table.CLSID;
                }
                catch (COMException comEx)
                {
                    // Only this one error code is treated as "no value"; a bare throw rethrows
                    // every other COM error with its original stack trace.
                    if (comEx.ErrorCode != -2147467259)
                    {
                        throw;
                    }
                }

                return clsid == null ? null : new EsriUidBridge(clsid);
            }
        }
        /// <summary>
        /// Same tolerance pattern as CLSID, applied to the extension class identifier.
        /// </summary>
        public IXtUIDBridge EXTCLSID
        {
            get
            {
                UID clsid = null;
                try
                {
                    clsid = _table.EXTCLSID;
                }
                catch (COMException comEx)
                {
                    if (comEx.ErrorCode != -2147467259)
                    {
                        throw;
                    }
                }

                return clsid == null ? null : new EsriUidBridge(clsid);
            }
        }

        /// <summary>
        /// Returns the raw extension object unwrapped, or null when the read fails with the
        /// tolerated error code.
        /// </summary>
        public object Extension
        {
            get
            {
                try
                {
                    return _table.Extension;
                }
                catch (COMException comEx)
                {
                    if (comEx.ErrorCode != -2147467259)
                    {
                        throw;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Wraps the extension property set in a bridge; null when the table reports none or the
        /// read fails with the tolerated code.
        /// </summary>
        public IXtPropertySetBridge ExtensionProperties
        {
            get
            {
                IPropertySet propertySet = null;
                try
                {
                    propertySet = _table.ExtensionProperties;
                }
                catch (COMException comEx)
                {
                    if (comEx.ErrorCode != -2147467259)
                    {
                        throw;
                    }
                }

                return propertySet == null ? null : new EsriPropertySetBridge(propertySet);
            }
        }

        /// <summary>
        /// Builds a FieldsBridge and, when it can, gives it a lookup from a field to its per-field
        /// info. A layer's field info is preferred over a table's.
        /// </summary>
        public IXtFieldsBridge Fields
        {
            get
            {
                IFields fields = null;

                try
                {
                    fields = _table.Fields;
                }
                catch (COMException comEx)
                {
                    if (comEx.ErrorCode != -2147467259)
                    {
                        throw;
                    }
                }

                // Without a field collection there is nothing to wrap, so the info lookup is never
                // tried.
                if (fields == null)
                {
                    return null;
                }

                // A tolerated COM failure while probing field info is not fatal; control falls
                // through to the plain FieldsBridge below.
                try
                {
                    ILayerFields layerFields = _table as ILayerFields;
                    // The layer source is used only when it actually reports fields; an empty
                    // ILayerFields falls through to the ITableFields check.
                    if (layerFields != null && layerFields.FieldCount > 0)
                    {
                        return new FieldsBridge(fields, field =>
                        {
                            // Matches by field name. FindField gives a negative index for an
                            // unknown name, and the lookup then returns null instead of asking for
                            // info at an invalid index.
                            int index = layerFields.FindField(field.Name);
                            return index < 0 ? null : layerFields.get_FieldInfo(index);
                        });
                    }

                    // Reached when the table is not a layer-fields source or that source has no
                    // fields.
                    ITableFields tableFields = _table as ITableFields;
                    if (tableFields != null && tableFields.FieldCount > 0)
                    {
                        return new FieldsBridge(fields, field =>
                        {
                            int index = tableFields.FindField(field.Name);
                            return index < 0 ? null : tableFields.get_FieldInfo(index);
                        });
                    }
                }
                catch (COMException comEx)
                {
                    // Any other COM error aborts the getter; the tolerated one leads to the plain
                    // FieldsBridge fallback.
                    if (comEx.ErrorCode != -2147467259)
                    {
                        throw;
                    }
                }

                // Fallback with no per-field info, used when neither source applies or probing
                // failed with the tolerated code.
                return new FieldsBridge(fields);
            }
        }

        /// <summary>
        /// Returns false, the same value as a table without an object ID, when the read fails with
        /// the tolerated error code.
        /// </summary>
        public bool HasOID
        {
            get
            {
                try
                {
                    return _table.HasOID;
                }
                catch (COMException comEx)
                {
                    if (comEx.ErrorCode != -2147467259)
                    {
                        throw;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Wraps the index collection; null when none is returned or the read fails with the
        /// tolerated code.
        /// </summary>
        public IXtIndexesBridge Indexes
        {
            get
            {
                IIndexes indexes = null;
                try
                {
                    indexes = _table.Indexes;
                }
                catch (COMException comEx)
                {
                    if (comEx.ErrorCode != -2147467259)
                    {
                        throw;
                    }
                }

                return indexes == null ? null : new ArcIndexesBridge(indexes);
            }
        }

        /// <summary>
        /// Returns null when the read fails with the tolerated error code.
        /// </summary>
        public string OIDFieldName
        {
            get
            {
                try
                {
                    return _table.OIDFieldName;
                }
                catch (COMException comEx)
                {
                    if (comEx.ErrorCode != -2147467259)
                    {
                        throw;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// A workspace is reachable only through IDataset. A table that does not implement it, a
        /// null workspace, or the tolerated COM error all yield null.
        /// </summary>
        public IXtWorkspaceBridge Workspace
        {
            get
            {
                IDataset dataset = _table as IDataset;
                if (dataset != null)
                {
                    try
                    {
                        IWorkspace workspace = dataset.Workspace;
                        if (workspace != null)
                        {
                            return new EsriWorkspaceBridge(workspace);
                        }
                    }
                    catch (COMException comEx)
                    {
                        if (comEx.ErrorCode != -2147467259)
                        {
                            throw;
                        }
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// The field is unwrapped with an as-cast, so a bridge whose OriginalObject is not an
        /// IField passes null to the COM call.
        /// </summary>
        public void AddField(IXtFieldBridge field)
        {
            _table.AddField(field.OriginalObject as IField);
        }

        /// <summary>
        /// Unlike fields, indexes are unwrapped through the bridge's Index property.
        /// </summary>
        public void AddIndex(IXtIndexBridge index)
        {
            _table.AddIndex(index.Index as IIndex);
        }

        /// <summary>
        /// The bridge is built around whatever the COM call returns; this method adds no null check
        /// or error handling.
        /// </summary>
        public IXtRowBridge CreateRow()
        {
            return new RowBridge(_table.CreateRow());
        }

        public IXtRowBufferBridge CreateRowBuffer()
        {
            return new RowBufferBridge(_table.CreateRowBuffer());
        }

        public void DeleteField(IXtFieldBridge field)
        {
            _table.DeleteField(field.OriginalObject as IField);
        }

        public void DeleteIndex(IXtIndexBridge index)
        {
            _table.DeleteIndex(index.Index as IIndex);
        }

        /// <summary>
        /// A null filter is passed through as null, and the COM table decides what that selects.
        /// </summary>
        public void DeleteSearchedRows(IXtQueryFilterBridge queryFilter)
        {
            _table.DeleteSearchedRows(queryFilter != null ? queryFilter.QueryFilter as IQueryFilter : null);
        }

        public int FindField(string name)
        {
            return _table.FindField(name);
        }

        /// <summary>
        /// The object ID goes straight to the COM table; failures such as an unknown ID surface as
        /// COM exceptions.
        /// </summary>
        public IXtRowBridge GetRow(int OID)
        {
            return new RowBridge(_table.GetRow(OID));    
        }

        /// <summary>
        /// The oids object and the recycling flag are passed to the COM call unchanged.
        /// </summary>
        public IXtCursorBridge GetRows(object oids, bool recycling)
        {
            return new CursorBridge(_table.GetRows(oids, recycling));
        }

        public IXtCursorBridge Insert(bool useBuffering)
        {
            return new CursorBridge(_table.Insert(useBuffering));
        }

        public int RowCount(IXtQueryFilterBridge queryFilter)
        {
            return _table.RowCount(queryFilter != null ? queryFilter.QueryFilter as IQueryFilter : null);
        }

        public IXtCursorBridge Search(IXtQueryFilterBridge queryFilter, bool recycling)
        {
            return new CursorBridge(_table.Search(queryFilter != null ? queryFilter.QueryFilter as IQueryFilter : null, recycling));
        }

        /// <summary>
        /// Converts the program's selection enums to their COM equivalents and unwraps the optional
        /// container workspace. The filter and the container may each be null.
        /// </summary>
        public IXtSelectionSetBridge Select(IXtQueryFilterBridge queryFilter, XtSelectionType selType, XtSelectionOption selOption, IXtWorkspaceBridge selectionContainer)
        {
            return new EsriSelectionSetBridge(_table.Select(queryFilter != null ? queryFilter.QueryFilter as IQueryFilter : null,
                                                        XtGeometryUtils.ToEsriSelectionType(selType),
                                                        XtGeometryUtils.ToEsriSelectionOption(selOption),
                                                        selectionContainer != null ? selectionContainer.Workspace as IWorkspace : null));
        }

        public IXtCursorBridge Update(IXtQueryFilterBridge queryFilter, bool recycling)
        {
            return new CursorBridge(_table.Update(queryFilter != null ? queryFilter.QueryFilter as IQueryFilter : null, recycling));
        }

        /// <summary>
        /// The filter may be null, but buffer is dereferenced here and must not be.
        /// </summary>
        public void UpdateSearchedRows(IXtQueryFilterBridge queryFilter, IXtRowBufferBridge buffer)
        {
            _table.UpdateSearchedRows(queryFilter != null ? queryFilter.QueryFilter as IQueryFilter : null, buffer.RowBuffer as IRowBuffer);
        }
    }

    /// <summary>
    /// Presents an IXtTableBridge as an IXtTable. Each bridge result is wrapped in its matching
    /// wrapper type, and each wrapper argument is unwrapped through its Bridge property before
    /// being passed down.
    /// </summary>
    internal sealed class XtTableWrapper : IXtTable
    {
        /// <summary>
        /// The wrapped bridge; the constructor guarantees it is non-null.
        /// </summary>
        private readonly IXtTableBridge _tableBridge;

        public XtTableWrapper(IXtTableBridge table)
        {
            if (table == null)
            {
                throw new ArgumentNullException(StringLookup.GetMessage("KA_General_Argument_Value_NotNull", 57715));
            }

            _tableBridge = table;
        }

        public IXtTableBridge TableBridge
        {
            get
            {
                return _tableBridge;
            }
        }

        /// <summary>
        /// Null from the bridge stays null, so a UidWrapper is only built around a real bridge.
        /// </summary>
        public IXtUID CLSID
        {
            get
            {
                IXtUIDBridge bridge = _tableBridge.CLSID;
                return bridge == null ? null : new UidWrapper(bridge);
            }
        }

        public IXtUID EXTCLSID
        {
            get
            {
                IXtUIDBridge bridge = _tableBridge.EXTCLSID;
                return bridge == null ? null : new UidWrapper(bridge);
            }
        }

        public object Extension
        {
            get
            {
                return _tableBridge.Extension;
            }
        }

        public IXtPropertySet ExtensionProperties
        {
            get
            {
                IXtPropertySetBridge bridge = _tableBridge.ExtensionProperties;
                return bridge == null ? null : new PropertySetWrapper(bridge);
            }
        }

        /// <summary>
        /// Null from the bridge, for example after a tolerated COM failure, is returned as null
        /// instead of an empty XtFields.
        /// </summary>
        public IXtFields Fields
        {
            get
            {
                IXtFieldsBridge bridge = _tableBridge.Fields;
                return bridge == null ? null : new XtFields(bridge);
            }
        }

        public bool HasOID
        {
            get
            {
                return _tableBridge.HasOID;
            }
        }

        public IXtIndexes Indexes
        {
            get
            {
                IXtIndexesBridge bridge = _tableBridge.Indexes;
                return bridge == null ? null : new IndexesAdapter(bridge);
            }
        }

        public string OIDFieldName
        {
            get
            {
                return _tableBridge.OIDFieldName;
            }
        }

        public object OriginalObject
        {
            get
            {
                return _tableBridge.OriginalObject;
            }
        }

        /// <summary>
        /// Returns null whenever the bridge reports no workspace.
        /// </summary>
        public IXtWorkspace Workspace
        {
            get
            {
                IXtWorkspaceBridge bridge = _tableBridge.Workspace;
                return bridge == null ? null : new BridgedWorkspace(bridge);
            }
        }

        /// <summary>
        /// field must not be null; only its Bridge is passed on.
        /// </summary>
        public void AddField(IXtField field)
        {
            _tableBridge.AddField(field.Bridge);
        }

        public void AddIndex(IXtIndex index)
        {
            _tableBridge.AddIndex(index.Bridge);
        }

        public IXtRow CreateRow()
        {
            return new RowAdapter(_tableBridge.CreateRow());
        }

        public IXtRowBuffer CreateRowBuffer()
        {
            return new RowBufferAdapter(_tableBridge.CreateRowBuffer());
        }

        public void DeleteField(IXtField field)
        {
            _tableBridge.DeleteField(field.Bridge);
        }

        public void DeleteIndex(IXtIndex index)
        {
            _tableBridge.DeleteIndex(index.Bridge);
        }

        /// <summary>
        /// A null filter is forwarded as a null bridge so that the lower layer sees the same "no
        /// filter" case.
        /// </summary>
        public void DeleteSearchedRows(IXtQueryFilter queryFilter)
        {
            _tableBridge.DeleteSearchedRows(queryFilter != null ? queryFilter.Bridge : null);
        }

        public int FindField(string name)
        {
            return _tableBridge.FindField(name);
        }

        public IXtRow GetRow(int OID)
        {
            return new RowAdapter(_tableBridge.GetRow(OID));
        }

        public IXtCursor GetRows(object oids, bool recycling)
        {
            return new CursorAdapter(_tableBridge.GetRows(oids, recycling));
        }

        public IXtCursor Insert(bool useBuffering)
        {
            return new CursorAdapter(_tableBridge.Insert(useBuffering));
        }

        public int RowCount(IXtQueryFilter queryFilter)
        {
            return _tableBridge.RowCount(queryFilter != null ? queryFilter.Bridge : null);
        }

        public IXtCursor Search(IXtQueryFilter queryFilter, bool recycling)
        {
            return new CursorAdapter(_tableBridge.Search(queryFilter != null ? queryFilter.Bridge : null, recycling));
        }

        /// <summary>
        /// The selection enums pass through unchanged; the bridge does the conversion. The filter
        /// and the container may each be null.
        /// </summary>
        public IXtSelectionSet Select(IXtQueryFilter queryFilter, XtSelectionType selType, XtSelectionOption selOption, IXtWorkspace selectionContainer)
        {
            return new SelectionSetWrapper(_tableBridge.Select(queryFilter != null ? queryFilter.Bridge : null,
                                                                selType,
                                                                selOption,
                                                                selectionContainer != null ? selectionContainer.Bridge : null));
        }

        public IXtCursor Update(IXtQueryFilter queryFilter, bool recycling)
        {
            return new CursorAdapter(_tableBridge.Update(queryFilter != null ? queryFilter.Bridge : null, recycling));
        }

        /// <summary>
        /// The filter may be null, but buffer is dereferenced for its Bridge and must not be.
        /// </summary>
        public void UpdateSearchedRows(IXtQueryFilter queryFilter, IXtRowBuffer buffer)
        {
            _tableBridge.UpdateSearchedRows(queryFilter != null ? queryFilter.Bridge : null, buffer.Bridge);
        }
    }

    #endregion Database bridges

    #region Extension bridges

    /// <summary>
    /// Adapter from a COM IUID to IXtUIDBridge. It can wrap an existing UID or create a new one.
    /// </summary>
    internal sealed class EsriUidBridge : IXtUIDBridge
    {
        private readonly IUID _uid;

        public EsriUidBridge(IUID uid)
        {
            if (uid == null)
            {
                throw new ArgumentNullException(StringLookup.GetMessage("KA_General_Argument_Value_NotNull", 62120));
            }

            this._uid = uid;
        }

        /// <summary>
        /// Creates a new COM UID and calls Generate on it, so the bridge starts with a freshly
        /// generated unique value rather than an empty one.
        /// </summary>
        public EsriUidBridge()
        {
            IUID uid = new UIDClass();
            uid.Generate();
            _uid = uid;
        }

        public int SubType
        {
            get
            {
                return _uid.SubType;
            }
            set
            {
                _uid.SubType = value;
            }
        }

        public object Value
        {
            get
            {
                return _uid.Value;
            }
            set
            {
                _uid.Value = value;
            }
        }

        /// <summary>
        /// The other bridge must not be null. Its OriginalObject is cast to UID, and the comparison
        /// itself is left to the COM object.
        /// </summary>
        public bool Compare(IXtUIDBridge other)
        {
            return _uid.Compare(other.OriginalObject as UID);
        }

        public object OriginalObject
        {
            get
            {
                return _uid;
            }
        }
    }

    /// <summary>
    /// Presents an IXtUIDBridge as an IXtUID; every member forwards to the bridge.
    /// </summary>
    internal sealed class UidWrapper : IXtUID
    {
        private readonly IXtUIDBridge _uid;

        /// <summary>
        /// There is no null check here, so a null bridge fails only when a member is first used.
        /// </summary>
        public UidWrapper(IXtUIDBridge uid)
        {
            this._uid = uid;
        }

        public int SubType
        {
            get
            {
                return _uid.SubType;
            }
            set
            {
                _uid.SubType = value;
            }
        }

        public object Value
        {
            get
            {
                return _uid.Value;
            }
            set
            {
                _uid.Value = value;
            }
        }

        /// <summary>
        /// Compares through the bridges, so otherID must be non-null and backed by a bridge of a
        /// compatible kind.
        /// </summary>
        public bool Compare(IXtUID otherID)
        {
            return _uid.Compare(otherID.Bridge);
        }

        public object OriginalObject
        {
            get
            {
                return _uid.OriginalObject;
            }
        }

        /// <summary>
        /// Exposes the wrapped bridge so the lower layer can unwrap this UID again.
        /// </summary>
        public IXtUIDBridge Bridge
        {
            get
            {
                return _uid;
            }
        }
    }

    #endregion Extension bridges
}
