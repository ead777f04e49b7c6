// Stand-in for the host's API (ESRI.ArcGIS.Carto.IAnnotationExpressionEngine): a plain interface or class written from the suite's and the start's calls; no GIS engine.
namespace ESRI.ArcGIS.Carto
{
    public interface IAnnotationExpressionEngine
    {
        IAnnotationExpressionParser SetCode(string Code, string FunctionName);
    }
}
