using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.IxdaVan.Logging;
using System.Linq;
using System;
using System.Collections.Generic;
using SoldeVik.IxdaVan.Utilities;

namespace IxdaVan
{
    /// <summary>
    /// Copies the resampling type of a raster or raster catalog layer renderer and pastes it
    /// into other raster or raster catalog layers.
    /// </summary>
    internal class ResamplingTypeSetting : LayerPropertiesTool
    {
        /// <summary>
        /// Identifies the specific capability for this class which is to get and set the ResamplingType for
        /// particular IRasterLayer
        /// </summary>
        public const string ResamplingTypeKey = "RESAMPLING_TYPE";

        /// <summary>
        /// Identifies the resampling type value in the ref property set.
        /// </summary>
        protected const string ValueKey = "VALUE";

        private rstResamplingTypes _ResamplingType;

        private readonly Dictionary<Object, rstResamplingTypes> _ResamplingTypes =
            new Dictionary<object, rstResamplingTypes>();

        public ResamplingTypeSetting()
            : base("")
        {

        }

        public override string Caption
        {
            get { return BriteTra.Resources.Resource.CopyLayerProperties_ResamplingType; }
        }

        public override bool CanRead(object target)
        {
            return base.CanRead(target) && (target is IRasterLayer || target is IRasterCatalogLayer);
        }

        public override bool IsLayerSupported(object target)
        {
            return base.IsLayerSupported(target) && (target is IRasterLayer || target is IRasterCatalogLayer);
        }

        public override bool CanRestore(object target)
        {
            return base.CanRestore(target) && (target is IRasterLayer || target is IRasterCatalogLayer);
        }

        protected override bool AssignRef(object target)
        {
            //LIMITATIONS:  Cannot be used on Table layers..

            //get raster layer
            var rasterRenderer = getRasterRenderer(target);

            if (rasterRenderer == null) return false;

            //1) Save away target's existing Resampling type.
            _ResamplingTypes[target] = rasterRenderer.ResamplingType;

            //2) Set it
            rasterRenderer.ResamplingType = _ResamplingType;

            return true;
        }


        protected override void RestoreLayerState(object target)
        {
            var rasterRenderer = getRasterRenderer(target);
            if (rasterRenderer != null)
            {
                rasterRenderer.ResamplingType = _ResamplingTypes[target];
            }
        }

        protected override bool WriteProperties(object source, IPropertySet props)
        {

            //LIMITATIONS:  Cannot be used on Table layers..

            var rasterRenderer = getRasterRenderer(source);

            if (rasterRenderer == null) return false;

            //1) Get resampling type from renderer.
            _ResamplingType = rasterRenderer.ResamplingType;


            //2) Save away output to the output property set with a well known property name.
            props.SetProperty(ValueKey, _ResamplingType);
            return true;
        }

        protected override bool ReadProperties(IPropertySet sourceProps)
        {
            try
            {
                _ResamplingType = (rstResamplingTypes) sourceProps.GetProperty(ValueKey);
                return true;
            }
            catch (Exception e)
            {
                Logger.Error(e, StringLookup.Decrypt("", 58455));
            }

            return false;
        }
        protected override void renew_ref()
        {
            _ResamplingType = DefaultValue<rstResamplingTypes>();
            _ResamplingTypes.Clear();
            base.renew_ref();
        }
        /// <summary>
        /// Abstracts the source out into a IRasterRenderer.
        /// </summary>
        /// <param name="target">The layer to retrieve the IRasterRenderer from</param>
        /// <returns>An IRasterRenderer, or null if not supported by the target</returns>
        private static IRasterRenderer getRasterRenderer(object target)
        {
            //get raster layer
            var rasterLayer = target as IRasterLayer;
            if (rasterLayer != null) return rasterLayer.Renderer;

            var rasterCatalog = target as IRasterCatalogLayer;
            if (rasterCatalog != null) return rasterCatalog.Renderer;

            return null;
        }
        
    }
}
