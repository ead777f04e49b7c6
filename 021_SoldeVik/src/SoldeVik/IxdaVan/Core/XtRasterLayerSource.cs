/*
 * Raster counterpart of the feature layer source: it wraps a geoprocessing value that names a
 * raster layer. The descriptor, dataset info and name are not read from the layer; each access
 * extracts the raster dataset from the value again. The layer only has to be present, and for the
 * descriptor also valid. Rasters expose no selection or counts, so those members return constant
 * false and 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Carto;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Utilities;

namespace SoldeVik.IxdaVan.Core {
    public sealed class XtRasterLayerSource : XtDataSourceBase, IXtSingleDataSource {

        private readonly IXtLayer _layer;

        public XtRasterLayerSource(IGPValue gpValue, IXtLayer layer) : base(gpValue) {
            _layer = layer;
        }

        public XtRasterLayerSource(IGPValue gpValue) : base(gpValue) {
            if (_gpValue != null && !_gpValue.IsEmpty()) {
                // The `as` cast leaves _layer null when the extracted object is not an
                // IRasterLayer.
                var layer = GpUtils.ExtractRasterLayer(_gpValue) as IRasterLayer;
                if (layer != null)
                    _layer = XtAoFactory.Instance.ConstructLayer(layer);
            }
        }

        public override XtDataSourceDescriptor DataSourceDescriptor {
            get {
                if (_gpValue == null)
                    return null;
                if (_layer == null)
                    return null;
                var layer = _layer.OriginalObject as IRasterLayer;
                if (layer == null || !LayerChecker.IsLayerValid(layer, true))
                    return null;
                // The dataset is extracted again from gpValue on every call and is not cached.
                var dataset = GpUtils.ExtractRasterDataset(_gpValue);
                if (dataset == null)
                    return null;
                // Only the dataset type is filled in here; no subtypes are added, unlike the
                // feature source.
                return new XtDataSourceDescriptor {
                    Type = DatasetInfoHelper.GetDatasetType(dataset)
                };
            }
        }

        public string DataSourcePath {
            get {
                return _gpValue != null ? _gpValue.GetAsText() : String.Empty;
            }
            set {
            }
        }

        /// <summary>
        /// Raster sources never report a selection.
        /// </summary>
        public bool HasSelectedObjects {
            get {
                return false;
            }
        }

        public int SelectedObjectsCount {
            get {
                return 0;
            }
        }

        public int TotalObjectsCount {
            get {
                return 0;
            }
        }

        public IDictionary<string, string> DatasetInfo {
            get {
                if (_gpValue == null || _gpValue.IsEmpty())
                    return null;
                if (_layer == null)
                    return null;
                var dataset = GpUtils.ExtractRasterDataset(_gpValue);
                if (dataset == null)
                    return null;
                // The hard cast expects the extracted dataset to implement IDataset.
                return new DatasetInfoHelper((IDataset)dataset).Info.ToDictionary(t => t.Item1, t => t.Item2);
            }
        }

        public string DatasetName {
            get {
                // Returns an empty string rather than null when input is missing, unlike
                // DatasetInfo.
                if (_gpValue == null || _gpValue.IsEmpty() || _layer == null)
                    return String.Empty;
                var dataset = GpUtils.ExtractRasterDataset(_gpValue);
                return dataset != null ? dataset.CompleteName : String.Empty;
            }
        }

        public object DataElement {
            get {
                return _layer;
            }
        }
    }
}
