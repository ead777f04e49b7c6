/*
 * Three handlers copy one property from a source object onto other layers and can undo the change:
 * the interactive-effects flag, the name of a layer or standalone table, and the raster renderer.
 * Each keeps a pending value in _Value, which WriteProperties takes from a source and also stores
 * in a property set under "VALUE", and which ReadProperties can reload from such a set.
 * UpdateObject records the target's current value in a dictionary keyed by that object and then
 * applies _Value, and RestoreLayerState writes the recorded value back. RestoreLayerState
 * therefore needs an earlier UpdateObject on the same object, with no ResetOldValues between them,
 * or the dictionary lookup throws.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
namespace IxdaVan
{
    /// <summary>
    /// Handles the SupportsInteractive flag of objects that implement ILayerEffects.
    /// </summary>
    internal class InteractiveEffectsHandler : LayerPropertiesTool
    {
        protected const string ValueKey = "VALUE";
        public const string InteractiveEffectsKey = "INTERACTIVE_EFFECTS";
        private bool _Value;
        /// <summary>
        /// Undo values keyed by the target object. A second UpdateObject on the same object
        /// overwrites its entry, so a restore returns to the value just before the latest apply.
        /// </summary>
        private readonly Dictionary<object, bool> theOldValues = new Dictionary<object, bool>();
        /// <summary>
        /// The base receives the same text as InteractiveEffectsKey.
        /// </summary>
        public InteractiveEffectsHandler() : base("INTERACTIVE_EFFECTS") { }
        public override string Caption => BriteTra.Resources.Resource.CopyLayerProperties_InteractiveEffects;
        public override bool CanRead(object entry)
        {
            return (base.CanRead(entry) && entry is ILayerEffects);
        }

        public override bool IsLayerSupported(object entry)
        {
            // TIN layers are rejected even though they may implement ILayerEffects, while CanRead
            // and CanRestore do not exclude them.
            return (base.IsLayerSupported(entry) && (entry is ILayerEffects && !(entry is ITinLayer)));
        }

        public override bool CanRestore(object entry)
        {
            return (base.CanRestore(entry) && (entry is ILayerEffects));
        }

        protected override bool UpdateObject(object entry)
        {
            ILayerEffects layerInQuestion = entry as ILayerEffects;
            switch (layerInQuestion)
            {
                // A null from the 'as' cast means the entry is not ILayerEffects, so control
                // reaches 'return false' and no undo value is recorded.
                case null:
                    break;
                default:
                    // The current flag is saved before it is overwritten so RestoreLayerState has
                    // something to put back.
                    theOldValues[entry] = layerInQuestion.SupportsInteractive;
                    layerInQuestion.SupportsInteractive = _Value;
                    return true;
            }
            return false;
        }
        protected override void RestoreLayerState(object entry)
        {
            // The indexer throws KeyNotFoundException for an entry that UpdateObject never
            // recorded or that ResetOldValues has since cleared.
            if (entry is ILayerEffects layerInQuestion)
                layerInQuestion.SupportsInteractive = theOldValues[entry];
        }
        protected override bool WriteProperties(object entry, IPropertySet propertyset)
        {
            switch (entry as ILayerEffects)
            {
                case ILayerEffects layerInQuestion:
                    // The source value also becomes the pending value, so UpdateObject on this
                    // same instance can apply it without a ReadProperties call.
                    _Value = layerInQuestion.SupportsInteractive;
                    propertyset.SetProperty(ValueKey, _Value);
                    return true;
                default:
                    return false;
            }
        }
        protected override bool ReadProperties(IPropertySet propertyset)
        {
            try
            {
                // If the stored value is not a boxed bool, the unboxing cast throws. The exception
                // is logged, false is returned and _Value keeps its previous value.
                _Value = (bool)propertyset.GetProperty(ValueKey);
                return true;
            }
            catch (Exception ex)
            {
                SoldeVik.IxdaVan.Logging.Logger.Error(ex, "");
            }
            return false;
        }
        protected override void ResetOldValues()
        {
            // Clearing the undo records means earlier targets can no longer be restored through
            // this instance.
            _Value = DefaultValue<bool>();
            theOldValues.Clear();
            base.ResetOldValues();
        }
    }
    /// <summary>
    /// Handles the Name of layers and standalone tables.
    /// </summary>
    internal class LayerNameHandler : LayerPropertiesTool
    {
        protected const string ValueKey = "VALUE";
        public const string NameKey = "NAME";
        private string _Value;
        private readonly Dictionary<object, string> theOldValues = new Dictionary<object, string>();
        public LayerNameHandler() : base("NAME") { }
        public override string Caption => BriteTra.Resources.Resource.CopyLayerProperties_Name;
        public override bool CanRead(object entry)
        {
            // This accepts any object. The type filtering happens later, where UpdateObject and
            // WriteProperties return false for anything that is neither ILayer nor
            // IStandaloneTable.
            return true;
        }

        public override bool IsLayerSupported(object entry)
        {
            return true;
        }

        public override bool CanRestore(object entry)
        {
            // Restorability depends only on the base IsApplied state and not on the entry's type.
            return IsApplied;
        }

        protected override bool UpdateObject(object entry)
        {
            // ILayer is tested first. An object that also implements IStandaloneTable is renamed
            // and recorded through ILayer only.
            switch (entry as ILayer)
            {
                case ILayer layerInQuestion:
                    theOldValues[entry] = layerInQuestion.Name;
                    layerInQuestion.Name = _Value;
                    return true;
                default:
                    switch (entry as IStandaloneTable)
                    {
                        case IStandaloneTable tableInQuestion:
                            theOldValues[entry] = tableInQuestion.Name;
                            tableInQuestion.Name = _Value;
                            return true;
                        default:
                            return false;
                    }
            }
        }
        protected override void RestoreLayerState(object entry)
        {
            // Both checks run independently, so an object implementing both interfaces gets its
            // name set twice from the same stored value.
            if (entry is ILayer layerInQuestion)
                layerInQuestion.Name = theOldValues[entry];
            if (entry is IStandaloneTable tableInQuestion)
                tableInQuestion.Name = theOldValues[entry];
        }
        protected override bool WriteProperties(object entry, IPropertySet propertyset)
        {
            switch (entry as ILayer)
            {
                case ILayer layerInQuestion:
                    _Value = layerInQuestion.Name;
                    propertyset.SetProperty(ValueKey, _Value);
                    return true;
                default:
                    switch (entry as IStandaloneTable)
                    {
                        case IStandaloneTable tableInQuestion:
                            _Value = tableInQuestion.Name;
                            propertyset.SetProperty(ValueKey, _Value);
                            return true;
                        default:
                            return false;
                    }
            }
        }
        protected override bool ReadProperties(IPropertySet propertyset)
        {
            try
            {
                // A null stored value passes this cast and becomes the pending name. A non-string
                // value throws and is logged.
                _Value = (string)propertyset.GetProperty(ValueKey);
                return true;
            }
            catch (Exception ex)
            {
                SoldeVik.IxdaVan.Logging.Logger.Error(ex, "");
            }
            return false;
        }
        protected override void ResetOldValues()
        {
            _Value = DefaultValue<string>();
            theOldValues.Clear();
            base.ResetOldValues();
        }
    }
    /// <summary>
    /// Handles the renderer of raster layers and raster catalog layers. Renderers are copied with
    /// ObjectCopy instead of shared between layers.
    /// </summary>
    internal class RasterRendererHandler : LayerPropertiesTool
    {
        protected const string ValueKey = "VALUE";
        public const string RendererKey = "RASTER_RENDERER";
        private IRasterRenderer _Value;
        private readonly Dictionary<object, IRasterRenderer> theOldValues = new Dictionary<object, IRasterRenderer>();
        public RasterRendererHandler() : base("RASTER_RENDERER") { }
        public override string Caption => BriteTra.Resources.Resource.CopyLayerProperties_RasterRenderer;
        public override bool CanRead(object entry)
        {
            // The result is true only when the base allows the entry and it is an IRasterLayer or
            // an IRasterCatalogLayer. IsLayerSupported and CanRestore apply the same test to their
            // own base checks.
            bool flag = base.CanRead(entry);
            switch (flag)
            {
                case true:
                    {
                        bool flag2;
                        switch (entry as IRasterLayer)
                        {
                            case IRasterLayer a:
                                flag2 = true;
                                break;
                            default:
                                flag2 = (entry is IRasterCatalogLayer);
                                break;
                        }

                        if (flag2)
                            return true;
                        break;
                    }
            }
            return false;
        }

        public override bool IsLayerSupported(object entry)
        {
            bool flag = base.IsLayerSupported(entry);
            switch (flag)
            {
                case true:
                    {
                        bool flag2;
                        switch (entry as IRasterLayer)
                        {
                            case IRasterLayer a:
                                flag2 = true;
                                break;
                            default:
                                flag2 = (entry is IRasterCatalogLayer);
                                break;
                        }

                        if (flag2)
                            return true;
                        break;
                    }
            }
            return false;
        }

        public override bool CanRestore(object entry)
        {
            bool flag = base.CanRestore(entry);
            switch (flag)
            {
                case true:
                    {
                        bool flag2;
                        switch (entry as IRasterLayer)
                        {
                            case IRasterLayer a:
                                flag2 = true;
                                break;
                            default:
                                flag2 = (entry is IRasterCatalogLayer);
                                break;
                        }

                        if (flag2)
                            return true;
                        break;
                    }
            }
            return false;
        }

        protected override bool UpdateObject(object entry)
        {
            // A fresh ObjectCopy is created on each call.
            IObjectCopy objectCopy = new ObjectCopy();
            switch (entry as IRasterLayer)
            {
                case IRasterLayer layerInQuestion:
                    {
                        // A copy of the live renderer is stored, so later edits to the layer's
                        // renderer don't change the undo value. The layer gets its own copy of
                        // _Value, so targets never share one renderer instance with each other or
                        // with _Value.
                        theOldValues[entry] = (objectCopy.Copy(layerInQuestion.Renderer) as IRasterRenderer);
                        layerInQuestion.Renderer = (objectCopy.Copy(_Value) as IRasterRenderer);
                        return true;
                    }
                default:
                    switch (entry as IRasterCatalogLayer)
                    {
                        // The same copy-and-record steps are applied to a raster catalog layer
                        // when the entry is not an IRasterLayer.
                        case IRasterCatalogLayer tableInQuestion:
                            theOldValues[entry] = (objectCopy.Copy(tableInQuestion.Renderer) as IRasterRenderer);
                            tableInQuestion.Renderer = (objectCopy.Copy(_Value) as IRasterRenderer);
                            return true;
                        default:
                            return false;
                    }
            }
        }
        protected override void RestoreLayerState(object entry)
        {
            IObjectCopy objectCopyClass = new ObjectCopy();
            if (entry is IRasterLayer layerInQuestion)
                layerInQuestion.Renderer = objectCopyClass.Copy(theOldValues[layerInQuestion]) as IRasterRenderer;
            if (entry is IRasterCatalogLayer tableInQuestion)
                tableInQuestion.Renderer = objectCopyClass.Copy(theOldValues[entry]) as IRasterRenderer;
        }
        protected override bool WriteProperties(object entry, IPropertySet propertyset)
        {
            try
            {
                // The helper returns null for anything that is not a raster or raster catalog
                // layer, which makes this method return false.
                IRasterRenderer layerRenderer = GetRasterRendererFromObject(entry);
                switch (layerRenderer)
                {
                    case null:
                        return false;
                    default:
                        {
                            IObjectCopy objectCopy = new ObjectCopy();
                            // The pending value is a copy of the source renderer, so changes to
                            // the source after this point don't affect what is applied. That same
                            // copy is what goes into the property set.
                            _Value = objectCopy.Copy(layerRenderer) as IRasterRenderer;
                            propertyset.SetProperty(ValueKey, _Value);
                            return true;
                        }
                }
            }
            catch (Exception ex)
            {
                // Failures while reading or copying the renderer, or while storing it, are logged
                // and reported as false.
                SoldeVik.IxdaVan.Logging.Logger.Error(ex, "");
            }
            return false;
        }
        protected override bool ReadProperties(IPropertySet propertyset)
        {
            try
            {
                // A stored value that does not implement IRasterRenderer makes the cast throw. The
                // exception is logged and _Value is left as it was.
                _Value = (IRasterRenderer)propertyset.GetProperty(ValueKey);
                return true;
            }
            catch (Exception ex)
            {
                SoldeVik.IxdaVan.Logging.Logger.Error(ex, "");
            }
            return false;
        }
        protected override void ResetOldValues()
        {
            // After this reset, the pending renderer and all recorded undo renderers are
            // discarded.
            _Value = DefaultValue<IRasterRenderer>();
            theOldValues.Clear();
            base.ResetOldValues();
        }
        /// <summary>
        /// Returns the live renderer, not a copy, checking IRasterLayer before IRasterCatalogLayer.
        /// Callers copy it themselves when they need an independent instance.
        /// </summary>
        private IRasterRenderer GetRasterRendererFromObject(object entry)
        {
            switch (entry as IRasterLayer)
            {
                case IRasterLayer layerInQuestion:
                    return layerInQuestion.Renderer;
                default:
                    switch (entry as IRasterCatalogLayer)
                    {
                        case IRasterCatalogLayer tableInQuestion:
                            return tableInQuestion.Renderer;
                        // Both the null case and a non-matching fall-through break out to the
                        // final 'return null'.
                        case null:
                            break;
                    }

                    break;
            }
            return null;
        }
    }
}
