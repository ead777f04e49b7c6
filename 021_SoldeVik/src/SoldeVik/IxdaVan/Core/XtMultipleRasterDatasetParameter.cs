/*
 * Wraps a multi-value raster geoprocessing parameter whose value is an IGPValueTable with one
 * value per record. AddDataSource and ReplaceDataSource turn a path into an IGPValue through
 * GetInternalValue, and AddLayer builds one from a layer. SetInternalValue then stores it as a
 * one-item record, marks the parameter altered and unvalidated, and raises the same four
 * property-change notifications that RemoveLayer raises. SelectedRasterLayers and Layers expose
 * the stored ArcObjects raster layers as wrappers built by XtAoFactory. The table-of-contents
 * methods decide which items a user may pick: group items are displayable only if some descendant
 * is a valid raster layer with a raster.
 */
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using System.Collections;
using System.Collections.Generic;
using SoldeVik.Utils.Configurator;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Logging;
// ReSharper disable once CheckNamespace

namespace SoldeVik.IxdaVan.Core {
    public class XtMultipleRasterDatasetParameter : XtBaseParameter<SoldeVikGPMultipleRasterDatasetParameter>, IXtMultipleDataSourceParameter, IXtTOCDisplayable, IXtLayersParameter, IXtParameter {
        public static class PropertyNames {
            /// <summary>
            /// The name is taken from the property expression, so the notifications raised under it
            /// follow a rename of SelectedRasterLayers.
            /// </summary>
            public static readonly string SelectedRasterLayers = ReflectionUtils.GetPropertyName<XtMultipleRasterDatasetParameter, ICollection<XtRasterLayer>>((p) => p.SelectedRasterLayers);
        }

        #region public

        public ICollection<IRasterDataset> RasterDatasets => this.GpParameter.RasterDatasets;

        /// <summary>
        /// Multi value raster layers.
        /// </summary>
        public ICollection<IRasterLayer> RasterLayers => this.GpParameter.RasterLayers;

        /// <summary>
        /// Selected multi value raster layers.
        /// </summary>
        public ICollection<XtRasterLayer> SelectedRasterLayers {
            // A new list is built on each read, so changing the returned collection does not
            // change the parameter.
            get {
                var aoRasterLayers = this.RasterLayers;
                var rasterLayers = new List<XtRasterLayer>(aoRasterLayers.Count);

                foreach (var lyr in aoRasterLayers) {
                    IXtLayer currentLayer = null;

                    if (lyr != null) {
                        currentLayer = XtAoFactory.Instance.ConstructLayer(lyr);
                    }

                    // The pattern test also rejects a null currentLayer, so null entries and
                    // layers the factory does not build as XtRasterLayer are skipped, and the
                    // result can be shorter than RasterLayers.
                    if (!(currentLayer is XtRasterLayer xtLyr)) {
                        continue;
                    }

                    rasterLayers.Add(xtLyr);
                }

                return rasterLayers;
            }
            // The whole layer list is replaced. Each wrapper contributes its OriginalObject cast
            // to IRasterLayer, which is null when that object is not a raster layer.
            set {
                var aoLayers = new List<IRasterLayer>();
                foreach (var owLyr in value) {
                    aoLayers.Add(owLyr.OriginalObject as IRasterLayer);
                }

                this.GpParameter.RasterLayers = aoLayers;
                this.OnPropertyChanged(PropertyNames.SelectedRasterLayers);
            }
        }

        /// <summary>
        /// Returns the number of values for a multi-value parameter.
        /// </summary>
        public int DataSourcesCount => this.GpParameter.RastersCount;

        /// <summary>
        /// Get the value specified for a multi-value parameter.
        /// </summary>
        public IXtSingleDataSource this[int i] => new XtRasterLayerSource(this.GpParameter.GetValue(i));


        /// <summary>
        /// Adds a new value to the multi-value list.
        /// </summary>
        /// <param name="index">index at which the new value should be inserted</param>
        public bool AddDataSource(string path, int index = -1) {
            // A null value means GetInternalValue threw, so false is returned and the table is
            // left untouched.
            var newValue = this.GetInternalValue(path);
            if (!(newValue is null)) {
                this.SetInternalValue(newValue, index);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Replaces a value in the multi-value list.
        /// </summary>
        /// <param name="index">index of a record that should be replaced by a new value</param>
        public bool ReplaceDataSource(string path, int index = -1) {
            var newValue = this.GetInternalValue(path);
            if (!(newValue is null)) {
                // With index 2, record 2 is removed and the new value is inserted at 2, keeping
                // its position. With the default -1, nothing is removed and the value is appended,
                // the same as AddDataSource.
                if (index >= 0) {
                    this.RemoveLayer(index); // remove current raster
                }
                this.SetInternalValue(newValue, index); // add new raster
                return true;
            }
            return false;
        }

        #endregion

        #region Implementation of IXtLayersParameter

        public bool SupportLayers => true;
        public bool SupportGroupLayers => false;

        public bool HasSelectedObjects => false;

        public bool UseSelectedObjects { get; set; } = true;

        public bool CanUseSelectedObjects(XtGpEnvManager gpEnvManager) {
            // The skip status is inverted: when the environment says to skip this parameter for
            // raster layers, selected objects cannot be used.
            const string skipTableType = "RASTER-LAYER"; // don't change!
            var paramName = this.Name;
            var result = XtGpUtilities.GetEnvironmentSkipStatus(gpEnvManager, skipTableType, paramName);
            return !result;
        }

        public System.Collections.IEnumerable Filters => global::IxdaVan.ParameterFilterExtensions.GetGxObjectFilters((IXtParameter)this, this.Direction);

        public bool IsDataSourceAppropriate(XtDataSourceDescriptor dataSourceDescriptor) {
            if (this.GpParameter == null) {
                return false;
            }

            // Output parameters accept any descriptor without checking its dataset type.
            if (this.Direction == XtParameterDirection.Output) {
                return true;
            }

            var datasetTypes = new[]
                {XtDatasetType.RasterDataset, XtDatasetType.RasterBand};
            // Type is tested as a set of flags, so a descriptor whose type shares any bit with
            // RasterDataset or RasterBand is accepted.
            return datasetTypes.Any(b => (dataSourceDescriptor.Type & b) != 0);
        }

        public bool IsDataSourcesEquals(IXtSingleDataSource dataSource1, IXtSingleDataSource dataSource2) {
            var fullPath1 = (dataSource1 as XtDataSourceBase)?.DataSourceFullPath;
            var fullPath2 = (dataSource2 as XtDataSourceBase)?.DataSourceFullPath;
            // Sources that are not XtDataSourceBase give a null path. Two such sources compare
            // equal, because string.Equals treats two nulls as equal.
            return string.Equals(fullPath1, fullPath2, System.StringComparison.OrdinalIgnoreCase);
        }

        public bool CanBeDisplayed(IXtTocItem item)
        {
            // The method recurses through sub-items, so a group counts as displayable when at
            // least one leaf beneath it passes CanBeSelected.
            return item is null
                ? false
                : item.HasSubItems
                    ? item.SubItems.Any(CanBeDisplayed)
                    : this.CanBeSelected(item);
        }

        public bool CanBeSelected(IXtTocItem item)
        {
            // The checks run from cheapest to the raster itself. Any exception thrown while
            // reading these layer properties makes the item unselectable.
            try
            {
                if (!(item is IXtLayer layer))
                {
                    return false;
                }

                if (!layer.Valid)
                {
                    return false;
                }

                if (layer.LayerType != XtLayerType.RasterLayer)
                {
                    return false;
                }

                var lyr = layer.OriginalObject as IRasterLayer;

                if (lyr is null)
                {
                    return false;
                }

                var result = !(lyr.Raster is null);

                return result;
            }
            catch { }

            return false;
        }

        public IEnumerable<IXtLayer> Layers {
            get {
                // The query is lazy, so each enumeration reads the current RasterLayers and builds
                // new wrappers. Null entries are dropped first because ConstructLayer is never
                // given null here.
                return this.GpParameter.RasterLayers
                    .Where(lyr => lyr != null)
                    .Select(lyr => XtAoFactory.Instance.ConstructLayer(lyr));
            }
            set {
                // EMPTY
            }
        }

        public bool AddLayer(IXtLayer layer, int index = -1) {
            IGPValue value = null;
            // Without a value table nothing can be stored, so false is returned before any value
            // is built.
            var gpValueTable = this.GpParameter.GpParameter.Value as IGPValueTable;
            if (gpValueTable is null) {
                return false;
            }

            if (!(layer is null)) {
                if (layer.Valid) {
                    // A valid layer is turned into a GP value from its underlying object.
                    // RemoveInternalLayer is then called with that value's text before the value
                    // is stored.
                    value = XtGpUtilities.GpUtilities.MakeGPValueFromObject(layer.OriginalObject);
                    XtGpUtilities.GpUtilities.RemoveInternalLayer(value.GetAsText());
                }
                else {
                    // A null or invalid layer still adds an empty value of the parameter's data
                    // type, so the table gains a record and the method returns true.
                    value = XtGpUtilities.GpUtilities.CreateParameterValue(string.Empty, this.GpParameter.DataType, this.GpParameter.Direction);
                }
            }
            else {
                value = XtGpUtilities.GpUtilities.CreateParameterValue(string.Empty, this.GpParameter.DataType, this.GpParameter.Direction);
            }

            this.SetInternalValue(value, index);
            return true;

        }

        public void RemoveLayer(int i) {
            var value = this.GpParameter.GpParameter.Value as IGPValueTable;
            if (value is null) {
                return;
            }

            // Column 0 is read because SetInternalValue stores each value as the first item of its
            // record.
            var gpValue = value.GetValue(i, 0);
            if (!(gpValue is null)) {
                XtGpUtilities.GpUtilities.RemoveInternalLayer(gpValue.GetAsText());
            }

            value.RemoveRecord(i);

            // The parameter is marked unvalidated after the removal, and the same notifications as
            // SetInternalValue are raised so bound views refresh their layer, text and display
            // values.
            this.GpParameter.HasBeenValidated = false;
            OnPropertyChanged(ParameterPropertyNames.Lyrs.Layers);
            OnPropertyChanged(PropertyNames.SelectedRasterLayers);
            OnPropertyChanged(ParameterPropertyNames.Parameter.ValueAsText);
            OnPropertyChanged(ParameterPropertyNames.Parameter.DisplayValue);
        }

        #endregion

        #region private
        /// <summary>
        /// Each value becomes a record holding exactly one item, which matches the column 0 read in
        /// RemoveLayer.
        /// </summary>
        private void SetInternalValue(IGPValue gpValue, int index = -1) {

            var gpValueTable = this.GpParameter.GpParameter.Value as IGPValueTable;

            if (gpValueTable is null) {
                return;
            }

            // Empty list
            var gpValues = new ESRI.ArcGIS.esriSystem.ArrayClass();

            gpValues.Add(gpValue);

            // A non-negative index inserts the record at that position, and any negative index
            // appends it.
            if (index >= 0)
                gpValueTable.InsertRecord(index, gpValues);
            else
                gpValueTable.AddRecord(gpValues);

            this.GpParameter.Altered = true; // needed for tables that are populated in other ways than manually e.g. Dataset
            this.GpParameter.HasBeenValidated = false;
            OnPropertyChanged(ParameterPropertyNames.Lyrs.Layers);
            OnPropertyChanged(PropertyNames.SelectedRasterLayers);
            OnPropertyChanged(ParameterPropertyNames.Parameter.ValueAsText);
            OnPropertyChanged(ParameterPropertyNames.Parameter.DisplayValue);
        }

        private IGPValue GetInternalValue(string path) {
            IGPValue newValue = null;
            try {
                // For a null or blank path the lookup is skipped and an empty raster-layer value
                // is built instead.
                if (!string.IsNullOrWhiteSpace(path)) {
                    // A path that matches a layer found by FindMapLayer2 reuses that layer's
                    // value. Otherwise a new raster-layer value is created from the path text.
                    newValue = (IGPValue)XtGpUtilities.GpUtilities.FindMapLayer2(path, out ILayer layer);
                    if (newValue is null) {
                        newValue = XtGpUtilities.GpUtilities.CreateParameterValue(path, new GPRasterLayerTypeClass(), this.GpParameter.Direction);
                    }
                }

                if (newValue is null) {
                    newValue = XtGpUtilities.GpUtilities.CreateParameterValue(string.Empty, new GPRasterLayerTypeClass(), this.GpParameter.Direction);
                }
            }
            catch { }

            // The result is null only when one of the calls above threw.
            return newValue;
        }
        #endregion

        public XtMultipleRasterDatasetParameter(string toolName, string paramName,
            XtParameterType paramType = XtParameterType.Required,
            XtParameterDirection paramDirection = XtParameterDirection.Input)
            : base(toolName, paramName, paramType, paramDirection) {
            // The schema is set only for output parameters. Input and derived parameters keep the
            // schema the base constructor leaves.
            if (paramDirection != XtParameterDirection.Output)
                return;

            var parameterEdit3 = (IGPParameterEdit3)this.GpParameter.GpParameter;
            // The output raster schema is created with its CloneDependency flag set to true.
            parameterEdit3.Schema = new GPRasterSchemaClass { CloneDependency = true };
        }

    }
}
