/*
 * Wraps a geoprocessing value that refers to a feature layer and presents it as a single data
 * source. The layer is either handed in directly or extracted from the value and wrapped by the
 * factory. Callers can read a descriptor carrying the feature and shape types, the path text,
 * selection and row counts, and a dataset info dictionary. Each member checks again for a missing
 * value or layer and returns null, false, zero or an empty string instead of throwing, except
 * DatasetName, which always throws NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Carto;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Utilities;

namespace SoldeVik.IxdaVan.Core {
    public sealed class XtFeatureLayerSource : XtDataSourceBase, IXtSingleDataSource {

        private readonly IXtLayer _layer;

        /// <summary>
        /// The supplied layer is stored as given, with no check that it matches gpValue.
        /// </summary>
        public XtFeatureLayerSource(IGPValue gpValue, IXtLayer layer) : base(gpValue) {
            _layer = layer;
        }

        /// <summary>
        /// The layer is extracted only when the value is non-null and non-empty; otherwise _layer
        /// stays null and every member takes its fallback path.
        /// </summary>
        public XtFeatureLayerSource(IGPValue gpValue) : base(gpValue) {
            if (_gpValue != null && !_gpValue.IsEmpty()) {
                var layer = GpUtils.ExtractFeatureLayer(_gpValue);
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
                // The underlying ArcObjects layer must be an IFeatureLayer that LayerChecker
                // accepts; anything else yields no descriptor.
                var layer = _layer?.OriginalObject as IFeatureLayer;
                if (layer == null || !LayerChecker.IsLayerValid(layer, true))
                    return null;
                var featureClass = layer.FeatureClass;
                if (featureClass == null)
                    return null;
                // Both subtypes are stored as the integer values of their enums.
                return new XtDataSourceDescriptor {
                    Type = XtDatasetType.FeatureClass,
                    Subtypes = {
                        { DataSourceSubtype.FeatureType, (int)featureClass.FeatureType },
                        { DataSourceSubtype.GeometryType, (int)featureClass.ShapeType }
                    }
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

        public bool HasSelectedObjects {
            get {
                // Reports false when the layer is missing or no longer valid, without reading
                // HasSelection.
                return _layer != null && _layer.Valid ? _layer.HasSelection : false;
            }
        }

        /// <summary>
        /// Only feature and annotation wrappers are counted; any other layer kind gives 0.
        /// </summary>
        public int SelectedObjectsCount {
            get {
                if (_layer == null)
                    return 0;
                if (_layer is XtFeatureLayer)
                    return ((XtFeatureLayer)_layer).SelectedFeatureCount;
                if (_layer is XtAnnotationLayer)
                    return ((XtAnnotationLayer)_layer).SelectedFeatureCount;
                return 0;
            }
        }

        public int TotalObjectsCount {
            get {
                if (_layer == null)
                    return 0;
                if (_layer is XtFeatureLayer)
                    return ((XtFeatureLayer)_layer).FeatureCount;
                // Annotation layers have no FeatureCount here, so their total comes from the
                // table's RowCount with a null filter.
                if (_layer is XtAnnotationLayer)
                    return _layer.AsTable.RowCount(null);
                return 0;
            }
        }

        public IDictionary<string, string> DatasetInfo {
            get {
                if (_gpValue == null || _gpValue.IsEmpty())
                    return null;
                if (_layer == null)
                    return null;
                // IDataset is tried first, then IGroupLayer, so group layers still produce info.
                var dataset = (object)(_layer?.OriginalObject as IDataset) ?? _layer?.OriginalObject as IGroupLayer;
                if (dataset == null)
                    return null;
                // ToDictionary throws ArgumentException if Info holds two pairs with the same key.
                return new DatasetInfoHelper(dataset).Info.ToDictionary(t => t.Item1, t => t.Item2);
            }
        }

        public string DatasetName {
            get {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// This is the wrapper rather than the raw ArcObjects layer, and it may be null.
        /// </summary>
        public object DataElement {
            get {
                return _layer;
            }
        }
    }
}
