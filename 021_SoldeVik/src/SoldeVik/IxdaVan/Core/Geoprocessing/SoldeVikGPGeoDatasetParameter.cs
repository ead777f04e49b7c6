using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;
using static SoldeVik.IxdaVan.Core.Utilities.XtGpUtilities;

namespace SoldeVik.IxdaVan.Core.Geoprocessing
{
    public sealed class SoldeVikGPGeoDatasetParameter : SoldeVikGPParameterBase
    {
        private bool rasterOnly;
        /// <summary>
        /// Default constructor
        /// </summary>
        public SoldeVikGPGeoDatasetParameter() : this(string.Empty, string.Empty)
        {
        }

        /// <param name="name">parameter name</param>
        /// <param name="displayName">display name</param>
        /// <remarks>Assumes Input and Required</remarks>
        public SoldeVikGPGeoDatasetParameter(string name, string displayName)
            : this(name, displayName, esriGPParameterType.esriGPParameterTypeRequired, esriGPParameterDirection.esriGPParameterDirectionInput)
        {
        }

        public SoldeVikGPGeoDatasetParameter(string name, string displayName, esriGPParameterType type,
                                           esriGPParameterDirection direction)
            : base(name, displayName)
        {
            // Accepts either a geodataset or a terrain layer; the type and direction arguments are
            // not applied here.
            var dataType = new GPCompositeDataTypeClass();
            dataType.AddDataType(new DEGeoDatasetTypeClass());
            dataType.AddDataType(new GPTerrainLayerTypeClass());
            base.DataType = dataType;
        }

        /// <summary>
        /// The Extent object corresponding to a geodataset
        /// </summary>
        public IEnvelope Extent
        {
            get
            {
                // Null when the value is not an IDEGeoDataset, for example a terrain layer or a
                // null value.
                return GetExtent(GpValue);
            }
        }

        /// <summary>
        /// The ILayer object corresponding to a map layer, if any
        /// </summary>
        public ILayer Layer
        {
            get
            {
                ILayer result = null;
                var value = GpValue;
                if (value == null)
                    return null;
                if (value.IsEmpty())
                    return null;
                var name = value.GetAsText();

                // First, try looking for map layer
                result = GpUtilities.FindMapLayer(name);
                if (result != null)
                    return result;

                // Second, try to instead open dataset or folder path
                try
                {
                    result = GpUtilities.OpenLayerFromLocation(name);
                    if (result != null)
                        return result;
                }
                catch
                {
                    // Third, try to make a layer
                    try
                    {
                        result = GpUtilities.MakeLayer(value, null, null);
                        if (result != null)
                            return result;
                    }
                    catch
                    {
                    }
                }

                // In all other cases, return null
                return null;
            }
        }

        internal IGPFieldInfo TableFieldInfo
        {
            get
            {
                // A null GpValue throws at IsEmpty, which the catch below turns into a null
                // result.
                var gpValue = GpValue;
                try
                {
                    if (!gpValue.IsEmpty())
                    {
                        IGPTableView tableView;

                        // If it's a table view, just return
                        tableView = gpValue as IGPTableView;
                        if (tableView != null)
                            return tableView.FieldInfo;

                        // Otherwise use as a layer name
                        var name = gpValue.GetAsText();
                        ILayer layer;
                        // The layer found by name counts only when it also implements
                        // IGPTableView; otherwise the name is tried as a standalone table.
                        tableView = GpUtilities.FindMapLayer2(name, out layer) as IGPTableView;
                        if (tableView != null)
                            return tableView.FieldInfo;

                        // Otherwise (or else), attempt to resolve a table name
                        ITable table;
                        tableView = GpUtilities.FindMapTable2(name, out table);
                        if (tableView != null)
                            return tableView.FieldInfo;
                    }
                }
                catch
                {
                }

                // Empty values, unresolved names and any exception during lookup all end here with
                // null.
                return null;
            }
        }

        private static IEnvelope GetExtent(IGPValue value)
        {
            var dataset = value as IDEGeoDataset;
            if (dataset != null)
                return dataset.Extent;

            return null;
        }
    }
}
