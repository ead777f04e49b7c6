// Stand-in for the host's API (ESRI.ArcGIS.esriSystem.IFileNames): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Catalog;

namespace ESRI.ArcGIS.esriSystem
{
    public interface IFileNames
    {
        void LoadFromPath(string Path);
        string Next();
        void Reset();
    }
}
