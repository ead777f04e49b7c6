// Stand-in for the host's API (ESRI.ArcGIS.Carto.IFeatureLayerDefinition): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Carto
{
    public interface IFeatureLayerDefinition
    {
        string DefinitionExpression { get; set; }

        ISelectionSet DefinitionSelectionSet { get; }
    }
}
