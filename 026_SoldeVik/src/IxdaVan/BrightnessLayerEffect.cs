/*
 * Layer-properties tool that copies one layer's brightness onto other layers and can undo the
 * change. WriteProperties reads the source layer's brightness into the brightness field and into a
 * property set under the VALUE key. ReadProperties loads that value back from a property set.
 * DoApply pushes the value to a target after storing the target's old value in targetBackups.
 * RestoreLayerState puts the stored value back, and DoReset returns the field to its default and
 * empties the backups.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.IxdaVan.Logging;
using Resource = BriteTra.Resources.Resource;

namespace IxdaVan
{
  internal class BrightnessLayerEffect : LayerPropertiesTool
  {
    #region Constructor

    public BrightnessLayerEffect()
      : base("BRIGHTNESS")
    {
    }

    #endregion

    #region Properties

    public override string Caption
    {
      get { return Resource.CopyLayerProperties_Brightness; }
    }

    #endregion

    #region LayerPropertiesTool Overrides

    public override bool CanRead(object target)
    {
      return base.CanRead(target) &&
             (target is ILayerEffects) &&
             (target is IFeatureLayer) &&
             !(target is IBasemapLayer);
    }

    public override bool IsLayerSupported(object candidate)
    {
      bool canUse = base.IsLayerSupported(candidate);
      // Targets must expose ILayerEffects with SupportsBrightnessChange set, and feature layers
      // are excluded here and in CanRestore.
      return canUse && SupportsBrightnessChange(candidate) && !(candidate is IFeatureLayer);
    }

    public override bool CanRestore(object candidate)
    {
      bool canUse = base.CanRestore(candidate);
      return canUse && SupportsBrightnessChange(candidate) && !(candidate is IFeatureLayer);
    }

    #endregion

    #region Worker Methods 

    protected override bool DoApply(object target)
    {
      ILayerEffects layerEffectsTarget = target as ILayerEffects;
      // A second apply on the same target overwrites its backup with the brightness set by the
      // first apply, so a later restore returns to that value rather than to the one the layer had
      // before any apply.
      if (layerEffectsTarget != null)
      {
        // Save a copy of current layer state
        targetBackups[target] = layerEffectsTarget.Brightness;

        // Apply saved values
        layerEffectsTarget.Brightness = brightness;
        return true;
      }
      return false;
    }

    protected override void RestoreLayerState(object target)
    {
      ILayerEffects layerEffectsTarget = target as ILayerEffects;
      // The target must have gone through DoApply first, because otherwise the dictionary indexer
      // throws KeyNotFoundException.
      if (layerEffectsTarget != null)
        layerEffectsTarget.Brightness = targetBackups[target];
    }

    protected override bool WriteProperties(object target, IPropertySet propertySet)
    {
      ILayerEffects layerEffectsTarget = target as ILayerEffects;
      if (layerEffectsTarget != null)
      {
        brightness = layerEffectsTarget.Brightness;
        propertySet.SetProperty("VALUE", brightness);
        return true;
      }
      return false;
    }

    protected override bool ReadProperties(IPropertySet propertySet)
    {
      try
      {
        // The unboxing cast succeeds only if the stored value is a boxed short. Any other stored
        // type throws InvalidCastException, which is logged and yields false, leaving the
        // brightness field unchanged.
        brightness = (short)propertySet.GetProperty("VALUE");
        return true;
      }
      catch(Exception ex)
      {
        Logger.Error(ex, StringLookup.Decrypt("", 60806));
      }
      return false;
    }

    protected bool SupportsBrightnessChange(object layer)
    {
      ILayerEffects layerEffects = layer as ILayerEffects;
      return (layerEffects != null) && layerEffects.SupportsBrightnessChange;
    }

    #endregion

    #region Overrides

    protected override void DoReset()
    {
      brightness = DefaultValue<short>();
      targetBackups.Clear();
      base.DoReset();
    }

    #endregion

    #region Constants 

    public const string BrightnessKey = "BRIGHTNESS";
    protected const string ValueKey = "VALUE";

    #endregion

    #region Fields 

    short brightness;

    readonly Dictionary<object, short> targetBackups =
      new Dictionary<object, short>();

    #endregion
  }
}
