/*
 * Copies layer transparency from one layer to others, and can undo it. WriteProperties stores the
 * source's transparency as a short, and ReadProperties loads it back. SetStateImpl records each
 * target's old value, keyed by the target, before it applies the new one, and RestoreLayerState
 * puts the old value back. Every step works only on layers that implement ILayerEffects and report
 * SupportsTransparency.
 */
using System.Collections.Generic;

namespace IxdaVan
{
  using ESRI.ArcGIS.Carto;
  using ESRI.ArcGIS.esriSystem;

  class TransparencyCopyHandler : LayerPropertiesTool
  {
    #region Constants

    public const string TransparencyKey = "TRANSPARENCY";

    protected const string ValueKey = "VALUE";

    #endregion

    #region Fields 

    /// <summary>
    /// Holds each target's transparency from before SetStateImpl, so that RestoreLayerState can
    /// bring it back.
    /// </summary>
    readonly Dictionary<object, short> savedTransparency = new Dictionary<object, short>();
    short transparency;

    #endregion

    #region Construction

    public TransparencyCopyHandler()
      : base(StringLookup.Decrypt("", 61429))
    { }

    #endregion

    #region Overrides

    public override string Caption
    {
      get { return BriteTra.Resources.Resource.CopyLayerProperties_Transparent; }
    }

    public override bool IsLayerSupported(object target)
    {
      // TIN layers can be read and restored, but they are never offered as targets.
      return IsTransparencyLayer(target) && !(target is ITinLayer);
    }

    public override bool CanRead(object layer)
    {
      return IsTransparencyLayer(layer);
    }

    public override bool CanRestore(object source)
    {
      return IsTransparencyLayer(source);
    }

    /// <summary>
    /// Returns false without recording anything when the layer lacks ILayerEffects or does not
    /// support transparency.
    /// </summary>
    protected override bool SetStateImpl(object target)
    {
      var layerEffects = target as ILayerEffects;
      var recycled = layerEffects;

      if (recycled != null)
      {
        if (recycled.SupportsTransparency)
        {
          this.savedTransparency[target] = recycled.Transparency;
          recycled.Transparency = this.transparency;
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Needs a saved entry from SetStateImpl for this target, or the lookup throws. Layers that no
    /// longer support transparency are skipped.
    /// </summary>
    protected override void RestoreLayerState(object target)
    {
      var layerEffects = target as ILayerEffects;
      if (layerEffects != null)
      {
        if (layerEffects.SupportsTransparency)
        {
          layerEffects.Transparency = this.savedTransparency[target];
        }
      }
    }

    protected override bool ReadProperties(IPropertySet properties)
    {
      try
      {
        // The value is unboxed straight to short, so a property stored as any other numeric type
        // throws, is logged, and gives false.
        this.transparency = (short)properties.GetProperty(StringLookup.Decrypt("", 60900));

        return true;
      }
      catch (System.Exception ex)
      {
        SoldeVik.IxdaVan.Logging.Logger.Error(ex, StringLookup.Decrypt("", 63694));
      }

      return false;
    }

    protected override bool WriteProperties(object target, IPropertySet properties)
    {
      var layerEffect = target as ILayerEffects;
      if (layerEffect != null && layerEffect.SupportsTransparency)
      {
        this.transparency = layerEffect.Transparency;

        properties.SetProperty(StringLookup.Decrypt("", 60900), this.transparency);

        return true;
      }

      // A target without transparency support writes nothing and reports false.
      return false;
    }

    protected override void ClearStateImpl()
    {
      // The base state is cleared only after this handler's own fields and saved values.
      this.transparency = DefaultValue<short>();
      this.savedTransparency.Clear();

      base.ClearStateImpl();
    }

    protected static bool IsTransparencyLayer(object target)
    {
      var layerEffects = target as ILayerEffects;
      return layerEffects != null && layerEffects.SupportsTransparency;
    }

    #endregion
  }
}
