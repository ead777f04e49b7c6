/*
 * A geoprocessing parameter whose value is a multivalue of feature layers, with index-based
 * accessors that resolve each member into layers, fields, dataset names, workspace, extent,
 * spatial reference or feature class description. The constructors chain down to the four-argument
 * one, which builds one feature-layer member type shared by DataType and GpValue, plus a feature
 * class domain that AddFilter, RemoveFilter and IsSupported read and edit. Almost every per-index
 * accessor starts from GetValue, then returns null, false, an empty string or a default enum when
 * the member is missing, empty or cannot be resolved. Several lookups swallow every exception and
 * fall back to null.
 */
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Utils;
using static SoldeVik.IxdaVan.Core.Utilities.XtGpUtilities;

namespace SoldeVik.IxdaVan.Core.Geoprocessing
{
    public sealed class SoldeVikGPMultipleFeatureLayerParameter : SoldeVikGPParameterBase
    {
        /// <summary>
        /// With empty name and display name, the chain produces a required input parameter.
        /// </summary>
        public SoldeVikGPMultipleFeatureLayerParameter() : this(string.Empty, string.Empty)
        {
        }

        public SoldeVikGPMultipleFeatureLayerParameter(string name, string displayName) : this(name, displayName, esriGPParameterType.esriGPParameterTypeRequired)
        {
        }

        public SoldeVikGPMultipleFeatureLayerParameter(string name, string displayName, esriGPParameterType type) :
            this(name, displayName, type, esriGPParameterDirection.esriGPParameterDirectionInput)
        {
        }

        public SoldeVikGPMultipleFeatureLayerParameter(string name, string displayName, esriGPParameterType type,
            esriGPParameterDirection direction) :
            base(name, displayName)
        {
            // The same member type instance goes to both the declared data type and the value, so
            // the two agree on what a member is.
            var featureLayerType = new GPFeatureLayerTypeClass();
            ParameterType = type;
            Direction = direction;
            // Geometry filters are later added to or removed from this domain through AddFilter
            // and RemoveFilter.
            Domain = new GPFeatureClassDomainClass();
            Enabled = true;
            DataType = new GPMultiValueTypeClass {MemberDataType = featureLayerType};
            GpValue = new GPMultiValueClass {MemberDataType = featureLayerType};
        }

        /// <summary>
        /// Null is returned only for a null or wholly empty multivalue; otherwise the index goes
        /// straight to get_Value with no range check here.
        /// </summary>
        public IGPValue GetValue(int i)
        {
            var mv = GpValue;
            if ((mv == null) || mv.IsEmpty())
                return null;
            return ((IGPMultiValue) mv).get_Value(i);
        }

        public IEnumerable<IFeatureLayer> FeatureLayers
        {
            get
            {
                var mv = GpValue;

                if ((mv == null) || mv.IsEmpty())
                {
                    // An empty array rather than null, so callers can enumerate the result
                    // directly.
                    return Enumerable.Empty<IFeatureLayer>().ToArray();
                }

                var multiValue = (IGPMultiValue) mv;
                // Each member is read, null or empty members are dropped, a layer is extracted,
                // invalid layers are filtered out and duplicates removed by the layers' default
                // equality. The query is lazy, so every enumeration reads the multivalue again.
                return Enumerable.Range(0, multiValue.Count)
                    .Select(x => multiValue.get_Value(x))
                    .Where(x => (x != null) && !x.IsEmpty())
                    .Select(x => GpUtils.ExtractFeatureLayer(x))
                    .Where(layer => (layer != null) && SoldeVik.Utils.AL.LayerChecker.IsFeatureLayerValid(layer, true))
                    .Distinct();
            }
        }

        public void AddValue(IGPValue value)
        {
            // If GpValue is not a multivalue, the as-cast yields null and the call does nothing.
            var mv = GpValue as IGPMultiValue;
            mv?.AddValue(value);
        }

        public void RemoveValue(IGPValue value)
        {
            var mv = GpValue as IGPMultiValue;
            mv?.RemoveValue(value);
        }

        public void RemoveValue(int i)
        {
            var mv = GpValue as IGPMultiValue;
            mv?.Remove(i);
        }

        /// <summary>
        /// Counts every member, empty ones included, so it can exceed the number of layers
        /// FeatureLayers yields.
        /// </summary>
        public int LayersCount
        {
            get
            {
                var gpValue = GpValue;
                if ((gpValue == null) || gpValue.IsEmpty())
                    return 0;

                return ((IGPMultiValue) gpValue).Count;
            }
        }

        public IFields GetFields(int i)
        {
            var gpValue = GetValue(i);
            if ((gpValue == null) || gpValue.IsEmpty())
                return null;
            return GpUtilities.GetFields(gpValue);
        }

        /// <summary>
        /// Field info is sought in order from the value itself as a table view, then a map layer
        /// found by the value's text, then a map table by the same text; any exception gives null.
        /// </summary>
        internal IGPFieldInfo GetFieldInfo(int i)
        {
            var gpValue = GetValue(i);
            try
            {
                if ((gpValue != null) && !gpValue.IsEmpty())
                {
                    var tableView = gpValue as IGPTableView;
                    if (tableView != null)
                        return tableView.FieldInfo;
                    var name = gpValue.GetAsText();
                    ILayer layer;
                    tableView = GpUtilities.FindMapLayer2(name, out layer) as IGPTableView;
                    if (tableView != null)
                        return tableView.FieldInfo;
                    ITable table;
                    tableView = GpUtilities.FindMapTable2(name, out table);
                    if (tableView != null)
                        return tableView.FieldInfo;
                }
            }
                // ReSharper disable once EmptyGeneralCatchClause
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// The name is parsed from the value's text into a feature class name rather than read from
        /// a layer, and an unresolved member gives an empty string, not null.
        /// </summary>
        public string GetLayerName(int i)
        {
            var gpValue = GetValue(i);


            IDatasetName nm =
                ((gpValue != null) && !gpValue.IsEmpty()
                    ? GpUtilities.CreateFeatureClassName(gpValue.GetAsText()) as IDatasetName
                    : null);
            return nm == null ? string.Empty : nm.Name;
        }

        public IFeatureDataset GetFeatureDataset(int i)
        {
            var gpValue = GetValue(i);
            if ((gpValue == null) || gpValue.IsEmpty())
                return null;
            IFeatureClassName nm = GpUtilities.CreateFeatureClassName(gpValue.GetAsText()) as IFeatureClassName;
            if (nm == null)
                return null;
            // A stand-alone feature class has no parent dataset name, so null comes back and
            // GetOutputStorage falls back to the workspace.
            IFeatureDatasetName parent = (IFeatureDatasetName) nm.FeatureDatasetName;
            if (parent == null)
                return null;
            return (IFeatureDataset) ((IName) parent).Open();
        }

        public IWorkspace GetWorkspace(int i)
        {
            var gpValue = GetValue(i);
            if ((gpValue == null) || gpValue.IsEmpty())
                return null;
            IDatasetName nm = GpUtilities.CreateFeatureClassName(gpValue.GetAsText()) as IDatasetName;
            if (nm == null)
                return null;
            // Unlike getDc, this open is not wrapped in a try, so a failure to open the workspace
            // propagates to the caller.
            return (IWorkspace) ((IName) nm.WorkspaceName).Open();
        }

        public object GetOutputStorage(int i)
        {
            IFeatureDataset fd = GetFeatureDataset(i);
            // A class inside a feature dataset yields that dataset; a stand-alone class yields its
            // workspace; null if neither resolves.
            return fd ?? (object) GetWorkspace(i);
        }

        public bool GetHasM(int i)
        {
            var dc = getDc(i);
            return (dc != null) && dc.HasM;
        }

        public bool GetHasZ(int i)
        {
            var dc = getDc(i);
            return (dc != null) && dc.HasZ;
        }

        public bool GetHasOID(int i)
        {
            // The OID flag lives on the table description, so the feature class is cast to
            // IDETable and a failed cast gives false.
            var dc = getDc(i) as IDETable;
            return (dc != null) && dc.HasOID;
        }

        public bool GetHasSpatialIndex(int i)
        {
            var dc = getDc(i);
            return (dc != null) && dc.HasSpatialIndex;
        }

        public esriGeometryType GetShapeType(int i)
        {
            var dc = getDc(i);
            // An unresolved member reports esriGeometryNull here and esriFTSimple below, so an
            // unresolved member and a real simple feature class look the same by feature type.
            return dc == null ? esriGeometryType.esriGeometryNull : dc.ShapeType;
        }

        public esriFeatureType GetFeatureType(int i)
        {
            var dc = getDc(i);
            return dc == null ? esriFeatureType.esriFTSimple : dc.FeatureType;
        }

        public string GetOIDFieldName(int i)
        {
            var dc = getDc(i) as IDETable;
            return dc == null ? null : dc.OIDFieldName;
        }

        public string GetShapeFieldName(int i)
        {
            var dc = getDc(i);
            return dc == null ? null : dc.ShapeFieldName;
        }

        public string GetAreaFieldName(int i)
        {
            // Area and length field names come only from geodatabase feature class descriptions;
            // other kinds give null.
            var dc = getDc(i) as IDEGdbFeatureClass;
            return dc == null ? null : dc.AreaFieldName;
        }

        public string GetLengthFieldName(int i)
        {
            var dc = getDc(i) as IDEGdbFeatureClass;
            return dc == null ? null : dc.LengthFieldName;
        }

        public IEnvelope GetExtent(int i)
        {
            var gpValue = GetValue(i);
            if ((gpValue == null) || gpValue.IsEmpty())
                return null;
            esriGPExtentEnum enumOut;
            // The extent kind returned through the out parameter is discarded.
            return GpUtilities.GetExtent(gpValue, out enumOut);
        }

        public ISpatialReference GetSpatialReference(int i)
        {
            var gpValue = GetValue(i);
            if ((gpValue == null) || gpValue.IsEmpty())
                return null;
            try
            {
                // The spatial reference is taken from the value itself if it is a geo dataset,
                // otherwise from a map layer found by its text; exceptions give null.
                var geoDataset = gpValue as IDEGeoDataset;
                if (geoDataset != null)
                    return geoDataset.SpatialReference;
                string name = gpValue.GetAsText();
                ILayer layer;
                geoDataset = GpUtilities.FindMapLayer2(name, out layer) as IDEGeoDataset;
                if (geoDataset != null)
                    return geoDataset.SpatialReference;
            }
                // ReSharper disable once EmptyGeneralCatchClause
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Domain is cast directly, so this throws if Domain has been replaced with something that
        /// is not a feature class domain.
        /// </summary>
        public void AddFilter(esriGeometryType type)
        {
            ((IGPFeatureClassDomain) Domain).AddType(type);
        }

        public void RemoveFilter(esriGeometryType type)
        {
            ((IGPFeatureClassDomain) Domain).DeleteType(type);
        }

        public bool IsSupported(esriGeometryType type)
        {
            var domain = (IGPFeatureClassDomain) Domain;
            var count = domain.Count;
            // Linear scan over the domain's geometry types; an empty domain returns false for any
            // type.
            for (int i = 0; i < count; i++)
            {
                if (domain.get_Type(i) == type)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Resolves a member to a feature class description, trying in order the decoded table, a
        /// table view, a feature layer, then a map layer found by the value's text.
        /// </summary>
        private IDEFeatureClass getDc(int i)
        {
            var gpValue = GetValue(i);
            if ((gpValue == null) || gpValue.IsEmpty())
                return null;
            try
            {
                var dc = GpUtilities.DecodeDETable(gpValue);
                // Once a decoded table exists, its cast result is returned even if it is not a
                // feature class, so later fallbacks are not tried.
                if (dc != null)
                    return dc as IDEFeatureClass;
                var view = gpValue as IGPTableView;
                if (view != null)
                    return view.DETable as IDEFeatureClass;
                var flayer = gpValue as IGPFeatureLayer;
                if (flayer != null)
                    return flayer.DEFeatureClass;
                var name = gpValue.GetAsText();
                ILayer layer;
                view = GpUtilities.FindMapLayer2(name, out layer) as IGPTableView;
                // When no map layer matches, the value itself is tried as a feature class
                // description before giving null.
                return view != null ? view.DETable as IDEFeatureClass : gpValue as IDEFeatureClass;
            }
                // ReSharper disable once EmptyGeneralCatchClause
            catch
            {
            }
            return null;
        }
    }
}
