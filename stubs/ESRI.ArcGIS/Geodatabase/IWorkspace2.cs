// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IWorkspace2): a plain interface written from the suite's calls; no GIS engine.
using System;

namespace ESRI.ArcGIS.Geodatabase
{
    public interface IWorkspace2
    {
        IndexedProperty<esriDatasetType, string, bool> NameExists { get; }
        bool get_NameExists(esriDatasetType Type, string Name);
    }
}
