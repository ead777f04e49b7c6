/*
 * Copies a feature layer's renderer, renderer property page class ID and symbol-level setting from
 * one layer to others, and can undo the change. WriteProperties reads these values from a source
 * layer into both the fields and a property set. ReadProperties loads the fields back from such a
 * set. SetStateImpl then applies the fields to a target and first records what the target had,
 * keyed by the target object. RestoreLayerState puts those recorded values back, and
 * ClearStateImpl empties all of it. So capture comes before apply, and apply comes before restore.
 */
using System;
using ESRI.ArcGIS.Geometry;
using System.Linq;
using System.Collections.Generic;
using ESRI.ArcGIS.Carto;

namespace IxdaVan
{
  using ESRI.ArcGIS.esriSystem;
  using ESRI.ArcGIS.Geodatabase;

  using SoldeVik.Utils.AL;

  using BriteTra.Resources;

  class SymbologyCopyHandler : LayerPropertiesTool
  {
    #region Constants

    public const string SymbologyKey = "SYMBOLOGY";

    protected const string GeometryTypeKey = "GEOMETRY_TYPE";
    protected const string RendererPropertyPageUidKey = "RENDERER_PROPERTY_PAGE_UID";
    protected const string RendererKey = "RENDERER";
    protected const string UseSymbolLevelsKey = "USE_SYMBOL_LEVELS";

    #endregion

    #region Fields

    /// <summary>
    /// Holds each target's values from before SetStateImpl, keyed by the layer object itself, so
    /// RestoreLayerState can look them up again for the same layer.
    /// </summary>
    readonly IDictionary<object, UID> savedPageClassIds = new Dictionary<object, UID>();
    readonly IDictionary<object, IFeatureRenderer> savedRenderers = new Dictionary<object, IFeatureRenderer>();
    readonly Dictionary<object, bool> savedSymbolLevels = new Dictionary<object, bool>();

    /// <summary>
    /// Hold the captured symbology that SetStateImpl applies to every target.
    /// </summary>
    UID rendererPageClassId;
    IFeatureRenderer renderer;
    esriGeometryType geometryType;
    bool useSymbolLevels;

    #endregion

    #region Constructions 

    public SymbologyCopyHandler()
      : base(StringLookup.Decrypt("", 58367))
    { }

    #endregion

    #region Overrides 

    public override string Caption
    {
      get { return Resource.CopyLayerProperties_Symbology; }
    }

    /// <summary>
    /// A layer is readable only when the base accepts it and it is a feature layer with a real
    /// geometry type, so a layer that the base accepts but that is not a geo feature layer still
    /// gives false.
    /// </summary>
    public override bool CanRead(object layer)
    {
      var eligible = base.CanRead(layer);
      if (eligible)
      {
        var geoFeatureLayer = layer as IGeoFeatureLayer;
        if (geoFeatureLayer != null)
          return geoFeatureLayer.GetShapeType() != esriGeometryType.esriGeometryNull;
      }
      return false;
    }

    /// <summary>
    /// A target must have the same geometry type as the captured source, so a point renderer is
    /// never offered to a polygon layer. A captured representation renderer also needs the target's
    /// feature class to hold at least one representation.
    /// </summary>
    public override bool IsLayerSupported(object target)
    {
      var tLayer = target as IGeoFeatureLayer;
      if (tLayer == null || !base.IsLayerSupported(target))
        return false;

      if (LayerUtils.GetShapeType(tLayer) != this.geometryType)
        return false;

      if (this.renderer is IRepresentationRenderer)
        return HasRepresentations(tLayer.FeatureClass);

      return true;
    }

    public override bool CanRestore(object source)
    {
      var eligible = base.CanRestore(source);
      if (eligible)
      {
        var geoFeatureLayer = source as IGeoFeatureLayer;
        if (geoFeatureLayer != null)
        {
          return geoFeatureLayer.GetShapeType() == this.geometryType;
        }
      }
      return false;
    }

    protected override bool SetStateImpl(object target)
    {
      var geoFeatureLayer = target as IGeoFeatureLayer;

      // geodatabase features
      if (geoFeatureLayer != null)
      {
        var copy = new ObjectCopy();

        // ObjectCopy clones each value both when saving it and when applying it, so the target
        // does not share the renderer or UID instance this handler keeps, and several targets each
        // get their own copy.
        this.savedRenderers[target] = (IFeatureRenderer)copy.Copy(geoFeatureLayer.Renderer);
        geoFeatureLayer.Renderer = (IFeatureRenderer)copy.Copy(this.renderer);
        this.savedPageClassIds[target] = (UID)copy.Copy(geoFeatureLayer.RendererPropertyPageClassID);
        geoFeatureLayer.RendererPropertyPageClassID = (UID)copy.Copy(this.rendererPageClassId);
      }

      // Symbol levels are checked on their own, because a layer may implement ISymbolLevels
      // without being a geo feature layer.
      var layerEffects = target as ISymbolLevels;
      if (layerEffects != null)
      {
        this.savedSymbolLevels[target] = layerEffects.UseSymbolLevels;
        layerEffects.UseSymbolLevels = this.useSymbolLevels;
      }

      return true;
    }

    /// <summary>
    /// SetStateImpl must already have run on the same target, or the dictionary lookups throw
    /// KeyNotFoundException. The saved renderer is copied again so the stored copy is never handed
    /// to the layer.
    /// </summary>
    protected override void RestoreLayerState(object target)
    {
      var geoFeatureLayer = target as IGeoFeatureLayer;

      if (geoFeatureLayer != null)
      {
        var copy = new ObjectCopy();
        geoFeatureLayer.Renderer = (IFeatureRenderer)copy.Copy(this.savedRenderers[target]);
        geoFeatureLayer.RendererPropertyPageClassID = (UID)copy.Copy(this.savedPageClassIds[target]);
      }

      var layerEffects = target as ISymbolLevels;
      if (layerEffects != null)
      {
        layerEffects.UseSymbolLevels = this.savedSymbolLevels[target];
      }
    }

    protected override bool ReadProperties(IPropertySet properties)
    {
      try
      {
        // The geometry type is stored as an int by WriteProperties, and Enum.ToObject turns it
        // back into the enum.
        this.geometryType = (esriGeometryType)Enum.ToObject(typeof(esriGeometryType), properties.GetProperty(StringLookup.Decrypt("", 62584)));
        this.rendererPageClassId = (UID)properties.GetProperty(StringLookup.Decrypt("", 61730));
        this.renderer = (IFeatureRenderer)properties.GetProperty(StringLookup.Decrypt("", 62031));
        this.useSymbolLevels = (bool)properties.GetProperty(StringLookup.Decrypt("", 57845));

        // A missing key or a wrong type throws inside the try, so the error is logged and false is
        // returned, while fields assigned before the failing key keep their new values.
        return true;
      }
      catch (Exception ex)
      {
        SoldeVik.IxdaVan.Logging.Logger.Error(ex, StringLookup.Decrypt("", 61312));
      }

      return false;
    }

    protected override bool WriteProperties(object target, IPropertySet properties)
    {
      var geoFeatureLayer = target as IGeoFeatureLayer;
      if (geoFeatureLayer != null)
      {
        // The fields are updated together with the property set, so this handler can also apply
        // what it has just captured without a ReadProperties call.
        this.geometryType = geoFeatureLayer.GetShapeType();
        properties.SetProperty(StringLookup.Decrypt("", 62584), (int)this.geometryType);

        ObjectCopy copy = new ObjectCopy();
        this.rendererPageClassId = (UID)copy.Copy(geoFeatureLayer.RendererPropertyPageClassID);
        properties.SetProperty(StringLookup.Decrypt("", 61730), this.rendererPageClassId);
        this.renderer = (IFeatureRenderer)copy.Copy(geoFeatureLayer.Renderer);
        properties.SetProperty(StringLookup.Decrypt("", 62031), this.renderer);
      }

      // symbol levels
      var layerEffects = target as ISymbolLevels;
      if (layerEffects != null)
      {
        this.useSymbolLevels = layerEffects.UseSymbolLevels;
        properties.SetProperty(StringLookup.Decrypt("", 57845), this.useSymbolLevels);
      }

      // True is returned even if the target had neither interface, in which case nothing is
      // written.
      return true;
    }

    protected override void ClearStateImpl()
    {
      // The geometry type is reset to the enum's zero value, so IsLayerSupported fails for any
      // target with a different type until new properties are read.
      this.geometryType = 0;
      this.rendererPageClassId = DefaultValue<UID>();
      this.renderer = DefaultValue<IFeatureRenderer>();
      this.savedPageClassIds.Clear();
      this.savedRenderers.Clear();
      this.useSymbolLevels = DefaultValue<bool>();
      this.savedSymbolLevels.Clear();

      base.ClearStateImpl();
    }

    /// <summary>
    /// Finds the workspace's representation extension and checks whether it lists any
    /// representation names for the feature class. A missing extension gives false, and so does any
    /// exception, such as a feature class that is not an IDataset.
    /// </summary>
    bool HasRepresentations(IFeatureClass featureClass)
    {
      try
      {
        var workspaceExtensionManager = ((IDataset)featureClass).Workspace as IWorkspaceExtensionManager;
        if (workspaceExtensionManager == null)
          return false;

        var repExtension = workspaceExtensionManager.FindExtension(new UIDClass { Value = StringLookup.Decrypt("", 60150) }) as IRepresentationWorkspaceExtension;
        if (repExtension == null)
          return false;

        return repExtension.FeatureClassRepresentationNames[featureClass].AsEnumerable<IDatasetName>().Any();
      }
      catch
      {
        return false;
      }
    }

    #endregion
  }
}
