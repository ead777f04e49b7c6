// Stand-in for the host's API (ESRI.ArcGIS.Carto.IAnnotationExpressionParser): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Carto
{
    public interface IAnnotationExpressionParser
    {
        string FindLabel(IObject obj);
    }
}
