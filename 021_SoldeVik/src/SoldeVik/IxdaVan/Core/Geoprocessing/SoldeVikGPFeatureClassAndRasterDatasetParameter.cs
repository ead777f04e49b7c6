/*
 * Holds a geoprocessing parameter that accepts a feature layer, a composite layer or a raster
 * layer, and gives accessors that pull different things out of its current GP value. Layer and
 * Dataset try the feature kind first and then fall back to raster extraction through GpUtils;
 * Layer also falls back to a composite layer. DataFields first asks GpUtilities for the fields
 * and, only when none come back, reads them from the layer's display table. TableFieldInfo tries
 * the value itself as a table view, then looks its text up as a map layer and then as a map table.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using static SoldeVik.IxdaVan.Core.Utilities.XtGpUtilities;

namespace SoldeVik.IxdaVan.Core.Geoprocessing
{
	/// <summary>
	/// GP datatype for featurelayer/rasterlayer/compositelayer
	/// </summary>
	public sealed class SoldeVikGPFeatureClassAndRasterDatasetParameter : SoldeVikGPParameterBase
	{
		#region "Constructors"

		public SoldeVikGPFeatureClassAndRasterDatasetParameter() : this(string.Empty, string.Empty)
		{
		}

		public SoldeVikGPFeatureClassAndRasterDatasetParameter(string name, string displayName) : this(name, displayName, esriGPParameterType.esriGPParameterTypeRequired)
		{
		}

		public SoldeVikGPFeatureClassAndRasterDatasetParameter(string name, string displayName, esriGPParameterType type) : this(name, displayName, type, esriGPParameterDirection.esriGPParameterDirectionInput)
		{
		}

		public SoldeVikGPFeatureClassAndRasterDatasetParameter(string name, string displayName, esriGPParameterType type, esriGPParameterDirection direction) : base(name, displayName)
		{
			// Unlike the extent parameter, no control CLSID or initial GP value is set here, so
			// GpValue keeps whatever the base class gives it.
			GPCompositeDataTypeClass compDataType = new GPCompositeDataTypeClass();
			compDataType.AddDataType(new GPFeatureLayerTypeClass());
			compDataType.AddDataType(new GPCompositeLayerTypeClass());
			compDataType.AddDataType(new GPRasterLayerTypeClass());
			
			DataType = (IGPDataType)compDataType;
			ParameterType = type;
			Direction = direction;
        }

        #endregion "Constructors"    
        
        internal IFields DataFields
        {
            get
            {
                ITable table = null;

                IGPValue gpval = GpValue;
                // A missing or empty GP value yields null rather than an empty field set.
                if ((gpval == null) == false && gpval.IsEmpty() == false)
                {
                    IFields fields = GpUtilities.GetFields(gpval);
                    // The display-table path runs only when GpUtilities returns null or zero
                    // fields.
                    if ((fields == null) || (fields.FieldCount == 0))
                    {
                        IDisplayTable dispTable = GpUtils.ExtractFeatureLayer(gpval) as IDisplayTable;
                        if (dispTable == null)
                            dispTable = GpUtils.ExtractRasterLayer(gpval) as IDisplayTable;
                        if (dispTable == null)
                            return null;

                        // For a composite layer the first sublayer that is a raster or feature
                        // layer supplies the table; for example, with sublayers [group, feature,
                        // raster] the feature layer at index 1 is used.
                        if (dispTable is ICompositeLayer)
                        {
                            ICompositeLayer clayer = dispTable as ICompositeLayer;
                            for (int i = 0; i < clayer.Count; i++)
                            {
                                if (clayer.get_Layer(i) is IRasterLayer)
                                {
                                    table = (clayer.get_Layer(i) as IDisplayTable).DisplayTable;
                                    break;
                                }
                                else if (clayer.get_Layer(i) is IFeatureLayer)
                                {
                                    table = (clayer.get_Layer(i) as IDisplayTable).DisplayTable;
                                    break;
                                }
                            }
                            // A composite layer with no raster or feature sublayer gives null.
                            if (table == null)
                                return null;
                        }
                        else
                            table = dispTable.DisplayTable;
                        fields = table.Fields;
                    }
                    return fields;
                }
                return null;
            }
        }

        public ILayer Layer
        {
            get
            {
                IGPValue gpval = GpValue;
                if ((gpval == null) == false && gpval.IsEmpty() == false)
                {
                    // The order sets precedence: a value that yields a feature layer is never
                    // returned as a raster or composite layer.
                    ILayer lyr = GpUtils.ExtractFeatureLayer(gpval);
                    if (lyr == null)
                        lyr = GpUtils.ExtractRasterLayer(gpval);
                    if (lyr == null)
                        lyr = GpUtils.ExtractCompositeLayer(gpval) as ILayer;
                    return lyr;
                }
                return null;
            }
        }

        public IGeoDataset Dataset
        {
            get
            {
                IGPValue gpval = GpValue;
                // Unlike Layer and DataFields, this getter calls IsEmpty on GpValue without
                // checking it for null first.
                if (gpval.IsEmpty() == false)
                {
                    // A feature class is preferred, and a raster dataset is tried only when no
                    // feature class is found.
                    IFeatureClass fc = GpUtils.ExtractFeatureClass(gpval);
                    if (fc == null)
                        return GpUtils.ExtractRasterDataset(gpval) as IGeoDataset;
                    return fc as IGeoDataset;
                }
                return null;
            }
        }

        internal IGPFieldInfo TableFieldInfo
        {
            get
            {
                IGPValue gpval = GpValue;
                // Any exception raised during the lookups is caught and ignored, so callers see
                // null just as when nothing matches.
                try
                {
                    if (!gpval.IsEmpty())
                    {
                        IGPTableView gptableview = gpval as IGPTableView;
                        if (gptableview != null)
                        {
                            return gptableview.FieldInfo;
                        }
                        // When the value is not a table view itself, its text form is used as a
                        // name to search the map's layers and then its tables.
                        string text = gpval.GetAsText();
                        ILayer layer;
                        gptableview = GpUtilities.FindMapLayer2(text, out layer) as IGPTableView;
                        if (gptableview != null)
                        {
                            return gptableview.FieldInfo;
                        }
                        ITable table;
                        gptableview = GpUtilities.FindMapTable2(text, out table);
                        if (gptableview != null)
                        {
                            return gptableview.FieldInfo;
                        }
                    }
                }
                catch
                {
                }
                return null;
            }
        }
    }
}
