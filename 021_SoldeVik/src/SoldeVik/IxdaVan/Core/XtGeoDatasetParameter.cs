/*
 * Wraps a geoprocessing geo dataset parameter so the UI can read and set its value either as a
 * path or as a layer, and can query its extent, selection, counts, dataset info and data source
 * type. The layer wrapper is cached in _layer: the Layer getter builds it lazily from
 * GpParameter.Layer through NativeGetLayer, the DataSourcePath setter rebuilds it after storing a
 * new GP value, and the Layer setter replaces it directly. Both setters mark the GP parameter as
 * altered and raise property change notifications. The count, selection and info members read
 * through Layer, so they follow whichever setter ran last, while DataSourceType reads the native
 * layer straight from GpParameter.
 */
namespace SoldeVik.IxdaVan.Core
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using ESRI.ArcGIS.Carto;
    using ESRI.ArcGIS.Geodatabase;
    using ESRI.ArcGIS.Geometry;
    using Enums;
    using Utilities;
    using static SoldeVik.IxdaVan.Core.Utilities.XtGpUtilities;
    using SoldeVik.Utils.AL;
    using Geoprocessing;

    /// <summary>
    /// Geoprocessing tool geo dataset parameter
    /// </summary>
    public sealed partial class XtGeoDatasetParameter
        : XtBaseParameter<SoldeVikGPGeoDatasetParameter>
        , IXtTOCDisplayable
        , IXtDataSourceParameter
        , IXtLayerParameter
    {
        /// <summary>
        /// Cached layer wrapper; null means it is not built yet or the parameter has no layer, and
        /// the Layer getter retries construction on each access while it stays null.
        /// </summary>
        private IXtLayer _layer;
        private bool _useSelectedObjects;

        #region Constructors

        public XtGeoDatasetParameter(string toolName, string paramName, XtParameterType paramType = XtParameterType.Required, XtParameterDirection paramDirection = XtParameterDirection.Input)
            : base(toolName, paramName, paramType, paramDirection)
        {
            // New parameters default to using selected objects.
            UseSelectedObjects = true;
        }

        #endregion // Constructors

        #region Properties
        public XtEnvelope Extent
        {
            get
            {
                var nativeEnvelope = GpParameter.Extent;

                // A missing native extent gives null rather than an empty envelope.
                return nativeEnvelope != null ? XtAoFactory.Instance.ConstructXtExtent(nativeEnvelope) : null;
            }
        }

        /// <summary>
        /// <see cref="IXtDataSourceParameter.DataSourcePath"/>
        /// </summary>
        public string DataSourcePath
        {
            get
            {
                return ValueAsText;
            }
            set
            {
                IGPValue gpValue = null;

                if (!string.IsNullOrWhiteSpace(value))
                {
                    ILayer realLayer;
                    // The text is first resolved as a map layer; only when that yields nothing is
                    // it parsed as a value of the parameter's own data type and direction.
                    gpValue = (IGPValue)GpUtilities.FindMapLayer2(value, out realLayer);
                    if (gpValue == null)
                    {
                        gpValue = GpUtilities.CreateParameterValue(value, GpParameter.DataType, GpParameter.Direction);
                    }
                }

                // Reached for null or whitespace text, and also when neither lookup produced a
                // value, so an empty value of the same type is stored instead of null.
                if (gpValue == null)
                {
                    gpValue = GpUtilities.CreateParameterValue(string.Empty, GpParameter.DataType, GpParameter.Direction);
                }

                GpParameter.GpValue = gpValue;
                GpParameter.Altered = true;
                // The cache is rebuilt from the new GP value; without this, Layer would keep
                // returning the wrapper for the previous value.
                _layer = NativeGetLayer();
                OnPropertyChanged(ParameterPropertyNames.LayerName.Layer);
                OnPropertyChanged(ParameterPropertyNames.Parameter.ValueAsText);
                OnPropertyChanged(ParameterPropertyNames.Parameter.DisplayValue);
                OnPropertyChanged(ParameterPropertyNames.DataSource.DataSourcePath);
            }
        }

        /// <summary>
        /// <see cref="IXtDataSourceParameter.HasSelectedObjects"/>
        /// </summary>
        /// <summary>
        /// Gets a reference to the underlying COM object.
        /// </summary>
        public object AoRef
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the name of the dataset referenced by this parameter.
        /// </summary>
        public string DatasetName
        {
            // Takes the last path segment, so "folder\roads.shp" gives "roads.shp"; an empty or
            // null path gives null.
            get { return string.IsNullOrEmpty(DataSourcePath) ? null : System.IO.Path.GetFileName(DataSourcePath); }
        }

        public bool HasSelectedObjects
        {
            get
            {
                var layer = Layer;

                // Validity is checked before HasSelection, so an invalid layer counts as having no
                // selection.
                return layer != null && layer.Valid && layer.HasSelection;
            }
        }

        public bool UseSelectedObjects
        {
            get { return _useSelectedObjects; }
            set { _useSelectedObjects = value; }
        }

        /// <summary>
        /// <see cref="IXtDataSourceParameter.SelectedObjectsCount"/>
        /// </summary>
        public int SelectedObjectsCount
        {
            get
            {
                var layer = Layer;

                // XtFeatureLayer is tested before XtGeoLayer; a null layer or any other layer type
                // gives 0.
                if (layer is XtFeatureLayer)
                {
                    return ((XtFeatureLayer)layer).SelectedFeatureCount;
                }

                if (layer is XtGeoLayer)
                {
                    return ((XtGeoLayer)layer).SelectedFeatureCount;
                }

                return 0;
            }
        }

        /// <summary>
        /// <see cref="IXtDataSourceParameter.TotalObjectsCount"/>
        /// </summary>
        public int TotalObjectsCount
        {
            get
            {
                // Same type dispatch as SelectedObjectsCount, returning the total feature count,
                // or 0 for no layer or another layer type.
                var layer = Layer;

                if (layer is XtFeatureLayer)
                {
                    return ((XtFeatureLayer)layer).FeatureCount;
                }

                if (layer is XtGeoLayer)
                {
                    return ((XtGeoLayer)layer).FeatureCount;
                }

                return 0;
            }
        }

        /// <summary>
        /// <see cref="IXtDataSourceParameter.DatasetInfo"/>
        /// </summary>
        public IDictionary<string, string> DatasetInfo
        {
            get
            {
                var layer = Layer;

                // With no layer an empty dictionary is returned; ToDictionary throws if the
                // helper's info repeats a key.
                return
                    layer == null
                    ? new Dictionary<string, string>()
                    : new DatasetInfoHelper(layer.OriginalObject)
                        .Info
                        .ToDictionary(
                            i => i.Item1,
                            i => i.Item2);
            }
        }

        /// <summary>
        /// <see cref="IXtDataSourceParameter.Filters"/>
        /// </summary>
        public IEnumerable Filters
        {
            get { return global::IxdaVan.ParameterFilterExtensions.GetGxObjectFilters(this, Direction); }
        }

        /// <summary>
        /// <see cref="IXtDataSourceParameter.DataSourceType"/>
        /// </summary>
        public XtDataSourceDescriptor DataSourceType
        {
            get
            {
                // Reads the native layer directly rather than the cached wrapper, so it reflects
                // the current GP value even when _layer is stale.
                var layer = GpParameter.Layer;

                var dataSourceType = new XtDataSourceDescriptor { Type = DatasetInfoHelper.GetDatasetType(layer) };

                var featureLayer = layer as IFeatureLayer;
                // Subtypes are only added for a valid feature layer with a feature class;
                // otherwise the descriptor carries just its Type.
                if (featureLayer == null || !LayerChecker.IsLayerValid(featureLayer, true))
                {
                    return dataSourceType;
                }

                var featureClass = featureLayer.FeatureClass;
                if (featureClass == null)
                {
                    return dataSourceType;
                }

                // Feature type and shape type are stored as the integer values of their enums.
                dataSourceType
                    .Subtypes
                    .Add(
                        DataSourceSubtype.FeatureType,
                        (int)featureClass.FeatureType);
                dataSourceType
                    .Subtypes
                    .Add(
                        DataSourceSubtype.GeometryType,
                        (int)featureClass.ShapeType);

                return dataSourceType;
            }
        }

        /// <summary>
        /// <see cref="IXtDataSourceParameter.IsDataSourceAppropriate"/>
        /// </summary>
        public bool IsDataSourceAppropriate(XtDataSourceDescriptor dataSourceDescriptor)
        {
            // The loop body runs at most once; break is taken only when GpParameter is null, which
            // gives false. Output parameters accept any descriptor, while inputs need the Geo bit
            // in Type, so a Type of Geo combined with another flag still masks to nonzero and
            // returns true.
            while (true)
            {
                var gpGeoDSparam = GpParameter;
                if (gpGeoDSparam == null)
                {
                    break;
                }

                if (Direction == XtParameterDirection.Output)
                {
                    return true;
                }

                return (dataSourceDescriptor.Type & XtDatasetType.Geo) != 0;
            } // while(true)

            return false;
        }

        /// <summary>
        /// <see cref="IXtDataSourceParameter.CanUseSelectedObjects"/>
        /// </summary>
        public bool CanUseSelectedObjects(XtGpEnvManager gpEnvManager)
        {
            // Selected objects can be used unless the environment manager reports a skip status
            // for this parameter name under the looked-up message key.
            return !XtGpUtilities.GetEnvironmentSkipStatus(
                        gpEnvManager,
                        global::IxdaVan.StringLookup.GetMessage("", 59564),
                        Name);
        }

        /// <summary>
        /// <see cref="IXtDataSourceParameter.DataSourceExists"/>
        /// </summary>
        public bool DataSourceExists
        {
            get
            {
                // Checks existence of whatever GP value is currently stored, not of the cached
                // layer.
                return GpUtilities.Exists(GpParameter.GpValue);
            }
        }

        /// <summary>
        /// <see cref="IXtTOCDisplayable.CanBeDisplayed"/>
        /// </summary>
        public bool CanBeDisplayed(IXtTocItem item)
        {
            var layer = item as IXtLayer;

            // Acts as an if: each path inside returns, so the body runs at most once and non-layer
            // items fall through to false.
            while (layer != null)
            {
                if (!layer.Valid)
                {
                    return false;
                }

                // Basemap layers are never offered.
                if (layer.OriginalObject is IBasemapLayer)
                {
                    return false;
                }

                // A layer with listed sub layers is shown when at least one sub item passes this
                // same check recursively; a layer flagged as having sub layers but listing none is
                // shown as is.
                if (layer.HasSubLayers)
                {
                    if (layer.SubLayers.Any())
                    {
                        return item.SubItems.Any(CanBeDisplayed);
                    }

                    return true;
                }

                // Leaf layers are shown exactly when they can be selected.
                return CanBeSelected(item);
            }

            return false;
        }

        /// <summary>
        /// <see cref="IXtTOCDisplayable.CanBeSelected"/>
        /// </summary>
        public bool CanBeSelected(IXtTocItem item)
        {
            var layer = item as IXtLayer;

            while (layer != null)
            {
                if (!layer.Valid)
                {
                    return false;
                }

                var nativeObject = layer.OriginalObject;

                // Both basemap layers and their sub layers are excluded from selection.
                if (nativeObject is IBasemapLayer || nativeObject is IBasemapSubLayer)
                {
                    return false;
                }

                // Only annotation, feature, raster and geo layer wrappers qualify.
                if (!(item is XtAnnotationLayer || item is XtFeatureLayer || item is XtRasterLayer || item is XtGeoLayer))
                {
                    return false;
                }

                var extent = layer.Extent;

                // A layer qualifies only if it has a non-empty extent.
                return (extent != null && !extent.IsEmpty);
            }

            return false;
        }
        #endregion // Properties

        /// <summary>
        /// <see cref="IXtLayerParameter.Layer"/>
        /// </summary>
        public IXtLayer Layer
        {
            get
            {
                // When NativeGetLayer returns null, _layer stays null and construction is tried
                // again on the next access.
                return _layer ?? (_layer = NativeGetLayer());
            }
            set
            {
                // The cache is assigned before validation, so an invalid layer is still held in
                // _layer while the GP value is emptied.
                _layer = value;

                if (value != null && value.Valid)
                {
                    // The GP value is built from the native object; the internal layer registered
                    // under its text is removed and the value is corrected against the map layer
                    // before assignment.
                    var oldGpValue = GpUtilities.MakeGPValueFromObject(value.OriginalObject);
                    XtGpUtilities.GpUtilities.RemoveInternalLayer(oldGpValue.GetAsText());
                    XtGpUtilities.CorrectMapLayerGpValue(oldGpValue, value.OriginalObject as ILayer);
                    GpParameter.GpValue = oldGpValue;
                }
                else
                {
                    // A null or invalid layer stores an empty value of the parameter's data type
                    // and direction.
                    GpParameter.GpValue = GpUtilities.CreateParameterValue(string.Empty, GpParameter.DataType, GpParameter.Direction);
                }

                // Unlike the DataSourcePath setter, no DataSourcePath notification is raised here.
                GpParameter.Altered = true;
                OnPropertyChanged(ParameterPropertyNames.LayerName.Layer);
                OnPropertyChanged(ParameterPropertyNames.Parameter.ValueAsText);
                OnPropertyChanged(ParameterPropertyNames.Parameter.DisplayValue);
            }
        }

        private IXtLayer NativeGetLayer()
        {
            var layer = GpParameter.Layer;

            // Wraps the native layer through the factory; a null native layer passes through as
            // null.
            return layer == null ? null : XtAoFactory.Instance.ConstructLayer(layer);
        }

    } // class XtGeoDatasetParameter
} // namespace SoldeVik.IxdaVan.Core
