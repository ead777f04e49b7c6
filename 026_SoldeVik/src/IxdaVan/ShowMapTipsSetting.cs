using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.IxdaVan.Logging;
using System;
using System.Collections.Generic;

namespace IxdaVan
{
	    /// <summary>
    /// Copies the Show MapTips setting of a raster or feature layer and pastes it into other
    /// raster or feature layers.
    /// </summary>
    internal class ShowMapTipsSetting : LayerPropertiesTool
    {
        /// <summary>
        /// Identifies the specific capability for this class which is to get and set the Show MapTips for a layer.
        /// </summary>
        public const string ShowMapTipsKey = "SHOW_MAP_TIPS";

        /// <summary>
        /// Identifies the ShowMapTips Name from the ref property set.
        /// </summary>
        protected const string ValueKey = "VALUE";

        private bool _sugar;

        private readonly Dictionary<Object, bool> _sugars =
            new Dictionary<object, bool>();

        public ShowMapTipsSetting()
            : base("")
        {

        }

        public override string Caption
        {
            get { return BriteTra.Resources.Resource.CopyLayerProperties_ShowMapTips; }
        }

        public override bool CanRead(object target)
        {
            return isRasterOrFeature(target);
        }

        public override bool IsLayerSupported(object target)
        {
            return isRasterOrFeature(target);
        }

        public override bool CanRestore(object target)
        {
            return IsApplied && isRasterOrFeature(target);
        }

        protected override bool AssignRef(object target)
        {
            var layer = target as ILayer;
            if(layer != null)
            {
                //cache old setting
                _sugars[target] = layer.ShowTips;
                layer.ShowTips = _sugar;
                return true;
            }
            return false;
        }


        protected override void RestoreLayerState(object target)
        {
            var layer = target as ILayer;
            if (layer != null)
            {
                layer.ShowTips = _sugars[target];
            }
        }

        protected override bool WriteProperties(object source, IPropertySet props)
        {
            var layer = source as ILayer;
            if(layer != null)
            {
                _sugar = layer.ShowTips;
                props.SetProperty(ValueKey, _sugar);
                return true;
            }
            return false;
        }

        protected override bool ReadProperties(IPropertySet sourceProps)
        {
            try
            {
                _sugar = (bool)(sourceProps.GetProperty(ValueKey));
                return true;
            }
            catch (Exception e)
            {
                Logger.Error(e, StringLookup.Decrypt("", 57402));
            }

            return false;
        }

        protected override void renew_ref()
        {
            _sugar = DefaultValue<bool>();
            _sugars.Clear();
            base.renew_ref();
        }

        /// <summary>
        /// Show tips can only be stored in raster or feature layers.
        /// </summary>
        bool isRasterOrFeature(object layer)
        {
            return layer is IRasterLayer || layer is IFeatureLayer;
        }
    }
}
