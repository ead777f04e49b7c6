using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using SoldeVik.Utils;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;

namespace SoldeVik.IxdaVan.Core
{
    /// <summary>
    /// Base class for XtGpTool data sources.
    /// </summary>
    public abstract class XtDataSourceBase
    {
        /// <summary>
        /// Data source path.
        /// </summary>
        protected IGPValue _gpValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="XtDataSourceBase"/> class.
        /// </summary>
        /// <param name="gpValue">The gp value.</param>
        protected XtDataSourceBase(IGPValue gpValue)
        {
            // May be null; every member below checks for a null value before using it.
            _gpValue = gpValue;
        }

        /// <summary>
        /// Full data source path to pass to a GP tool.
        /// </summary>
        /// <value>The gp value.</value>
        public string DataSourceFullPath
        {
            get
            {
                // Any failure while resolving the path is swallowed, and callers get null the same
                // way as when no value was supplied.
                try
                {
                    if (_gpValue != null)
                        return XtGpUtilities.GetDataSourceFullPath(_gpValue);
                }
                catch { }
                return null;
            }
        }

        /// <summary>Gets the data source descriptor.</summary>
        /// <value>The data source descriptor.</value>
        public abstract XtDataSourceDescriptor DataSourceDescriptor { get; }

        /// <summary>
        /// Gets the data source that wraps the layer held by the GP value.
        /// </summary>
        /// <returns></returns>
        public static IXtSingleDataSource GetLayerSource(IGPValue gpValue)
        {
            // Returns null only for a missing or empty value. For any other value the result is
            // never null, even when no layer could be extracted.
            if (gpValue == null || gpValue.IsEmpty()) return null;

            // The checks run in order: feature layer, TIN layer, raster extraction, then composite
            // layer. The first match decides the wrapper type, so putting a broader check earlier
            // would change which wrapper a value gets.
            IFeatureLayer layer = GpUtils.ExtractFeatureLayer(gpValue);

            if (layer != null)
                return new XtFeatureLayerSource(gpValue, XtAoFactory.Instance.ConstructLayer(layer));

            ITinLayer tinLayer = XtGpUtilities.ExtractTinLayer(gpValue);
            if (tinLayer != null)
                return new XtTinLayerSource(gpValue, XtAoFactory.Instance.ConstructLayer(tinLayer));

            ILayer rasterLayer = GpUtils.ExtractRasterLayer(gpValue);
            var raster = rasterLayer as IRasterLayer;
            if (raster != null)
                return new XtRasterLayerSource(gpValue, XtAoFactory.Instance.ConstructLayer(raster));

            // The raster extraction can return a layer that is not an IRasterLayer. Such a layer
            // is wrapped as a feature layer source rather than dropped.
            if (rasterLayer != null)
                return new XtFeatureLayerSource(gpValue, XtAoFactory.Instance.ConstructLayer(rasterLayer));

            // The rasterLayer variable is reused here for the composite layer result, which is
            // cast to ILayer.
            rasterLayer = GpUtils.ExtractCompositeLayer(gpValue) as ILayer;
            if (rasterLayer != null)
                return new XtFeatureLayerSource(gpValue, XtAoFactory.Instance.ConstructLayer(rasterLayer));

            // When nothing matches, this fallback still returns a feature layer source, but with
            // no layer inside it.
            return new XtFeatureLayerSource(gpValue, null);
        }
    }

    /// <summary>
    /// Standalone table GP value.
    /// </summary>
    public sealed class XtStandaloneTableSource : XtDataSourceBase, IXtSingleDataSource
    {
        private readonly IXtStandaloneTable _standaloneTable;

        /// <summary>
        /// Initializes a new instance of the <see cref="XtStandaloneTableSource"/> class.
        /// </summary>
        /// <param name="gpValue">The gp value.</param>
        /// <param name="table">The standalone table.</param>
        public XtStandaloneTableSource(IGPValue gpValue, IXtStandaloneTable table)
            : base(gpValue)
        {
            _standaloneTable = table;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="XtStandaloneTableSource"/> class.
        /// </summary>
        /// <param name="gpValue">The gp value.</param>
        public XtStandaloneTableSource(IGPValue gpValue)
            : base(gpValue)
        {
            // With a missing or empty value, or when no table can be extracted, the wrapped table
            // stays null. Every member then reports no data: zero counts, false or a null
            // descriptor.
            if (_gpValue == null || _gpValue.IsEmpty()) return;
            IStandaloneTable table = GpUtils.ExtractStandaloneTable(_gpValue);
            if (table != null)
                _standaloneTable = XtAoFactory.Instance.ConstructStandaloneTable(table);
        }

        #region IXtDataSource Members

        /// <summary>
        /// Gets the data source descriptor.
        /// </summary>
        /// <value>The data source descriptor.</value>
        public override XtDataSourceDescriptor DataSourceDescriptor
        {
            get
            {
                if (_gpValue == null) return null;
                // The descriptor reports Table only when the wrapped table is an IStandaloneTable
                // that passes the validity check; otherwise it is null.
                var table = (_standaloneTable != null ? _standaloneTable.OriginalObject : null) as IStandaloneTable;
                return table != null && SoldeVik.Utils.AL.TableChecker.IsTableValid(table, true)
                           ? new XtDataSourceDescriptor { Type = XtDatasetType.Table }
                           : null;
            }
        }

        /// <summary>
        /// Gets the data source path.
        /// </summary>
        /// <value>The data source path.</value>
        public string DataSourcePath
        {
            // Unlike the TIN source, this never returns null; a null text result becomes an empty
            // string.
            get { return _gpValue == null ? string.Empty : _gpValue.GetAsText() ?? string.Empty; }
            // The setter ignores its value; the path always comes from the GP value.
            set { }
        }

        /// <summary>
        /// Gets a value indicating whether the data source has selected objects.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance has selected objects; otherwise, <c>false</c>.
        /// </value>
        public bool HasSelectedObjects
        {
            get { return _standaloneTable != null && _standaloneTable.Valid && _standaloneTable.HasSelection; }
        }

        /// <summary>Gets the selected objects count.</summary>
        /// <value>The selected objects count.</value>
        public int SelectedObjectsCount
        {
            get
            {
                // Counts are read only when the wrapper is the concrete StandaloneTable type; any
                // other IXtStandaloneTable implementation reports 0.
                var table = _standaloneTable as global::IxdaVan.StandaloneTable;
                return table == null ? 0 : table.SelectedRowCount;
            }
        }

        /// <summary>Gets the total objects count.</summary>
        /// <value>The total objects count.</value>
        public int TotalObjectsCount
        {
            get
            {
                var table = _standaloneTable as global::IxdaVan.StandaloneTable;
                return table == null ? 0 : table.RowCount;
            }
        }

        /// <summary>
        /// Gets the dataset info.
        /// </summary>
        /// <value>The dataset info.</value>
        public IDictionary<string, string> DatasetInfo
        {
            get
            {
                if (_gpValue == null || _gpValue.IsEmpty()) return null;
                var dataset = _standaloneTable == null ? null : _standaloneTable.OriginalObject as IDataset;
                if (dataset == null) return null;
                IEnumerable<Tuple<string, string>> info = new DatasetInfoHelper(dataset).Info;

                // Duplicate info keys from the helper would make ToDictionary throw.
                return info.ToDictionary(t => t.Item1, t => t.Item2);
            }
        }

        /// <summary>
        /// Gets the name of the dataset passed to the tool as a data source.
        /// </summary>
        /// <value>The name of the dataset.</value>
        public string DatasetName
        {
            // Always throws, so callers must not read DatasetName from this source.
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Gets the element that represents a source of data (usually ESRI.ArcGIS.DataElement).
        /// </summary>
        /// <value>The data element.</value>
        public object DataElement
        {
            // Returns the wrapper, not the underlying ArcObjects table; that table is available
            // through OriginalObject.
            get { return _standaloneTable; }
        }

        #endregion
    }

    /// <summary>
    /// TIN layer GP Value
    /// </summary>
    public sealed class XtTinLayerSource : XtDataSourceBase, IXtSingleDataSource
    {
        private readonly IXtLayer _layer;

        /// <summary>
        /// Initializes a new instance of the <see cref="XtTinLayerSource"/> class.
        /// </summary>
        /// <param name="gpValue">The gp value.</param>
        /// <param name="layer">The layer.</param>
        public XtTinLayerSource(IGPValue gpValue, IXtLayer layer)
            : base(gpValue)
        {
            _layer = layer;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="XtTinLayerSource"/> class.
        /// </summary>
        /// <param name="gpValue">The gp value.</param>
        public XtTinLayerSource(IGPValue gpValue)
            : base(gpValue)
        {
            // The layer stays null for a missing or empty value or when no TIN layer is present,
            // and every getter then returns null or zero.
            if (_gpValue == null || _gpValue.IsEmpty()) return;
            var tinLayer = XtGpUtilities.ExtractTinLayer(_gpValue);
            if (tinLayer == null) return;
            _layer = XtAoFactory.Instance.ConstructLayer(tinLayer);
        }

        /// <summary>
        /// Gets the data source descriptor.
        /// </summary>
        /// <value>The data source descriptor.</value>
        public override XtDataSourceDescriptor DataSourceDescriptor
        {
            get
            {
                if (_gpValue == null) return null;
                if (_layer == null) return null;
                var tinLayer = _layer.OriginalObject as ITinLayer;
                if (tinLayer == null) return null;
                if (!SoldeVik.Utils.AL.LayerChecker.IsLayerValid(tinLayer, true)) return null;
                // The type is derived from the TIN's dataset. A valid layer whose dataset is null
                // gets no descriptor.
                return tinLayer.Dataset == null ? null : new XtDataSourceDescriptor { Type = DatasetInfoHelper.GetDatasetType(tinLayer.Dataset) };
            }
        }

        /// <summary>
        /// Gets the data source path.
        /// </summary>
        /// <value>The data source path.</value>
        public string DataSourcePath
        {
            // May return null if GetAsText does; the table source converts that case to an empty
            // string.
            get { return _gpValue == null ? string.Empty : _gpValue.GetAsText(); }
            set { }
        }

        /// <summary>
        /// Gets a value indicating whether the data source has selected objects.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance has selected objects; otherwise, <c>false</c>.
        /// </value>
        public bool HasSelectedObjects { get { return false; } }

        /// <summary>Gets the selected objects count.</summary>
        /// <value>The selected objects count.</value>
        public int SelectedObjectsCount { get { return 0; } }

        /// <summary>Gets the total objects count.</summary>
        /// <value>The total objects count.</value>
        public int TotalObjectsCount { get { return 0; } }

        /// <summary>
        /// Gets the dataset info.
        /// </summary>
        /// <value>The dataset info.</value>
        public IDictionary<string, string> DatasetInfo
        {
            get
            {
                if (_gpValue == null) return null;
                if (_layer == null) return null;
                var tinLayer = _layer.OriginalObject as ITinLayer;
                // This applies the same validity and null-dataset checks as DataSourceDescriptor,
                // so info and descriptor are available or missing together.
                if (tinLayer == null || !SoldeVik.Utils.AL.LayerChecker.IsLayerValid(tinLayer, true) || tinLayer.Dataset == null) return null;
                IEnumerable<Tuple<string, string>> info = new DatasetInfoHelper(tinLayer.Dataset).Info;

                return info.ToDictionary(t => t.Item1, t => t.Item2);
            }
        }

        /// <summary>
        /// Gets the name of the dataset passed to the tool as a data source.
        /// </summary>
        /// <value>The name of the dataset.</value>
        public string DatasetName
        {
            // Always throws, so callers must not read DatasetName from this source.
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Gets the element that represents a source of data (usually ESRI.ArcGIS.DataElement).
        /// </summary>
        /// <value>The data element.</value>
        public object DataElement
        {
            get { return _layer; }
        }
    }
}
