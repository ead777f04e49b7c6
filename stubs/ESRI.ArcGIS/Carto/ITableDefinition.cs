// Stand-in for the host's API (ESRI.ArcGIS.Carto.ITableDefinition): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Carto
{
    public interface ITableDefinition
    {
        string DefinitionExpression { get; set; }
    }
}
