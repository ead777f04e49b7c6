// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IAnnotationClassExtension): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geodatabase
{
    public interface IAnnotationClassExtension
    {
        object SymbolCollection { get; }
        object AnnoProperties { get; }
        object OverposterProperties { get; }
        double ReferenceScale { get; }
        esriUnits ReferenceScaleUnits { get; }
    }
}
