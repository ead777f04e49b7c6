// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IWorkspaceName): a plain interface written from the suite's calls; no GIS engine.
using System;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geodatabase
{
    public interface IWorkspaceName : IName
    {
        string PathName { get; }
        IPropertySet ConnectionProperties { get; set; }
        IWorkspaceFactory WorkspaceFactory { get; }
        esriWorkspaceType Type { get; }

        string WorkspaceFactoryProgID { get; set; }
    }
}
