/*
 * Wraps a geoprocessing parameter that takes feature layers or raster datasets, and presents it as
 * a layer, table-of-contents, attribute-table and data-source parameter. The mapLayer field caches
 * an IXtLayer built from GpParameter.Layer. The Layer getter fills it lazily, Reset clears it, and
 * the Layer and DataSourcePath setters replace it after writing a new GP value. Both setters set
 * Altered and raise change notifications. Input parameters describe their data source from the
 * actual dataset, and output parameters describe it from the parameter schema.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using IxdaVan;

namespace SoldeVik.IxdaVan.Core                                                                                 
{
  public sealed class XtFeatureLayerAndRasterDatasetParameter : XtBaseParameter<SoldeVikGPFeatureClassAndRasterDatasetParameter>,
                                                                IXtAttributeTableParameter, IXtTOCDisplayable,
                                                                IXtDataSourceParameter, IXtLayerParameter, IXtParameter
  {
    /// <summary>
    /// Cached wrapper of the parameter's layer; null means it has not been built yet or there is no
    /// layer.
    /// </summary>
    private IXtLayer mapLayer;
    private bool useSelectedObjects;
    
    public XtFeatureLayerAndRasterDatasetParameter(string toolName, string paramName, XtParameterType paramType = XtParameterType.Required,
                                                   XtParameterDirection paramDirection = XtParameterDirection.Input)
      : base(toolName, paramName, paramType, paramDirection)
    {
      UseSelectedObjects = true;
    }

    public IRasterDataset RasterDataset { get { return GpParameter.Dataset as IRasterDataset; } }
    public IRasterLayer RasterLayer { get { return GpParameter.Layer as IRasterLayer; } }

    public override void Reset()
    {
      base.Reset();

      // Clearing the cache makes the next Layer read rebuild it from the current GP value.
      mapLayer = null;
    }

    #region IXtTOCDisplayable implementation
    public bool CanBeDisplayed(IXtTocItem item) 
    {
      if (item != null)
      {
        // A group is displayable if any sub-item is, checked recursively; a leaf is displayable
        // only if it can be selected.
        return item.HasSubItems ? item.SubItems.Any(CanBeDisplayed) : CanBeSelected(item);
      }

      return false;
    }

    public bool CanBeSelected(IXtTocItem item)
    {
      var layer = item as IXtLayer;
      
      // Non-layer items and layers based on raster catalogs are never selectable.
      if (layer == null || layer.IsBasedOnRasterCatalog)
      {
        return false;
      }

      // Feature layers must be valid with a feature class, raster layers need a raster, and
      // annotation layers need an underlying IAnnotationLayer; an exception while reading these
      // gives false.
      try
      {
        if (item is XtFeatureLayer)
        {
          var featureLayer = (item as XtFeatureLayer);

          return featureLayer != null && featureLayer.Valid && (featureLayer.OriginalObject as IFeatureLayer) != null && ((IFeatureLayer)featureLayer.OriginalObject).FeatureClass != null;
        }
        if (item is XtRasterLayer)
        {
          var rasterLayer = (item as XtRasterLayer);

          return rasterLayer != null && (rasterLayer.OriginalObject as IRasterLayer) != null && ((IRasterLayer)rasterLayer.OriginalObject).Raster != null;
        }
        if (item is XtAnnotationLayer)
        {
          var annotationLayer = (item as XtAnnotationLayer);

          return annotationLayer != null && (annotationLayer.OriginalObject as IAnnotationLayer) != null;
        }
      }
      catch { } // any errors silently absorbed - item not selectable
     
      return false;
    }
    #endregion

    #region IXtAttributeTableParameter implementation
    public IXtFields Fields
    {
      get
      {
        IXtFields result = null;

        IFields gpInputFields = GpParameter.DataFields;
        // With no GP data fields, or zero of them, the property returns null without looking at
        // the layer.
        if (gpInputFields != null && gpInputFields.FieldCount > 0)
        {
          try
          {
            var mapLayer = GpParameter.Layer;
            // Selection-set support is inferred from TableFieldInfo being present.
            var supportsSelectionSet = GpParameter.TableFieldInfo != null;

            var layerFields = mapLayer as ILayerFields;
            ITableFields tableFields = null;

            // Layer fields are preferred over table fields, and each is used only when it has at
            // least one field.
            if (layerFields != null && layerFields.FieldCount > 0)
            {
              result = XtAoFactory.Instance.GetFields(layerFields, supportsSelectionSet);
            }
            else if ((tableFields = mapLayer as ITableFields) != null && tableFields.FieldCount > 0)
            {
              result = XtAoFactory.Instance.GetFields(tableFields, supportsSelectionSet);
            }
          }
          catch (System.Runtime.InteropServices.COMException e)
          {
            // Only this one COM error code is absorbed and leads to the fallback below; any other
            // COM error is rethrown.
            if (e.ErrorCode != -2147467259)
            {
              throw;
            }
          }

          if (result == null)
          {
            // Falls back to the raw GP data fields, so the result is non-null whenever GP fields
            // exist.
            result = XtAoFactory.Instance.ConstructXtFields(gpInputFields);
          }
          
          return result;
        }

        return null;
      }
    }

    public IXtLayer Layer
    {
      get
      {
        if (mapLayer == null)
        {
          var layer = GpParameter.Layer;
          // With no GP layer the cache stays null and is tried again on the next read.
          if (layer != null)
          {
            mapLayer = XtAoFactory.Instance.ConstructLayer(layer);
          }
        }

        return mapLayer;
      }
      set
      {
        // The given layer is cached as passed, even when it is invalid.
        mapLayer = value;

        IGPValue gpValue;
        if (value != null && value.Valid)
        {
          // The GP value is built from the layer's object. Its text is passed to
          // RemoveInternalLayer, and the value is then corrected against the map layer.
          gpValue = XtGpUtilities.GpUtilities.MakeGPValueFromObject(value.OriginalObject);
          XtGpUtilities.GpUtilities.RemoveInternalLayer(gpValue.GetAsText());
          XtGpUtilities.CorrectMapLayerGpValue(gpValue, value.OriginalObject as ILayer);
        }
        else
        {
          // A null or invalid layer clears the parameter to an empty value of its own data type
          // and direction.
          gpValue = XtGpUtilities.GpUtilities.CreateParameterValue(string.Empty, GpParameter.DataType, GpParameter.Direction);
        }

        GpParameter.GpValue = gpValue;
        GpParameter.Altered = true;
        OnPropertyChanged(ParameterPropertyNames.LayerName.Layer);
        OnPropertyChanged(ParameterPropertyNames.Parameter.ValueAsText);
        OnPropertyChanged(ParameterPropertyNames.Parameter.DisplayValue);
      }
    }
    
    public object AoRef
    {
      get 
      {
        // Output parameters give null without reading Layer, so no wrapper is built for them.
        var tempLayer = Direction == XtParameterDirection.Input ? Layer : null;
        return tempLayer != null ? tempLayer.OriginalObject : null;
      }
    }
    #endregion

    #region IXtDataSourceParameter implementation
    public string DataSourcePath
    {
      get { return ValueAsText; }
      set
      {
        IGPValue gpValue = null;

        if (!string.IsNullOrWhiteSpace(value))
        {
          ILayer foundLayer;
          // A map layer matching the path is tried first; if none is found, the value is created
          // from the path text.
          gpValue = (IGPValue)SoldeVik.IxdaVan.Core.Utilities.XtGpUtilities.GpUtilities.FindMapLayer2(value, out foundLayer);

          if (gpValue == null)
          {
            gpValue = SoldeVik.IxdaVan.Core.Utilities.XtGpUtilities.GpUtilities.CreateParameterValue(value, GpParameter.DataType, GpParameter.Direction);
          }
        }

        // Null or whitespace paths end here and clear the parameter.
        if (gpValue == null)
        {
          gpValue = SoldeVik.IxdaVan.Core.Utilities.XtGpUtilities.GpUtilities.CreateParameterValue(string.Empty, GpParameter.DataType, GpParameter.Direction);
        }
        GpParameter.GpValue = gpValue;
        GpParameter.Altered = true;

        var tempLayer = GpParameter.Layer;
        // The cache is rebuilt at once from the new GP layer, so Layer matches the path just set.
        mapLayer = tempLayer != null ? XtAoFactory.Instance.ConstructLayer(tempLayer) : null;

        OnPropertyChanged(ParameterPropertyNames.LayerName.Layer);
        OnPropertyChanged(ParameterPropertyNames.Parameter.ValueAsText);
        OnPropertyChanged(ParameterPropertyNames.Parameter.DisplayValue);
        OnPropertyChanged(ParameterPropertyNames.DataSource.DataSourcePath);
      }
    }
    #endregion

    #region IXtLayerParameter implementation
    public bool HasSelectedObjects
    {
      get
      {
        var mapLayer = Layer;
        // True only for a valid layer that has a selection.
        return mapLayer != null && mapLayer.Valid && mapLayer.HasSelection;
      }
    }

    public bool UseSelectedObjects
    {
      get { return useSelectedObjects; }
      set { useSelectedObjects = value; }
    }

    public int SelectedObjectsCount
    {
      get
      {
        XtFeatureLayer featureLayer;
        // Only feature layers report a selected count; every other layer type gives 0.
        return (featureLayer = Layer as XtFeatureLayer) != null
                 ? featureLayer.SelectedFeatureCount
                 : 0;
      }
    }

    public int TotalObjectsCount
    {
      get
      {
        XtFeatureLayer featureLayer;
        if ((featureLayer = Layer as XtFeatureLayer) != null)
        {
          return featureLayer.FeatureCount;
        }

        XtAnnotationLayer annotationLayer;
        if ((annotationLayer = Layer as XtAnnotationLayer) != null)
        {
          // Annotation layers are counted as table rows with no query filter; other layer types
          // give 0.
          return annotationLayer.AsTable.RowCount(null);
        }

        return 0;
      }
    }
    #endregion

    #region IXtDataSourceParameter implementation
    public IDictionary<string, string> DatasetInfo
    {
      get
      {
        var result = new Dictionary<string, string>();

        // With no layer the result is an empty dictionary rather than null.
        var mapLayer = Layer;
        if (mapLayer != null)
        {
          foreach (var tuple in new DatasetInfoHelper(mapLayer.OriginalObject).Info)
          {
            result.Add(tuple.Item1, tuple.Item2);
          }
        }

        return result;
      }
    }

    public string DatasetName
    {
      get
      {
        IDataset ds;
        // Gives an empty string when the dataset is null or not an IDataset.
        return (ds = GpParameter.Dataset as IDataset) != null ? ds.Name : string.Empty;
      }
    }

    #endregion

    #region IFilterProvider Members
    public System.Collections.IEnumerable Filters
    {
      get
      {
        // The filters depend on whether the parameter is an input or an output.
        return ParameterFilterExtensions.GetGxObjectFilters((IXtParameter)this, Direction);
      }
    }
    #endregion

    #region IXtDataSourceSettingProvider implementation
    public XtDataSourceDescriptor DataSourceType
    {
      get 
      {
        var gpParameter = GpParameter;
        if (gpParameter == null)
        {
          // Null means there is no GP parameter to describe.
          return null; 
        }

        var result = new XtDataSourceDescriptor();
        
        switch (Direction)
        {
          case XtParameterDirection.Input:
            var dataset = GpParameter.Dataset;
            
            // For input, the type comes from the bound dataset, and feature classes also record
            // feature type and shape type as integer subtypes.
            result.Type = DatasetInfoHelper.GetDatasetType(dataset);
            
            var fc = dataset as IFeatureClass;
            if (fc != null)
            {
              result.Subtypes.Add(DataSourceSubtype.FeatureType, (int)fc.FeatureType);
              result.Subtypes.Add(DataSourceSubtype.GeometryType, (int)fc.ShapeType);
            }
            break;
            
          default:
            // Other directions use the declared schema. A feature schema maps to FeatureClass with
            // subtypes, a raster schema maps to RasterDataset, and any other schema leaves the
            // descriptor's default type.
            var schema = ((IGPParameter3)GpParameter.GpParameter).Schema;
            
            var fcSchema = schema as IGPFeatureSchema;
            if (fcSchema != null)
            {
              result.Type = XtDatasetType.FeatureClass;
              result.Subtypes.Add(DataSourceSubtype.FeatureType, (int)fcSchema.FeatureType);
              result.Subtypes.Add(DataSourceSubtype.GeometryType, (int)fcSchema.GeometryType);
            }
            else if (schema is IGPRasterSchema)
            {
              result.Type = XtDatasetType.RasterDataset;
            }
            
            break;
        }

        return result;
      }
    }

    public bool IsDataSourceAppropriate(XtDataSourceDescriptor dataSourceDescriptor)
    {
      var gpParam = GpParameter;
      if (gpParam == null)
      {
        return false;
      }

      // when used as output parameter, all descriptors are OK
      // when used as input parameter, only descriptors with specific type are OK
      if (Direction != XtParameterDirection.Output && dataSourceDescriptor.Type != XtDatasetType.Any)
      {
        // A flag test: the type passes if it shares any bit with FeatureClass, RasterDataset or
        // RasterBand. A type combining FeatureClass with another flag still passes, and its
        // subtypes are then checked against the parameter's domain.
        if (new[] { XtDatasetType.FeatureClass, XtDatasetType.RasterDataset, XtDatasetType.RasterBand }.Any(ds => (ds &  dataSourceDescriptor.Type) != 0))
        {
          return XtGpUtilities.IsDataSourceInDomain(GpParameter.GpParameter, dataSourceDescriptor.Subtypes);
        }

        return false;
      }

      // Output parameters and descriptors of type Any are always accepted.
      return true;
    }

    #region CanUseSelectedObjects(...)

    public bool CanUseSelectedObjects(XtGpEnvManager gpEnvManager)
    {
      // Selected objects can be used unless the OutputCoordinateSystem environment is marked as
      // skipped for this parameter's name.
      return !XtGpUtilities.GetEnvironmentSkipStatus(gpEnvManager, "OutputCoordinateSystem", Name);
    }
    #endregion

    public bool DataSourceExists
    {
      // Checks whether the data named by the current GP value exists.
      get { return XtGpUtilities.GpUtilities.Exists(GpParameter.GpValue); }
    }
    #endregion
  }
}
