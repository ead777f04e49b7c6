/*
 * Wraps a geoprocessing parameter that holds several rasters as a one-column value table of raster
 * layer type. The four-argument constructor, which the others chain to, declares a table type with
 * that single column and stores an empty table of the same column type. GetValue, RastersCount,
 * RasterLayers and RasterDatasets all read column 0 of each record and treat empty cells or an
 * empty value as absent. The RasterLayers setter builds a new table from layers, fills any empty
 * cell from the layer's file path, stores it and marks the parameter as altered.
 */
using System.Collections.Generic;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using SoldeVik.IxdaVan.Core.Properties;
using SoldeVik.IxdaVan.Core.Utilities;

namespace SoldeVik.IxdaVan.Core.Geoprocessing
{
    /// <summary>
    /// Represents an SoldeVik Gp parameter of type Multiple Raster Dataset
    /// </summary>

    public sealed class SoldeVikGPMultipleRasterDatasetParameter : SoldeVikGPParameterBase
    {
        public SoldeVikGPMultipleRasterDatasetParameter()
                : this(string.Empty, string.Empty, esriGPParameterType.esriGPParameterTypeRequired)
        {
        }

        public SoldeVikGPMultipleRasterDatasetParameter(string name, string displayName)
                : this(name, displayName, esriGPParameterType.esriGPParameterTypeRequired)
        {
        }

        public SoldeVikGPMultipleRasterDatasetParameter(string name, string displayName, esriGPParameterType type)
                : this(name, displayName, type, esriGPParameterDirection.esriGPParameterDirectionInput)
        {
        }

        public SoldeVikGPMultipleRasterDatasetParameter(string name, string displayName, esriGPParameterType type,
                esriGPParameterDirection direction) : base(name, displayName)
        {
            ParameterType = type;
            Direction = direction;
            var tableType = new GPValueTableTypeClass();
            // A single column is declared, titled from Resources.Raster with 500 as its width
            // argument.
            tableType.AddDataType(rasterType, Resources.Raster, 500, null);
            DataType = tableType;
            var valueTable = new GPValueTableClass();
            // The value table gets the same column type as the declared type, so records added
            // later fit the declaration.
            valueTable.AddDataType(rasterType);
            GpValue = valueTable;
            Domain = new GPCodedValueDomainClass();
        }

        /// <summary>
        /// Instance field initializers run before the constructor body, so this type is already set
        /// when the constructor uses it. It is also reused by the setter and by
        /// createParameterValue.
        /// </summary>
        private IGPDataType rasterType = new GPRasterLayerTypeClass();

        public IGPValue GetValue(int i)
        {
            // A negative index returns null before the value is read; other indexes go straight to
            // GetValue on column 0.
            if (i < 0)
                return null;
            IGPValue gpValue = GpValue;
            if (gpValue != null && !gpValue.IsEmpty())
            {
                var table = (IGPValueTable) gpValue;
                return table.GetValue(i, 0);
            }
            return null;
        }

        public int RastersCount
        {
            get
            {
                IGPValue gpValue = GpValue;
                if (gpValue != null && !gpValue.IsEmpty())
                {
                    var table = (IGPValueTable) gpValue;
                    return table.RecordCount;
                }
                return 0;
            }
        }

        /// <summary>
        /// Builds a value from a path using the raster type and this parameter's direction.
        /// </summary>
        private IGPValue createParameterValue(string path)
        {
            return XtGpUtilities.GpUtilities.CreateParameterValue(path, rasterType, Direction);
        }

        public ICollection<IRasterLayer> RasterLayers
        {
            get
            {
                var layers = new List<IRasterLayer>();
                IGPValueTable rasters = GpValue as IGPValueTable;
                for (int i = 0; i < rasters.RecordCount; i++)
                {
                    IGPValue gpValue = rasters.GetValue(i, 0);
                    if (gpValue.IsEmpty())
                        continue;
                    // Cells that ExtractRasterLayer does not turn into an IRasterLayer are left
                    // out of the result.
                    var layer = GpUtils.ExtractRasterLayer(gpValue) as IRasterLayer;
                    if (layer != null)
                        layers.Add(layer);
                }
                return layers;
            }
            set
            {
                // A fresh table is built instead of editing the current value.
                var multi = new GPValueTableClass();
                GPValueTableClass table = multi;
                IGPDataType type = rasterType;
                table.AddDataType(type);
                foreach (var item in value)
                {
                    // Each record is a one-element array holding the layer.
                    IArray arrayWorkspaces = new ESRI.ArcGIS.esriSystem.ArrayClass();
                    arrayWorkspaces.Add(item);
                    table.AddRecord(arrayWorkspaces);
                }

                // Paths are collected in the same order as the records, so paths[i] belongs to
                // record i; with three layers, records 0 to 2 match paths 0 to 2.
                var paths = new List<string>();

                foreach (var layer in value)
                {
                    paths.Add(layer.FilePath);
                }

                for (int i = 0; i < table.RecordCount; i++)
                {
                    // Only cells that came out empty are replaced, using a value built from that
                    // layer's FilePath.
                    if (!table.GetValue(i, 0).IsEmpty())
                        continue;
                    table.SetValue(i, 0, createParameterValue(paths[i]));
                }

                GpValue = table;

                // The Altered flag is set after the new table is stored.
                GpParameterEdit.Altered = true;
            }
        }

        public ICollection<IRasterDataset> RasterDatasets
        {
            get
            {
                var rasterDatasets = new List<IRasterDataset>();
                IGPValueTable rasters = GpValue as IGPValueTable;
                for (int i = 0; i < rasters.RecordCount; i++)
                {
                    var gpValue = rasters.GetValue(i, 0);
                    if (gpValue.IsEmpty())
                        continue;

                    IRasterDataset rasterDataset;

                    // Each non-empty cell is converted and added in record order.
                    rasterDataset = GpUtils.ExtractRasterDataset(gpValue);
                    rasterDatasets.Add(rasterDataset);
                }
                return rasterDatasets;
            }
        }
    }
}
