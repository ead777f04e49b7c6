/*
 * Builds the property-source object that describes a map layer, chosen by which layer interface
 * the object implements. A single lazily created instance is reached through Instance.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Framework;
using BriteTra.LayerProperties.PropertySources;

namespace IxdaVan
{
    internal sealed class PropertySourceFactory
    {
        private static PropertySourceFactory instance;
        private PropertySourceFactory()
        {
        }
        public static PropertySourceFactory Instance
        {
            get
            {
                // The instance is created on first read and reused afterwards, and the private
                // constructor makes this the only way to obtain one.
                PropertySourceFactory factory = instance;
                if ((factory == null))
                {
                    factory = new PropertySourceFactory();
                    instance = factory;
                }
                return factory;
            }
        }
        public object CreatePropertySource(object layer, ESRI.ArcGIS.Framework.IApplication application)
        {
            if ((layer == null))
            {
                return null;
            }
            // Tests run in the order feature, raster, group, and the first match decides. A null
            // layer or any other kind of layer yields null, so callers must handle a missing
            // source. IGeoFeatureLayer extends IFeatureLayer, which makes the cast on the next
            // line valid.
            ESRI.ArcGIS.Carto.IGeoFeatureLayer featureLayer = layer as ESRI.ArcGIS.Carto.IGeoFeatureLayer;
            if ((featureLayer != null))
            {
                return new BriteTra.LayerProperties.PropertySources.FeatureLayerPropertySource((ESRI.ArcGIS.Carto.IFeatureLayer)layer);
            }
            if (layer is ESRI.ArcGIS.Carto.IRasterLayer)
            {
                return new BriteTra.LayerProperties.PropertySources.RasterLayerPropertySource((ESRI.ArcGIS.Carto.IRasterLayer)layer);
            }
            if (layer is ESRI.ArcGIS.Carto.IGroupLayer)
            {
                return new BriteTra.LayerProperties.PropertySources.GroupLayerPropertySource((ESRI.ArcGIS.Carto.IGroupLayer)layer);
            }
            return null;
        }
    }
}
