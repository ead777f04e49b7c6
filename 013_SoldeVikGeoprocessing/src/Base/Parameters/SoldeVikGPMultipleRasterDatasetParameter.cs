/*
 * Defines a parameter that holds a list of raster layers as a one-column value table. Its
 * properties resolve each filled row through GPValueHelper, and rows are returned in table order.
 * Before validation, rows whose resolved layer was already seen are removed from the value table,
 * which is passed in as part of the tool's parameter array.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;

namespace SoldeVik.Geoprocessing.Base.Parameters
{
    public sealed class SoldeVikGPMultipleRasterDatasetParameter : SoldeVikGPParameterBase
    {
        public SoldeVikGPMultipleRasterDatasetParameter(string name, string displayName)
            : this(name, displayName, esriGPParameterType.esriGPParameterTypeRequired)
        {
        }

        public SoldeVikGPMultipleRasterDatasetParameter(string name, string displayName, esriGPParameterType type)
            : this(name, displayName, type, esriGPParameterDirection.esriGPParameterDirectionInput)
        {
        }

        public SoldeVikGPMultipleRasterDatasetParameter(string name, string displayName, esriGPParameterType type, esriGPParameterDirection direction)
            : base(name, displayName)
        {
            Domain = new GPCodedValueDomainClass();
            GPRasterLayerTypeClass rasterLayerType = new GPRasterLayerTypeClass();
            GPValueTableTypeClass valueTableType = new GPValueTableTypeClass();
            // The value table type gets a single raster layer column, with a column name from
            // resources, a width of 500 and no domain. The value table itself also gets one raster
            // layer column, so the type and the value agree.
            valueTableType.AddDataType(rasterLayerType, Properties.Resources.uh, 500, null);
            DataType = valueTableType;
            GPValueTableClass valueTable = new GPValueTableClass();
            valueTable.AddDataType(rasterLayerType);
            GpValue = valueTable;
            ParameterType = type;
            Direction = direction;
        }

        public ICollection<IRasterLayer> RasterLayers
        {
            get
            {
                List<IRasterLayer> list = new List<IRasterLayer>();
                IGPValueTable valueTable = GpValue as IGPValueTable;
                // Only column 0 is read, and empty rows are skipped. A row that cannot be resolved
                // still adds a null entry to the list.
                for (int i = 0; i < valueTable.RecordCount; i++)
                {
                    IGPValue value = valueTable.GetValue(i, 0);
                    if (!value.IsEmpty())
                    {
                        IRasterLayer rasterLayer = GPValueHelper.GetRasterLayer(value);
                        list.Add(rasterLayer);
                    }
                }
                return list;
            }
        }

        public ICollection<IRasterDataset> RasterDatasets
        {
            get
            {
                List<IRasterDataset> list = new List<IRasterDataset>();
                IGPValueTable valueTable = GpValue as IGPValueTable;
                for (int i = 0; i < valueTable.RecordCount; i++)
                {
                    IGPValue value = valueTable.GetValue(i, 0);
                    if (!value.IsEmpty())
                    {
                        IRasterDataset rasterDataset = GPValueHelper.GetRasterDataset(value);
                        list.Add(rasterDataset);
                    }
                }
                return list;
            }
        }

        public override void PreValidate(IArray paramValues, IGPEnvironmentManager environmentManager)
        {
            // The value is taken from paramValues at this parameter's Index, not from GpValue, so
            // the user's current input is the one being cleaned.
            IGPValue value = GpUtilities.UnpackGPValue(paramValues.get_Element(Index));
            if (value.IsEmpty())
                return;
            IGPValueTable valueTable = value as IGPValueTable;
            ISet set = new SetClass();
            for (int i = 0; i < valueTable.RecordCount; i++)
            {
                IGPValue value2 = valueTable.GetValue(i, 0);
                if (!value2.IsEmpty())
                {
                    IRasterLayer item = GPValueHelper.GetRasterLayer(value2);
                    // Whether a row is a duplicate is decided by ISet.Find against the layers
                    // already added. After a removal, i is stepped back so that the row which
                    // moved into slot i is checked next. For example, with rows A, B, A, the row
                    // at index 2 is removed, i returns to 1 and then becomes 2, the count is now
                    // 2, and the loop ends.
                    if (set.Find(item))
                        valueTable.RemoveRecord(i--);
                    else
                        set.Add(item);
                }
            }
        }
    }
}
