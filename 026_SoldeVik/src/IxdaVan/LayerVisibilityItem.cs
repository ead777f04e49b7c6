/*
 * Copies the Visible flag from one layer and applies it to others as a LayerPropertiesTool item.
 * The value read from the source layer is kept in a field and stored in a property set under
 * "VALUE", which can load it back. Applying it records each target's previous visibility, keyed by
 * the layer object, so a later restore can undo the change; resetting clears both the value and
 * that record.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Carto;
using SoldeVik.IxdaVan.Logging;
using BriteTra.Resources;

namespace IxdaVan
{
    /// <summary>
    /// Copies the layer's <b>Visible</b> property.
    /// </summary>
    internal class LayerVisibilityItem: LayerPropertiesTool
    {
        public const string VisibilityKey = "VISIBILITY";

        protected const string ValueKey = "VALUE";
        private bool visible;
        
        /// <summary>
        /// Entries are added on apply and read on restore, matched by layer object reference.
        /// </summary>
        private readonly Dictionary<object, bool> savedVisibility = new Dictionary<object, bool>();

        public LayerVisibilityItem() : base("")
        {
        }

        public override string Caption
        {
            get
            {
                return Resource.CopyLayerProperties_Visibility;
            }
        }

        public override bool CanRead(object layerObject)
        {
            // Unlike IsLayerSupported, this accepts TIN layers as a source.
            return layerObject != null && layerObject is ILayer;
        }

        public override bool IsLayerSupported(object layerObject)
        {
            if (layerObject == null)
            {
                return false;
            }

            //Allow this on ILayer but not ITinLayer
            if (layerObject is ITinLayer)
            {
                return false;
            }

            return layerObject is ILayer;
        }

        public override bool CanRestore(object layerObject)
        {
            // IsApplied comes from the base class; restore is refused until an apply has happened.
            if (!IsApplied)
            {
                return false;
            }
            if (layerObject == null)
            {
                return false;
            }
            return layerObject is ILayer;
        }

        protected override bool ApplyLayerState(object layerObject)
        {
            var layer = layerObject as ILayer;
            if (layer == null)
            {
                return false;
            }

            // Saved before overwriting; a second apply to the same layer replaces the saved value
            // with the then-current, already-changed one.
            savedVisibility[layerObject] = layer.Visible;
            layer.Visible = visible;

            return true;
        }

        protected override void RestoreLayerState(object layerObject)
        {
            var layer = layerObject as ILayer;
            if (layer != null)
            {
                // The indexer throws KeyNotFoundException for a layer that was never applied, or
                // after ResetState has cleared the record.
                layer.Visible = savedVisibility[layerObject];
            }
        }

        protected override bool WriteProperties(object layerObject, IPropertySet ps)
        {
            var layer = layerObject as ILayer;
            if (layer == null)
            {
                return false;
            }

            // Captured into the field so a later ApplyLayerState can use it without rereading the
            // property set.
            visible = layer.Visible;

            // The key must match the one ReadProperties reads back.
            ps.SetProperty("VALUE", visible);

            return true;
        }

        protected override bool ReadProperties(IPropertySet ps)
        {
            try
            {
                // If the stored value is not a bool the cast throws; the error is logged and false
                // is returned.
                visible = (bool)ps.GetProperty("VALUE");
                return true;
            }
            catch (Exception e)
            {
                Logger.Error(e, "Couldn't load property value.");
            }

            return false;
        }

        protected override void ResetState()
        {
            // After the record is cleared, layers changed earlier can no longer be restored by
            // this item.
            visible = DefaultValue<bool>();
            savedVisibility.Clear();
            base.ResetState();
        }
    }
}
