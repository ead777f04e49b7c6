/*
 * Copies a raster layer's ShowResolution flag and pastes it onto other raster layers, with undo
 * for each layer. WriteProperties reads the flag from a source layer into _resolution and stores
 * it in the property set under ValueKey, and ReadProperties loads _resolution back from such a
 * set. AssignRef saves each target's current flag in _resolutions before overwriting it, and
 * RestoreLayerState writes that saved flag back. Restore needs an earlier AssignRef on the same
 * target, because the dictionary lookup throws KeyNotFoundException for a layer it has not seen.
 * renew_ref clears both the flag and the saved values.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.IxdaVan.Logging;
using System;
using System.Collections.Generic;

namespace IxdaVan
{
	    /// <summary>
    /// Copies the Show Resolution setting of a raster layer and pastes it into other raster layers.
    /// </summary>
    internal class ShowResolutionSetting : LayerPropertiesTool
    {
        /// <summary>
        /// Identifies the specific capability for this class which is to get and set the Show Resolution for a layer.
        /// </summary>
        public const string ShowResolutionKey = "SHOW_RESOLUTION";

        /// <summary>
        /// Identifies the ShowResolution Name from the ref property set.
        /// </summary>
        protected const string ValueKey = "VALUE";

        private bool _resolution;

        /// <summary>
        /// Keyed by the layer object itself; a second AssignRef on the same layer replaces its
        /// saved value.
        /// </summary>
        private readonly Dictionary<Object, bool> _resolutions =
            new Dictionary<object, bool>();

        public ShowResolutionSetting()
            : base("")
        {

        }

        public override string Caption
        {
            get { return BriteTra.Resources.Resource.CopyLayerProperties_ShowResolution; }
        }

        public override bool CanRead(object target)
        {
            return base.CanRead(target) && target is IRasterLayer;
        }

        public override bool IsLayerSupported(object target)
        {
            return base.IsLayerSupported(target) && target is IRasterLayer;
        }

        public override bool CanRestore(object target)
        {
            return base.CanRestore(target) && target is IRasterLayer;
        }

        protected override bool AssignRef(object target)
        {
            var layer = target as IRasterLayer;
            if (layer != null)
            {
                //cache old setting
                _resolutions[target] = layer.ShowResolution;
                // This is applied only after the old value is cached, so a restore returns the
                // value the layer had before the paste.
                layer.ShowResolution = _resolution;
                return true;
            }
            return false;
        }


        protected override void RestoreLayerState(object target)
        {
            var layer = target as IRasterLayer;
            if (layer != null)
            {
                layer.ShowResolution = _resolutions[target];
            }
        }

        protected override bool WriteProperties(object source, IPropertySet props)
        {
            var layer = source as IRasterLayer;
            if (layer != null)
            {
                _resolution = layer.ShowResolution;
                props.SetProperty(ValueKey, _resolution);
                return true;
            }
            return false;
        }

        protected override bool ReadProperties(IPropertySet sourceProps)
        {
            try
            {
                // The unboxing cast throws if the stored value is missing or is not a bool; the
                // catch then logs the error and returns false, and _resolution keeps its previous
                // value.
                _resolution = (bool)(sourceProps.GetProperty(ValueKey));
                return true;
            }
            catch (Exception e)
            {
                Logger.Error(e, StringLookup.Decrypt("", 58723));
            }

            return false;
        }

        protected override void renew_ref()
        {
            _resolution = DefaultValue<bool>();
            _resolutions.Clear();
            base.renew_ref();
        }
    }
}
