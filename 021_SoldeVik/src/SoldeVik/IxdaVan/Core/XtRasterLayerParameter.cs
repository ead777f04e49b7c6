/*
 * Wraps a geoprocessing raster-layer parameter so a UI can set it from a path or a map layer,
 * describe its dataset, and read single raster bands. Values come in through DataSourcePath or
 * Layer, which write a new IGPValue into GpParameter, mark it altered and raise property-change
 * notifications. The layer, dataset and band getters all read back from that same GpParameter.
 * Band reads briefly rewrite the value text to strip a band suffix, extract the band, then put the
 * original text back. Table-of-contents checks decide which layer items the user may pick.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using static SoldeVik.IxdaVan.Core.Utilities.XtGpUtilities;
using SoldeVik.IxdaVan.Utilities;
using IxdaVan;

namespace SoldeVik.IxdaVan.Core
{
    public class XtRasterLayerParameter : XtBaseParameter<SoldeVikGPRasterLayerParameter>, IXtTOCDisplayable, IXtDataSourceParameter, IXtLayerParameter, IXtParameter
    {
        /// <summary>
        /// Cached wrapper of the parameter's raster layer, rebuilt by the DataSourcePath setter and
        /// cleared by Reset.
        /// </summary>
        private IXtLayer _layer;

        public XtRasterLayerParameter(string toolName, string paramName, XtParameterType paramType = XtParameterType.Required, XtParameterDirection paramDirection = XtParameterDirection.Input)
            : base(toolName, paramName, paramType, paramDirection)
        {
            // Only output parameters get a raster schema; input parameters keep whatever schema
            // the base class set up.
            if (paramDirection == XtParameterDirection.Output)
            {
                ((ESRI.ArcGIS.Geoprocessing.IGPParameterEdit3)GpParameter.GpParameter).Schema = new ESRI.ArcGIS.Geoprocessing.GPRasterSchemaClass
                {
                    CloneDependency = true
                };
            }
        }

        public override void Reset()
        {
            base.Reset();
            // Clearing the cache after the base reset keeps _layer from pointing at a layer the
            // reset value no longer holds.
            _layer = null;
        }

        #region Implementation of IXtDataSourceParameter

        public string DataSourcePath
        {
            get { return ValueAsText; }
            set
            {
                IGPValue gpValue = null;

                // A map layer name is tried first, so text matching a layer in the map wins over a
                // path with the same text.
                if (!string.IsNullOrWhiteSpace(value))
                {
                    ILayer mapLayer;
                    gpValue = GpUtilities.FindMapLayer2(value, out mapLayer);

                    if (gpValue == null)
                    {
                        gpValue = GpUtilities.CreateParameterValue(value, GpParameter.DataType, GpParameter.Direction);
                    }
                }

                // Blank input, or a path no value could be made from, still leaves the parameter
                // holding a valid empty value rather than null.
                if (gpValue == null)
                {
                    gpValue = GpUtilities.CreateParameterValue(string.Empty, GpParameter.DataType, GpParameter.Direction);
                }

                GpParameter.GpValue = gpValue;
                GpParameter.Altered = true;

                var rasterLayer = GpParameter.RasterLayer;
                // The `as` cast yields null when the factory builds something other than an
                // XtRasterLayer, so the cache is either a raster layer or empty.
                _layer = rasterLayer != null
                    ? (XtAoFactory.Instance.ConstructLayer(rasterLayer) as XtRasterLayer)
                    : null;

                // Listeners bound to the layer, text, display value and path are all notified,
                // because one assignment can change each of them.
                OnPropertyChanged(ParameterPropertyNames.LayerName.Layer);
                OnPropertyChanged(ParameterPropertyNames.Parameter.ValueAsText);
                OnPropertyChanged(ParameterPropertyNames.Parameter.DisplayValue);
                OnPropertyChanged(ParameterPropertyNames.DataSource.DataSourcePath);
            }
        }

        /// <summary>
        /// Raster layers have no feature selection here, so the selection members report nothing
        /// selected and nothing to count.
        /// </summary>
        public bool HasSelectedObjects
        {
            get { return false; }
        }

        public bool UseSelectedObjects { get; set; }

        public int SelectedObjectsCount
        {
            get { return 0; }
        }

        public int TotalObjectsCount
        {
            get { return 0; }
        }

        public IDictionary<string, string> DatasetInfo
        {
            get
            {
                var datasetInfo = new Dictionary<string, string>();

                // Input parameters describe an existing dataset property by property; any other
                // direction only reports the dataset name.
                switch (Direction)
                {
                    case XtParameterDirection.Input:
                        var rasterDataset = GpParameter.RasterDataset;
                        // A parameter with no resolvable dataset gives an empty dictionary rather
                        // than failing.
                        if (rasterDataset != null)
                        {
                            foreach (var info in new DatasetInfoHelper((IDataset)rasterDataset).Info)
                            {
                                datasetInfo.Add(info.Item1, info.Item2);
                            }
                        }

                        break;

                    default:
                        datasetInfo.Add(DatasetInfoHelper.NamePropertyName, DatasetName);
                        break;
                }

                return datasetInfo;
            }
        }

        public string DatasetName
        {
            get { return RasterDataset.CompleteName; }
        }

        public IEnumerable Filters
        {
            get { return ParameterFilterExtensions.GetGxObjectFilters((IXtParameter)this, Direction); }
        }

        public object AoRef
        {
            // Output parameters expose no object, since the dataset they name need not exist yet.
            get { return Direction == XtParameterDirection.Input ? (object)RasterDataset : null; }
        }

        public XtDataSourceDescriptor DataSourceType
        {
            get
            {
                return new XtDataSourceDescriptor
                {
                    Type = DatasetInfoHelper.GetDatasetType(GpParameter.RasterDataset),
                };
            }
        }

        public bool IsDataSourceAppropriate(XtDataSourceDescriptor dataSourceDescriptor)
        {
            if (GpParameter == null)
            {
                return false;
            }

            // Any descriptor is accepted for an output, because the output is created rather than
            // read.
            if (Direction == XtParameterDirection.Output)
            {
                return true;
            }

            // The dataset type is a set of bit flags, so a descriptor passes when it shares at
            // least one bit with RasterDataset or RasterBand; a type carrying only the RasterBand
            // bit is accepted.
            return new[]
            {
                XtDatasetType.RasterDataset, XtDatasetType.RasterBand
            }.Any(b => (dataSourceDescriptor.Type & b) != 0);
        }

        #endregion

        public bool CanUseSelectedObjects(XtGpEnvManager gpEnvManager)
        {
            return false;
        }

        public bool DataSourceExists
        {
            get { return GpUtilities.Exists(GpParameter.GpValue); }
        }

        /// <summary>
        /// Returns the selected band and, through rasterBandIndex, its position in the dataset's
        /// band collection; the index stays 0 when no band name matches.
        /// </summary>
        public IXtRasterBand GetXtRasterBand(
            out int rasterBandIndex)
        {
            String defaultBandName, originalValue;
            IRasterBand raster;
            IRasterBandCollection collection;
            IGPValue gpValue;

            rasterBandIndex = 0;

            gpValue = GpParameter.GpValue;
            // The original text is kept so that the value can be put back on every exit path after
            // it is edited in place.
            originalValue = ValueAsText;

            collection = RasterDataset as IRasterBandCollection;

            defaultBandName = string.Empty;

            // When the dataset is not a band collection, the value text is taken to end in a band
            // name, which is cut off before the band is extracted.
            if (collection == null)
            {
                defaultBandName = XtRasterDatasetParameter.GetBandName(gpValue);
                SetBandNameAsAttribute(gpValue, defaultBandName);
                GpParameter.GpValue = gpValue;
            }

            raster = ExtractRasterBand(GpParameter.GpValue);

            if (raster == null)
            {
                // A failed extraction restores the original text before returning null, so the
                // parameter is left as the caller found it.
                gpValue.SetAsText(originalValue);
                GpParameter.GpValue = gpValue;
                return null;
            }

            SetBandNameAsAttribute(gpValue, defaultBandName);

            collection = RasterDataset as IRasterBandCollection;

            if (collection != null)
            {
                // The loop stops at the first band whose name equals defaultBandName.
                for (int i = 0; i < collection.Count; ++i)
                {
                    if (collection.Item(i).Bandname == defaultBandName)
                    {
                        rasterBandIndex = i;
                        break;
                    }
                }
            }

            gpValue.SetAsText(originalValue);
            GpParameter.GpValue = gpValue;

            IXtRasterBand result = new XtRasterBand(new EsriRasterBandBridge(raster));
            return result;
        }

        public void RemoveRasterBand()
        {
            String defaultBandName;
            IRasterBandCollection rasterBandCollection;
            IGPValue gpValue;

            rasterBandCollection = RasterDataset as IRasterBandCollection;

            // A dataset that is already a band collection is left unchanged; only a single-band
            // value has its band-name suffix removed.
            if (rasterBandCollection != null)
            {
                return;
            }

            gpValue = GpParameter.GpValue;
            defaultBandName = XtRasterDatasetParameter.GetBandName(gpValue);
            SetBandNameAsAttribute(gpValue, defaultBandName);
            GpParameter.GpValue = gpValue;
        }

        public IXtRasterBand GetRasterBand(int rasterBandIndex)
        {
            IRasterBand rasterBand;
            IRasterBandCollection rasterBandCollection;
            IGPValue gpValue;

            gpValue = GpParameter.GpValue;
            rasterBand = ExtractRasterBand(gpValue);

            // The index is used only when the dataset is a band collection; otherwise the one
            // extracted band is returned whatever index was given.
            if (rasterBand == null)
            {
                return null;
            }

            rasterBandCollection = RasterDataset as IRasterBandCollection;

            return new XtRasterBand(new EsriRasterBandBridge(rasterBandCollection != null
                ? rasterBandCollection.Item(rasterBandIndex)
                : rasterBand));
        }

        public int GetRasterBandCount()
        {
            IRasterBandCollection rasterBandCollection;

            rasterBandCollection = RasterDataset as IRasterBandCollection;

            // A dataset that is not a band collection counts as one band.
            return rasterBandCollection != null ? rasterBandCollection.Count : 1;
        }

        /// <summary>
        /// Cuts the value text just before the band name and drops the one character before it. For
        /// text "d:\img.tif\Band_1" and band name "Band_1", IndexOf returns 11 and the text becomes
        /// "d:\img.tif". An empty band name makes IndexOf return 0, so the text is left as it was.
        /// </summary>
        private static void SetBandNameAsAttribute(
            IGPValue gpValue,
            String defaultBandName)
        {
            String str = gpValue.GetAsText();
            int startIndex = str.IndexOf(defaultBandName);

            if (startIndex > 0)
            {
                gpValue.SetAsText(str.Substring(0, startIndex - 1));
            }
        }

        public IRasterBand RasterBand
        {
            get { return GpParameter.RasterBand; }
        }

        public IRasterDataset RasterDataset
        {
            get { return GpParameter.RasterDataset; }
        }

        public IRasterLayer RasterLayer
        {
            get { return GpParameter.RasterLayer; }
        }

        #region Implementation of IXtTOCDisplayable

        /// <summary>
        /// A group item can be shown when any item under it, at any depth, can be selected; leaf
        /// items fall through to CanBeSelected.
        /// </summary>
        public bool CanBeDisplayed(IXtTocItem item)
        {
            if (item == null)
                return false;
            if (item.HasSubItems)
            {
                return item.SubItems.Any(CanBeDisplayed);
            }
            else
            {
                return CanBeSelected(item);
            }
        }

        /// <summary>
        /// Only a valid raster layer whose underlying ArcObjects layer has a raster can be picked.
        /// </summary>
        public bool CanBeSelected(IXtTocItem item)
        {
            try
            {
                IXtLayer layer;

                if ((layer = item as IXtLayer) == null)
                    return false;
                if (!layer.Valid)
                    return false;
                if (layer.LayerType != XtLayerType.RasterLayer)
                    return false;

                var rasterLayer = layer.OriginalObject as IRasterLayer;
                if (rasterLayer == null)
                    return false;
                if (rasterLayer.Raster == null)
                    return false;

                // Any exception raised while reading the layer, such as from its Raster property,
                // is swallowed and the item is treated as not selectable.
                return true;
            }
            catch
            {
            }

            return false;
        }

        public IXtLayer Layer
        {
            get
            {
                // A new wrapper is built on each read from the parameter's current layer; the
                // cached _layer field is not used here.
                var rasterLayer = RasterLayer;
                return rasterLayer != null
                    ? new XtRasterLayer(new LayerBridge(rasterLayer))
                    : null;
            }
            set
            {
                // The type test also rejects null, so a null or invalid layer clears the parameter
                // to an empty value.
                if (value is IXtLayer && value.Valid)
                {
                    var gpValue = GpUtilities.MakeGPValueFromObject(value.OriginalObject);
                    // The internal layer for this value text is removed before the value is
                    // corrected and stored.
                    GpUtilities.RemoveInternalLayer(gpValue.GetAsText());
                    CorrectMapLayerGpValue(gpValue, value.OriginalObject as ILayer);
                    GpParameter.GpValue = gpValue;
                }
                else
                {
                    GpParameter.GpValue = GpUtilities.CreateParameterValue(string.Empty, GpParameter.DataType, GpParameter.Direction);
                }

                GpParameter.Altered = true;
                OnPropertyChanged(ParameterPropertyNames.LayerName.Layer);
                OnPropertyChanged(ParameterPropertyNames.Parameter.ValueAsText);
                OnPropertyChanged(ParameterPropertyNames.Parameter.DisplayValue);
            }
        }

        #endregion
    }
}
