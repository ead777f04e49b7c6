/*
 * Holds a geoprocessing parameter whose value is a two-column string table that pairs a raster
 * band path (column 0) with a field name (column 1). The first InitializeTable reads raster layers
 * from another parameter's table and fills the private band list and a coded-value domain of band
 * paths. It then drops current rows whose path is no longer offered. MakeValueValid picks between
 * that rebuild and BuildBandPaths, which prunes duplicate and unknown rows. GetMapping and
 * BuildBandPaths call methods on the band list directly, so a table-based InitializeTable must
 * have run before them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.esriSystem;

using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Logging;

using Properties = SoldeVik.IxdaVan.Core.Properties;

namespace SoldeVik.IxdaVan.Core.Geoprocessing
{
    /// <summary>
    /// This class represents a GP parameter for a Band Mapping.
    /// </summary>
    public sealed class SoldeVikGPBandMapParameter : SoldeVikGPParameterBase
    {
        /// <summary>
        /// One offered band: its zero-based index inside its raster, the path text shown as a
        /// choice, and the GP value of the layer it came from, which GetMapping uses to compare
        /// data sources.
        /// </summary>
        private class BandEntry
        {
            private int bandIndex;

            private string bandName;

            private IGPValue sourceValue;

            public int BandIndex
            {
                get
                {
                    return bandIndex;
                }
                set
                {
                    bandIndex = value;
                }
            }

            public string BandName
            {
                get
                {
                    return bandName;
                }
                set
                {
                    bandName = value;
                }
            }

            public IGPValue SourceValue
            {
                get
                {
                    return sourceValue;
                }
                set
                {
                    sourceValue = value;
                }
            }
        }

        /// <summary>
        /// Stays null until the table-based InitializeTable runs, and MakeValueValid treats null as
        /// "choices never built"; each later rebuild clears and refills the same list.
        /// </summary>
        private List<BandEntry> bands;

        /// <summary>
        /// Shared string type used for both table columns and for every value made by
        /// CreateStringValue.
        /// </summary>
        private IGPDataType stringType;

        /// <summary>
        /// Initializes a Band Mapping Parameter.
        /// </summary>
        public SoldeVikGPBandMapParameter()
            : this(string.Empty, string.Empty)
        {
        }

        /// <summary>
        /// Initializes a Band Mapping Parameter with a specified name and display name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="displayName">The display name.</param>
        public SoldeVikGPBandMapParameter(string name, string displayName)
            : base(name, displayName)
        {
            // The composite starts with one placeholder coded domain at index 0; InitializeTable
            // removes index 0 and appends a fresh coded domain, so the swap replaces the choice
            // list only while this stays the sole sub-domain.
            GPCompositeDomainClass domain = new GPCompositeDomainClass();
            domain.AddDomain(new GPCodedValueDomainClass());
            Domain = domain;
            stringType = new GPStringTypeClass();
            GPValueTableTypeClass gPValueTableTypeClass = new GPValueTableTypeClass();
            // Column order matters: every reader takes the band path from column 0 and the field
            // name from column 1.
            gPValueTableTypeClass.AddDataType(stringType, Properties.Resources.Band, 100, null);
            gPValueTableTypeClass.AddDataType(stringType, Properties.Resources.FieldName, 100, null);
            DataType = gPValueTableTypeClass;
            // The initial value repeats the two string column types so an empty table matches the
            // declared data type.
            GPValueTableClass gpValue = new GPValueTableClass();
            gpValue.AddDataType(stringType);
            gpValue.AddDataType(stringType);
            GpValue = gpValue;
        }

        /// <summary>
        /// Update the parameter's band description pairs with the values
        /// of the specified parameter collection.
        /// 
        /// PostConditions: (with the parameters below)
        /// - In the pairs table, all Layer parameter values have corresponding pairs,
        /// - No two pairs have the same raster band names.
        /// </summary>
        /// <param name="parameters">A collection of parameters.</param>
        public void MakeValueValid(IXtParameters parameters)
        {
            IXtParameter xtParameter = null;
            IGPParameter gpParameter = GpParameter;
            List<BandEntry> list = this.bands;
            // First call: build the band list from the first dependent parameter whose value is a
            // value table, then stop searching.
            if (list == null)
            {
                for (int i = 0; i < parameters.Count; i++)
                {
                    xtParameter = ((IList<IXtParameter>)parameters)[i];
                    if (IsDependentOn(xtParameter.Name))
                    {
                        IGPValueTable iGPValueTable = xtParameter.GpParameter.GpValue as IGPValueTable;
                        if (iGPValueTable != null)
                        {
                            InitializeTable(gpParameter, iGPValueTable);
                            break;
                        }
                    }
                }
            }
            // While this parameter's own value is unvalidated, only its rows are pruned against
            // the existing band list and dependencies are not examined.
            if (!gpParameter.HasBeenValidated)
            {
                BuildBandPaths(gpParameter);
                return;
            }
            // Otherwise a dependent parameter with an unvalidated value triggers a full rebuild
            // from its table; only the first such table is used.
            for (int j = 0; j < parameters.Count; j++)
            {
                xtParameter = ((IList<IXtParameter>)parameters)[j];
                if (IsDependentOn(xtParameter.Name) && !xtParameter.GpParameter.HasBeenValidated)
                {
                    IGPValueTable layersTable = xtParameter.GpParameter.GpValue as IGPValueTable;
                    if (layersTable != null)
                    {
                        InitializeTable(gpParameter, layersTable);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Updates the specified parameter's value to conform to the
        /// internal band mapping parameters.
        /// </summary>
        /// <param name="currentGpParameter">The parameter to update.</param>
        public void BuildBandPaths(IGPParameter currentGpParameter)
        {
            // A null or empty value leaves nothing to prune.
            IGPValue iGPValue = XtGpUtilities.GpUtilities.UnpackGPValue(currentGpParameter);
            if (iGPValue == null || iGPValue.IsEmpty())
            {
                return;
            }
            IGPValueTable iGPValueTable = (IGPValueTable)iGPValue;
            // Paths are kept case-insensitively, so the first row for each path survives. For rows
            // "C:\r\B1", "c:\r\b1" and "Z", the second goes as a duplicate, and "Z" goes unless
            // some band entry has that name.
            HashSet<string> hashSet = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < iGPValueTable.RecordCount; i++)
            {
                string rasterLayerPath = iGPValueTable.GetValue(i, 0).GetAsText();
                if (hashSet.Contains(rasterLayerPath))
                {
                    // Decrementing after RemoveRecord makes the loop revisit the same index, which
                    // now holds the next row.
                    iGPValueTable.RemoveRecord(i--);
                }
                else if (bands.Exists((BandEntry b) => string.Equals(b.BandName, rasterLayerPath, StringComparison.OrdinalIgnoreCase)))
                {
                    hashSet.Add(rasterLayerPath);
                }
                else
                {
                    iGPValueTable.RemoveRecord(i--);
                }
            }
        }

        /// <summary>
        /// Returns band index and field pairs only for rows whose band came from the same dataset
        /// as rasterLayer, compared via DatasetUtils.Equals on the two layers' data source names. A
        /// null or invalid layer, a non-table value, unknown paths and bands from other datasets
        /// give no pairs.
        /// </summary>
        public ICollection<RasterBandFieldPair> GetMapping(IRasterLayer rasterLayer)
        {
            List<RasterBandFieldPair> list = new List<RasterBandFieldPair>();
            if (rasterLayer != null && LayerChecker.IsLayerValid(rasterLayer, true) && GpValue is IGPValueTable iGPValueTable)
            {
                for (int i = 0; i < iGPValueTable.RecordCount; i++)
                {
                    string fieldName = iGPValueTable.GetValue(i, 1).GetAsText();
                    // The row's column 0 path is matched case-insensitively, and the first
                    // matching entry wins.
                    BandEntry bandEntry = bands.Find((BandEntry b) => string.Equals(b.BandName, iGPValueTable.GetValue(i, 0).GetAsText(), StringComparison.OrdinalIgnoreCase));
                    if (bandEntry != null)
                    {
                        IRasterLayer rasterLayer2 = GpUtils.ExtractRasterLayer(bandEntry.SourceValue) as IRasterLayer;
                        if (rasterLayer2 != null && LayerChecker.IsLayerValid(rasterLayer2, true) && DatasetUtils.Equals(((IDataLayer)rasterLayer).DataSourceName as IDatasetName, ((IDataLayer)rasterLayer2).DataSourceName as IDatasetName))
                        {
                            list.Add(new RasterBandFieldPair(bandEntry.BandIndex, fieldName));
                        }
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Maps each row's band path to its field name. ToDictionary throws ArgumentException if
        /// two rows have the same path text under its default case-sensitive comparer.
        /// </summary>
        public IDictionary<string, string> GetBandNamesMapping()
        {
            IGPValueTable iGPValueTable = (IGPValueTable)GpValue;
            return (from b in Enumerable.Range(0, iGPValueTable.RecordCount)
                    select new
                    {
                        Key = iGPValueTable.GetValue(b, 0).GetAsText(),
                        Value = iGPValueTable.GetValue(b, 1).GetAsText()
                    }).ToDictionary(b => b.Key, b => b.Value);
        }

        /// <summary>
        /// Rebuilds the band list and the choice domain from column 0 of rasterLayersTable, then
        /// removes rows of the current value whose path is no longer offered. A null table yields
        /// an empty list and an empty domain.
        /// </summary>
        public void InitializeTable(IGPParameter currentGpParameter, IGPValueTable rasterLayersTable)
        {
            if (bands == null)
            {
                bands = new List<BandEntry>();
            }
            else
            {
                bands.Clear();
            }
            ((IGPCompositeDomain)currentGpParameter.Domain).RemoveDomain(0);
            GPCodedValueDomainClass gPCodedValueDomainClass = new GPCodedValueDomainClass();
            for (int i = 0; i < ((rasterLayersTable != null) ? rasterLayersTable.RecordCount : 0); i++)
            {
                // Empty cells and values that do not yield a raster layer are skipped.
                IGPValue iGPValue = rasterLayersTable.GetValue(i, 0);
                if (iGPValue.IsEmpty())
                {
                    continue;
                }
                IRasterLayer rasterLayer = GpUtils.ExtractRasterLayer(iGPValue) as IRasterLayer;
                if (rasterLayer == null)
                {
                    continue;
                }
                string dataSourceFullPath = XtGpUtilities.GetDataSourceFullPath(rasterLayer as IDataLayer);
                IRasterBandCollection rasterBandCollection = rasterLayer.Raster as IRasterBandCollection;
                int bandCount = rasterLayer.BandCount;
                for (int j = 0; j < bandCount; j++)
                {
                    // A band that throws is silently left out of both the list and the domain, and
                    // the remaining bands are still processed.
                    try
                    {
                        IRasterBand rasterBand = rasterBandCollection.Item(j);
                        string text = dataSourceFullPath;
                        // When the band name equals the layer's file name, the bare data source
                        // path is used; otherwise the band name is appended, e.g. "C:\d\img.tif"
                        // and "Band_2" give "C:\d\img.tif\Band_2".
                        if (Path.GetFileName(rasterLayer.FilePath) != rasterBand.Bandname)
                        {
                            text = Path.Combine(dataSourceFullPath, rasterBandCollection.Item(j).Bandname);
                        }
                        BandEntry item = new BandEntry
                        {
                            BandIndex = j,
                            BandName = text,
                            SourceValue = iGPValue
                        };
                        bands.Add(item);
                        // The path text serves as both the code and its display name.
                        gPCodedValueDomainClass.AddStringCode(text, text);
                    }
                    catch
                    {
                    }
                }
            }
            ((IGPCompositeDomain)currentGpParameter.Domain).AddDomain(gPCodedValueDomainClass);
            IGPValueTable iGPValueTable = (IGPValueTable)XtGpUtilities.GpUtilities.UnpackGPValue(currentGpParameter);
            // Walking backward keeps RemoveRecord from shifting rows that have not yet been
            // checked.
            for (int k = iGPValueTable.RecordCount - 1; k >= 0; k--)
            {
                string rasterLayerPath = iGPValueTable.GetValue(k, 0).GetAsText();
                if (!bands.Exists((BandEntry b) => string.Equals(b.BandName, rasterLayerPath, StringComparison.OrdinalIgnoreCase)))
                {
                    iGPValueTable.RemoveRecord(k);
                }
            }
        }

        /// <summary>
        /// Builds a string GP value with this parameter's Direction, for cells AddRecord leaves
        /// empty.
        /// </summary>
        private IGPValue CreateStringValue(string b)
        {
            return XtGpUtilities.GpUtilities.CreateParameterValue(b, stringType, Direction);
        }

        /// <summary>
        /// To initialize the rastertables by given map files.
        /// </summary>
        /// <param name="tableValues">Dictionary of band names and field names.</param>
        public void InitializeTable(IDictionary<string, string> tableValues)
        {
            // Replaces the whole value with a new table, one row per dictionary pair in
            // enumeration order, and leaves the band list and domain untouched.
            GPValueTableClass gpValue = new GPValueTableClass();
            IArray array = null;
            gpValue.AddDataType(stringType);
            gpValue.AddDataType(stringType);
            int num = 0;
            foreach (KeyValuePair<string, string> tableValue in tableValues)
            {
                array = new ArrayClass();
                array.Add(tableValue.Key);
                array.Add(tableValue.Value);
                gpValue.AddRecord(array);
                // If the cell AddRecord created from the raw string reads as empty, both cells of
                // that row are set explicitly as string GP values.
                if (gpValue.GetValue(num, 0).IsEmpty())
                {
                    gpValue.SetValue(num, 0, CreateStringValue(tableValue.Key));
                    gpValue.SetValue(num, 1, CreateStringValue(tableValue.Value));
                }
                num++;
            }
            GpValue = gpValue;
            // Altered is set only after the new table is assigned, so it refers to the replaced
            // value.
            GpParameterEdit.Altered = true;
        }
    }
}
