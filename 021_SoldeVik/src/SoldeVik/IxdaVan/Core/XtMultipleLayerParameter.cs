/*
 * Exposes a geoprocessing multi-value layer parameter whose value is an IGPMultiValue, letting
 * callers add, insert, remove or replace entries from layers or path strings. Paths go through
 * CreateGPValue, which prefers a matching map layer, and inserts go through
 * AddToGpMultivalueParam. Most changes clear HasBeenValidated and raise change notifications for
 * Layers, ValueAsText and DisplayValue. The TOC methods decide which layers a picker may show or
 * select.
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
using static SoldeVik.IxdaVan.Core.Utilities.XtGpUtilities;
using IxdaVan;

namespace SoldeVik.IxdaVan.Core
{
	public sealed class XtMultipleLayerParameter : XtBaseParameter<SoldeVikGPMultipleLayerParameter>, IXtMultipleDataSourceParameter, IXtTOCDisplayable, IXtLayersParameter, IXtParameter
	{
		/// <summary>
		/// Only read and written through UseSelectedObjects; nothing else here consults it.
		/// </summary>
		private bool useSelectedObjects = true;

		public XtMultipleLayerParameter(string toolName, string paramName, XtParameterType paramType = XtParameterType.Required, XtParameterDirection paramDirection = XtParameterDirection.Input)
			: base(toolName, paramName, paramType, paramDirection)
		{ }

		/// <summary>
		/// The layer type is always accepted. Only exact FeatureClass or RasterDataset values add a
		/// type, so a combined flag value matches neither branch. The whole DataType is replaced.
		/// </summary>
		public void SupportDatasets(params XtDatasetType[] types)
		{
			var sourceTypes = new GPCompositeDataTypeClass();

			sourceTypes.AddDataType(new GPLayerTypeClass());

			foreach (var type in types)
			{
				if (type == XtDatasetType.FeatureClass)
				{
					sourceTypes.AddDataType(new DEFeatureClassTypeClass());
				}
				else if (type == XtDatasetType.RasterDataset)
				{
					sourceTypes.AddDataType(new DERasterDatasetTypeClass());
				}
			}

			GpParameter.DataType = new GPMultiValueTypeClass() { MemberDataType = sourceTypes };
		}

		/// <summary>
		/// The as-cast yields null when the inner parameter lacks IGPParameterEdit3.
		/// </summary>
		public IGPParameterEdit3 GpParameterEdit => GpParameter.GpParameter as IGPParameterEdit3;

		public IEnumerable<IXtLayer> Layers
		{
			set
			{
				// If the sequence is null or holds any null or invalid layer, the whole assignment
				// is ignored and the old value stays.
				if (value != null && !value.Any(l => (l == null) || !l.Valid))
				{
					// Assumes DataType is already a multi-value type, such as the one
					// SupportDatasets sets.
					var gpMultiValue = new GPMultiValueClass { MemberDataType = ((IGPMultiValueType)GpParameter.DataType).MemberDataType };

					foreach (var layer in value)
					{
						var parameterValue = GpUtilities.MakeGPValueFromObject(layer.OriginalObject);
						gpMultiValue.AddValue(parameterValue);
						GpUtilities.RemoveInternalLayer(parameterValue.GetAsText());
					}

					GpParameter.GpValue = gpMultiValue;

					OnPropertyChanged(ParameterPropertyNames.Lyrs.Layers);
					OnPropertyChanged(ParameterPropertyNames.Parameter.ValueAsText);
					OnPropertyChanged(ParameterPropertyNames.Parameter.DisplayValue);
				}
			}
			get
			{
				var values = GpParameter.Layers;

				// The query is deferred, so each enumeration builds fresh IXtLayer wrappers from
				// the current GP layers.
				return values == null ? Enumerable.Empty<IXtLayer>() : values.Where(layer => layer != null).Select(layer => XtBaseLayer.CreateXtLayer(XtAoFactory.Instance.CreateLayerBridge(layer)));
			}
		}

		public void AddLayers(params IFeatureClass[] featureClasses)
		{
			GpParameter.AddLayers(featureClasses);
		}

		public void AddLayers(IEnumerable<IFeatureLayer> featureLayers)
		{
			GpParameter.AddLayers(featureLayers);
		}

		public bool AddLayer(IXtLayer layer, int index = -1)
		{
			var gpParameterValue = GpParameter.GpParameter.Value as IGPMultiValue;

			if (gpParameterValue == null)
			{
				return false;
			}
			// For output parameters, a layer whose path equals an existing source's path, ignoring
			// case, is refused. A null layer compares a null path, which matches a source whose
			// full path is null.
			if (Direction == XtParameterDirection.Output && Enumerable.Range(0, DataSourcesCount).Select(i => this[i]).Any(s => string.Equals(((XtDataSourceBase)s)?.DataSourceFullPath, layer?.DataSourcePath, StringComparison.OrdinalIgnoreCase)))
			{
				return false;
			}

			IGPValue parameterValue;

			// A null or invalid layer still adds an empty-string placeholder of the parameter's
			// data type and returns true.
			if (layer == null || !layer.Valid)
			{
				parameterValue = GpUtilities.CreateParameterValue(string.Empty, GpParameter.DataType, GpParameter.Direction);
			}
			else
			{
				parameterValue = GpUtilities.MakeGPValueFromObject(layer.OriginalObject);

				GpUtilities.RemoveInternalLayer(parameterValue.GetAsText());
			}

			AddToGpMultivalueParam(parameterValue, index);

			return true;
		}

		public void RemoveLayer(int i)
		{
			var gpParameterValue = GpParameter.GpParameter.Value as IGPMultiValue;

			if (gpParameterValue != null)
			{
				// The entry is read before Remove so its text can still be handed to
				// RemoveInternalLayer. Unlike inserts, removal does not set Altered.
				var toRemove = gpParameterValue.get_Value(i);

				if (toRemove != null)
				{
					GpUtilities.RemoveInternalLayer(toRemove.GetAsText());
				}

				gpParameterValue.Remove(i);

				GpParameter.HasBeenValidated = false;

				OnPropertyChanged(ParameterPropertyNames.Lyrs.Layers);

				OnPropertyChanged(ParameterPropertyNames.Parameter.ValueAsText);

				OnPropertyChanged(ParameterPropertyNames.Parameter.DisplayValue);
			}
		}

		public int DataSourcesCount => GpParameter == null ? 0 : GpParameter.LayersCount;

		/// <summary>
		/// Each call builds a new data source object from the GP value at that index.
		/// </summary>
		public IXtSingleDataSource this[int i] => GpParameter == null ? null : XtDataSourceBase.GetLayerSource(GpParameter.GetValue(i));

		public bool AddDataSource(string path, int index = -1)
		{
			var newParameterValue = CreateGPValue(path);

			// Duplicates are refused ignoring case; for example, "C:\Data\roads.shp" is rejected
			// when "c:\data\ROADS.shp" is present. A null value arises only when CreateGPValue
			// caught an exception.
			if (newParameterValue == null || Enumerable.Range(0, DataSourcesCount).Select(i => this[i]).Any(s => string.Equals(path, ((XtDataSourceBase)s).DataSourceFullPath, StringComparison.OrdinalIgnoreCase)))
			{
				return false;
			}

			AddToGpMultivalueParam(newParameterValue, index);

			return true;
		}

		public bool ReplaceDataSource(string path, int index = -1)
		{
			var newParameterValue = CreateGPValue(path);

			if (newParameterValue == null)
			{
				return false;
			}

			// With a non-negative index, the old entry is removed and the new one inserted at the
			// same position. With -1, nothing is removed and the value is appended, and no
			// duplicate check is made.
			if (index >= 0)
			{
				RemoveLayer(index);
			}

			AddToGpMultivalueParam(newParameterValue, index);

			return true;
		}

		public bool SupportLayers => true;

		public bool SupportGroupLayers => false;

		public bool HasSelectedObjects => Enumerable.Range(0, DataSourcesCount).Any(HasSelectedEachSource);

		public bool UseSelectedObjects
		{
			get => useSelectedObjects;
			set => useSelectedObjects = value;
		}

		/// <summary>
		/// Selection may be used unless the "ProcessSelectedfeatures" environment is marked as
		/// skipped for this parameter name.
		/// </summary>
		public bool CanUseSelectedObjects(XtGpEnvManager gpEnvManager)
			=> !XtGpUtilities.GetEnvironmentSkipStatus(gpEnvManager, "ProcessSelectedfeatures", Name);

		public IEnumerable Filters => ParameterFilterExtensions.GetGxObjectFilters((IXtParameter)this, Direction);

		public bool IsDataSourceAppropriate(XtDataSourceDescriptor dataSourceDescriptor)
		{
			if (GpParameter == null)
			{
				return false;
			}

			// Outputs and the Any type are accepted outright. A feature-class flag defers to the
			// parameter's subtype domain, and every other type, such as raster alone, is refused.
			if (Direction == XtParameterDirection.Output || dataSourceDescriptor.Type == XtDatasetType.Any)
			{
				return true;
			}

			if ((dataSourceDescriptor.Type & XtDatasetType.FeatureClass) != 0)
			{
				return XtGpUtilities.IsDataSourceInDomain(GpParameter.GpParameter, dataSourceDescriptor.Subtypes);
			}

			return false;
		}

		public bool IsDataSourcesEquals(IXtSingleDataSource dataSource1, IXtSingleDataSource dataSource2)
		{
			return string.Equals(((XtDataSourceBase)dataSource1)?.DataSourceFullPath, ((XtDataSourceBase)dataSource2)?.DataSourceFullPath, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// A negative index appends and any other index inserts there. If the current value is not
		/// a multi-value, nothing changes and no notification is raised.
		/// </summary>
		private void AddToGpMultivalueParam(IGPValue parameterValue, int index = -1)
		{
			var gpParameterValue = GpParameter.GpParameter.Value as IGPMultiValue;

			if (gpParameterValue != null)
			{
				if (index < 0)
				{
					gpParameterValue.AddValue(parameterValue);
				}
				else
				{
					gpParameterValue.Insert(index, parameterValue);
				}

				GpParameter.Altered = true;

				GpParameter.HasBeenValidated = false;

				OnPropertyChanged(ParameterPropertyNames.Lyrs.Layers);

				OnPropertyChanged(ParameterPropertyNames.Parameter.ValueAsText);

				OnPropertyChanged(ParameterPropertyNames.Parameter.DisplayValue);
			}
		}

		/// <summary>
		/// Tries an existing map layer for the path first, then a value built from the path. A
		/// blank path or a null result falls back to an empty-string value. Any exception leaves
		/// null, which callers treat as failure.
		/// </summary>
		private IGPValue CreateGPValue(string path)
		{
			IGPValue newParameterValue = null;

			try
			{
				var dataType = ((IGPMultiValueType)GpParameter.DataType).MemberDataType;

				if (!string.IsNullOrWhiteSpace(path))
				{
					newParameterValue = (IGPValue)GpUtilities.FindMapLayer2(path, out ILayer _) ?? GpUtilities.CreateParameterValue(path, dataType, GpParameter.Direction);
				}

				if (newParameterValue == null)
				{
					newParameterValue = GpUtilities.CreateParameterValue(string.Empty, dataType, GpParameter.Direction);
				}
			}
			catch
			{ }

			return newParameterValue;
		}

		/// <summary>
		/// Items with sub-items are shown when any descendant, checked recursively, is displayable;
		/// leaf items fall through to CanBeSelected.
		/// </summary>
		public bool CanBeDisplayed(IXtTocItem item)
		{
			if (item != null && item.HasSubItems)
			{
				return item.SubItems.Any(CanBeDisplayed);
			}

			return CanBeSelected(item);
		}

		/// <summary>
		/// Accepts only feature layers with a feature class, raster layers with a raster, and
		/// annotation layers. Layers built on raster catalogs are refused. Exceptions while probing
		/// the underlying object count as false.
		/// </summary>
		public bool CanBeSelected(IXtTocItem item)
		{
			if (item == null || !item.Valid)
			{
				return false;
			}

			if (item is IXtLayer xtLayer)
			{
				if (xtLayer.IsBasedOnRasterCatalog)
				{
					return false;
				}
			}

			try
			{
				if (item is XtFeatureLayer featureLayer)
				{
					return featureLayer.OriginalObject is IFeatureLayer layer && layer.FeatureClass != null;
				}
				if (item is XtRasterLayer rasterLayer)
				{
					return rasterLayer.OriginalObject is IRasterLayer layer && layer.Raster != null;
				}
				if (item is XtAnnotationLayer annotationLayer)
				{
					return annotationLayer.OriginalObject is IAnnotationLayer;
				}
			}
			catch
			{ }

			return false;
		}

		/// <summary>
		/// Used by HasSelectedObjects, which is true as soon as any source reports selected
		/// objects.
		/// </summary>
		private bool HasSelectedEachSource(int i) => this[i].HasSelectedObjects;
	}
}
