// Stand-in for the host's API (ESRI.ArcGIS.Carto.IFeatureLayerDefinition2): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Carto
{
    public interface IFeatureLayerDefinition2 : IFeatureLayerDefinition
    {
        ISelectionSet DefinitionSelectionSet { get; }
        IFeatureLayer CreateSelectionLayer(string LayerName, bool useCurrentSelection, string joinTableNames, string Expression);
    }
}
