// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IConfigurationKeyword): a plain interface or class written from the suite's and the start's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface IConfigurationKeyword
    {
        string Comments { get; }
        IEnumConfigurationParameter ConfigurationParameters { get; }
        string Description { get; }
        esriConfigurationKeywordType KeywordType { get; }
        string Name { get; }
    }
}
