/*
 * Wraps a geoprocessing multi-value layer parameter so callers can add, insert, replace and remove
 * layers or data-source paths in its IGPMultiValue, while a parallel _layers list holds the ILayer
 * resolved for each added entry. Additions go through CreateGpValueFromLayerPath, which prefers a
 * matching map layer and otherwise builds a value of the member data type, and then through
 * AddValue, which writes the value, marks the parameter altered and unvalidated, and raises change
 * notifications. The Layers property reads and writes GpParameter directly rather than _layers.
 * The class also answers table-of-contents questions about which items and data sources suit the
 * parameter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;

namespace SoldeVik.IxdaVan.Core
{
    public sealed class XtMultiLayerParameter :
        XtBaseParameter<SoldeVikGPMultiLayerParameter>,
        IXtMultipleDataSourceParameter,
        IXtTOCDisplayable,
        IXtLayersParameter,
        IXtParameter
    {
        /// <summary>
        /// Holds the ILayer resolved for each value added through AddLayer, AddDataSource or
        /// ReplaceDataSource; the duplicate checks search it, RemoveLayer removes from it by the
        /// index it uses on the multi-value, and Clear and ValueClear empty it.
        /// </summary>
        private IList<ILayer> _layers;
        private bool _useSelectedObjects;

        public XtMultiLayerParameter(string toolName, string paramName,
            XtParameterType paramType = XtParameterType.Required,
            XtParameterDirection paramDirection = XtParameterDirection.Input)
            : base(toolName, paramName, paramType, paramDirection)
        {
            _layers = new List<ILayer>();
        }

        public IGPParameterEdit3 GpParameterEdit => GpParameter.GpParameter as IGPParameterEdit3;

        public IEnumerable<IXtLayer> Layers
        {
            get
            {
                // Rebuilt on every read: null entries are skipped, each remaining layer is wrapped
                // through a bridge, and a null layer list yields an empty sequence.
                var gpLayers = GpParameter.Layers;
                return gpLayers?.Where(layer => layer != null)
                    .Select(layer => XtBaseLayer.CreateXtLayer(XtAoFactory.Instance.CreateLayerBridge(layer)))
                    ?? Enumerable.Empty<IXtLayer>();
            }
            set
            {
                // The whole assignment is ignored if the sequence is null or holds any null or
                // invalid layer, so no partial update happens.
                if (value is null || value.Any(l => l is null || !l.Valid))
                {
                    return;
                }

                // A fresh multi-value with a layer member type replaces the current value entirely
                // instead of appending to it.
                var multiValue = new GPMultiValueClass {MemberDataType = new GPLayerTypeClass()};
                foreach (var item in value)
                {
                    var gpValue = XtGpUtilities.GpUtilities.MakeGPValueFromObject(item.OriginalObject);
                    multiValue.AddValue(gpValue);
                    XtGpUtilities.GpUtilities.RemoveInternalLayer(gpValue.GetAsText());
                }

                GpParameter.GpValue = multiValue;
                OnPropertyChanged(ParameterPropertyNames.Lyrs.Layers);
                OnPropertyChanged(ParameterPropertyNames.Parameter.ValueAsText);
                OnPropertyChanged(ParameterPropertyNames.Parameter.DisplayValue);
            }
        }

        public void AddLayerToDomain(ILayer layer, string name)
        {
            GpParameter.AddLayer(layer, name);
        }

        public bool SelectLayer(IXtLayer layer)
        {
            return GpParameter.SelectLayer((ILayer) layer.OriginalObject);
        }

        public bool SelectLayer(string name)
        {
            return GpParameter.SelectLayer(name);
        }

        public bool AddLayer(IXtLayer xtLayer, int index = -1)
        {
            // Rejects the call when the current value is not a multi-value, or when the layer's
            // underlying object is already in _layers, compared by reference.
            if (!(GpParameter.GpParameter.Value is IGPMultiValue multiValue) || _layers.Any(layer => layer == xtLayer?.OriginalObject))
            {
                return false;
            }

            // The value is looked up by the layer's Name, so an existing map layer with that name
            // is used before a new value is created.
            var gpValue = CreateGpValueFromLayerPath(xtLayer.Name, out var layer2);
            if (gpValue is null)
            {
                return false;
            }

            AddValue(gpValue, index);
            _layers.Add(layer2);
            return true;
        }

        public void RemoveLayer(int i)
        {
            if (!(GpParameter.GpParameter.Value is IGPMultiValue multiValue))
            {
                return;
            }

            // The value's text identifies the internal layer to remove, and this must happen
            // before the value itself leaves the multi-value.
            var value = multiValue.get_Value(i);
            if (!(value is null))
            {
                XtGpUtilities.GpUtilities.RemoveInternalLayer(value.GetAsText());
            }

            multiValue.Remove(i);
            _layers.RemoveAt(i);
            OnPropertyChanged(ParameterPropertyNames.Parameter.ValueAsText);
            OnPropertyChanged(ParameterPropertyNames.Parameter.DisplayValue);
            OnPropertyChanged(ParameterPropertyNames.Lyrs.Layers);
            // Resetting this flag forces the parameter to be validated again after the removal.
            GpParameter.HasBeenValidated = false;
        }

        /// <summary>
        /// Casts the value to IGPMultiValue and reports true when it holds at least one entry.
        /// </summary>
        public bool HasSelected => ((IGPMultiValue) GpParameter.GpValue).Count > 0;

        #region Implementation of IXtMultipleDataSourceParameter

        /// <summary>
        /// Reports zero when there is no underlying parameter.
        /// </summary>
        public int DataSourcesCount => GpParameter?.LayersCount ?? 0;

        public IXtSingleDataSource this[int i] =>
            GpParameter is null ? null : XtDataSourceBase.GetLayerSource(GpParameter.GetValue(i));

        public bool AddDataSource(string path, int index = -1)
        {
            // Duplicate check compares full data-source paths case-insensitively; layers that are
            // not IDataLayer are passed as null.
            if (_layers.Any(layer => string.Equals(XtGpUtilities.GetDataSourceFullPath(layer as IDataLayer), path,
                StringComparison.OrdinalIgnoreCase)))
            {
                return false;
            }

            var gpValue = CreateGpValueFromLayerPath(path, out var layer2);
            if (gpValue is null)
            {
                return false;
            }

            AddValue(gpValue);
            _layers.Add(layer2);
            return true;
        }

        public bool ReplaceDataSource(string path, int index = -1)
        {
            // The new value is built before anything is removed, so a failed build leaves the
            // existing entries untouched.
            var gpValue = CreateGpValueFromLayerPath(path, out var layer);
            if (gpValue is null)
            {
                return false;
            }

            // A non-negative index swaps the entry in place: the old one is removed, then the new
            // one is inserted at the same position; a negative index simply appends.
            if (index >= 0)
            {
                RemoveLayer(index);
            }

            if (!AddValue(gpValue, index))
            {
                return true;
            }

            // Keeps _layers at the same position as the value inserted into the multi-value.
            if (index >= 0)
            {
                _layers.Insert(index, layer);
            }
            else
            {
                _layers.Add(layer);
            }

            return true;
        }

        #endregion

        #region Implementation of IXtLayersParameter

        public bool SupportLayers => true;

        public bool SupportGroupLayers => true;

        #endregion

        /// <summary>
        /// True when any index from 0 to DataSourcesCount-1 reports selected objects; with three
        /// sources, it stops at the first that does.
        /// </summary>
        public bool HasSelectedObjects => Enumerable.Range(0, DataSourcesCount).Any(HasSelectedObjectsByListIndex);

        public bool UseSelectedObjects
        {
            get => _useSelectedObjects;
            set => _useSelectedObjects = value;
        }

        /// <summary>
        /// Selection is usable unless the environment manager marks the "UseSelected" setting as
        /// skipped for this parameter's name.
        /// </summary>
        public bool CanUseSelectedObjects(XtGpEnvManager gpEnvManager)
            => !XtGpUtilities.GetEnvironmentSkipStatus(gpEnvManager, "UseSelected", Name);

        #region Implementation of IXtParameter

        public IEnumerable Filters => global::IxdaVan.ParameterFilterExtensions.GetGxObjectFilters(this, Direction);

        #endregion

        #region Implementation of IXtTOCDisplayable

        public bool IsDataSourceAppropriate(XtDataSourceDescriptor dataSourceDescriptor)
        {
            if (GpParameter is null)
            {
                return false;
            }

            // Output parameters accept any data source, and a descriptor of type Any is accepted
            // as well.
            if (Direction == XtParameterDirection.Output
                || dataSourceDescriptor.Type == XtDatasetType.Any)
            {
                return true;
            }

            // Type is a flag set: the FeatureClass bit must be present and the subtypes must fall
            // within the parameter's domain.
            return (dataSourceDescriptor.Type & XtDatasetType.FeatureClass) != 0
                   && XtGpUtilities.IsDataSourceInDomain(GpParameter.GpParameter, dataSourceDescriptor.Subtypes);
        }

        /// <summary>
        /// Equality is decided by comparing the DataElement references of the two sources.
        /// </summary>
        public bool IsDataSourcesEquals(IXtSingleDataSource dataSource1, IXtSingleDataSource dataSource2) =>
            dataSource2.DataElement == dataSource1.DataElement;

        #endregion

        private bool AddValue(IGPValue gpValue, int index = -1)
        {
            if (gpValue is null || !(GpParameter.GpParameter.Value is IGPMultiValue gpMultivalue))
            {
                return false;
            }

            // A negative index appends; otherwise the value is inserted at that position, shifting
            // later entries.
            if (index < 0)
            {
                gpMultivalue.AddValue(gpValue);
            }
            else
            {
                gpMultivalue.Insert(index, gpValue);
            }

            GpParameter.Altered = true;

            GpParameter.HasBeenValidated = false;
            OnPropertyChanged(ParameterPropertyNames.Lyrs.Layers);
            OnPropertyChanged(ParameterPropertyNames.Parameter.ValueAsText);
            OnPropertyChanged(ParameterPropertyNames.Parameter.DisplayValue);

            return true;
        }

        public void Clear()
        {
            GpParameter.Clear();
            _layers.Clear();
        }

        public void ValueClear()
        {
            GpParameter.ValueClear();
            _layers.Clear();
        }

        public IGPValue GetValue(int index)
        {
            return GpParameter.GetValue(index);
        }

        private IGPValue CreateGpValueFromLayerPath(string path, out ILayer layer)
        {
            layer = null;
            IGPValue gpValue = null;
            try
            {
                // The cast throws if the parameter's data type is not a multi-value type; the
                // catch below then returns null.
                var pDataType = ((IGPMultiValueType) GpParameter.DataType).MemberDataType;
                if (!string.IsNullOrWhiteSpace(path))
                {
                    // A map layer matching the path is tried first, and only that lookup sets the
                    // layer out value.
                    gpValue = (IGPValue) XtGpUtilities.GpUtilities.FindMapLayer2(path, out layer);
                    if (gpValue is null)
                    {
                        gpValue = XtGpUtilities.GpUtilities.CreateParameterValue(path, pDataType, GpParameter.Direction);
                    }
                }

                // An empty or whitespace path, or a failed creation, falls back to an empty value
                // of the member type.
                if (gpValue is null)
                {
                    gpValue = XtGpUtilities.GpUtilities.CreateParameterValue(string.Empty, pDataType, GpParameter.Direction);
                }
            }
            catch
            {
                // ignored
            }

            // If the try throws, gpValue keeps whatever it held at that point, or null if nothing
            // was assigned.
            return gpValue;
        }

        public bool CanBeDisplayed(IXtTocItem item)
        {
            // A group item is displayable when any of its descendants is, checked recursively; a
            // leaf must be selectable.
            if (item != null && item.HasSubItems)
            {
                return item.SubItems.Any(CanBeDisplayed);
            }

            return CanBeSelected(item);
        }

        public bool CanBeSelected(IXtTocItem item)
        {
            try
            {
                // Only valid IXtLayer items qualify, and an exception while reading Valid counts
                // as not selectable.
                return item is IXtLayer xtLayer && xtLayer.Valid;
            }
            catch
            {
                return false;
            }
        }

        private bool HasSelectedObjectsByListIndex(int i)
        {
            return this[i].HasSelectedObjects;
        }
    }
}
