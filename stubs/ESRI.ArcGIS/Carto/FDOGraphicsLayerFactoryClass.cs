// Stand-in for the host's API (ESRI.ArcGIS.Carto.FDOGraphicsLayerFactoryClass): a plain class written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Carto
{
    public class FDOGraphicsLayerFactoryClass : IAnnotationLayerFactory
    {
        public IAnnotationLayer CreateAnnotationLayer(IFeatureWorkspace pWorkspace, IFeatureDataset pFeatureDataset, string layerName, IGeometryDef pGeometryDef, object ReferenceScale, IAnnotateLayerPropertiesCollection pAnnotateLayerPropsCollection, IGraphicsLayerScale pScale, ISymbolCollection pSymbolCollection, bool featureLinked, bool linkToDefaultLayer, bool useOutputFeatureClass, bool autoCreate, IOverposterProperties pOverposterProperties, string configKeyword) { return default; }
        public IAnnotationLayer OpenAnnotationLayer(IFeatureWorkspace pFWS, IFeatureDataset pFDS, string layerName) { return default; }
    }
}
